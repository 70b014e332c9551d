namespace FarPoint.Win.Spread.Controls
{
    /// <summary>
    /// The ribbon's general context menu of the grid (shown for the menu types ShouldShowContextMenu lets through; a chart's
    /// own menu replaces it). Its items are not in the sources.
    /// </summary>
    public class SpreadContextMenuStrip : ContextMenuStripEx
    {
        /// <summary>The menu grids share (designer code assigns it as this member).</summary>
        public static SpreadContextMenuStrip Default { get; } = new SpreadContextMenuStrip();
    }
}
