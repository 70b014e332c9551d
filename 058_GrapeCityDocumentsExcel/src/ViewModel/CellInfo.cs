namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A cell entry for one grid slot.
    /// </summary>
    internal class CellInfo
    {
        public ZoneKind Zone;

        public int Row;

        public int Column;

        public CellRange4 Range;
    }
}
