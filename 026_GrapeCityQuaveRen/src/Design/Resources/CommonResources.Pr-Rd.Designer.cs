namespace GrapeCity.QuaveRen.Design.Resources {
    
    
    internal partial class CommonResources {
        
        /// <summary>
        ///   Look up a localized string similar to Format.
        /// </summary>
        internal static string PropertyFormat {
            get {
                return ResourceManager.GetString("PropertyFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates how to display the contents of this text box or field..
        /// </summary>
        internal static string PropertyFormatDescription {
            get {
                return ResourceManager.GetString("PropertyFormatDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Frozen Columns.
        /// </summary>
        internal static string PropertyFrozenColumns {
            get {
                return ResourceManager.GetString("PropertyFrozenColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The number of columns that remain unscrollable..
        /// </summary>
        internal static string PropertyFrozenColumnsDescription {
            get {
                return ResourceManager.GetString("PropertyFrozenColumnsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Frozen Rows.
        /// </summary>
        internal static string PropertyFrozenRows {
            get {
                return ResourceManager.GetString("PropertyFrozenRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The number of rows that remain unscrollable..
        /// </summary>
        internal static string PropertyFrozenRowsDescription {
            get {
                return ResourceManager.GetString("PropertyFrozenRowsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Gauge Mode.
        /// </summary>
        internal static string PropertyGridMode {
            get {
                return ResourceManager.GetString("PropertyGridMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Spacing.
        /// </summary>
        internal static string PropertyGridSpacing {
            get {
                return ResourceManager.GetString("PropertyGridSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the amount of vertical space between the dots..
        /// </summary>
        internal static string PropertyGridSpacingDescription {
            get {
                return ResourceManager.GetString("PropertyGridSpacingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Group Expressions.
        /// </summary>
        internal static string PropertyGroupExpressions {
            get {
                return ResourceManager.GetString("PropertyGroupExpressions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the expressions that are evaluated in the scope of this group..
        /// </summary>
        internal static string PropertyGroupExpressionsDescription {
            get {
                return ResourceManager.GetString("PropertyGroupExpressionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Grouping.
        /// </summary>
        internal static string PropertyGrouping {
            get {
                return ResourceManager.GetString("PropertyGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates grouping of data..
        /// </summary>
        internal static string PropertyGroupingDescription {
            get {
                return ResourceManager.GetString("PropertyGroupingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Grouping and sorting.
        /// </summary>
        internal static string PropertyGroupingSorting {
            get {
                return ResourceManager.GetString("PropertyGroupingSorting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates grouping and sorting of data..
        /// </summary>
        internal static string PropertyGroupingSortingDescription {
            get {
                return ResourceManager.GetString("PropertyGroupingSortingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Groups Before Row Headers.
        /// </summary>
        internal static string PropertyGroupsBeforeRowHeaders {
            get {
                return ResourceManager.GetString("PropertyGroupsBeforeRowHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The number of grouping indentations in the matrix that appear to the left of the row headings..
        /// </summary>
        internal static string PropertyGroupsBeforeRowHeadersDescription {
            get {
                return ResourceManager.GetString("PropertyGroupsBeforeRowHeadersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Header.
        /// </summary>
        internal static string PropertyHeader {
            get {
                return ResourceManager.GetString("PropertyHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates Column header configuration for this table..
        /// </summary>
        internal static string PropertyHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyHeaderDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Hidden.
        /// </summary>
        internal static string PropertyHidden {
            get {
                return ResourceManager.GetString("PropertyHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to HTML Element.
        /// </summary>
        internal static string PropertyHtml {
            get {
                return ResourceManager.GetString("PropertyHtml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates how to handle HTML in this text box or field..
        /// </summary>
        internal static string PropertyHtmlDescription {
            get {
                return ResourceManager.GetString("PropertyHtmlDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Align Horizontally.
        /// </summary>
        internal static string PropertyImageHorizontalAlign {
            get {
                return ResourceManager.GetString("PropertyImageHorizontalAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Horizontal alignment options..
        /// </summary>
        internal static string PropertyImageHorizontalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyImageHorizontalAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Image.
        /// </summary>
        internal static string PropertyImageValue {
            get {
                return ResourceManager.GetString("PropertyImageValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the value for this image..
        /// </summary>
        internal static string PropertyImageValueDescription {
            get {
                return ResourceManager.GetString("PropertyImageValueDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Align Vertically.
        /// </summary>
        internal static string PropertyImageVerticalAlign {
            get {
                return ResourceManager.GetString("PropertyImageVerticalAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Vertical alignment options..
        /// </summary>
        internal static string PropertyImageVerticalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyImageVerticalAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Inherit stylesheet.
        /// </summary>
        internal static string PropertyInheritStyleSheet {
            get {
                return ResourceManager.GetString("PropertyInheritStyleSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether a subreport uses the stylesheet of its  parent report. Applies to Subreports only..
        /// </summary>
        internal static string PropertyInheritStyleSheetDescription {
            get {
                return ResourceManager.GetString("PropertyInheritStyleSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the expression that provides the tool tip for this field..
        /// </summary>
        internal static string PropertyInputFieldToolTipDescription {
            get {
                return ResourceManager.GetString("PropertyInputFieldToolTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Keep together on one page if possible.
        /// </summary>
        internal static string PropertyKeepTogether {
            get {
                return ResourceManager.GetString("PropertyKeepTogether", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to keep content in the group or row on a single page..
        /// </summary>
        internal static string PropertyKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyKeepTogetherDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Label.
        /// </summary>
        internal static string PropertyLabel {
            get {
                return ResourceManager.GetString("PropertyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the expression that provides a label for this field..
        /// </summary>
        internal static string PropertyLabelDescription {
            get {
                return ResourceManager.GetString("PropertyLabelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Language.
        /// </summary>
        internal static string PropertyLanguage {
            get {
                return ResourceManager.GetString("PropertyLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the language to use to display text in this text box..
        /// </summary>
        internal static string PropertyLanguageDescription {
            get {
                return ResourceManager.GetString("PropertyLanguageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Layer name.
        /// </summary>
        internal static string PropertyLayerName {
            get {
                return ResourceManager.GetString("PropertyLayerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The name of the layer in which this chart element displays. Applies to Chart Element (Data, Rectangle, Text Box) only..
        /// </summary>
        internal static string PropertyLayerNameDescription {
            get {
                return ResourceManager.GetString("PropertyLayerNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Series Grouping Layers.
        /// </summary>
        internal static string PropertyLayers {
            get {
                return ResourceManager.GetString("PropertyLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the names of the different layers that are combined to compose a single custom stacked chart or 3D chart.  Applies to Chart Layers only..
        /// </summary>
        internal static string PropertyLayersDescription {
            get {
                return ResourceManager.GetString("PropertyLayersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Layout direction of netdwork.
        /// </summary>
        internal static string PropertyLayoutDirection {
            get {
                return ResourceManager.GetString("PropertyLayoutDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the layout directions of the network. Applies to Network Charts only..
        /// </summary>
        internal static string PropertyLayoutDirectionDescription {
            get {
                return ResourceManager.GetString("PropertyLayoutDirectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Legend.
        /// </summary>
        internal static string PropertyLegend {
            get {
                return ResourceManager.GetString("PropertyLegend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the configuration of the legend in this chart..
        /// </summary>
        internal static string PropertyLegendDescription {
            get {
                return ResourceManager.GetString("PropertyLegendDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Configures the levels in the tables..
        /// </summary>
        internal static string PropertyLevelsDescription {
            get {
                return ResourceManager.GetString("PropertyLevelsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Line Color.
        /// </summary>
        internal static string PropertyLineColor {
            get {
                return ResourceManager.GetString("PropertyLineColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the color for the lines in the polygon. Applies to Map Polygon only..
        /// </summary>
        internal static string PropertyLineColorDescription {
            get {
                return ResourceManager.GetString("PropertyLineColorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Line Height.
        /// </summary>
        internal static string PropertyLineHeight {
            get {
                return ResourceManager.GetString("PropertyLineHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the line height for the text in this text box..
        /// </summary>
        internal static string PropertyLineHeightDescription {
            get {
                return ResourceManager.GetString("PropertyLineHeightDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Line Style.
        /// </summary>
        internal static string PropertyLineStyle {
            get {
                return ResourceManager.GetString("PropertyLineStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the line style of the inner dots. Applies to Map Dot Density Layer objects only..
        /// </summary>
        internal static string PropertyLineStyleDescription {
            get {
                return ResourceManager.GetString("PropertyLineStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Line Width.
        /// </summary>
        internal static string PropertyLineWidth {
            get {
                return ResourceManager.GetString("PropertyLineWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the width for the lines in the polygon..
        /// </summary>
        internal static string PropertyLineWidthDescription {
            get {
                return ResourceManager.GetString("PropertyLineWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Link to Child.
        /// </summary>
        internal static string PropertyLinkToChild {
            get {
                return ResourceManager.GetString("PropertyLinkToChild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates a field that matches a parent expression.  Applies to Drill-Through only..
        /// </summary>
        internal static string PropertyLinkToChildDescription {
            get {
                return ResourceManager.GetString("PropertyLinkToChildDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Location.
        /// </summary>
        internal static string PropertyLocation {
            get {
                return ResourceManager.GetString("PropertyLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the geographic location of the marker or the center of the polygon. Applies to Map Marker or Map Polygon only..
        /// </summary>
        internal static string PropertyLocationDescription {
            get {
                return ResourceManager.GetString("PropertyLocationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Mail merge.
        /// </summary>
        internal static string PropertyMailMerge {
            get {
                return ResourceManager.GetString("PropertyMailMerge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to honor mail merge HTML code. Applies to Rich Text only..
        /// </summary>
        internal static string PropertyMailMergeDescription {
            get {
                return ResourceManager.GetString("PropertyMailMergeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Margins.
        /// </summary>
        internal static string PropertyMargins {
            get {
                return ResourceManager.GetString("PropertyMargins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The distance on the right, left, top and bottom side from the edge of the page to where body content starts..
        /// </summary>
        internal static string PropertyMarginsDescription {
            get {
                return ResourceManager.GetString("PropertyMarginsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Merge transactions.
        /// </summary>
        internal static string PropertyMergeTransactions {
            get {
                return ResourceManager.GetString("PropertyMergeTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to merge records from the same data source that are in the group. Applies to Group only..
        /// </summary>
        internal static string PropertyMergeTransactionsDescription {
            get {
                return ResourceManager.GetString("PropertyMergeTransactionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Mime Type.
        /// </summary>
        internal static string PropertyMimeType {
            get {
                return ResourceManager.GetString("PropertyMimeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the type of the actual content..
        /// </summary>
        internal static string PropertyMimeTypeDescription {
            get {
                return ResourceManager.GetString("PropertyMimeTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Limit Font Size Contraction.
        /// </summary>
        internal static string PropertyMinCondenseRate {
            get {
                return ResourceManager.GetString("PropertyMinCondenseRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the minimum shrunken font size (as a percentage) for this report item..
        /// </summary>
        internal static string PropertyMinCondenseRateDescription {
            get {
                return ResourceManager.GetString("PropertyMinCondenseRateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Name.
        /// </summary>
        internal static string PropertyName {
            get {
                return ResourceManager.GetString("PropertyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the name of this resource..
        /// </summary>
        internal static string PropertyNameDescription {
            get {
                return ResourceManager.GetString("PropertyNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to New Page.
        /// </summary>
        internal static string PropertyNewSection {
            get {
                return ResourceManager.GetString("PropertyNewSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates what to do when switching to this group..
        /// </summary>
        internal static string PropertyNewSectionDescription {
            get {
                return ResourceManager.GetString("PropertyNewSectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to No Rows.
        /// </summary>
        internal static string PropertyNoRows {
            get {
                return ResourceManager.GetString("PropertyNoRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the content to display when no rows exist..
        /// </summary>
        internal static string PropertyNoRowsDescription {
            get {
                return ResourceManager.GetString("PropertyNoRowsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the numbering style text box or field..
        /// </summary>
        internal static string PropertyNumberingStyleDescription {
            get {
                return ResourceManager.GetString("PropertyNumberingStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Numeral Language.
        /// </summary>
        internal static string PropertyNumeralLanguage {
            get {
                return ResourceManager.GetString("PropertyNumeralLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates a different localization for numerals contained in this text box..
        /// </summary>
        internal static string PropertyNumeralLanguageDescription {
            get {
                return ResourceManager.GetString("PropertyNumeralLanguageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Numeral Variant.
        /// </summary>
        internal static string PropertyNumeralVariant {
            get {
                return ResourceManager.GetString("PropertyNumeralVariant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates an alternate set of numerals to use.  Requires a Numeral Language.  Value of 1 indicates the most common set of alternate numerals; larger values indicate less common sets..
        /// </summary>
        internal static string PropertyNumeralVariantDescription {
            get {
                return ResourceManager.GetString("PropertyNumeralVariantDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the name of the matrix on the overflow page. This should be used as the RepeatedTo value..
        /// </summary>
        internal static string PropertyOverflowNameDescription {
            get {
                return ResourceManager.GetString("PropertyOverflowNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Padding.
        /// </summary>
        internal static string PropertyPadding {
            get {
                return ResourceManager.GetString("PropertyPadding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The distance from the text to the border of the text box. Defines only this text box.  This does not inherit from the textbox that contains it..
        /// </summary>
        internal static string PropertyPaddingDescription {
            get {
                return ResourceManager.GetString("PropertyPaddingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break.
        /// </summary>
        internal static string PropertyPageBreak {
            get {
                return ResourceManager.GetString("PropertyPageBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break At End.
        /// </summary>
        internal static string PropertyPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether there is a page break at the bottom of this item..
        /// </summary>
        internal static string PropertyPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break At End.
        /// </summary>
        internal static string PropertyPageBreakAtGroupEnd {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether there is a page break at the bottom of this item..
        /// </summary>
        internal static string PropertyPageBreakAtGroupEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupEndDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break At Start.
        /// </summary>
        internal static string PropertyPageBreakAtGroupStart {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether there is a page break at the top of this item.  See remarks for scenarios where page break at start will not be honored..
        /// </summary>
        internal static string PropertyPageBreakAtGroupStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupStartDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break At Start.
        /// </summary>
        internal static string PropertyPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether there is a page break at the top of this item.  See remarks for scenarios where page break at start will not be honored..
        /// </summary>
        internal static string PropertyPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Enables or disables page breaks..
        /// </summary>
        internal static string PropertyPageBreakDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Break Disabled.
        /// </summary>
        internal static string PropertyPageBreakDisabled {
            get {
                return ResourceManager.GetString("PropertyPageBreakDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Set the location(s) for the page break..
        /// </summary>
        internal static string PropertyPageBreakLocation {
            get {
                return ResourceManager.GetString("PropertyPageBreakLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Height.
        /// </summary>
        internal static string PropertyPageHeight {
            get {
                return ResourceManager.GetString("PropertyPageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Name.
        /// </summary>
        internal static string PropertyPageName {
            get {
                return ResourceManager.GetString("PropertyPageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the name applied to this group when the report is paginated..
        /// </summary>
        internal static string PropertyPageNameDescription {
            get {
                return ResourceManager.GetString("PropertyPageNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized display name of the page size property.
        /// </summary>
        internal static string PropertyPageSize {
            get {
                return ResourceManager.GetString("PropertyPageSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the size of the report..
        /// </summary>
        internal static string PropertyPageSizeDescription {
            get {
                return ResourceManager.GetString("PropertyPageSizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Page Width.
        /// </summary>
        internal static string PropertyPageWidth {
            get {
                return ResourceManager.GetString("PropertyPageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Parameters.
        /// </summary>
        internal static string PropertyParameters {
            get {
                return ResourceManager.GetString("PropertyParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates a name/value mapping to a named parameter..
        /// </summary>
        internal static string PropertyParametersDescription {
            get {
                return ResourceManager.GetString("PropertyParametersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Parent.
        /// </summary>
        internal static string PropertyParent {
            get {
                return ResourceManager.GetString("PropertyParent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates where in a group hierarchy this group is nested..
        /// </summary>
        internal static string PropertyParentDescription {
            get {
                return ResourceManager.GetString("PropertyParentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Plot Area.
        /// </summary>
        internal static string PropertyPlotArea {
            get {
                return ResourceManager.GetString("PropertyPlotArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the configuration of the plot area in this chart..
        /// </summary>
        internal static string PropertyPlotAreaDescription {
            get {
                return ResourceManager.GetString("PropertyPlotAreaDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Point Width.
        /// </summary>
        internal static string PropertyPointWidth {
            get {
                return ResourceManager.GetString("PropertyPointWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the width of data points on a category axis. A value of 0 means unset or auto..
        /// </summary>
        internal static string PropertyPointWidthDescription {
            get {
                return ResourceManager.GetString("PropertyPointWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Position.
        /// </summary>
        internal static string PropertyPosition {
            get {
                return ResourceManager.GetString("PropertyPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the position of this report item..
        /// </summary>
        internal static string PropertyPositionDescription {
            get {
                return ResourceManager.GetString("PropertyPositionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Preview Pages On Run.
        /// </summary>
        internal static string PropertyPreviewPages {
            get {
                return ResourceManager.GetString("PropertyPreviewPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized integer similar to 0 .
        /// </summary>
        internal static int PropertyPreviewPagesDefaultValue {
            get {
                object obj = ResourceManager.GetObject("PropertyPreviewPagesDefaultValue", resourceCulture);
                return ((int)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized integer similar to 999 .
        /// </summary>
        internal static int PropertyPreviewPagesMaxValue {
            get {
                object obj = ResourceManager.GetObject("PropertyPreviewPagesMaxValue", resourceCulture);
                return ((int)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized integer similar to 1 .
        /// </summary>
        internal static int PropertyPreviewPagesMinValue {
            get {
                object obj = ResourceManager.GetObject("PropertyPreviewPagesMinValue", resourceCulture);
                return ((int)(obj));
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Print at Bottom.
        /// </summary>
        internal static string PropertyPrintAtBottom {
            get {
                return ResourceManager.GetString("PropertyPrintAtBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether (true) or not (false) to align the group or column footer at the bottom of each page..
        /// </summary>
        internal static string PropertyPrintAtBottomDescription {
            get {
                return ResourceManager.GetString("PropertyPrintAtBottomDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Print footer or header at bottom.
        /// </summary>
        internal static string PropertyPrintFooterAtBottom {
            get {
                return ResourceManager.GetString("PropertyPrintFooterAtBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Print on First Page.
        /// </summary>
        internal static string PropertyPrintOnFirstPage {
            get {
                return ResourceManager.GetString("PropertyPrintOnFirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to print this group header and footer on the first page..
        /// </summary>
        internal static string PropertyPrintOnFirstPageDescription {
            get {
                return ResourceManager.GetString("PropertyPrintOnFirstPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Print on Last Page.
        /// </summary>
        internal static string PropertyPrintOnLastPage {
            get {
                return ResourceManager.GetString("PropertyPrintOnLastPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to print this group header and footer on the last page..
        /// </summary>
        internal static string PropertyPrintOnLastPageDescription {
            get {
                return ResourceManager.GetString("PropertyPrintOnLastPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Repeat Group Footer on New Page.
        /// </summary>
        internal static string PropertyRepeatFooterOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatFooterOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to repeat the group footer on new page..
        /// </summary>
        internal static string PropertyRepeatFooterOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatFooterOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Repeat Header On New Page.
        /// </summary>
        internal static string PropertyRepeatHeaderOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatHeaderOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to repeat this group header or column header on a new page..
        /// </summary>
        internal static string PropertyRepeatHeaderOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatHeaderOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Repeat On New Page.
        /// </summary>
        internal static string PropertyRepeatOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Controls whether to repeat the footer on a new page..
        /// </summary>
        internal static string PropertyRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Repeat To Fill.
        /// </summary>
        internal static string PropertyRepeatToFill {
            get {
                return ResourceManager.GetString("PropertyRepeatToFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Name of a table on the overflow page that overflows along with this table..
        /// </summary>
        internal static string PropertyRepeatToFillTableDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatToFillTableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Name of a matrix on the overflow page that overflows along with this matrix..
        /// </summary>
        internal static string PropertyRepeatToFillTablixDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatToFillTablixDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Report Name.
        /// </summary>
        internal static string PropertyReportName {
            get {
                return ResourceManager.GetString("PropertyReportName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the path name to the report that is the source of this report item..
        /// </summary>
        internal static string PropertyReportNameDescription {
            get {
                return ResourceManager.GetString("PropertyReportNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Report Parameters.
        /// </summary>
        internal static string PropertyReportParameters {
            get {
                return ResourceManager.GetString("PropertyReportParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the name/value mapping to the report parameter..
        /// </summary>
        internal static string PropertyReportParametersDescription {
            get {
                return ResourceManager.GetString("PropertyReportParametersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Reset Page Number.
        /// </summary>
        internal static string PropertyResetPageNumber {
            get {
                return ResourceManager.GetString("PropertyResetPageNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Rounding Radius.
        /// </summary>
        internal static string PropertyRoundingRadius {
            get {
                return ResourceManager.GetString("PropertyRoundingRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates The rounding radius of a rectangle. Applies to Rounded Rectangle objects Only..
        /// </summary>
        internal static string PropertyRoundingRadiusDescription {
            get {
                return ResourceManager.GetString("PropertyRoundingRadiusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Row Height.
        /// </summary>
        internal static string PropertyRowHeight {
            get {
                return ResourceManager.GetString("PropertyRowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The height of the 3D filled region..
        /// </summary>
        internal static string PropertyRowHeightDescription {
            get {
                return ResourceManager.GetString("PropertyRowHeightDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Ruler Units.
        /// </summary>
        internal static string PropertyRulerUnits {
            get {
                return ResourceManager.GetString("PropertyRulerUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Series Groupings.
        /// </summary>
        internal static string PropertySeriesGroupings {
            get {
                return ResourceManager.GetString("PropertySeriesGroupings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the expressions that group the different series in this chart..
        /// </summary>
        internal static string PropertySeriesGroupingsDescription {
            get {
                return ResourceManager.GetString("PropertySeriesGroupingsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Size.
        /// </summary>
        internal static string PropertySize {
            get {
                return ResourceManager.GetString("PropertySize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The scaling factor that is applied to this report item when grid snap is on..
        /// </summary>
        internal static string PropertySizeDescription {
            get {
                return ResourceManager.GetString("PropertySizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Sizing.
        /// </summary>
        internal static string PropertySizing {
            get {
                return ResourceManager.GetString("PropertySizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The sizing behavior for an image report item..
        /// </summary>
        internal static string PropertySizingDescription {
            get {
                return ResourceManager.GetString("PropertySizingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Snap to grid.
        /// </summary>
        internal static string PropertySnapToGrid {
            get {
                return ResourceManager.GetString("PropertySnapToGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Specifies the grid is visible and snaps the points of the items and containers..
        /// </summary>
        internal static string PropertySnapToGridDescription {
            get {
                return ResourceManager.GetString("PropertySnapToGridDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Snap to lines.
        /// </summary>
        internal static string PropertySnapToLines {
            get {
                return ResourceManager.GetString("PropertySnapToLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Returns or sets a Boolean value that indicates if the guidelines to snap to other lines on the surface are displayed..
        /// </summary>
        internal static string PropertySnapToLinesDescription {
            get {
                return ResourceManager.GetString("PropertySnapToLinesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Sort By.
        /// </summary>
        internal static string PropertySortExpression {
            get {
                return ResourceManager.GetString("PropertySortExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Sort Order.
        /// </summary>
        internal static string PropertySortOrder {
            get {
                return ResourceManager.GetString("PropertySortOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Source.
        /// </summary>
        internal static string PropertySource {
            get {
                return ResourceManager.GetString("PropertySource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the source type of the image : Embedded, External, Database, Project..
        /// </summary>
        internal static string PropertySourceDescription {
            get {
                return ResourceManager.GetString("PropertySourceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Start Page Number.
        /// </summary>
        internal static string PropertyStartPageNumber {
            get {
                return ResourceManager.GetString("PropertyStartPageNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to reset page numbering for this group when a new page is encountered..
        /// </summary>
        internal static string PropertyStartPageNumberDescription {
            get {
                return ResourceManager.GetString("PropertyStartPageNumberDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Style.
        /// </summary>
        internal static string PropertyStyle {
            get {
                return ResourceManager.GetString("PropertyStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Defines style information about the object..
        /// </summary>
        internal static string PropertyStyleDescription {
            get {
                return ResourceManager.GetString("PropertyStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Stylesheet.
        /// </summary>
        internal static string PropertyStyleSheet {
            get {
                return ResourceManager.GetString("PropertyStyleSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Apply theme to subreport.
        /// </summary>
        internal static string PropertySubstituteThemeOnSubreport {
            get {
                return ResourceManager.GetString("PropertySubstituteThemeOnSubreport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether to use the theme of the parent report instead of the default theme for the subreport..
        /// </summary>
        internal static string PropertySubstituteThemeOnSubreportDescription {
            get {
                return ResourceManager.GetString("PropertySubstituteThemeOnSubreportDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Column Groups.
        /// </summary>
        internal static string PropertyTableGroup {
            get {
                return ResourceManager.GetString("PropertyTableGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Configures grouping of column cells..
        /// </summary>
        internal static string PropertyTableGroupDescription {
            get {
                return ResourceManager.GetString("PropertyTableGroupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Row Groups.
        /// </summary>
        internal static string PropertyTableGroups {
            get {
                return ResourceManager.GetString("PropertyTableGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Configures grouping of row cells..
        /// </summary>
        internal static string PropertyTableGroupsDescription {
            get {
                return ResourceManager.GetString("PropertyTableGroupsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Label.
        /// </summary>
        internal static string PropertyText {
            get {
                return ResourceManager.GetString("PropertyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Align Text.
        /// </summary>
        internal static string PropertyTextAlign {
            get {
                return ResourceManager.GetString("PropertyTextAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Horizontal alignment options..
        /// </summary>
        internal static string PropertyTextAlignDescription {
            get {
                return ResourceManager.GetString("PropertyTextAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Text Decoration.
        /// </summary>
        internal static string PropertyTextDecoration {
            get {
                return ResourceManager.GetString("PropertyTextDecoration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the style of line to apply to the text in this text box..
        /// </summary>
        internal static string PropertyTextDecorationDescription {
            get {
                return ResourceManager.GetString("PropertyTextDecorationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the expression that provides the text for this field..
        /// </summary>
        internal static string PropertyTextDescription {
            get {
                return ResourceManager.GetString("PropertyTextDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Three-Dimensional Properties.
        /// </summary>
        internal static string PropertyThreeDProperties {
            get {
                return ResourceManager.GetString("PropertyThreeDProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Configures visual properties that provide a three-dimensional effect for the entire chart. Applies to basic charts only..
        /// </summary>
        internal static string PropertyThreeDPropertiesDescription {
            get {
                return ResourceManager.GetString("PropertyThreeDPropertiesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to A Toggle Image.
        /// </summary>
        internal static string PropertyToggleImage {
            get {
                return ResourceManager.GetString("PropertyToggleImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Configures an image that allows users to hide or show this item in a toggle pair..
        /// </summary>
        internal static string PropertyToggleImageDescription {
            get {
                return ResourceManager.GetString("PropertyToggleImageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Toggle Item.
        /// </summary>
        internal static string PropertyToggleItem {
            get {
                return ResourceManager.GetString("PropertyToggleItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized display name of the tool tip property.
        /// </summary>
        internal static string PropertyToolTip {
            get {
                return ResourceManager.GetString("PropertyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The text that appears when this text box or field is rendered in Microsoft Internet Explorer..
        /// </summary>
        internal static string PropertyToolTipDescription {
            get {
                return ResourceManager.GetString("PropertyToolTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Type.
        /// </summary>
        internal static string PropertyType {
            get {
                return ResourceManager.GetString("PropertyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to The way to use this shape to represent quantitative data..
        /// </summary>
        internal static string PropertyTypeDescription {
            get {
                return ResourceManager.GetString("PropertyTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Unicode Bi-directional.
        /// </summary>
        internal static string PropertyUnicodeBiDi {
            get {
                return ResourceManager.GetString("PropertyUnicodeBiDi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the level of embedding applied to text in this text box..
        /// </summary>
        internal static string PropertyUnicodeBiDiDescription {
            get {
                return ResourceManager.GetString("PropertyUnicodeBiDiDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to User Sort.
        /// </summary>
        internal static string PropertyUserSort {
            get {
                return ResourceManager.GetString("PropertyUserSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates whether this text box has an associated control that allows the user to sort data in this column..
        /// </summary>
        internal static string PropertyUserSortDescription {
            get {
                return ResourceManager.GetString("PropertyUserSortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Value.
        /// </summary>
        internal static string PropertyValue {
            get {
                return ResourceManager.GetString("PropertyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Contains the expression that is evaluated to get the value..
        /// </summary>
        internal static string PropertyValueDescription {
            get {
                return ResourceManager.GetString("PropertyValueDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Align Vertically.
        /// </summary>
        internal static string PropertyVerticalAlign {
            get {
                return ResourceManager.GetString("PropertyVerticalAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Vertical alignment options..
        /// </summary>
        internal static string PropertyVerticalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyVerticalAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Visibility.
        /// </summary>
        internal static string PropertyVisibility {
            get {
                return ResourceManager.GetString("PropertyVisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates visibility of this report item..
        /// </summary>
        internal static string PropertyVisibilityDescription {
            get {
                return ResourceManager.GetString("PropertyVisibilityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Writing Mode.
        /// </summary>
        internal static string PropertyWritingMode {
            get {
                return ResourceManager.GetString("PropertyWritingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the direction in which the text flows in this text box..
        /// </summary>
        internal static string PropertyWritingModeDescription {
            get {
                return ResourceManager.GetString("PropertyWritingModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to X Axis.
        /// </summary>
        internal static string PropertyXAxis {
            get {
                return ResourceManager.GetString("PropertyXAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the configuration of the X axis in this chart..
        /// </summary>
        internal static string PropertyXAxisDescription {
            get {
                return ResourceManager.GetString("PropertyXAxisDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Y Axis.
        /// </summary>
        internal static string PropertyYAxis {
            get {
                return ResourceManager.GetString("PropertyYAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Indicates the configuration of the Y axis in this chart..
        /// </summary>
        internal static string PropertyYAxisDescription {
            get {
                return ResourceManager.GetString("PropertyYAxisDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Pyramid.
        /// </summary>
        internal static string Pyramid {
            get {
                return ResourceManager.GetString("Pyramid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Valid connection numbers range from 1 to 10..
        /// </summary>
        internal static string QRCodeConnectionNoOutOfRange {
            get {
                return ResourceManager.GetString("QRCodeConnectionNoOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Model 1 QR code should range from 1 to 14. .
        /// </summary>
        internal static string QRCodeModel1VersionOutOfRange {
            get {
                return ResourceManager.GetString("QRCodeModel1VersionOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Model 2 QR code should range from 1 to 40. .
        /// </summary>
        internal static string QRCodeModel2VersionOutOfRange {
            get {
                return ResourceManager.GetString("QRCodeModel2VersionOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query Builder.
        /// </summary>
        internal static string QueryBuilder {
            get {
                return ResourceManager.GetString("QueryBuilder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query Builder Btn.
        /// </summary>
        internal static string QueryDesignerBtn_AccessibleName {
            get {
                return ResourceManager.GetString("QueryDesignerBtn.AccessibleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Design Query.
        /// </summary>
        internal static string QueryDesignerTitle {
            get {
                return ResourceManager.GetString("QueryDesignerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query Expression Btn.
        /// </summary>
        internal static string QueryExpressionEditorBtn_AccessibleName {
            get {
                return ResourceManager.GetString("QueryExpressionEditorBtn.AccessibleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query has duplicated field(s) - {0}.
        /// </summary>
        internal static string QueryHasDuplicateFields {
            get {
                return ResourceManager.GetString("QueryHasDuplicateFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query is empty..
        /// </summary>
        internal static string QueryIsEmptyError {
            get {
                return ResourceManager.GetString("QueryIsEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Validate Btn.
        /// </summary>
        internal static string QueryValidateBtn_AccessibleName {
            get {
                return ResourceManager.GetString("QueryValidateBtn.AccessibleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Query with dynamic expression was updated to a fixed query and can be further edited through the Design Query Builder..
        /// </summary>
        internal static string QueryValidationDynamicExpression {
            get {
                return ResourceManager.GetString("QueryValidationDynamicExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap RdlReport {
            get {
                object obj = ResourceManager.GetObject("RdlReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  RDLX Report|*.rdl;*.rdlx|FPL Report|*.fpl|Section Report|*.rpx.
        /// </summary>
        internal static string RdlReportLoadFilter {
            get {
                return ResourceManager.GetString("RdlReportLoadFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        internal static string RdlReportsTabName {
            get {
                return ResourceManager.GetString("RdlReportsTabName", resourceCulture);
            }
        }
    }
}
