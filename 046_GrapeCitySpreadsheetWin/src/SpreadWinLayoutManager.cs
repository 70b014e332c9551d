namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The layout (axes, breaks, filter, outlines) of a worksheet of the grid's workbook, made by
    /// the factory.
    /// </summary>
    public class SpreadWinLayoutManager : LayoutManager
    {
        internal SpreadWinLayoutManager(Worksheet worksheet, Factory factory)
            : base(worksheet, factory)
        {
        }

        /// <summary>Copies the whole layout into the (new) layout of another worksheet.</summary>
        internal void SpreadWinCopyTo(SpreadWinLayoutManager target)
        {
            CopyTo(target);
        }
    }
}
