using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1ScrollBar
{
	/// <summary>
	/// Represents a standard Windows horizontal scroll bar control.
	/// </summary>
    [ToolboxItem(true)]
    internal class C1HScrollBar : C1ScrollBar
    {
        /// <summary>
        /// Initializes a new instance of the C1HScrollBar class.
        /// </summary>
        public C1HScrollBar()
            : base(false)
        {
        }
        /// <summary>
        /// The width of 80 is fixed; the height follows the system scroll bar height so the bar
        /// matches the current metrics.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(80, SystemInformation.HorizontalScrollBarHeight);
            }
        }
    }

	/// <summary>
	/// Represents a standard Windows vertical scroll bar control.
	/// </summary>
    [ToolboxItem(true)]
    internal class C1VScrollBar : C1ScrollBar
    {
        public C1VScrollBar()
            : base(true)
        {
        }
        /// <summary>
        /// The height of 80 is fixed; the width follows the system vertical scroll bar width.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(SystemInformation.VerticalScrollBarWidth, 80);
            }
        }
    }
}
