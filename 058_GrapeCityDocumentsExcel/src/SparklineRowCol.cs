namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// How sparklines resize to be square, if at all. NonSquare is 0 and so is the default.
    /// </summary>
    public enum SparklineRowCol
    {
        /// <summary>
        /// Sparklines do not resize to be square.
        /// </summary>
        NonSquare,
        /// <summary>
        /// Sparklines resize to be square along row rows.
        /// </summary>
        RowsSquare,
        /// <summary>
        /// Sparklines resize to be square along row columns.
        /// </summary>
        ColumnsSquare
    }
}
