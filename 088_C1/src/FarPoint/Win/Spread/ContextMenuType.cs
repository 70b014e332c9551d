using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>The part of the control a right click lands on, which picks the context menu shown.</summary>
    public enum ContextMenuType { View, ColumnHeader, ChartTab, ChartShape, ShapeShape, ShapePicture, Chart }

    /// <summary>
    /// A right click before its context menu opens: a handler may pick the menu (ContextMenuStrip)
    /// and the kind it is for (ContextMenuType).
    /// </summary>
    public class BeforeRightClickEventArgs : MouseEventArgs
    {
        public BeforeRightClickEventArgs(MouseEventArgs e, ContextMenuType contextMenuType)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            ContextMenuType = contextMenuType;
        }

        public ContextMenuType ContextMenuType { get; set; }

        public ContextMenuStrip ContextMenuStrip { get; set; }
    }
}
