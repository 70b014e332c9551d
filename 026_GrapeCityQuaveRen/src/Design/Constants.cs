/*
 * Collects the fixed names of report, chart, table, barcode, section report, HTML and PDF settings
 * as string constants, so other code can use one spelling instead of repeating literals. In most
 * members the value matches the identifier. Several identifiers differ from their value, and
 * several distinct identifiers share one value, so a lookup keyed by these strings cannot tell
 * those members apart. The class is internal and static, so every member is limited to internal
 * reach whatever its own modifier says. RowHeaderWidth is the only integer, and three members are
 * static fields rather than constants.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Class containg the constants references throughout the library
	/// </summary>
	internal static class Constants
	{
		#region ReportItem
		/// <summary>
		/// Each const string is copied into the compiled code at every place that uses it. Changing
		/// a value here changes the key for every reader rebuilt with it, and no reader looks the
		/// value up at run time.
		/// </summary>
		public const string Layers = "Layers";
		public const string ActiveLayer = "ActiveLayer";
		/// <summary>
		/// Location and ComponentLocation further down are separate keys. Sizing, ComponentSize and
		/// Size likewise never compare equal to one another.
		/// </summary>
		public const string Location = "Location";
		public const string NWRatio = "NWRatio";
		public const string Sizing = "Sizing";
		public const string DataElementStyle = "DataElementStyle";

		public const string DynamicSeries = "DynamicSeries";
		public const string DynamicCategories = "DynamicCategories";
		public const string StaticCategories = "StaticCategories";
		public const string StaticSeries = "StaticSeries";
		/// <summary>
		/// SeriesGroupings and SeriesGrouping below differ only by a trailing letter, as do
		/// CategoryGroupings and CategoryGrouping. An ordinal comparison treats each pair as two
		/// different keys.
		/// </summary>
		public const string SeriesGroupings = "SeriesGroupings";
		public const string CategoryGroupings = "CategoryGroupings";

		public const string CategoryGrouping = "CategoryGrouping";
		public const string SeriesGrouping = "SeriesGrouping";

		/// <summary>
		/// Grouping here is a plain string. In DesignGrouping the same word is an alias for a model
		/// class, not a key.
		/// </summary>
		public const string Grouping = "Grouping";

		public const string Group = "Group";
		public const string Sorting = "Sorting";
		public const string StaticMember = "StaticMember";

		/// <summary>
		/// Label, Name, Parent, PageBreakAtStart, PageBreakAtEnd, DataElementName and
		/// DataElementOutput hold exactly the names of DesignGrouping's public properties. Passed
		/// to its ICompositeDesignProperty.GetValue, they find those properties through reflection.
		/// That lookup is case-sensitive, so the casing of these values decides whether a property
		/// is found.
		/// </summary>
		public const string Label = "Label";

		public const string Name = "Name";
		public const string Visibility = "Visibility";
		public const string ToolTip = "ToolTip";
		public const string RepeatWith = "RepeatWith";
		public const string Bookmark = "Bookmark";
		public const string DataElementName = "DataElementName";
		/// <summary>
		/// DesignGrouping also uses DataElementOutput as the alias of a model type. In shared code,
		/// the Constants prefix is what marks this one as the key string.
		/// </summary>
		public const string DataElementOutput = "DataElementOutput";

		public const string Parent = "Parent";
		public const string ComponentSize = "ComponentSize";
		public const string ComponentLocation = "ComponentLocation";
		#endregion

		#region ChartData
		/// <summary>
		/// A region only groups lines for the editor and does not scope names. Type, Style and
		/// Header are still reached as Constants.Type and so on, next to every other member.
		/// </summary>
		public const string ChartData = "ChartData";
		public const string DisplayTypeSelector = "DisplayTypeSelector";
		/// <summary>
		/// CompositeType further down holds the same value, so the two identifiers are
		/// interchangeable wherever the string is compared.
		/// </summary>
		public const string Type = "Type";
		public const string Subtype = "Subtype";
		/// <summary>
		/// Style shares its value with Barcode_Style, so settings written under either identifier
		/// use the same key.
		/// </summary>
		public const string Style = "Style";
		public const string Header = "Header";
		public const string Footer = "Footer";
		public const string PrintOnFirstPage = "PrintOnFirstPage";
		public const string PrintOnLastPage = "PrintOnLastPage";
		#endregion

		#region ReportDocument
		public const string Code = "Code";
		public const string DataValues = "DataValues";
		public const string DataSets = "DataSets";
		public const string DataSources = "DataSources";

		/// <summary>
		/// StyleSheetValue, CompositeValue and InputValue hold the same value. That makes four
		/// identifiers but one key, so a dictionary keyed by these strings keeps a single entry for
		/// all of them.
		/// </summary>
		public const string Value = "Value";

		public const string Color = "Color";
		public const string BackgroundColor = "BackgroundColor";

		/// <summary>
		/// Top, Left, Width and Height are bare words. PaddingTop, QuietZoneTop, BorderWidthTop and
		/// similar keys are whole literals of their own and are not built by joining these.
		/// </summary>
		public const string Top = "Top";
		public const string Left = "Left";
		public const string Width = "Width";
		public const string Height = "Height";
		public const string PageWidth = "PageWidth";
		public const string PageHeight = "PageHeight";

		public const string PageSize = "PageSize";
		public const string PaperOrientation = "PaperOrientation";
		public const string CustomProperties = "CustomProperties";
		public const string ReportServerUri = "ReportServerUri";
		public const string CustomData = "CustomData";
		public const string DataSetName = "DataSetName";

		public const string PageHeader = "PageHeader";
		public const string PageFooter = "PageFooter";

		public const string ReportParameters = "ReportParameters";

		public const string Classes = "Classes";
		public const string EmbeddedImages = "EmbeddedImages";
		public const string EmbeddedStyleSheets = "EmbeddedStyleSheets";
		/// <summary>
		/// StyleSheet is singular and EmbeddedStyleSheets is plural. StyleSheetSource and
		/// StyleSheetValue further down do not carry this word in their values.
		/// </summary>
		public const string StyleSheet = "StyleSheet";
			
		public const string References = "References";
		public const string CodeModules = "CodeModules";

		public const string Themes = "Themes";
		#endregion

		#region ReportDefinition
		public const string GridSpacing = "GridSpacing";
		public const string ColumnSpacing = "ColumnSpacing";
		#endregion

		#region ReportParameter
		/// <summary>
		/// TopLeft through BottomRight are single literals, not combinations of the side keys Top,
		/// Left, Right and Bottom.
		/// </summary>
		public const string Right = "Right";
		public const string Bottom = "Bottom";
		public const string Default = "Default";
		public const string TopLeft = "TopLeft";
		public const string TopRight = "TopRight";
		public const string BottomLeft = "BottomLeft";
		public const string BottomRight = "BottomRight";
		/// <summary>
		/// DefaultValue begins with the value of Default. An exact comparison keeps them apart, but
		/// a StartsWith test for Default would match both.
		/// </summary>
		public const string DefaultValue = "DefaultValue";
		public const string DataType = "DataType";
		public const string Prompt = "Prompt";
		#endregion

		public const string SelectAllValue = "SelectAllValue";

		public const string DataTransform = "DataTransform";
		public const string DataSchema = "DataSchema";

		public const string DrawGrid = "DrawGrid";
		public const string PreviewPages = "PreviewPages";
		public const string StartPageNumber = "StartPageNumber";
		public const string RulerUnits = "RulerUnits";
		public const string DimensionLines = "DimensionLines";
		public const string GridMode = "GridMode";
		public const string SnapToGrid = "SnapToGrid";
		public const string SnapToLines = "SnapToLines";

		/// <summary>
		/// InputMultiline holds this same value. SectionBased_MultiLine holds MultiLine with a
		/// capital L, so an ordinal comparison keeps it apart from the other two, while a
		/// case-insensitive comparison merges all three.
		/// </summary>
		public const string MultiValue = "MultiValue";
		public const string Multiline = "Multiline"; 
		public const string AllowBlank = "AllowBlank";
		public const string Nullable = "Nullable";
		public const string Hidden = "Hidden";

		public const string AutoRefresh = "AutoRefresh";

		public const string ComponentName = "ComponentName";

		#region ChartDocument
		public const string ChartValueAxes = "ChartValueAxes";
		#endregion

		#region Table
		/// <summary>
		/// The identifier is missing a letter, but the value is the full DataCollectionName. That
		/// value is the exact name of DesignGrouping's DataCollectionName property, so search by
		/// the value when tracing where this key is read.
		/// </summary>
		public const string DataCollectioName = "DataCollectionName";
		public const string Details = "Details";
		/// <summary>
		/// Equal to the private FiltersPropertyName in DesignGrouping, which is a separate
		/// constant. DesignGrouping's SetValue compares against its own copy and, on a match,
		/// resynchronises its filters instead of setting a property. Callers passing this field get
		/// that branch only while the two values stay equal.
		/// </summary>
		public const string Filters = "Filters";
		public const string ChartCustomPaletteColors = "ChartCustomPaletteColors";
		#endregion

		public const string Parameters = "Parameters";
		/// <summary>
		/// Matches DesignGrouping's GroupExpressions property, which has only a getter. Reading it
		/// by this name through reflection works, but setting it that way makes
		/// PropertyInfo.SetValue throw ArgumentException.
		/// </summary>
		public const string GroupExpressions = "GroupExpressions";
		/// <summary>
		/// These two values name DesignGrouping's boolean properties. Each setter there marks
		/// pending changes and commits at once unless an update batch is open.
		/// </summary>
		public const string PageBreakAtStart = "PageBreakAtStart";
		public const string PageBreakAtEnd = "PageBreakAtEnd";
		public const string Direction = "Direction";
		public const string WrapMode = "WrapMode";

		public const string SortExpression = "SortExpression";

		public const string TableGroups = "TableGroups";
		public const string ToggleItem = "ToggleItem";

		public const string DataInstanceElementOutput = "DataInstanceElementOutput";
		public const string DataInstanceName = "DataInstanceName";

		/// <summary>
		/// KeepTogether, GroupKeepTogether and ColumnGroupKeepTogether are three separate keys,
		/// even though the last two end with the first.
		/// </summary>
		public const string KeepTogether = "KeepTogether";
		public const string PreventOrphanedHeader = "PreventOrphanedHeader";
		public const string PreventOrphanedFooter = "PreventOrphanedFooter";
		public const string RepeatOnNewPage = "RepeatOnNewPage";

		public const string DetailDataElementName = "DetailDataElementName";
		public const string DetailDataElementOutput = "DetailDataElementOutput";
		/// <summary>
		/// As with DataCollectioName, the identifier is missing a letter, while the value spells
		/// DetailDataCollectionName in full.
		/// </summary>
		public const string DetailDataCollectioName = "DetailDataCollectionName";

		public const string FillPage = "FillPage";

		/// <summary>
		/// The four padding sides are separate from the single Padding key in the section report
		/// group below.
		/// </summary>
		public const string PaddingTop = "PaddingTop";
		public const string PaddingBottom = "PaddingBottom";
		public const string PaddingRight = "PaddingRight";
		public const string PaddingLeft = "PaddingLeft";

		public const string ToggleImage = "ToggleImage";
		public const string InitialState = "InitialState";

		public const string CanGrow = "CanGrow";
		public const string CanShrink = "CanShrink";
		public const string ShrinkToFit = "ShrinkToFit";
		public const string WritingMode = "WritingMode";

		public const string Format = "Format";

		public const string LabelsTextOrientation = "LabelsTextOrientation";
		public const string LineHeight = "LineHeight";
		public const string LineSpacing = "LineSpacing";
		public const string CharacterSpacing = "CharacterSpacing";
		public const string MinCondenseRate = "MinCondenseRate";
		
		public const string ZIndex = "ZIndex";
		public const string Caption = "Caption";
		public const string Palette = "Palette";
		public const string Position = "Position";
		public const string Visible = "Visible";
		public const string UseSmartSettings = "UseSmartSettings";
		public const string ShowGridLines = "ShowGridLines";
		public const string MajorInterval = "MajorInterval";
		public const string MinorInterval = "MinorInterval";
		public const string MajorTickMarks = "MajorTickMarks";
		public const string MinorTickMarks = "MinorTickMarks";
		/// <summary>
		/// MinCondenseRate begins with Min, and MaxLevel and MaxLength begin with Max. Only an
		/// exact comparison keeps these short keys distinct.
		/// </summary>
		public const string Min = "Min";
		public const string Max = "Max";
		public const string LogScale = "LogScale";
		public const string Scalar = "Scalar";
		public const string CrossAt = "CrossAt";
		public const string AngledLabels = "AngledLabels";
		public const string Margin = "Margin";
		/// <summary>
		/// Margin and Margins differ by a trailing s and are two keys.
		/// </summary>
		public const string Margins = "Margins";
		public const string Interlaced = "Interlaced";
		public const string Reverse = "Reverse";
		public const string Layout = "Layout";
		public const string InsidePlotArea = "InsidePlotArea";
		public const string Enabled = "Enabled";
		public const string Inclination = "Inclination";
		/// <summary>
		/// SectionBased_Rotation holds this same value.
		/// </summary>
		public const string Rotation = "Rotation";
		public const string WallThickness = "WallThickness";
		public const string Perspective = "Perspective";
		public const string ProjectionMode = "ProjectionMode";
		public const string Shading = "Shading";
		public const string Clustered = "Clustered";
		public const string DrawingStyle = "DrawingStyle";
		public const string Size = "Size";
		public const string PlotType = "PlotType";
		#region CrossTab
		public const string CellDataElementName = "CellDataElementName";
		public const string CellDataElementOutput = "CellDataElementOutput";
		public const string GroupsBeforeRowHeaders = "GroupsBeforeRowHeaders";
		public const string LayoutDirection = "LayoutDirection";
		public const string RowGroupings = "RowGroupings";
		public const string ColumnGroupings = "ColumnGroupings";
		#endregion

		#region Border and Textbox

		public const string TextAlign = "TextAlign";
		public const string Font = "Font";
		public const string TextDecoration = "TextDecoration";
		/// <summary>
		/// The BorderColor, BorderStyle and BorderWidth groups each have a plain key, a Default key
		/// and four side keys. All six in each group are written out literally, so renaming a side
		/// means editing each constant on its own.
		/// </summary>
		public const string BorderColor = "BorderColor";
		public const string BorderColorDefault = "BorderColorDefault";
		public const string BorderColorLeft = "BorderColorLeft";
		public const string BorderColorRight = "BorderColorRight";
		public const string BorderColorTop = "BorderColorTop";
		public const string BorderColorBottom = "BorderColorBottom";
		public const string BackgroundGradientType = "BackgroundGradientType";
		public const string BackgroundGradientEndColor = "BackgroundGradientEndColor";
		public const string BorderStyle = "BorderStyle";
		public const string BorderStyleDefault = "BorderStyleDefault";
		public const string BorderStyleLeft = "BorderStyleLeft";
		public const string BorderStyleRight = "BorderStyleRight";
		public const string BorderStyleTop = "BorderStyleTop";
		public const string BorderStyleBottom = "BorderStyleBottom";
		public const string BackgroundImage = "BackgroundImage";
		public const string BackgroundImageSource = "BackgroundImageSource";
		public const string BackgroundImageValue = "BackgroundImageValue";
		public const string BackgroundImageMIMEType = "BackgroundImageMIMEType";
		public const string BackgroundImageBackgroundRepeat = "BackgroundImageBackgroundRepeat";
		public const string BorderWidth = "BorderWidth";
		public const string BorderWidthDefault = "BorderWidthDefault";
		public const string BorderWidthLeft = "BorderWidthLeft";
		public const string BorderWidthRight = "BorderWidthRight";
		public const string BorderWidthTop = "BorderWidthTop";
		public const string BorderWidthBottom = "BorderWidthBottom";
		public const string FontStyle = "FontStyle";
		public const string FontFamily = "FontFamily";
		public const string FontSize = "FontSize";
		public const string FontWeight = "FontWeight";
		public const string VerticalAlign = "VerticalAlign";
		public const string Language = "Language";
		public const string UnicodeBiDi = "UnicodeBiDi";
		public const string Calendar = "Calendar";
		public const string NumeralLanguage = "NumeralLanguage";
		public const string NumeralVariant = "NumeralVariant";
		/// <summary>
		/// SectionBased_ReportName in the Barcode group holds this same value, so both identifiers
		/// give one key.
		/// </summary>
		public const string ReportName = "ReportName";

		#endregion


		#region Misc
		/// <summary>
		/// Columns is distinct from Column and from Pdf417OptionsColumns, whose value carries its
		/// own prefix.
		/// </summary>
		public const string Columns = "Columns";
		public const string Column = "Column";
		public const string Row = "Row";
		#endregion

		public const string EndPoint = "EndPoint";
		public const string Marker = "Marker";
		public const string DataLabel = "DataLabel";
		public const string Action = "Action";
		public const string Transaction = "Transaction";
		public const string DataSourceReference = "DataSourceReference";
		public const string ThreeDProperties = "ThreeDProperties";
		public const string RoundingRadius = "RoundingRadius";
		public const string LegendLabel = "LegendLabel";
		/// <summary>
		/// These two hold the bare words Source and Value, equal to Source, Value and
		/// CompositeValue elsewhere. The StyleSheet part of the identifier is not part of the key.
		/// </summary>
		public const string StyleSheetSource = "Source";
		public const string StyleSheetValue = "Value";
		/// <summary>
		/// Theme is internal while its neighbours are public. Inside an internal class both reach
		/// the same code, so the modifier changes nothing about who can read it.
		/// </summary>
		internal const string Theme = "Theme";

		//Compacted Renderer constants used for Checking backwards compatibility
		public const string CompactionMode = "CompactionMode";
		/// <summary>
		/// The identifier differs from its value. The value Version equals that of the QR code
		/// Version constant, so the two are one key.
		/// </summary>
		public const string Versoin = "Version";
		public const string SegmentIndex = "SegmentIndex";
		public const string SegmentCount = "SegmentCount";
		public const string FileID = "FileID";
		/// <summary>
		/// CompositeType and CompositeValue reuse the plain Type and Value strings. The
		/// GS1CompositeOptions constants below carry a GS1Composite prefix, so the two sets never
		/// match each other.
		/// </summary>
		public const string CompositeType = "Type";
		public const string CompositeValue = "Value";
		internal const string ErrorLevel = "ErrorLevel";

		#region Barcode properties
		public const string ConsumeWhiteSpace = "ConsumeWhiteSpace"; // CodabarOptions
		internal const string CheckSumEnabled = "CheckSumEnabled";
		
		#region Barcode properties where differences were found while code split

		internal const string ComponentBounds = "ComponentBounds";
		internal const string ID = "ID";
		internal const string Text = "Text";
		internal const string Fields = "Fields";
		internal const string Groups = "Groups";
		internal const string BarHeight = "BarHeight";
		internal const string QuietZoneLeft = "QuietZoneLeft";
		internal const string QuietZoneRight = "QuietZoneRight";
		internal const string QuietZoneTop = "QuietZoneTop";
		internal const string QuietZoneBottom = "QuietZoneBottom";
		internal const string NarrowBarWidth = "NarrowBarWidth";
		internal const string CheckSum = "CheckSum";
		internal const string Symbology = "Symbology";
		internal const string InvalidBarcodeText = "InvalidBarcodeText";
		internal const string CaptionGrouping = "CaptionGrouping";
		internal const string CaptionLocation = "CaptionLocation";
		internal const string SupplementBarHeight = "SupplementBarHeight";
		internal const string SupplementCaptionLocation = "SupplementCaptionLocation";
		internal const string SupplementCaptionPosition = "SupplementCaptionPosition";
		internal const string SupplementSpacing = "SupplementSpacing";
		internal const string SupplementValue = "SupplementValue";
		internal const string SupplementText = "SupplementText";
		internal const string SupplementDataField = "SupplementDataField";

		internal const string RssExpandedStackedRowCount = "RssExpandedStackedRowCount";

		//Pdf417 Barcode Options
		internal const string Pdf417OptionsColumns = "Pdf417OptionsColumns";
		/// <summary>
		/// The Pdf417Options values keep the word Options. The MicroPDF417 and GS1Composite values
		/// below drop it, so the identifier alone does not show which form the value uses.
		/// </summary>
		internal const string Pdf417OptionsRows = "Pdf417OptionsRows";
		internal const string Pdf417OptionsCompactionMode = "Pdf417OptionsCompactionMode";
		internal const string Pdf417OptionsErrorCorrectionLevel = "Pdf417OptionsErrorCorrectionLevel";
		internal const string Pdf417OptionsType = "Pdf417OptionsType";

		// Compacted Barcode Options
		internal const string MicroPDF417OptionsCompactionMode = "MicroPDF417CompactionMode";
		/// <summary>
		/// These values read MicroPDF417 followed by the setting name, without Options, even though
		/// the identifiers include it. For example, MicroPDF417OptionsVersion holds
		/// MicroPDF417Version.
		/// </summary>
		internal const string MicroPDF417OptionsVersion = "MicroPDF417Version";
		internal const string MicroPDF417OptionsSegmentIndex = "MicroPDF417SegmentIndex";
		internal const string MicroPDF417OptionsSegmentCount = "MicroPDF417SegmentCount";
		internal const string MicroPDF417OptionsFileID = "MicroPDF417FileID";

		//GS1Composite barcode option
		internal const string GS1CompositeOptionsType = "GS1CompositeType";
		internal const string GS1CompositeOptionsValue = "GS1CompositeValue";

		// MaxiCode 
		internal const string MaxiCode = "MaxiCode";
		internal const string MaxiCodeMode = "MaxiCodeMode";
		/// <summary>
		/// Mode is a bare word and matches only itself, not MaxiCodeMode or CompactionMode.
		/// </summary>
		internal const string Mode = "Mode";

		//QR Code
		internal const string QRCode = "QRCode";
		internal const string Connection = "Connection";
		internal const string ConnectionNumber = "ConnectionNumber";
		internal const string Mask = "Mask";
		internal const string Model = "Model";
		/// <summary>
		/// Versoin above holds this same string.
		/// </summary>
		internal const string Version = "Version";
		internal const string EncodingCodePage = "EncodingCodePage";

		//Ean128Fnc1 and Code128
		internal const string Ean128Fnc1OptionsDpi = "Ean128Fnc1Dpi";
		internal const string Ean128Fnc1OptionsModuleSize = "Ean128Fnc1ModuleSize";
		internal const string Ean128Fnc1OptionsBarAdjust = "Ean128Fnc1BarAdjust";

		/// <summary>
		/// These three values have no prefix, while the Ean128Fnc1Options values above carry
		/// Ean128Fnc1. A search for Code128 among the values will not find Dpi, ModuleSize or
		/// BarAdjust.
		/// </summary>
		internal const string Code128OptionsDpi = "Dpi";
		internal const string Code128OptionsModuleSize = "ModuleSize";
		internal const string Code128OptionsBarAdjust = "BarAdjust";

		// Code49
		internal const string Code49OptionsGrouping = "Code49Grouping";
		internal const string Code49OptionsGroupNumber = "Code49GroupNumber";

		//Micro QR
		internal const string MicroQRCode = "MicroQRCode";

		//DataMatrix Representation
		internal const string DataMatrix = "DataMatrix";
		/// <summary>
		/// The DataMatrix constants end in PropertyName only in the identifier. The values are the
		/// bare setting names, such as EccMode.
		/// </summary>
		internal const string EccModePropertyName = "EccMode";
		internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
		internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
		internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";

		//Structured Append
		internal const string StructuredAppendPropertyName = "StructuredAppend";
		internal const string StructureNumberPropertyName = "StructureNumber";
		internal const string FileIdentifierPropertyName = "FileIdentifier";
		#endregion

		#endregion
		#region Used by shared images : Unconsolidated elements? (UI: Image)	
		internal const string MIMEType = "MIMEType";
		/// <summary>
		/// StyleSheetSource holds this same value, so both identifiers give one key.
		/// </summary>
		internal const string Source = "Source";
		#endregion

		internal const string BackgroundRepeat = "BackgroundRepeat";

		internal const string Legend = "Legend";

		// Section Report related
		internal const string NewSection = "NewSection";

		#region Undefined user constant - Configurable?
		internal const string MailMergeFields = "MailMergeFields";
		#endregion

		internal const string DesignTimeBackgroundPropertyName = "DesignTimeBackground";
		/// <summary>
		/// No other value here carries a colon prefix. It therefore never equals
		/// DesignTimeBackgroundPropertyName, even though the rest of the text matches, so compare
		/// the full string including the prefix.
		/// </summary>
		internal const string DesignTimeBackgroundRenderingPropertyName = "report:DesignTimeBackgroundRendering";

		internal const string ThemeUri = "ThemeUri";
		internal const string SubstituteThemeOnSubreport = "SubstituteThemeOnSubreport";
		internal const string InheritStyleSheet = "InheritStyleSheet";
		internal const string ShapeStyle = "ShapeStyle";
		internal const string RowCount = "RowCount";
		internal const string RssExpandedStacked = "RssExpandedStacked";
		internal const string Code49 = "Code49";
		/// <summary>
		/// PDF417 is all capitals, while the Pdf417Options values start with Pdf417. An ordinal
		/// comparison treats the two spellings as different.
		/// </summary>
		internal const string PDF417 = "PDF417";
		internal const string MicroPDF417 = "MicroPDF417";
		internal const string GS1Composite = "GS1Composite";
		internal const string Code128 = "Code128";
		internal const string Uri = "Uri";

		internal const string ShadowOffset = "ShadowOffset";
		internal const string BackgroundHatchType = "BackgroundHatchType";

		// Heading
		internal const string HeadingLevel = "HeadingLevel";
		internal const string NumberingStyle = "NumberingStyle";
		internal const string MaxLevel = "MaxLevel";
		internal const string LeadingChar = "LeadingChar";
		internal const string TextIndent = "TextIndent";

		//Style
		internal const string StyleName = "StyleName";
		internal const string ParentStyle = "ParentStyle";

		// Stylesheets
		internal const string UriSchemeServer = "server";
		/// <summary>
		/// Both stylesheet path pieces are lower case, unlike the capitalised keys elsewhere. An
		/// ordinal comparison against a capitalised spelling will not match them.
		/// </summary>
		internal const string SharedSylesheetsPath = "stylesheets";

		// Excel Render Template
		internal const string AutoMerge = "AutoMergeMode";
		/// <summary>
		/// Holds a namespace-qualified type name as text, and GenerateTemplateMethodName holds a
		/// method name. The compiler checks neither against real code, so moving or renaming that
		/// type or method leaves these strings as they are, and they must be edited by hand.
		/// </summary>
		internal const string TemplateGeneratorTypeName = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.ExcelTemplateGenerator";
		internal const string GenerateTemplateMethodName = "GenerateTemplate";

		/// <summary>
		/// The value is DataRegion without the Name suffix, much as AutoMerge holds AutoMergeMode.
		/// Identifier and value differ in both directions here.
		/// </summary>
		internal const string DataRegionName = "DataRegion";
		internal const string FixedSize = "FixedSize";
		internal const string FixedHeight = "FixedHeight";
		internal const string FixedWidth = "FixedWidth";
		
		// Excel Renderer Format Properties
		internal const string RepeatToFill = "RepeatToFill";
		internal const string OverflowName = "OverflowName";
		
		// VisualDesigner
		internal const string Tag = "Tag";
		internal const string LineColor = "LineColor";
		internal const string LineWeight = "LineWeight";
		internal const string LineStyle = "LineStyle";
		internal const string AnchorBottom = "AnchorBottom";

		// Section Report Textbox 
		// Textbox in Active Report might have different name
		internal const string GdiVerticalFont = "GdiVerticalFont";
		internal const string GdiCharSet = "GdiCharSet";
		internal const string OutputFormat = "OutputFormat";
		internal const string RightToLeft = "RightToLeft";
		internal const string VerticalText = "VerticalText";
		internal const string SectionBased_MultiLine = "MultiLine";
		internal const string Padding = "Padding";
		/// <summary>
		/// Padding and Alignment are single keys. They are distinct from the four side padding keys
		/// and from TextAlign, VerticalAlignment and PictureAlignment.
		/// </summary>
		internal const string Alignment = "Alignment";

		// Label
		internal static string DataElementLabel = "DataElementLabel";

		// Section Report Summary  
		internal const string SummaryFunc = "SummaryFunc";
		internal const string SummaryGroup = "SummaryGroup";
		internal const string SummaryRunning = "SummaryRunning";
		internal const string SummaryType = "SummaryType";
		internal const string DistinctField = "DistinctField";
		internal const string CountNullValues = "CountNullValues";

		// Shapes
		internal const string Angle = "Angle";
		internal const string DataField = "DataField";

		// TextBox
		internal const string HyperLink = "HyperLink";

		/// <summary>
		/// BackColor and BackColor2 are two keys, and the trailing digit is part of the string.
		/// </summary>
		internal const string BackColor = "BackColor";
		internal const string BackColor2 = "BackColor2";
		internal const string BackgroundStyle = "BackgroundStyle";
		internal const string GradientStyle = "GradientStyle";
		internal const string BackgroundPattern = "BackgroundPattern";
		internal const string ForeColor = "ForeColor";
		/// <summary>
		/// The identifier writes UnderLine, but the value is Underline with a lower-case l, so
		/// compare by the value.
		/// </summary>
		internal const string UnderLine = "Underline";
		internal const string Strikeout = "Strikeout";
		internal const string TextJustify = "TextJustify";
		internal const string VerticalAlignment = "VerticalAlignment";

		//HTML specific
		internal const string InputField = "InputField";
		internal const string InputType = "InputType";
		internal const string Readonly = "Readonly";
		internal const string Required = "Required";
		internal const string FieldName = "FieldName";
		internal const string InputMultiline = "Multiline";
		internal const string Password = "Password";
		/// <summary>
		/// InputValue and InputText share values with Value and Text, and InputChecked below shares
		/// one with Checked. An HTML input setting and a general setting of the same word are
		/// therefore one key.
		/// </summary>
		internal const string InputValue = "Value";
		internal const string InputText = "Text";
		internal const string InputChecked = "Checked";
		internal const string CheckStyle = "CheckStyle";
		internal const string SpellCheck = "SpellCheck";


		//PDF Specific
		internal const string FormatString = "FormatString";
		internal const string CheckAlignment = "CheckAlignment";
		internal const string Checked = "Checked";
		internal const string AutoReplaceFields = "AutoReplaceFields";
		internal const string MaxLength = "MaxLength";

		// Barcode
		internal const string SectionBased_ReportName = "ReportName";

		internal const string AutoSize = "AutoSize";
		/// <summary>
		/// CaptionPosition is distinct from Caption, Position and SupplementCaptionPosition.
		/// SectionBased_Rotation and Barcode_Style reuse the Rotation and Style values.
		/// </summary>
		internal const string SectionBased_CaptionPosition = "CaptionPosition";
		internal const string SectionBased_Rotation = "Rotation";
		internal const string Barcode_Style = "Style";

		//Picture
		internal const string Image = "Image";
		internal const string Title = "Title";
		internal const string Description = "Description";
		internal const string PictureAlignment = "PictureAlignment";
		internal const string SizeMode = "SizeMode";

		//ReportSection
		internal const string ColumnCount = "ColumnCount";
		internal const string ColumnDirection = "ColumnDirection";
		internal const string NewPage = "NewPage";
		internal const string NewColumn = "NewColumn";
		internal const string PrintAtBottom = "PrintAtBottom";
		internal const string RepeatStyle = "RepeatStyle";

		//Grouping
		internal const string GroupKeepTogether = "GroupKeepTogether";
		/// <summary>
		/// GroupKeepTogether and ColumnGroupKeepTogether both end with KeepTogether, but each is a
		/// separate key.
		/// </summary>
		internal const string ColumnGroupKeepTogether = "ColumnGroupKeepTogether";
		internal const string UnderlayNext = "UnderlayNext";
		internal const string ColumnLayout = "ColumnLayout";

		#region ReportDefinition Data Provider
		/// <summary>
		/// Provider names are upper-case abbreviations, so a case-sensitive comparison against Json
		/// or Sql will not match them.
		/// </summary>
		internal const string JsonProvider = "JSON";
		internal const string XmlProvider = "XML";
		internal const string OleDbProvider = "OLEDB";
		internal const string CsvProvider = "CSV";
		internal const string SqlProvider = "SQL";
		internal const string OdbcProvider = "ODBC";
		#endregion

		internal const string CloseBorder = "CloseBorder";

		/// <summary>
		/// The value is two double-quote characters, not an empty string. Its length is 2, so
		/// string.IsNullOrEmpty returns false for it.
		/// </summary>
		public const string EmptyExpression = "\"\"";
		/// <summary>
		/// This is the only integer member. As a const it is inlined into each caller at compile
		/// time, and this file states no unit for 16.
		/// </summary>
		public const int RowHeaderWidth = 16;

		/// <summary>
		/// EncodeMailMergeFields and DockOutsideViewport, like DataElementLabel above, are static
		/// fields, not constants. Their values are read at run time, any code with access can
		/// reassign them, and they cannot be used as switch case labels or attribute arguments.
		/// </summary>
		internal static string EncodeMailMergeFields = "EncodeMailMergeFields";
		internal static string DockOutsideViewport = "DockOutsideViewport";
	}
}
