using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The context menu of a chart; it is attached to the chart it is shown for.</summary>
    public class SpreadChartContextMenuStrip : ContextMenuStripEx
    {
        /// <summary>A menu a designer host makes for a chart; the chart it shows for is attached later.</summary>
        public SpreadChartContextMenuStrip()
            : this(null, null)
        {
        }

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

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>Offers the chart context menus of the design surface for a chart's menu (System.ComponentModel's reference converter).</summary>
    public class SpreadChartContextMenuStripTypeConverter : System.ComponentModel.ReferenceConverter
    {
        public SpreadChartContextMenuStripTypeConverter()
            : base(typeof(SpreadChartContextMenuStrip))
        {
        }
    }
}
