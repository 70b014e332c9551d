namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Whether a sort runs over rows or over columns.
    /// </summary>
    public enum SortOrientation
    {
        /// <summary>
        /// Sort by rows.
        /// </summary>
        Rows,
        /// <summary>
        /// Sort by columns.
        /// </summary>
        Columns
    }
}
