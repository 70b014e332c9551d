namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the name of the built-in defined name.
    /// </summary>
    internal enum BuiltInName
    {
        /// <summary>
        /// The PrintArea defined name.
        /// </summary>
        PrintArea,
        /// <summary>
        /// The Print_Titles defined name.
        /// </summary>
        PrintTitles,
        /// <summary>
        /// The Print_Titles_Worksheet_Rows_Only defined name.
        /// </summary>
        Rows,
        /// <summary>
        /// The Print_Titles_Worksheet_Cols_Only defined name.
        /// </summary>
        Cols,
        /// <summary>
        /// Built-in name for filter data.
        /// </summary>
        FilterData,
    }
}
