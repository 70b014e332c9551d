namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>The Format Cells page the ribbon opens when its command names none (no file sets it yet: the first page).</summary>
        public FormatCells.FormatCellsTab LastFormatCellsTab { get; set; }
    }
}
