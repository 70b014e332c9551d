namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the data structure of the source data associated with a PivotTable.
    /// </summary>
    public enum LayoutFormType
    {
        /// <summary>
        /// Stores the source database in tabular form.
        /// </summary>
        Tabular,
        /// <summary>
        /// Stores the source database in outline form.
        /// </summary>
        Outline
    }
}
