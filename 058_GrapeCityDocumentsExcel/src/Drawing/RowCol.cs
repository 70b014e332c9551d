namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Whether series are laid out by rows or by columns.
    /// </summary>
    public enum RowCol
    {
        Columns,
        Rows,
    }
}
