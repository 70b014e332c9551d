namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Areas of the sheet a cell belongs to.
    /// </summary>
    public enum CellArea
    {
        Cells,
        ColumnHeader,
    }
}
