/*
 * Holds the string keys the designer uses to name report properties, serialized elements, style
 * attributes, barcode options, theme and stylesheet settings and data provider identifiers. It
 * also holds one integer width and one MIME type, so callers share one definition instead of
 * repeating literals. The class has no logic and no instance state. Every member is a compile-time
 * constant except the static string fields EncodeMailMergeFields, DataElementLabel and
 * DockOutsideViewport. Several constants share the same text under different names; for example
 * Value, StyleSheetValue, CompositeValue and InputValue are all "Value". Code that maps a text
 * back to a member therefore cannot tell those apart.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    /// Because the class itself is internal, members marked public here are visible no further than
    /// the internal ones: only this assembly and any assembly it grants internal access to. Const
    /// values are copied into the calling code when it is compiled, so after changing a value every
    /// project that uses it must be rebuilt.
    /// </summary>
    internal static class jw
    {
        /// <summary>
        /// From here through Plots every member is public. In most of them the text equals the
        /// identifier, so searching for either one finds the other. The exceptions are the aliases
        /// noted below, whose identifier and text differ.
        /// </summary>
        public const string Layers = "Layers";
        public const string ActiveLayer = "ActiveLayer";
        public const string Location = "Location";
        public const string NWRatio = "NWRatio";
        public const string Sizing = "Sizing";
        public const string DataElementStyle = "DataElementStyle";
        public const string DynamicSeries = "DynamicSeries";
        public const string DynamicCategories = "DynamicCategories";
        public const string StaticCategories = "StaticCategories";
        public const string StaticSeries = "StaticSeries";
        /// <summary>
        /// The plural keys (SeriesGroupings, CategoryGroupings) and the singular keys below them
        /// are separate strings that differ only by the trailing s. Ordinary string equality never
        /// treats one as the other.
        /// </summary>
        public const string SeriesGroupings = "SeriesGroupings";
        public const string CategoryGroupings = "CategoryGroupings";
        public const string CategoryGrouping = "CategoryGrouping";
        public const string SeriesGrouping = "SeriesGrouping";
        public const string Grouping = "Grouping";
        public const string Group = "Group";
        public const string Sorting = "Sorting";
        public const string StaticMember = "StaticMember";
        public const string Label = "Label";
        /// <summary>
        /// This is the bare "Name" key. ComponentName, ReportName and DataElementName further down
        /// are separate literals, so a comparison against this one does not match them.
        /// </summary>
        public const string Name = "Name";
        public const string Visibility = "Visibility";
        public const string ToolTip = "ToolTip";
        public const string RepeatWith = "RepeatWith";
        public const string Bookmark = "Bookmark";
        public const string DataElementName = "DataElementName";
        public const string DataElementOutput = "DataElementOutput";
        public const string Parent = "Parent";
        public const string ComponentSize = "ComponentSize";
        public const string ComponentLocation = "ComponentLocation";
        public const string ChartData = "ChartData";
        public const string DisplayTypeSelector = "DisplayTypeSelector";
        /// <summary>
        /// CompositeType further down has the same text "Type", so the two keys are interchangeable
        /// wherever only the string is compared.
        /// </summary>
        public const string Type = "Type";
        public const string Subtype = "Subtype";
        /// <summary>
        /// Barcode_Style near the end of the class also holds "Style". A lookup by text finds
        /// whichever entry the caller registered under that string.
        /// </summary>
        public const string Style = "Style";
        public const string Header = "Header";
        public const string Footer = "Footer";
        public const string PrintOnFirstPage = "PrintOnFirstPage";
        public const string PrintOnLastPage = "PrintOnLastPage";
        public const string Code = "Code";
        public const string DataValues = "DataValues";
        public const string DataSets = "DataSets";
        public const string DataSources = "DataSources";
        /// <summary>
        /// Four members share this text: Value, StyleSheetValue, CompositeValue and InputValue. A
        /// dictionary keyed by these constants therefore holds only one entry for all of them.
        /// </summary>
        public const string Value = "Value";
        public const string Color = "Color";
        public const string BackgroundColor = "BackgroundColor";
        /// <summary>
        /// Top, Left, Width and Height are bare names. The border keys such as BorderColorTop and
        /// BorderWidthLeft are written out as whole literals, not built by joining an edge name
        /// onto a prefix. Editing an edge name here leaves those keys unchanged.
        /// </summary>
        public const string Top = "Top";
        public const string Left = "Left";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string PageSize = "PageSize";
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
        public const string StyleSheet = "StyleSheet";
        public const string References = "References";
        public const string CodeModules = "CodeModules";
        public const string Themes = "Themes";
        public const string GridSpacing = "GridSpacing";
        public const string ColumnSpacing = "ColumnSpacing";
        public const string Right = "Right";
        public const string Bottom = "Bottom";
        /// <summary>
        /// Default, TopLeft, TopRight, BottomLeft and BottomRight sit beside Right and Bottom as
        /// standalone names. The per-edge border keys further down spell "Default" into their own
        /// literals rather than using this constant.
        /// </summary>
        public const string Default = "Default";
        public const string TopLeft = "TopLeft";
        public const string TopRight = "TopRight";
        public const string BottomLeft = "BottomLeft";
        public const string BottomRight = "BottomRight";
        public const string DefaultValue = "DefaultValue";
        public const string DataType = "DataType";
        public const string Prompt = "Prompt";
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
        /// MultiValue and Multiline differ only after "Multi", so they must be compared as whole
        /// strings, not by prefix.
        /// </summary>
        public const string MultiValue = "MultiValue";
        /// <summary>
        /// InputMultiline has the same text. The section-based SectionBased_MultiLine uses
        /// "MultiLine" with a capital L, which ordinal comparison treats as a different key; only a
        /// case-insensitive comparison would merge them.
        /// </summary>
        public const string Multiline = "Multiline";
        public const string AllowBlank = "AllowBlank";
        public const string Nullable = "Nullable";
        public const string Hidden = "Hidden";
        public const string AutoRefresh = "AutoRefresh";
        public const string ComponentName = "ComponentName";
        public const string ChartValueAxes = "ChartValueAxes";
        public const string DataCollectioName = "DataCollectionName";
        public const string Details = "Details";
        public const string Filters = "Filters";
        public const string ChartCustomPaletteColors = "ChartCustomPaletteColors";
        public const string Parameters = "Parameters";
        public const string GroupExpressions = "GroupExpressions";
        public const string PageBreakAtStart = "PageBreakAtStart";
        public const string PageBreakAtEnd = "PageBreakAtEnd";
        public const string Condition = "Condition";
        public const string Direction = "Direction";
        public const string WrapMode = "WrapMode";
        public const string SortExpression = "SortExpression";
        public const string TableGroups = "TableGroups";
        public const string ToggleItem = "ToggleItem";
        public const string DataInstanceElementOutput = "DataInstanceElementOutput";
        public const string DataInstanceName = "DataInstanceName";
        public const string KeepTogether = "KeepTogether";
        public const string PreventOrphanedHeader = "PreventOrphanedHeader";
        public const string PreventOrphanedFooter = "PreventOrphanedFooter";
        public const string RepeatOnNewPage = "RepeatOnNewPage";
        public const string DetailDataElementName = "DetailDataElementName";
        public const string DetailDataElementOutput = "DetailDataElementOutput";
        public const string DetailDataCollectioName = "DetailDataCollectionName";
        public const string FillPage = "FillPage";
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
        public const string UprightInVerticalText = "UprightInVerticalText";
        public const string Format = "Format";
        /// <summary>
        /// The equal sign here has no space before it, as it does on the next line; the value is
        /// the plain literal either way.
        /// </summary>
        public const string DisplayFormat= "DisplayFormat";
        public const string LabelsTextOrientation= "LabelsTextOrientation";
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
        public const string Min = "Min";
        public const string Max = "Max";
        public const string LogScale = "LogScale";
        public const string Scalar = "Scalar";
        public const string CrossAt = "CrossAt";
        public const string AngledLabels = "AngledLabels";
        public const string Margin = "Margin";
        public const string Margins = "Margins";
        public const string Interlaced = "Interlaced";
        public const string Reverse = "Reverse";
        public const string Layout = "Layout";
        public const string InsidePlotArea = "InsidePlotArea";
        public const string Enabled = "Enabled";
        public const string Inclination = "Inclination";
        /// <summary>
        /// SectionBased_Rotation near the end also holds "Rotation", so that alias and this key are
        /// the same string.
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
        public const string CellDataElementName = "CellDataElementName";
        public const string CellDataElementOutput = "CellDataElementOutput";
        public const string GroupsBeforeRowHeaders = "GroupsBeforeRowHeaders";
        public const string LayoutDirection = "LayoutDirection";
        public const string RowGroupings = "RowGroupings";
        public const string ColumnGroupings = "ColumnGroupings";
        public const string TextAlign = "TextAlign";
        public const string Font = "Font";
        public const string TextDecoration = "TextDecoration";
        public const string BorderColor = "BorderColor";
        /// <summary>
        /// Each border attribute has six keys: the bare name, a Default variant and one per edge
        /// (Left, Right, Top, Bottom). This applies to the color here and to BorderStyle and
        /// BorderWidth below. Adding an edge means adding a literal to all three groups.
        /// </summary>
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
        /// <summary>
        /// Each key from BackgroundImageSource to BackgroundImageBackgroundRepeat is a generic key
        /// (Source, Value, MIMEType or BackgroundRepeat, declared later) with "BackgroundImage"
        /// placed in front. The prefixed and generic forms therefore never collide.
        /// </summary>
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
        /// <summary>
        /// VerticalAlign here and VerticalAlignment in the text-layout group are two distinct keys.
        /// Neither is an alias of the other.
        /// </summary>
        public const string VerticalAlign = "VerticalAlign";
        public const string Language = "Language";
        public const string UnicodeBiDi = "UnicodeBiDi";
        public const string Calendar = "Calendar";
        public const string NumeralLanguage = "NumeralLanguage";
        public const string NumeralVariant = "NumeralVariant";
        /// <summary>
        /// SectionBased_ReportName further down is the same text "ReportName".
        /// </summary>
        public const string ReportName = "ReportName";
        public const string Columns = "Columns";
        public const string Column = "Column";
        public const string Row = "Row";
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
        /// StyleSheetSource and StyleSheetValue hold only "Source" and "Value", with no stylesheet
        /// prefix. They equal the generic Source key and the generic Value key, so the identifier,
        /// not the text, carries the stylesheet meaning.
        /// </summary>
        public const string StyleSheetSource = "Source";
        public const string StyleSheetValue = "Value";
        /// <summary>
        /// CompactionMode, Versoin, SegmentIndex, SegmentCount and FileID are the bare option
        /// names. The MicroPDF417 options further down store the same names with "MicroPDF417" in
        /// front.
        /// </summary>
        public const string CompactionMode = "CompactionMode";
        /// <summary>
        /// The text is "Version", identical to the internal Version key further down. Both members
        /// produce the same string.
        /// </summary>
        public const string Versoin = "Version";
        public const string SegmentIndex = "SegmentIndex";
        public const string SegmentCount = "SegmentCount";
        public const string FileID = "FileID";
        /// <summary>
        /// CompositeType and CompositeValue reduce to the generic "Type" and "Value". The GS1
        /// composite keys further down use the prefixed "GS1CompositeType" and "GS1CompositeValue"
        /// instead.
        /// </summary>
        public const string CompositeType = "Type";
        public const string CompositeValue = "Value";
        public const string ConsumeWhiteSpace = "ConsumeWhiteSpace";
        /// <summary>
        /// Plots is plural and Plot further down is singular. They are separate keys, like the
        /// grouping pairs.
        /// </summary>
        public const string Plots = "Plots";

        /// <summary>
        /// Most members from here on are internal. The exceptions are EmptyExpression,
        /// RowHeaderWidth and SvgMimeType, which are public.
        /// </summary>
        internal const string ComponentBounds = "ComponentBounds";
        internal const string ID = "ID";
        /// <summary>
        /// InputText in the Input group has the same text "Text", so the two cannot be told apart
        /// by value.
        /// </summary>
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
        /// <summary>
        /// RowCount and RssExpandedStacked further down are separate keys. This combined name is
        /// not built by joining them.
        /// </summary>
        internal const string RssExpandedStackedRowCount = "RssExpandedStackedRowCount";
        /// <summary>
        /// Barcode option keys differ in how they keep the option-class part of their names. The
        /// Pdf417 keys store "Pdf417Options..." with "Options" kept. The MicroPDF417, GS1Composite,
        /// Ean128Fnc1 and Code49 keys drop "Options", for example "MicroPDF417CompactionMode". The
        /// Code128 keys drop the whole prefix, for example "Dpi". Match the stored text, not the
        /// identifier.
        /// </summary>
        internal const string Pdf417OptionsColumns = "Pdf417OptionsColumns";
        internal const string Pdf417OptionsRows = "Pdf417OptionsRows";
        internal const string Pdf417OptionsCompactionMode = "Pdf417OptionsCompactionMode";
        internal const string Pdf417OptionsErrorCorrectionLevel = "Pdf417OptionsErrorCorrectionLevel";
        internal const string Pdf417OptionsType = "Pdf417OptionsType";
        internal const string MicroPDF417OptionsCompactionMode = "MicroPDF417CompactionMode";
        internal const string MicroPDF417OptionsVersion = "MicroPDF417Version";
        internal const string MicroPDF417OptionsSegmentIndex = "MicroPDF417SegmentIndex";
        internal const string MicroPDF417OptionsSegmentCount = "MicroPDF417SegmentCount";
        internal const string MicroPDF417OptionsFileID = "MicroPDF417FileID";
        internal const string GS1CompositeOptionsType = "GS1CompositeType";
        internal const string GS1CompositeOptionsValue = "GS1CompositeValue";
        /// <summary>
        /// MaxiCodeMode is a distinct key from the generic Mode on the next lines.
        /// </summary>
        internal const string MaxiCode = "MaxiCode";
        internal const string MaxiCodeMode = "MaxiCodeMode";
        internal const string Mode = "Mode";
        internal const string QRCode = "QRCode";
        internal const string MicroQRCode = "MicroQRCode";
        internal const string Connection = "Connection";
        internal const string ConnectionNumber = "ConnectionNumber";
        internal const string Mask = "Mask";
        internal const string Model = "Model";
        /// <summary>
        /// Versoin in the public block holds this same text.
        /// </summary>
        internal const string Version = "Version";
        internal const string EncodingCodePage = "EncodingCodePage";
        internal const string Ean128Fnc1OptionsDpi = "Ean128Fnc1Dpi";
        internal const string Ean128Fnc1OptionsModuleSize = "Ean128Fnc1ModuleSize";
        internal const string Ean128Fnc1OptionsBarAdjust = "Ean128Fnc1BarAdjust";
        /// <summary>
        /// The Code128 option texts are just "Dpi", "ModuleSize" and "BarAdjust", with no symbology
        /// prefix. The Ean128Fnc1 variants above are the only ones of the two that are prefixed.
        /// </summary>
        internal const string Code128OptionsDpi = "Dpi";
        internal const string Code128OptionsModuleSize = "ModuleSize";
        internal const string Code128OptionsBarAdjust = "BarAdjust";
        internal const string Code49OptionsGrouping = "Code49Grouping";
        internal const string Code49OptionsGroupNumber = "Code49GroupNumber";
        internal const string Aztec = "Aztec";
        internal const string ErrorCorrection = "ErrorCorrection";
        internal const string DataMatrix = "DataMatrix";
        /// <summary>
        /// These identifiers end in "PropertyName", but the stored texts do not.
        /// EccModePropertyName is just "EccMode", and the rest follow the same pattern.
        /// </summary>
        internal const string EccModePropertyName = "EccMode";
        internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
        internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
        internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
        internal const string StructuredAppendPropertyName = "StructuredAppend";
        internal const string StructureNumberPropertyName = "StructureNumber";
        internal const string FileIdentifierPropertyName = "FileIdentifier";
        /// <summary>
        /// MIMEType, Source and BackgroundRepeat are the generic forms of the
        /// BackgroundImage-prefixed keys in the public block. Source also equals StyleSheetSource.
        /// </summary>
        internal const string MIMEType = "MIMEType";
        internal const string Source= "Source";
        internal const string BackgroundRepeat = "BackgroundRepeat";
        internal const string GlobalLegend = "GlobalLegend";
        internal const string Legend = "Legend";
        internal const string Plot = "Plot";
        internal const string PlotArea = "PlotArea";
        internal const string XAxis = "XAxis";
        internal const string YAxis = "YAxis";
        internal const string NewSection = "NewSection"; 
        /// <summary>
        /// The text is two double-quote characters, so its length is 2 and it is not string.Empty.
        /// Comparing it with an empty string never succeeds.
        /// </summary>
        public const string EmptyExpression = "\"\"";
        
        //mailmerge fields
        internal const string MailMergeFields = "MailMergeFields";
        /// <summary>
        /// This is a static field, not a const. Callers read it at run time and any code in the
        /// assembly can reassign it. It cannot be used where a constant is required, such as a
        /// switch case label or an attribute argument. DataElementLabel and DockOutsideViewport
        /// share these properties.
        /// </summary>
        internal static string EncodeMailMergeFields = "EncodeMailMergeFields";

        internal static string DataElementLabel = "DataElementLabel";

        internal const string DesignTimeBackgroundPropertyName = "DesignTimeBackground";

        /// <summary>
        /// Unlike the DesignTimeBackground key above, this text carries a "report:" prefix before
        /// the colon. The two never compare equal even though they share a name stem.
        /// </summary>
        internal const string DesignTimeBackgroundRenderingPropertyName = "report:DesignTimeBackgroundRendering";

        /// <summary>
        /// ThemeUri, Theme, SubstituteThemeOnSubreport and InheritStyleSheet are separate keys.
        /// Theme is the singular of the public Themes key and is distinct from it.
        /// </summary>
        internal const string ThemeUri = "ThemeUri";
        internal const string Theme = "Theme";
        internal const string SubstituteThemeOnSubreport = "SubstituteThemeOnSubreport";
        internal const string InheritStyleSheet = "InheritStyleSheet";
        
        internal const string ShapeStyle = "ShapeStyle";
        
        /// <summary>
        /// From ErrorLevel to Code128 are symbology and option names. Several of them (PDF417,
        /// MicroPDF417, GS1Composite, Code128, Code49) also appear as prefixes inside the option
        /// keys above, written there as whole literals.
        /// </summary>
        internal const string ErrorLevel = "ErrorLevel";
        internal const string RowCount = "RowCount";
        internal const string RssExpandedStacked = "RssExpandedStacked";
        internal const string Code49 = "Code49";
        internal const string PDF417 = "PDF417";
        internal const string MicroPDF417 = "MicroPDF417";
        internal const string GS1Composite = "GS1Composite";
        internal const string Code128 = "Code128";
        
        internal const string Uri = "Uri";
        internal const string ShadowOffset = "ShadowOffset";

        internal const string BackgroundHatchType = "BackgroundHatchType";

        /// <summary>
        /// This is the only integer member; every other member is a string. Being a public const,
        /// its value is compiled into callers.
        /// </summary>
        public const int RowHeaderWidth = 16;

        internal const string HeadingLevel = "HeadingLevel";
        internal const string NumberingStyle = "NumberingStyle";
        internal const string MaxLevel = "MaxLevel";
        internal const string LeadingChar = "LeadingChar";
        internal const string TextIndent = "TextIndent";

        internal const string StyleName = "StyleName";
        internal const string ParentStyle = "ParentStyle";

        /// <summary>
        /// This is the standard media type string for SVG images, written in lower case.
        /// </summary>
        public const string SvgMimeType = "image/svg+xml";

        // Cloud Storage

        internal const string UriSchemeServer = "server";
        /// <summary>
        /// Both cloud storage texts are lower case, with no separators. Code that builds a scheme
        /// or path from them must add the ":" or "/" itself.
        /// </summary>
        internal const string SharedSylesheetsPath = "stylesheets";
       
        //Excel
        internal const string AutoMerge = "AutoMergeMode";
        internal const string PaperOrientation = "PaperOrientation";
        /// <summary>
        /// These hold a fully qualified type name and a method name as plain text. The compiler
        /// checks neither against any type, so renaming the type or method elsewhere leaves these
        /// strings unchanged.
        /// </summary>
        internal const string TemplateGeneratorTypeName = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.ExcelTemplateGenerator";
        internal const string GenerateTemplateMethodName = "GenerateTemplate";
        internal const string DataRegionName = "DataRegion";
        
        /// <summary>
        /// FixedSize, FixedHeight and FixedWidth are three independent keys; none is derived from
        /// the others.
        /// </summary>
        internal const string FixedSize = "FixedSize";
        internal const string FixedHeight = "FixedHeight";
        internal const string FixedWidth = "FixedWidth";
        internal const string RepeatToFill = "RepeatToFill";
        internal const string OverflowName = "OverflowName";
        
        // shape
        internal const string Tag = "Tag";
        /// <summary>
        /// LineColor, LineWeight and LineStyle are separate names from the border keys above. A
        /// shape line setting does not match a BorderColor or BorderStyle key.
        /// </summary>
        internal const string LineColor = "LineColor";
        internal const string LineWeight = "LineWeight";
        internal const string LineStyle = "LineStyle";

        //FormBase
        internal const string AnchorBottom = "AnchorBottom";
        
        //TextBox
        internal const string GdiVerticalFont = "GdiVerticalFont";
        /// <summary>
        /// GdiCharSet, OutputFormat, RightToLeft and VerticalText hold texts equal to their
        /// identifiers. VerticalText is distinct from the WritingMode and UprightInVerticalText
        /// keys above.
        /// </summary>
        internal const string GdiCharSet = "GdiCharSet";
        internal const string OutputFormat = "OutputFormat";
        internal const string RightToLeft = "RightToLeft";
        internal const string VerticalText = "VerticalText";

        //sectionbased
        internal const string SectionBased_MultiLine = "MultiLine";

        //prop
        internal const string Padding = "Padding";
        /// <summary>
        /// Alignment is a separate key from TextAlign, VerticalAlign and the alignment keys further
        /// down.
        /// </summary>
        internal const string Alignment = "Alignment";
        /// <summary>
        /// The four Summary keys share the "Summary" prefix but are complete literals. Each must be
        /// matched whole.
        /// </summary>
        internal const string SummaryFunc = "SummaryFunc";
        internal const string SummaryGroup = "SummaryGroup";
        internal const string SummaryRunning = "SummaryRunning";
        internal const string SummaryType = "SummaryType";
        internal const string DistinctField = "DistinctField";
        internal const string CountNullValues = "CountNullValues";

        //shape,layout
        internal const string Angle = "Angle";

        //mailmergefields
        internal const string DataField = "DataField";

        // Hyperlink
        internal const string HyperLink = "HyperLink";

        //basecontrol
        internal const string BackColor = "BackColor";
        /// <summary>
        /// BackColor2 differs from the base BackColor key only by the trailing digit.
        /// </summary>
        internal const string BackColor2 = "BackColor2";
        internal const string BackgroundStyle = "BackgroundStyle";
        internal const string GradientStyle = "GradientStyle";
        internal const string BackgroundPattern = "BackgroundPattern";
        internal const string ForeColor= "ForeColor";
        internal const string DoubleUnderline = "DoubleUnderline";
        /// <summary>
        /// The identifier is written UnderLine, but the text is "Underline" with a lower-case l.
        /// Only the text matters when comparing.
        /// </summary>
        internal const string UnderLine = "Underline";
        internal const string Strikeout = "Strikeout";

        //text,layout
        internal const string TextJustify = "TextJustify";
        /// <summary>
        /// VerticalAlignment is distinct from the VerticalAlign key in the public block. A setting
        /// stored under one is not found under the other.
        /// </summary>
        internal const string VerticalAlignment = "VerticalAlignment";

        //Input
        internal const string InputField = "InputField";
        /// <summary>
        /// In the Input group, InputMultiline, InputValue, InputText and InputChecked hold the same
        /// texts as the general Multiline, Value, Text and Checked keys. Only their identifiers
        /// mark them as input-field properties.
        /// </summary>
        internal const string InputType = "InputType";
        internal const string TabIndex = "TabIndex";
        internal const string Readonly = "Readonly";
        internal const string Required = "Required";
        internal const string FieldName = "FieldName";
        internal const string InputMultiline = "Multiline";
        internal const string Password = "Password";
        internal const string InputValue = "Value";
        internal const string InputText = "Text";
        internal const string InputChecked = "Checked";
        internal const string CheckStyle = "CheckStyle";

        //EditableTextBox
        internal const string SpellCheck = "SpellCheck";
        internal const string FormatString = "FormatString";

        //Check,Radio Button
        internal const string CheckAlignment = "CheckAlignment";
        /// <summary>
        /// InputChecked above holds the same text "Checked".
        /// </summary>
        internal const string Checked = "Checked";

        //Input
        internal const string AutoReplaceFields = "AutoReplaceFields";
        /// <summary>
        /// MaxLength is stored as a key name only; no limit value is defined here.
        /// </summary>
        internal const string MaxLength = "MaxLength";

        //basectrlsectionbased
        internal const string SectionBased_ReportName = "ReportName";

        // Barcode 
        internal const string AutoSize = "AutoSize";
        internal const string CheckSumEnabled = "CheckSumEnabled";
        /// <summary>
        /// The text is "CaptionPosition", which differs from both CaptionLocation and
        /// SupplementCaptionPosition in the barcode block.
        /// </summary>
        internal const string SectionBased_CaptionPosition = "CaptionPosition";
        /// <summary>
        /// SectionBased_Rotation and Barcode_Style hold the same texts as the public Rotation and
        /// Style keys.
        /// </summary>
        internal const string SectionBased_Rotation = "Rotation";
        internal const string Barcode_Style = "Style";

        // image
        internal const string Image = "Image";
        /// <summary>
        /// Title and Description are plain keys, distinct from Caption and ToolTip in the public
        /// block.
        /// </summary>
        internal const string Title = "Title";
        internal const string Description = "Description";
        internal const string PictureAlignment = "PictureAlignment";
        internal const string SizeMode = "SizeMode";

        // List
        internal const string ColumnCount = "ColumnCount";
        /// <summary>
        /// ColumnDirection is separate from the general Direction key. ColumnCount is separate from
        /// Columns.
        /// </summary>
        internal const string ColumnDirection = "ColumnDirection";
        internal const string NewPage = "NewPage";
        internal const string NewColumn = "NewColumn";
        internal const string PrintAtBottom = "PrintAtBottom";
        internal const string RepeatStyle = "RepeatStyle";

        // Table 
        internal const string GroupKeepTogether = "GroupKeepTogether";
        /// <summary>
        /// ColumnGroupKeepTogether, GroupKeepTogether and the public KeepTogether are three
        /// separate keys.
        /// </summary>
        internal const string ColumnGroupKeepTogether = "ColumnGroupKeepTogether";

        // Textbox
        internal const string UnderlayNext = "UnderlayNext";
        /// <summary>
        /// ColumnLayout is separate from the general Layout and LayoutDirection keys.
        /// </summary>
        internal const string ColumnLayout = "ColumnLayout";

        // Data Source
        internal const string JsonProvider = "JSON";
        /// <summary>
        /// All provider names are upper case, so an ordinal comparison against mixed-case text such
        /// as "Json" does not match. Any case-insensitive handling has to be done by the caller.
        /// </summary>
        internal const string XmlProvider = "XML";
        internal const string OleDbProvider = "OLEDB";
        internal const string CsvProvider = "CSV";
        internal const string SqlProvider = "SQL";
        internal const string SqliteProvider = "SQLITE";
        internal const string OdbcProvider = "ODBC";
        internal const string OracleProvider = "ORACLE";
        internal const string PostgreSqlProvider = "POSTGRESQL";
        internal const string MySqlProvider = "MYSQL";
        internal const string ExcelProvider = "EXCEL";
        
        // PageLayoutEditor     
        internal static string DockOutsideViewport = "DockOutsideViewport";

        // Table
        internal const string CloseBorder = "CloseBorder";
    }
}
