namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An auto-merge range of a sheet (SpreadJS autoMerge): the range, the direction and mode of
    /// merging, the sheet area and the selection mode.
    /// </summary>
    internal class AutoMergeRangeInfo
    {
        public CellRange4 Range { get; set; }

        public SelectionDirection Direction { get; set; }

        public ProtectionMode Mode { get; set; }

        public HitArea SheetArea { get; set; }

        public CellSource SelectionMode { get; set; }
    }
}
