using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The context menu of a chart; it is attached to the chart it is shown for.</summary>
    public class SpreadChartContextMenuStrip : ContextMenuStripEx
    {
        public SpreadChartContextMenuStrip(SpreadChart chart, ToolStripRenderer renderer)
        {
            Chart = chart;
            if (renderer != null)
                Renderer = renderer;
        }

        /// <summary>The chart the menu is shown for.</summary>
        public SpreadChart Chart { get; private set; }

        public void Attach(SpreadChart chart)
        {
            Chart = chart;
        }
    }
}
