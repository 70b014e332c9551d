using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>The control's print and title settings the ribbon reads and keeps (the grid paints no title).</summary>
    public partial class RalraNo
    {
        private TitleInfo titleInfo;

        public TitleInfo TitleInfo
        {
            get { return titleInfo ?? (titleInfo = new TitleInfo()); }
            set { titleInfo = value; }
        }

        /// <summary>The margins the user last set by hand, offered again as the custom margins.</summary>
        public PrintMargin LastPrintMarginCustomSetting { get; set; }

        /// <summary>
        /// Puts each sheet back as a new one (SheetView.Reset) and the first sheet active; the sheets themselves stay, so a
        /// caller's references to them still hold.
        /// </summary>
        public void Reset()
        {
            StopCellEditing();
            foreach (SheetView sheet in Sheets)
                sheet.Reset();
            if (Sheets.Count > 0)
                ActiveSheetIndex = 0;
            Invalidate();
        }

        /// <summary>The rectangle of a cell in the viewport; the grid has one viewport (0, 0).</summary>
        public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column) => GetCellRectangle(row, column);
    }
}
