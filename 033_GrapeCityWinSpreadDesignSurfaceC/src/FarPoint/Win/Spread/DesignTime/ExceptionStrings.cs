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
    }
}
