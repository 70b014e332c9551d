namespace FarPoint.Win.Spread.DesignTime
{
    /// <summary>The serializers' error messages: their resource is not among the sources, so each reads as its key.</summary>
    internal static class ExceptionStrings
    {
        public static string RalraNo_CodeStatementCollectionExpected => nameof(RalraNo_CodeStatementCollectionExpected);
        public static string RalraNo_CurrentObjectNotExist => nameof(RalraNo_CurrentObjectNotExist);
        public static string RalraNo_RalraNoExpected => nameof(RalraNo_RalraNoExpected);
        public static string RalraNo_GeneralCellTypeExpected => nameof(RalraNo_GeneralCellTypeExpected);
        public static string RalraNo_AlternatingRowsExpected => nameof(RalraNo_AlternatingRowsExpected);
        public static string RalraNo_SpreadRowsExpected => nameof(RalraNo_SpreadRowsExpected);
        public static string RalraNo_ColumnsExpected => nameof(RalraNo_ColumnsExpected);
        public static string RalraNo_CellCollectionExpected => nameof(RalraNo_CellCollectionExpected);
        public static string RalraNo_SheetViewExpected => nameof(RalraNo_SheetViewExpected);
        public static string RalraNo_CellRange_NullElement => nameof(RalraNo_CellRange_NullElement);
        public static string RalraNo_ChartFromChildView => nameof(RalraNo_ChartFromChildView);
        public static string RalraNo_CompositeSeries_InnerSeriesRequired => nameof(RalraNo_CompositeSeries_InnerSeriesRequired);
        public static string RalraNo_DataSourceNotSupportedByCompositeSeries => nameof(RalraNo_DataSourceNotSupportedByCompositeSeries);
        public static string RalraNo_EmptyCellRangeRequired => nameof(RalraNo_EmptyCellRangeRequired);
        public static string RalraNo_InvalidCellRange => nameof(RalraNo_InvalidCellRange);
        public static string RalraNo_InvalidRowColIndex1 => nameof(RalraNo_InvalidRowColIndex1);
        public static string RalraNo_InvalidRowColIndex2 => nameof(RalraNo_InvalidRowColIndex2);
        public static string RalraNo_InvalidSeriesType => nameof(RalraNo_InvalidSeriesType);
        public static string RalraNo_Series_DataFieldCountMismatch => nameof(RalraNo_Series_DataFieldCountMismatch);
        public static string RalraNo_SpreadChart_CannotChangeCompositeSeries => nameof(RalraNo_SpreadChart_CannotChangeCompositeSeries);
        public static string RalraNo_SpreadChart_ChartModel_CannotChangeChartType => nameof(RalraNo_SpreadChart_ChartModel_CannotChangeChartType);
        public static string RalraNo_SpreadChart_EmptyDataRef => nameof(RalraNo_SpreadChart_EmptyDataRef);
        public static string RalraNo_SpreadChart_InvalidCategoryAndDataRef => nameof(RalraNo_SpreadChart_InvalidCategoryAndDataRef);
        public static string RalraNo_SpreadChart_InvalidCategoryAndSeriesNameRef => nameof(RalraNo_SpreadChart_InvalidCategoryAndSeriesNameRef);
        public static string RalraNo_SpreadChart_InvalidSeries => nameof(RalraNo_SpreadChart_InvalidSeries);
        public static string RalraNo_SpreadChart_InvalidSeriesNameAndDataRef => nameof(RalraNo_SpreadChart_InvalidSeriesNameAndDataRef);
        public static string RalraNo_SpreadChart_NullOrEmptyCellRanges => nameof(RalraNo_SpreadChart_NullOrEmptyCellRanges);
        public static string RalraNo_SpreadChart_Series_CannotChangeChartType => nameof(RalraNo_SpreadChart_Series_CannotChangeChartType);
        public static string RalraNo_PropertyNotFound => nameof(RalraNo_PropertyNotFound);
    }
}
