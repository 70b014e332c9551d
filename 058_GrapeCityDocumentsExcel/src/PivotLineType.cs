namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Kind of line in a PivotTable. Regular is 0 and so is the default; Blank marks the empty line
    /// after a subtotaled section.
    /// </summary>
    public enum PivotLineType
    {
        /// <summary>
        /// The PivotLine is one of the normal value lines of the PivotTable, not one of the subtotal or grand total lines..
        /// </summary>
        Regular,
        /// <summary>
        /// The PivotLine is one of the subtotal lines of the PivotTable.
        /// </summary>
        Subtotal,
        /// <summary>
        /// The PivotLine is one of the grand total lines of the PivotTable.
        /// </summary>
        GrandTotal,
        /// <summary>
        /// The PivotLine is one of the blank lines displayed at the end of a subtotaled section of a PivotTable.
        /// </summary>
        Blank
    }
}
