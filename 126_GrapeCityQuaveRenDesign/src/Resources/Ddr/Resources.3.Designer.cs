namespace GrapeCity.QuaveRen.Design.Resources.Ddr {
    internal partial class Resources {
        
        internal static string PropertyBottomWidthDescription {
            get {
                return ResourceManager.GetString("PropertyBottomWidthDescription", resourceCulture);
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
        
        internal static string PropertyCategory {
            get {
                return ResourceManager.GetString("PropertyCategory", resourceCulture);
            }
        }
        
        internal static string PropertyCategoryDescription {
            get {
                return ResourceManager.GetString("PropertyCategoryDescription", resourceCulture);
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
        
        internal static string PropertyCharacterSpacing {
            get {
                return ResourceManager.GetString("PropertyCharacterSpacing", resourceCulture);
            }
        }
        
        internal static string PropertyCharacterSpacingDescription {
            get {
                return ResourceManager.GetString("PropertyCharacterSpacingDescription", resourceCulture);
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
        
        internal static string PropertyChartTitle {
            get {
                return ResourceManager.GetString("PropertyChartTitle", resourceCulture);
            }
        }
        
        internal static string PropertyChartTitleDescription {
            get {
                return ResourceManager.GetString("PropertyChartTitleDescription", resourceCulture);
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
        
        internal static string PropertyCheckStyle {
            get {
                return ResourceManager.GetString("PropertyCheckStyle", resourceCulture);
            }
        }
        
        internal static string PropertyCheckStyleDescription {
            get {
                return ResourceManager.GetString("PropertyCheckStyleDescription", resourceCulture);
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
        
        internal static string PropertyClippingMode {
            get {
                return ResourceManager.GetString("PropertyClippingMode", resourceCulture);
            }
        }
        
        internal static string PropertyClippingModeDescription {
            get {
                return ResourceManager.GetString("PropertyClippingModeDescription", resourceCulture);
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
        
        internal static string PropertyCustomPalette {
            get {
                return ResourceManager.GetString("PropertyCustomPalette", resourceCulture);
            }
        }
        
        internal static string PropertyCustomPaletteDescription {
            get {
                return ResourceManager.GetString("PropertyCustomPaletteDescription", resourceCulture);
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
        
        internal static string PropertyDatasetParameterName {
            get {
                return ResourceManager.GetString("PropertyDatasetParameterName", resourceCulture);
            }
        }
        
        internal static string PropertyDatasetParameterNameDescription {
            get {
                return ResourceManager.GetString("PropertyDatasetParameterNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDataSetParameters {
            get {
                return ResourceManager.GetString("PropertyDataSetParameters", resourceCulture);
            }
        }
        
        internal static string PropertyDataSetParametersDescription {
            get {
                return ResourceManager.GetString("PropertyDataSetParametersDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDatasetParameterValue {
            get {
                return ResourceManager.GetString("PropertyDatasetParameterValue", resourceCulture);
            }
        }
        
        internal static string PropertyDatasetParameterValueDescription {
            get {
                return ResourceManager.GetString("PropertyDatasetParameterValueDescription", resourceCulture);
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
        
        internal static string PropertyDimensionLinesDescription {
            get {
                return ResourceManager.GetString("PropertyDimensionLinesDescription", resourceCulture);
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
        
        internal static string PropertyDisplayFillCharactersDescription {
            get {
                return ResourceManager.GetString("PropertyDisplayFillCharactersDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDisplayFillCharacterse {
            get {
                return ResourceManager.GetString("PropertyDisplayFillCharacterse", resourceCulture);
            }
        }
        
        internal static string PropertyDisplayPageNumber {
            get {
                return ResourceManager.GetString("PropertyDisplayPageNumber", resourceCulture);
            }
        }
        
        internal static string PropertyDisplayPageNumberDescription {
            get {
                return ResourceManager.GetString("PropertyDisplayPageNumberDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDocumentMap {
            get {
                return ResourceManager.GetString("PropertyDocumentMap", resourceCulture);
            }
        }
        
        internal static string PropertyDocumentMapDescription {
            get {
                return ResourceManager.GetString("PropertyDocumentMapDescription", resourceCulture);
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
        
        internal static string PropertyDvChartAxisHeightDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisLabelFieldDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisLabelFieldDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisMaxHeightDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisMaxHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisMaxWidthDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisMaxWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisPosition {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisPosition", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisPositionDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisPositionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisShowLabels {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisShowLabels", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisShowLabelsDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisShowLabelsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisType {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisType", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisTypeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartAxisWidthDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartAxisWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartBarWidth {
            get {
                return ResourceManager.GetString("PropertyDvChartBarWidth", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartBarWidthDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartBarWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartCategoryValuesDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartCategoryValuesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartColor {
            get {
                return ResourceManager.GetString("PropertyDvChartColor", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartColorDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDataFieldsAggregateDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDataFieldsAggregateDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDataFieldsTypeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDataFieldsTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDataFieldsValuesDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDataFieldsValuesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDateMode {
            get {
                return ResourceManager.GetString("PropertyDvChartDateMode", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDateModeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDateModeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDetails {
            get {
                return ResourceManager.GetString("PropertyDvChartDetails", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDetailsDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDetailsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartDetailValuesDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartDetailValuesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartFooter {
            get {
                return ResourceManager.GetString("PropertyDvChartFooter", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartFooterDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartFooterDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartGlobalLegendPositionDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartGlobalLegendPositionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartHeader {
            get {
                return ResourceManager.GetString("PropertyDvChartHeader", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartHeaderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartHeaderFooterHeightDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartHeaderFooterHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsConnectingLine {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsConnectingLine", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsConnectingLineDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsConnectingLineDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsOffset {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsOffset", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsOffsetDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsOffsetDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsOverlapping {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsOverlapping", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLabelsOverlappingDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLabelsOverlappingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendHiddenDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendHiddenDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendIconColorDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendIconColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendIconColorDisplayName {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendIconColorDisplayName", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendMaxHeightDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendMaxHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendMaxWidthDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendMaxWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartLegendTypeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartLegendTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotArea {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotArea", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotAreaDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotAreaDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotName {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotName", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotNameDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlots {
            get {
                return ResourceManager.GetString("PropertyDvChartPlots", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotsDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotType {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotType", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartPlotTypeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartPlotTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartSize {
            get {
                return ResourceManager.GetString("PropertyDvChartSize", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartSizeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartSizeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyIsReserved {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyIsReserved", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyName {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyName", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyNotAlphaNumeric {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyNotAlphaNumeric", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyNotUnique {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyNotUnique", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTemplateKeyNullOrEmpty {
            get {
                return ResourceManager.GetString("PropertyDvChartTemplateKeyNullOrEmpty", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTextEncoding {
            get {
                return ResourceManager.GetString("PropertyDvChartTextEncoding", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTextEncodingDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartTextEncodingDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartTextEncodingTargetDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartTextEncodingTargetDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartValues {
            get {
                return ResourceManager.GetString("PropertyDvChartValues", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartValuesDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartValuesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyDvChartValuesTypeDescription {
            get {
                return ResourceManager.GetString("PropertyDvChartValuesTypeDescription", resourceCulture);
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
        
        internal static string PropertyEnableGridModeDescription {
            get {
                return ResourceManager.GetString("PropertyEnableGridModeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyEncodeMailMergeFields {
            get {
                return ResourceManager.GetString("PropertyEncodeMailMergeFields", resourceCulture);
            }
        }
        
        internal static string PropertyEncodeMailMergeFieldsDescription {
            get {
                return ResourceManager.GetString("PropertyEncodeMailMergeFieldsDescription", resourceCulture);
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
        
        internal static string PropertyExcludeNulls {
            get {
                return ResourceManager.GetString("PropertyExcludeNulls", resourceCulture);
            }
        }
        
        internal static string PropertyExcludeNullsDescription {
            get {
                return ResourceManager.GetString("PropertyExcludeNullsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyExpression {
            get {
                return ResourceManager.GetString("PropertyExpression", resourceCulture);
            }
        }
        
        internal static string PropertyExpressionDescription {
            get {
                return ResourceManager.GetString("PropertyExpressionDescription", resourceCulture);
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
        
        internal static string PropertyFilterExpressionDescription {
            get {
                return ResourceManager.GetString("PropertyFilterExpressionDescription", resourceCulture);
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
        
        internal static string PropertyFilterValuesDescription {
            get {
                return ResourceManager.GetString("PropertyFilterValuesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFixedLayout {
            get {
                return ResourceManager.GetString("PropertyFixedLayout", resourceCulture);
            }
        }
        
        internal static string PropertyFixedLayoutDescription {
            get {
                return ResourceManager.GetString("PropertyFixedLayoutDescription", resourceCulture);
            }
        }
        
        internal static string PropertyFixedSize {
            get {
                return ResourceManager.GetString("PropertyFixedSize", resourceCulture);
            }
        }
        
        internal static string PropertyFixedSizeDescription {
            get {
                return ResourceManager.GetString("PropertyFixedSizeDescription", resourceCulture);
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
        
        internal static string PropertyFontFamily {
            get {
                return ResourceManager.GetString("PropertyFontFamily", resourceCulture);
            }
        }
        
        internal static string PropertyFontSize {
            get {
                return ResourceManager.GetString("PropertyFontSize", resourceCulture);
            }
        }
        
        internal static string PropertyFontStyle {
            get {
                return ResourceManager.GetString("PropertyFontStyle", resourceCulture);
            }
        }
        
        internal static string PropertyFontWeight {
            get {
                return ResourceManager.GetString("PropertyFontWeight", resourceCulture);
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
        
        internal static string PropertygLinePosition {
            get {
                return ResourceManager.GetString("PropertygLinePosition", resourceCulture);
            }
        }
        
        internal static string PropertyGlobalLegend {
            get {
                return ResourceManager.GetString("PropertyGlobalLegend", resourceCulture);
            }
        }
        
        internal static string PropertyGlobalLegendDescription {
            get {
                return ResourceManager.GetString("PropertyGlobalLegendDescription", resourceCulture);
            }
        }

        internal static string PropertyGridMode {
            get {
                return ResourceManager.GetString("PropertyGridMode", resourceCulture);
            }
        }
        
        internal static string PropertyGridModeDescription {
            get {
                return ResourceManager.GetString("PropertyGridModeDescription", resourceCulture);
            }
        }
    }
}
