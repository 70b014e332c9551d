namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 指定在工作表上搜索是按行还是列的方式进行的。
    /// Represents a constant indicating the direction which the search goes.
    /// </summary>
    public enum SearchOrder
    {
        /// <summary>
        /// 按行进行搜索。
        /// The search goes in the direction of rows.
        /// </summary>
        ByRows,
        /// <summary>
        /// 按列进行搜索。
        /// The search goes in the direction of columns.
        /// </summary>
        ByColumns
    }
}
