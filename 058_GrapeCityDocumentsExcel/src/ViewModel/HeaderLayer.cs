namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// The layer PageRenderer adds over a page block's fills and borders, before the print-area
    /// outline. Written from that caller, whose use shows no drawing of its own: the row and column
    /// headings are drawn by PageContent (PageColumnPlanner, PageRowLayout) and the grid lines come
    /// with the border data, so the layer only takes its place in the block and draws nothing.
    /// </summary>
    internal class HeaderLayer : ViewModelItem
    {
        public HeaderLayer(PrintSheetPage page, CellRange4 range, CellRange4 cellRange, GridBoundary[] columns, GridBoundary[] rows, PageSettings pageSettings)
        {
            HitTestEnabled = false;
        }
    }
}
