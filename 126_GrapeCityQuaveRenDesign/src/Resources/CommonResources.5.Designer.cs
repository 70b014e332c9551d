namespace GrapeCity.QuaveRen.Design.Resources {
    internal partial class CommonResources {
        
        internal static string PropertyBandPrintAtBottomDescription {
            get {
                return ResourceManager.GetString("PropertyBandPrintAtBottomDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandRepeatOnNewPage {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPage", resourceCulture);
            }
        }
        
        internal static string PropertyBandRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBookmark {
            get {
                return ResourceManager.GetString("PropertyBookmark", resourceCulture);
            }
        }
        
        internal static string PropertyBookmarkDescription {
            get {
                return ResourceManager.GetString("PropertyBookmarkDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderColor {
            get {
                return ResourceManager.GetString("PropertyBorderColor", resourceCulture);
            }
        }
        
        internal static string PropertyBorderColorDescription {
            get {
                return ResourceManager.GetString("PropertyBorderColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderStyle {
            get {
                return ResourceManager.GetString("PropertyBorderStyle", resourceCulture);
            }
        }
        
        internal static string PropertyBorderStyleDescription {
            get {
                return ResourceManager.GetString("PropertyBorderStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderWidth {
            get {
                return ResourceManager.GetString("PropertyBorderWidth", resourceCulture);
            }
        }
        
        internal static string PropertyBorderWidthDescription {
            get {
                return ResourceManager.GetString("PropertyBorderWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCalendar {
            get {
                return ResourceManager.GetString("PropertyCalendar", resourceCulture);
            }
        }
        
        internal static string PropertyCalendarDescription {
            get {
                return ResourceManager.GetString("PropertyCalendarDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCanGrow {
            get {
                return ResourceManager.GetString("PropertyCanGrow", resourceCulture);
            }
        }
        
        internal static string PropertyCanGrowDescription {
            get {
                return ResourceManager.GetString("PropertyCanGrowDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCanShrink {
            get {
                return ResourceManager.GetString("PropertyCanShrink", resourceCulture);
            }
        }
        
        internal static string PropertyCanShrinkDescription {
            get {
                return ResourceManager.GetString("PropertyCanShrinkDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCategoryGroupings {
            get {
                return ResourceManager.GetString("PropertyCategoryGroupings", resourceCulture);
            }
        }
        
        internal static string PropertyCategoryGroupingsDescription {
            get {
                return ResourceManager.GetString("PropertyCategoryGroupingsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCellDataElementName {
            get {
                return ResourceManager.GetString("PropertyCellDataElementName", resourceCulture);
            }
        }
        
        internal static string PropertyCellDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyCellDataElementNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCellDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyCellDataElementOutput", resourceCulture);
            }
        }
        
        internal static string PropertyCellDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyCellDataElementOutputDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChartCustomPaletteColors {
            get {
                return ResourceManager.GetString("PropertyChartCustomPaletteColors", resourceCulture);
            }
        }
        
        internal static string PropertyChartCustomPaletteColorsDescription {
            get {
                return ResourceManager.GetString("PropertyChartCustomPaletteColorsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChartData {
            get {
                return ResourceManager.GetString("PropertyChartData", resourceCulture);
            }
        }
        
        internal static string PropertyChartDataDescription {
            get {
                return ResourceManager.GetString("PropertyChartDataDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChartPalette {
            get {
                return ResourceManager.GetString("PropertyChartPalette", resourceCulture);
            }
        }
        
        internal static string PropertyChartPaletteDescription {
            get {
                return ResourceManager.GetString("PropertyChartPaletteDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChartSubtype {
            get {
                return ResourceManager.GetString("PropertyChartSubtype", resourceCulture);
            }
        }
        
        internal static string PropertyChartSubtypeDescription {
            get {
                return ResourceManager.GetString("PropertyChartSubtypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChartType {
            get {
                return ResourceManager.GetString("PropertyChartType", resourceCulture);
            }
        }
        
        internal static string PropertyChartTypeDescription {
            get {
                return ResourceManager.GetString("PropertyChartTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCheckAlignment {
            get {
                return ResourceManager.GetString("PropertyCheckAlignment", resourceCulture);
            }
        }
        
        internal static string PropertyCheckAlignmentDescription {
            get {
                return ResourceManager.GetString("PropertyCheckAlignmentDescription", resourceCulture);
            }
        }
        
        internal static string PropertyChecked {
            get {
                return ResourceManager.GetString("PropertyChecked", resourceCulture);
            }
        }
        
        internal static string PropertyCheckedDescription {
            get {
                return ResourceManager.GetString("PropertyCheckedDescription", resourceCulture);
            }
        }
        
        internal static string PropertyClasses {
            get {
                return ResourceManager.GetString("PropertyClasses", resourceCulture);
            }
        }
        
        internal static string PropertyClassesDescription {
            get {
                return ResourceManager.GetString("PropertyClassesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCodeModules {
            get {
                return ResourceManager.GetString("PropertyCodeModules", resourceCulture);
            }
        }
        
        internal static string PropertyCodeModulesDescription {
            get {
                return ResourceManager.GetString("PropertyCodeModulesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyCollateBy {
            get {
                return ResourceManager.GetString("PropertyCollateBy", resourceCulture);
            }
        }
        
        internal static string PropertyCollateByDescription {
            get {
                return ResourceManager.GetString("PropertyCollateByDescription", resourceCulture);
            }
        }
        
        internal static string PropertyColor {
            get {
                return ResourceManager.GetString("PropertyColor", resourceCulture);
            }
        }
        
        internal static string PropertyColorDescription {
            get {
                return ResourceManager.GetString("PropertyColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyColumns {
            get {
                return ResourceManager.GetString("PropertyColumns", resourceCulture);
            }
        }
        
        internal static string PropertyColumnsDescription {
            get {
                return ResourceManager.GetString("PropertyColumnsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyColumnSpacing {
            get {
                return ResourceManager.GetString("PropertyColumnSpacing", resourceCulture);
            }
        }
        
        internal static string PropertyColumnSpacingDescription {
            get {
                return ResourceManager.GetString("PropertyColumnSpacingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyColumnWidth {
            get {
                return ResourceManager.GetString("PropertyColumnWidth", resourceCulture);
            }
        }
        
        internal static string PropertyColumnWidthDescription {
            get {
                return ResourceManager.GetString("PropertyColumnWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyConsumeWhiteSpace {
            get {
                return ResourceManager.GetString("PropertyConsumeWhiteSpace", resourceCulture);
            }
        }
        
        internal static string PropertyConsumeWhiteSpaceDescription {
            get {
                return ResourceManager.GetString("PropertyConsumeWhiteSpaceDescription", resourceCulture);
            }
        }
        
        internal static string PropertyContainerOverflow {
            get {
                return ResourceManager.GetString("PropertyContainerOverflow", resourceCulture);
            }
        }
        
        internal static string PropertyContainerOverflowDescription {
            get {
                return ResourceManager.GetString("PropertyContainerOverflowDescription", resourceCulture);
            }
        }
        
        internal static string PropertyContentText {
            get {
                return ResourceManager.GetString("PropertyContentText", resourceCulture);
            }
        }
        
        internal static string PropertyContentTextDescription {
            get {
                return ResourceManager.GetString("PropertyContentTextDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementName {
            get {
                return ResourceManager.GetString("PropertyDataElementName", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyDataElementOutput", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementOutputDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementStyle {
            get {
                return ResourceManager.GetString("PropertyDataElementStyle", resourceCulture);
            }
        }
        
        internal static string PropertyDataElementStyleDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataInstanceElementOutput {
            get {
                return ResourceManager.GetString("PropertyDataInstanceElementOutput", resourceCulture);
            }
        }
        
        internal static string PropertyDataInstanceElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDataInstanceElementOutputDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataInstanceName {
            get {
                return ResourceManager.GetString("PropertyDataInstanceName", resourceCulture);
            }
        }
        
        internal static string PropertyDataInstanceNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataInstanceNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataSchema {
            get {
                return ResourceManager.GetString("PropertyDataSchema", resourceCulture);
            }
        }
        
        internal static string PropertyDataSchemaDescription {
            get {
                return ResourceManager.GetString("PropertyDataSchemaDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataSetName {
            get {
                return ResourceManager.GetString("PropertyDataSetName", resourceCulture);
            }
        }
        
        internal static string PropertyDataSetNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataSetNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataTransform {
            get {
                return ResourceManager.GetString("PropertyDataTransform", resourceCulture);
            }
        }
        
        internal static string PropertyDataTransformDescription {
            get {
                return ResourceManager.GetString("PropertyDataTransformDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDescription {
            get {
                return ResourceManager.GetString("PropertyDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDescriptionClassName {
            get {
                return ResourceManager.GetString("PropertyDescriptionClassName", resourceCulture);
            }
        }
        
        internal static string PropertyDescriptionDescription {
            get {
                return ResourceManager.GetString("PropertyDescriptionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataCollectionName {
            get {
                return ResourceManager.GetString("PropertyDetailDataCollectionName", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataCollectionNameDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataCollectionNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataElementName {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementName", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementOutput", resourceCulture);
            }
        }
        
        internal static string PropertyDetailDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementOutputDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDetails {
            get {
                return ResourceManager.GetString("PropertyDetails", resourceCulture);
            }
        }
        
        internal static string PropertyDetailsDescription {
            get {
                return ResourceManager.GetString("PropertyDetailsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDimensionLines {
            get {
                return ResourceManager.GetString("PropertyDimensionLines", resourceCulture);
            }
        }
        
        internal static string PropertyDirection {
            get {
                return ResourceManager.GetString("PropertyDirection", resourceCulture);
            }
        }
        
        internal static string PropertyDirectionDescription {
            get {
                return ResourceManager.GetString("PropertyDirectionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDrawGrid {
            get {
                return ResourceManager.GetString("PropertyDrawGrid", resourceCulture);
            }
        }
        
        internal static string PropertyDrawGridDescription {
            get {
                return ResourceManager.GetString("PropertyDrawGridDescription", resourceCulture);
            }
        }
        
        internal static string PropertyEmbeddedImages {
            get {
                return ResourceManager.GetString("PropertyEmbeddedImages", resourceCulture);
            }
        }
        
        internal static string PropertyEmbeddedImagesDescription {
            get {
                return ResourceManager.GetString("PropertyEmbeddedImagesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyEmbeddedStyleSheetsDescription {
            get {
                return ResourceManager.GetString("PropertyEmbeddedStyleSheetsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyEndPoint {
            get {
                return ResourceManager.GetString("PropertyEndPoint", resourceCulture);
            }
        }
        
        internal static string PropertyEndPointDescription {
            get {
                return ResourceManager.GetString("PropertyEndPointDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFillPage {
            get {
                return ResourceManager.GetString("PropertyFillPage", resourceCulture);
            }
        }
        
        internal static string PropertyFillPageDescription {
            get {
                return ResourceManager.GetString("PropertyFillPageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFilterExpression {
            get {
                return ResourceManager.GetString("PropertyFilterExpression", resourceCulture);
            }
        }
        
        internal static string PropertyFilterOperator {
            get {
                return ResourceManager.GetString("PropertyFilterOperator", resourceCulture);
            }
        }
        
        internal static string PropertyFilters {
            get {
                return ResourceManager.GetString("PropertyFilters", resourceCulture);
            }
        }
        
        internal static string PropertyFiltersDescription {
            get {
                return ResourceManager.GetString("PropertyFiltersDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFilterValues {
            get {
                return ResourceManager.GetString("PropertyFilterValues", resourceCulture);
            }
        }
        
        internal static string PropertyFont {
            get {
                return ResourceManager.GetString("PropertyFont", resourceCulture);
            }
        }
        
        internal static string PropertyFontDescription {
            get {
                return ResourceManager.GetString("PropertyFontDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFooter {
            get {
                return ResourceManager.GetString("PropertyFooter", resourceCulture);
            }
        }
        
        internal static string PropertyFooterDescription {
            get {
                return ResourceManager.GetString("PropertyFooterDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFormat {
            get {
                return ResourceManager.GetString("PropertyFormat", resourceCulture);
            }
        }
        
        internal static string PropertyFormatDescription {
            get {
                return ResourceManager.GetString("PropertyFormatDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFrozenColumns {
            get {
                return ResourceManager.GetString("PropertyFrozenColumns", resourceCulture);
            }
        }
        
        internal static string PropertyFrozenColumnsDescription {
            get {
                return ResourceManager.GetString("PropertyFrozenColumnsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFrozenRows {
            get {
                return ResourceManager.GetString("PropertyFrozenRows", resourceCulture);
            }
        }
        
        internal static string PropertyFrozenRowsDescription {
            get {
                return ResourceManager.GetString("PropertyFrozenRowsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyGridMode {
            get {
                return ResourceManager.GetString("PropertyGridMode", resourceCulture);
            }
        }
        
        internal static string PropertyGridSpacing {
            get {
                return ResourceManager.GetString("PropertyGridSpacing", resourceCulture);
            }
        }
        
        internal static string PropertyGridSpacingDescription {
            get {
                return ResourceManager.GetString("PropertyGridSpacingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyGroupExpressions {
            get {
                return ResourceManager.GetString("PropertyGroupExpressions", resourceCulture);
            }
        }
        
        internal static string PropertyGroupExpressionsDescription {
            get {
                return ResourceManager.GetString("PropertyGroupExpressionsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyGrouping {
            get {
                return ResourceManager.GetString("PropertyGrouping", resourceCulture);
            }
        }
        
        internal static string PropertyGroupingDescription {
            get {
                return ResourceManager.GetString("PropertyGroupingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyGroupingSorting {
            get {
                return ResourceManager.GetString("PropertyGroupingSorting", resourceCulture);
            }
        }
        
        internal static string PropertyGroupingSortingDescription {
            get {
                return ResourceManager.GetString("PropertyGroupingSortingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyGroupsBeforeRowHeaders {
            get {
                return ResourceManager.GetString("PropertyGroupsBeforeRowHeaders", resourceCulture);
            }
        }
        
        internal static string PropertyGroupsBeforeRowHeadersDescription {
            get {
                return ResourceManager.GetString("PropertyGroupsBeforeRowHeadersDescription", resourceCulture);
            }
        }
        
        internal static string PropertyHeader {
            get {
                return ResourceManager.GetString("PropertyHeader", resourceCulture);
            }
        }
        
        internal static string PropertyHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyHeaderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyHeightDescription {
            get {
                return ResourceManager.GetString("PropertyHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyHidden {
            get {
                return ResourceManager.GetString("PropertyHidden", resourceCulture);
            }
        }
        
        internal static string PropertyHiddenDescription {
            get {
                return ResourceManager.GetString("PropertyHiddenDescription", resourceCulture);
            }
        }
        
        internal static string PropertyHtml {
            get {
                return ResourceManager.GetString("PropertyHtml", resourceCulture);
            }
        }
        
        internal static string PropertyHtmlDescription {
            get {
                return ResourceManager.GetString("PropertyHtmlDescription", resourceCulture);
            }
        }
        
        internal static string PropertyImageHorizontalAlign {
            get {
                return ResourceManager.GetString("PropertyImageHorizontalAlign", resourceCulture);
            }
        }
        
        internal static string PropertyImageHorizontalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyImageHorizontalAlignDescription", resourceCulture);
            }
        }
        
        internal static string PropertyImageValue {
            get {
                return ResourceManager.GetString("PropertyImageValue", resourceCulture);
            }
        }
        
        internal static string PropertyImageValueDescription {
            get {
                return ResourceManager.GetString("PropertyImageValueDescription", resourceCulture);
            }
        }
        
        internal static string PropertyImageVerticalAlign {
            get {
                return ResourceManager.GetString("PropertyImageVerticalAlign", resourceCulture);
            }
        }
        
        internal static string PropertyImageVerticalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyImageVerticalAlignDescription", resourceCulture);
            }
        }
        
        internal static string PropertyInheritStyleSheet {
            get {
                return ResourceManager.GetString("PropertyInheritStyleSheet", resourceCulture);
            }
        }
        
        internal static string PropertyInheritStyleSheetDescription {
            get {
                return ResourceManager.GetString("PropertyInheritStyleSheetDescription", resourceCulture);
            }
        }
        
        internal static string PropertyInputFieldToolTipDescription {
            get {
                return ResourceManager.GetString("PropertyInputFieldToolTipDescription", resourceCulture);
            }
        }
        
        internal static string PropertyKeepTogether {
            get {
                return ResourceManager.GetString("PropertyKeepTogether", resourceCulture);
            }
        }
        
        internal static string PropertyKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyKeepTogetherDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLabel {
            get {
                return ResourceManager.GetString("PropertyLabel", resourceCulture);
            }
        }
        
        internal static string PropertyLabelDescription {
            get {
                return ResourceManager.GetString("PropertyLabelDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLanguage {
            get {
                return ResourceManager.GetString("PropertyLanguage", resourceCulture);
            }
        }
        
        internal static string PropertyLanguageDescription {
            get {
                return ResourceManager.GetString("PropertyLanguageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLayerName {
            get {
                return ResourceManager.GetString("PropertyLayerName", resourceCulture);
            }
        }
        
        internal static string PropertyLayerNameDescription {
            get {
                return ResourceManager.GetString("PropertyLayerNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLayers {
            get {
                return ResourceManager.GetString("PropertyLayers", resourceCulture);
            }
        }
        
        internal static string PropertyLayersDescription {
            get {
                return ResourceManager.GetString("PropertyLayersDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLayoutDirection {
            get {
                return ResourceManager.GetString("PropertyLayoutDirection", resourceCulture);
            }
        }
        
        internal static string PropertyLayoutDirectionDescription {
            get {
                return ResourceManager.GetString("PropertyLayoutDirectionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLegend {
            get {
                return ResourceManager.GetString("PropertyLegend", resourceCulture);
            }
        }
        
        internal static string PropertyLegendDescription {
            get {
                return ResourceManager.GetString("PropertyLegendDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLevelsDescription {
            get {
                return ResourceManager.GetString("PropertyLevelsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLineColor {
            get {
                return ResourceManager.GetString("PropertyLineColor", resourceCulture);
            }
        }
        
        internal static string PropertyLineColorDescription {
            get {
                return ResourceManager.GetString("PropertyLineColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLineHeight {
            get {
                return ResourceManager.GetString("PropertyLineHeight", resourceCulture);
            }
        }
        
        internal static string PropertyLineHeightDescription {
            get {
                return ResourceManager.GetString("PropertyLineHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLineStyle {
            get {
                return ResourceManager.GetString("PropertyLineStyle", resourceCulture);
            }
        }
        
        internal static string PropertyLineStyleDescription {
            get {
                return ResourceManager.GetString("PropertyLineStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLineWidth {
            get {
                return ResourceManager.GetString("PropertyLineWidth", resourceCulture);
            }
        }
        
        internal static string PropertyLineWidthDescription {
            get {
                return ResourceManager.GetString("PropertyLineWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLinkToChild {
            get {
                return ResourceManager.GetString("PropertyLinkToChild", resourceCulture);
            }
        }
        
        internal static string PropertyLinkToChildDescription {
            get {
                return ResourceManager.GetString("PropertyLinkToChildDescription", resourceCulture);
            }
        }
        
        internal static string PropertyLocation {
            get {
                return ResourceManager.GetString("PropertyLocation", resourceCulture);
            }
        }
        
        internal static string PropertyLocationDescription {
            get {
                return ResourceManager.GetString("PropertyLocationDescription", resourceCulture);
            }
        }
        
        internal static string PropertyMailMerge {
            get {
                return ResourceManager.GetString("PropertyMailMerge", resourceCulture);
            }
        }
        
        internal static string PropertyMailMergeDescription {
            get {
                return ResourceManager.GetString("PropertyMailMergeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyMargins {
            get {
                return ResourceManager.GetString("PropertyMargins", resourceCulture);
            }
        }
        
        internal static string PropertyMarginsDescription {
            get {
                return ResourceManager.GetString("PropertyMarginsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyMergeTransactions {
            get {
                return ResourceManager.GetString("PropertyMergeTransactions", resourceCulture);
            }
        }
        
        internal static string PropertyMergeTransactionsDescription {
            get {
                return ResourceManager.GetString("PropertyMergeTransactionsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyMimeType {
            get {
                return ResourceManager.GetString("PropertyMimeType", resourceCulture);
            }
        }
        
        internal static string PropertyMimeTypeDescription {
            get {
                return ResourceManager.GetString("PropertyMimeTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyMinCondenseRate {
            get {
                return ResourceManager.GetString("PropertyMinCondenseRate", resourceCulture);
            }
        }
        
        internal static string PropertyMinCondenseRateDescription {
            get {
                return ResourceManager.GetString("PropertyMinCondenseRateDescription", resourceCulture);
            }
        }
        
        internal static string PropertyName {
            get {
                return ResourceManager.GetString("PropertyName", resourceCulture);
            }
        }
        
        internal static string PropertyNameDescription {
            get {
                return ResourceManager.GetString("PropertyNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyNewSection {
            get {
                return ResourceManager.GetString("PropertyNewSection", resourceCulture);
            }
        }
        
        internal static string PropertyNewSectionDescription {
            get {
                return ResourceManager.GetString("PropertyNewSectionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyNoRows {
            get {
                return ResourceManager.GetString("PropertyNoRows", resourceCulture);
            }
        }
        
        internal static string PropertyNoRowsDescription {
            get {
                return ResourceManager.GetString("PropertyNoRowsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyNumberingStyleDescription {
            get {
                return ResourceManager.GetString("PropertyNumberingStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyNumeralLanguage {
            get {
                return ResourceManager.GetString("PropertyNumeralLanguage", resourceCulture);
            }
        }
        
        internal static string PropertyNumeralLanguageDescription {
            get {
                return ResourceManager.GetString("PropertyNumeralLanguageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyNumeralVariant {
            get {
                return ResourceManager.GetString("PropertyNumeralVariant", resourceCulture);
            }
        }
        
        internal static string PropertyNumeralVariantDescription {
            get {
                return ResourceManager.GetString("PropertyNumeralVariantDescription", resourceCulture);
            }
        }
        
        internal static string PropertyOverflowNameDescription {
            get {
                return ResourceManager.GetString("PropertyOverflowNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPadding {
            get {
                return ResourceManager.GetString("PropertyPadding", resourceCulture);
            }
        }
        
        internal static string PropertyPaddingDescription {
            get {
                return ResourceManager.GetString("PropertyPaddingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreak {
            get {
                return ResourceManager.GetString("PropertyPageBreak", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtChartEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtChartEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtChartStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtChartStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtEnd", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtGroupEnd {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupEnd", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtGroupEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtGroupStart {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupStart", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtGroupStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtGroupStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtListEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtListEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtListStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtListStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtStart", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtTableEndDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtTableEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakAtTableStartDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakAtTableStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakDisabled {
            get {
                return ResourceManager.GetString("PropertyPageBreakDisabled", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakLocation {
            get {
                return ResourceManager.GetString("PropertyPageBreakLocation", resourceCulture);
            }
        }
        
        internal static string PropertyPageBreakLocationDescription {
            get {
                return ResourceManager.GetString("PropertyPageBreakLocationDescription", resourceCulture);
            }
        }
        
        internal static string PropertyPageHeight {
            get {
                return ResourceManager.GetString("PropertyPageHeight", resourceCulture);
            }
        }
        
        internal static string PropertyPageName {
            get {
                return ResourceManager.GetString("PropertyPageName", resourceCulture);
            }
        }
    }
}
