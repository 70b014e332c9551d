using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A grid scroll bar as the designer code and the design server's scroll bar buttons editor see it: the parts it shows,
    /// its name and its flat renderer's colours, and the grid it belongs to. Kept only: the grid draws no scroll bars of its own.
    /// </summary>
    public class FpScrollBar : Component
    {
        public FpScrollBarButtonCollection Buttons { get; set; }

        public string Name { get; set; }

        public FlatScrollBarRenderer Renderer { get; set; }

        /// <summary>The grid that shows the scroll bar.</summary>
        [Browsable(false)]
        public Control Parent { get; internal set; }
    }

    public partial class RalraNo
    {
        private FpScrollBar horizontalScrollBar, verticalScrollBar;

        public FpScrollBar HorizontalScrollBar => horizontalScrollBar ?? (horizontalScrollBar = new FpScrollBar { Parent = this });

        public FpScrollBar VerticalScrollBar => verticalScrollBar ?? (verticalScrollBar = new FpScrollBar { Parent = this });
    }
}
