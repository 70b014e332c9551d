namespace GrapeCity.QuaveRen.Rdl.AssemblyResources {
    // The messages that the report model's other versions (026, 083) read, looked up by name
    // like the rest of the table.
    internal partial class Resources {

        internal static string CategoryGroupingOnlyEitherDynamicOrStaticCategoriesCanBeSpecified {
            get {
                return ResourceManager.GetString("CategoryGroupingOnlyEitherDynamicOrStaticCategoriesCanBeSpecified", Culture);
            }
        }

        internal static string ChartCategoryAxisCanNotHaveScaleIfMultipleCatogories {
            get {
                return ResourceManager.GetString("ChartCategoryAxisCanNotHaveScaleIfMultipleCatogories", Culture);
            }
        }

        internal static string ChartCategoryGroupTooManyValues {
            get {
                return ResourceManager.GetString("ChartCategoryGroupTooManyValues", Culture);
            }
        }

        internal static string ChartOnlyOneCategoryGroupStaticCanBeSpecified {
            get {
                return ResourceManager.GetString("ChartOnlyOneCategoryGroupStaticCanBeSpecified", Culture);
            }
        }

        internal static string ChartOnlyOneSeriesGroupStaticCanBeSpecified {
            get {
                return ResourceManager.GetString("ChartOnlyOneSeriesGroupStaticCanBeSpecified", Culture);
            }
        }

        internal static string DataGrouping_Err_StaticHasGrouping {
            get {
                return ResourceManager.GetString("DataGrouping_Err_StaticHasGrouping", Culture);
            }
        }

        internal static string DataReg_Err_DataRegionHasInvalidName_X_Y {
            get {
                return ResourceManager.GetString("DataReg_Err_DataRegionHasInvalidName_X_Y", Culture);
            }
        }

        internal static string DataReg_Err_HightSmaller_X {
            get {
                return ResourceManager.GetString("DataReg_Err_HightSmaller_X", Culture);
            }
        }

        internal static string DataReg_Err_InvalidName_X {
            get {
                return ResourceManager.GetString("DataReg_Err_InvalidName_X", Culture);
            }
        }

        internal static string DataReg_Err_MissingDataSetnameOnRegion_X {
            get {
                return ResourceManager.GetString("DataReg_Err_MissingDataSetnameOnRegion_X", Culture);
            }
        }

        internal static string DataReg_Err_WidthSmaller_X {
            get {
                return ResourceManager.GetString("DataReg_Err_WidthSmaller_X", Culture);
            }
        }

        internal static string DataReg_Spark_Warn_AggregateInsideCustom {
            get {
                return ResourceManager.GetString("DataReg_Spark_Warn_AggregateInsideCustom", Culture);
            }
        }

        internal static string DataReg_Warn_NewSectionInsideCustomWithGrp {
            get {
                return ResourceManager.GetString("DataReg_Warn_NewSectionInsideCustomWithGrp", Culture);
            }
        }

        internal static string DataReg_Warn_NewSectionsInsideCustom {
            get {
                return ResourceManager.GetString("DataReg_Warn_NewSectionsInsideCustom", Culture);
            }
        }

        internal static string DataSet_Validation_DuplicateField {
            get {
                return ResourceManager.GetString("DataSet_Validation_DuplicateField", Culture);
            }
        }

        internal static string DataSet_Validation_Name {
            get {
                return ResourceManager.GetString("DataSet_Validation_Name", Culture);
            }
        }

        internal static string DataSet_Validation_UnnamedField {
            get {
                return ResourceManager.GetString("DataSet_Validation_UnnamedField", Culture);
            }
        }

        internal static string DataSource_DataSourceReferenceWithConnectionProperties {
            get {
                return ResourceManager.GetString("DataSource_DataSourceReferenceWithConnectionProperties", Culture);
            }
        }

        internal static string Disallow_Use_Functions6 {
            get {
                return ResourceManager.GetString("Disallow_Use_Functions6", Culture);
            }
        }

        internal static string ErrorInvalidDataElementName {
            get {
                return ResourceManager.GetString("ErrorInvalidDataElementName", Culture);
            }
        }

        internal static string ErrorMergedCellNotEmpty {
            get {
                return ResourceManager.GetString("ErrorMergedCellNotEmpty", Culture);
            }
        }

        internal static string ErrorTablesCornerInvalidRow {
            get {
                return ResourceManager.GetString("ErrorTablesCornerInvalidRow", Culture);
            }
        }

        internal static string ErrorTablixBodyInvalidColumns {
            get {
                return ResourceManager.GetString("ErrorTablixBodyInvalidColumns", Culture);
            }
        }

        internal static string ErrorTablixBodyInvalidRows {
            get {
                return ResourceManager.GetString("ErrorTablixBodyInvalidRows", Culture);
            }
        }

        internal static string ErrorTablixBodyRowHasInvalidCells {
            get {
                return ResourceManager.GetString("ErrorTablixBodyRowHasInvalidCells", Culture);
            }
        }

        internal static string ErrorTablixCellMergedNotEmpty {
            get {
                return ResourceManager.GetString("ErrorTablixCellMergedNotEmpty", Culture);
            }
        }

        internal static string ErrorTablixCornerRowHasInvalidCells {
            get {
                return ResourceManager.GetString("ErrorTablixCornerRowHasInvalidCells", Culture);
            }
        }

        internal static string ErrorTablixHierarchyInvalidSize {
            get {
                return ResourceManager.GetString("ErrorTablixHierarchyInvalidSize", Culture);
            }
        }

        internal static string EveMissingNamespaceUri {
            get {
                return ResourceManager.GetString("EveMissingNamespaceUri", Culture);
            }
        }

        internal static string EveUnrecognizedFile {
            get {
                return ResourceManager.GetString("EveUnrecognizedFile", Culture);
            }
        }

        internal static string Field_Validation_Aggregate {
            get {
                return ResourceManager.GetString("Field_Validation_Aggregate", Culture);
            }
        }

        internal static string Field_Validation_ExactlyOne {
            get {
                return ResourceManager.GetString("Field_Validation_ExactlyOne", Culture);
            }
        }

        internal static string Filter_Validation_BetweenCount {
            get {
                return ResourceManager.GetString("Filter_Validation_BetweenCount", Culture);
            }
        }

        internal static string Filter_Validation_ExpressionAggregate {
            get {
                return ResourceManager.GetString("Filter_Validation_ExpressionAggregate", Culture);
            }
        }

        internal static string Filter_Validation_ExpressionRunningValue {
            get {
                return ResourceManager.GetString("Filter_Validation_ExpressionRunningValue", Culture);
            }
        }

        internal static string Filter_Validation_InCount {
            get {
                return ResourceManager.GetString("Filter_Validation_InCount", Culture);
            }
        }

        internal static string Filter_Validation_TopBottomN {
            get {
                return ResourceManager.GetString("Filter_Validation_TopBottomN", Culture);
            }
        }

        internal static string Filter_Validation_TopBottomPercent {
            get {
                return ResourceManager.GetString("Filter_Validation_TopBottomPercent", Culture);
            }
        }

        internal static string Filter_Validation_ValueCount {
            get {
                return ResourceManager.GetString("Filter_Validation_ValueCount", Culture);
            }
        }

        internal static string MasterReportNotFoundException {
            get {
                return ResourceManager.GetString("MasterReportNotFoundException", Culture);
            }
        }

        internal static string NewSection_Grouping_Layout_Overridden {
            get {
                return ResourceManager.GetString("NewSection_Grouping_Layout_Overridden", Culture);
            }
        }

        internal static string NewSection_Layout_List_Removed {
            get {
                return ResourceManager.GetString("NewSection_Layout_List_Removed", Culture);
            }
        }

        internal static string PageBreaksIgnoredInChartGroups {
            get {
                return ResourceManager.GetString("PageBreaksIgnoredInChartGroups", Culture);
            }
        }

        internal static string PointWidthExpectedRange {
            get {
                return ResourceManager.GetString("PointWidthExpectedRange", Culture);
            }
        }

        internal static string QueryParameter_Validation_Value_ContainsAggregatesOrFields {
            get {
                return ResourceManager.GetString("QueryParameter_Validation_Value_ContainsAggregatesOrFields", Culture);
            }
        }

        internal static string R2042_ImageSizeWarning {
            get {
                return ResourceManager.GetString("R2042_ImageSizeWarning", Culture);
            }
        }

        internal static string R2052_ActionDrillthroughBookmarkLink {
            get {
                return ResourceManager.GetString("R2052_ActionDrillthroughBookmarkLink", Culture);
            }
        }

        internal static string ReportItem_Is_out_of_the_List_Boundaries {
            get {
                return ResourceManager.GetString("ReportItem_Is_out_of_the_List_Boundaries", Culture);
            }
        }

        internal static string SeriesGroupingOnlyEitherDynamicOrStaticSeriesCanBeSpecified {
            get {
                return ResourceManager.GetString("SeriesGroupingOnlyEitherDynamicOrStaticSeriesCanBeSpecified", Culture);
            }
        }

        internal static string SeriesGroupingsCategoryGroupingsCanNotBeEmpty {
            get {
                return ResourceManager.GetString("SeriesGroupingsCategoryGroupingsCanNotBeEmpty", Culture);
            }
        }

        internal static string Tablix_KeepWithGroupOfAboveOfNextOnColumnGroup {
            get {
                return ResourceManager.GetString("Tablix_KeepWithGroupOfAboveOfNextOnColumnGroup", Culture);
            }
        }

        internal static string Tablix_KeepWithGroupOfAboveOfNextOnHiddenGrouping {
            get {
                return ResourceManager.GetString("Tablix_KeepWithGroupOfAboveOfNextOnHiddenGrouping", Culture);
            }
        }

        internal static string Tablix_KeepWithGroupOfAboveOfNextOnStaticOuterGrouping {
            get {
                return ResourceManager.GetString("Tablix_KeepWithGroupOfAboveOfNextOnStaticOuterGrouping", Culture);
            }
        }

        internal static string Tablix_NestedDynamicColumnHeaders {
            get {
                return ResourceManager.GetString("Tablix_NestedDynamicColumnHeaders", Culture);
            }
        }

        internal static string Tablix_PageBreakOnTablix {
            get {
                return ResourceManager.GetString("Tablix_PageBreakOnTablix", Culture);
            }
        }

        internal static string Tablix_PageBreakOnTablixGroup {
            get {
                return ResourceManager.GetString("Tablix_PageBreakOnTablixGroup", Culture);
            }
        }

        internal static string Tablix_RepeatOnNewPageOnColumnGroup {
            get {
                return ResourceManager.GetString("Tablix_RepeatOnNewPageOnColumnGroup", Culture);
            }
        }

        internal static string Tablix_SortExpressionsCanBeAppliedOnlyToDynamicHeaders {
            get {
                return ResourceManager.GetString("Tablix_SortExpressionsCanBeAppliedOnlyToDynamicHeaders", Culture);
            }
        }

        internal static string Tablix_TooLowPrecedenceGrouping {
            get {
                return ResourceManager.GetString("Tablix_TooLowPrecedenceGrouping", Culture);
            }
        }

        internal static string TooFewSeriesSpecified {
            get {
                return ResourceManager.GetString("TooFewSeriesSpecified", Culture);
            }
        }

        internal static string TooFewValuesSpecified {
            get {
                return ResourceManager.GetString("TooFewValuesSpecified", Culture);
            }
        }

        internal static string UnsupportedImageMimeType {
            get {
                return ResourceManager.GetString("UnsupportedImageMimeType", Culture);
            }
        }

        internal static string Used_Condition_Disregarded {
            get {
                return ResourceManager.GetString("Used_Condition_Disregarded", Culture);
            }
        }

        internal static string WarnCellIsEmpty {
            get {
                return ResourceManager.GetString("WarnCellIsEmpty", Culture);
            }
        }

        internal static string ekk {
            get {
                return ResourceManager.GetString("ekk", Culture);
            }
        }

        internal static string elg {
            get {
                return ResourceManager.GetString("elg", Culture);
            }
        }

        internal static string emi {
            get {
                return ResourceManager.GetString("emi", Culture);
            }
        }

        internal static string emw {
            get {
                return ResourceManager.GetString("emw", Culture);
            }
        }

        internal static string emx {
            get {
                return ResourceManager.GetString("emx", Culture);
            }
        }

        internal static string ena {
            get {
                return ResourceManager.GetString("ena", Culture);
            }
        }

        internal static string end {
            get {
                return ResourceManager.GetString("end", Culture);
            }
        }

        internal static string epi {
            get {
                return ResourceManager.GetString("epi", Culture);
            }
        }

        internal static string eqc {
            get {
                return ResourceManager.GetString("eqc", Culture);
            }
        }

        internal static string eqt {
            get {
                return ResourceManager.GetString("eqt", Culture);
            }
        }

        internal static string equ {
            get {
                return ResourceManager.GetString("equ", Culture);
            }
        }

        internal static string eqv {
            get {
                return ResourceManager.GetString("eqv", Culture);
            }
        }

        internal static string ero {
            get {
                return ResourceManager.GetString("ero", Culture);
            }
        }

        internal static string erp {
            get {
                return ResourceManager.GetString("erp", Culture);
            }
        }

        internal static string rdlerr_CannotReadTheme {
            get {
                return ResourceManager.GetString("rdlerr_CannotReadTheme", Culture);
            }
        }

        internal static string rdlerr_ContentReport_NonUniqReportItemName {
            get {
                return ResourceManager.GetString("rdlerr_ContentReport_NonUniqReportItemName", Culture);
            }
        }

        internal static string rdlerr_DataSource_InvalidUserSortSortExpressionNoScope {
            get {
                return ResourceManager.GetString("rdlerr_DataSource_InvalidUserSortSortExpressionNoScope", Culture);
            }
        }

        internal static string rdlerr_Editor_TextboxSettingCanGrowIsNoteSupported {
            get {
                return ResourceManager.GetString("rdlerr_Editor_TextboxSettingCanGrowIsNoteSupported", Culture);
            }
        }

        internal static string rdlerr_PositiveNonZeroValueRequired {
            get {
                return ResourceManager.GetString("rdlerr_PositiveNonZeroValueRequired", Culture);
            }
        }

        internal static string rdlerr_Report_InvalidIntegerRange {
            get {
                return ResourceManager.GetString("rdlerr_Report_InvalidIntegerRange", Culture);
            }
        }

        internal static string rdlerr_Report_InvalidLengthUnitRange {
            get {
                return ResourceManager.GetString("rdlerr_Report_InvalidLengthUnitRange", Culture);
            }
        }

        internal static string rdlerr_TablixCellInvalidDataElementName {
            get {
                return ResourceManager.GetString("rdlerr_TablixCellInvalidDataElementName", Culture);
            }
        }

        internal static string DefaultLayerMissing {
            get {
                return ResourceManager.GetString("DefaultLayerMissing", Culture);
            }
        }

        internal static string ENC15 {
            get {
                return ResourceManager.GetString("ENC15", Culture);
            }
        }

        internal static string ENC16 {
            get {
                return ResourceManager.GetString("ENC16", Culture);
            }
        }

        internal static string LayerNameNotUnique {
            get {
                return ResourceManager.GetString("LayerNameNotUnique", Culture);
            }
        }

        internal static string LayerNotFound {
            get {
                return ResourceManager.GetString("LayerNotFound", Culture);
            }
        }

        internal static string enf {
            get {
                return ResourceManager.GetString("enf", Culture);
            }
        }

        internal static string eng {
            get {
                return ResourceManager.GetString("eng", Culture);
            }
        }

        internal static string enr {
            get {
                return ResourceManager.GetString("enr", Culture);
            }
        }

        internal static string ent {
            get {
                return ResourceManager.GetString("ent", Culture);
            }
        }

        internal static string eoe {
            get {
                return ResourceManager.GetString("eoe", Culture);
            }
        }

        internal static string epw {
            get {
                return ResourceManager.GetString("epw", Culture);
            }
        }

        internal static string eqf {
            get {
                return ResourceManager.GetString("eqf", Culture);
            }
        }

        internal static string eqh {
            get {
                return ResourceManager.GetString("eqh", Culture);
            }
        }
    
        internal static string Chart_NumericPropertyOutOfRange {
            get {
                return ResourceManager.GetString("Chart_NumericPropertyOutOfRange", Culture);
            }
        }

        internal static string Chart_NumericPropertyLessThanZero {
            get {
                return ResourceManager.GetString("Chart_NumericPropertyLessThanZero", Culture);
            }
        }

        internal static string UnsupportedChartType {
            get {
                return ResourceManager.GetString("UnsupportedChartType", Culture);
            }
        }

        internal static string MessageResourceNameCannotBeEmptyOrNull {
            get {
                return ResourceManager.GetString("MessageResourceNameCannotBeEmptyOrNull", Culture);
            }
        }

        internal static string MessageNoSuitableStreamLocatorFound {
            get {
                return ResourceManager.GetString("MessageNoSuitableStreamLocatorFound", Culture);
            }
        }
    }
}
