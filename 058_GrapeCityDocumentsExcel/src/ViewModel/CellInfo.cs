namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A cell entry for one grid slot.
    /// </summary>
    internal class CellInfo
    {
        public CellArea Zone; // "ZoneKind": CellArea, the ViewModel's "area of the sheet a cell belongs to" (nothing else names a zone)

        public int Row;

        public int Column;

        public CellRange4 Range;
    }
}
