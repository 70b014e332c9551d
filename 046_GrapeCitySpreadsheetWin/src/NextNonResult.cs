namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What WorksheetDataExtensions.NextNonEmptyRowInColumn keeps between calls on one column: the
    /// column's data and the value of the cell it found last.
    /// </summary>
    internal sealed class NextNonResult
    {
        internal ColumnData LastColumnData;

        internal object Value;
    }
}
