namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Parts of the sheet a cell belongs to.
    /// </summary>
    public enum CellPart
    {
        Cells,
        RowHeader,
    }
}
