using System.Drawing;
using static System.Math;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
    /// <summary>
    /// Stacks visible children top to bottom. Top and Fill children stretch to full width, and
    /// auto-size children take their preferred size.
    /// </summary>
    internal sealed class VerticalFlowLayoutEngine : LayoutEngine
    {
        public static readonly VerticalFlowLayoutEngine Instance;

        static VerticalFlowLayoutEngine()
        {
            Instance = new VerticalFlowLayoutEngine();
        }

        private VerticalFlowLayoutEngine() { }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            Control parentContainer = (Control)container;
            Rectangle displayRectangle = parentContainer.DisplayRectangle;
            Point offset = displayRectangle.Location;

            foreach (Control childControl in parentContainer.Controls)
            {
                if (childControl.Visible)
                {
                    offset.Offset(childControl.Margin.Left, childControl.Margin.Top);

                    Size childSize = childControl.Size;
                    DockStyle dock = childControl.Dock;

                    int maxInnerWidth = displayRectangle.Size.Width - childControl.Margin.Horizontal;
                    // The space left below the current offset limits the height; this value
                    // stays at zero once children overflow.
                    int maxInnerHeight = Max(0, displayRectangle.Size.Height - childControl.Margin.Vertical - offset.Y);
                    Size preferredSize = childControl.GetPreferredSize(new Size(maxInnerWidth, maxInnerHeight));

                    // NOTE: if the control's height is not enough to display all items, 
                    // and we don't make height less then preferredHeight,then mostly visible item will be greater than height,
                    // and we will get the greatest content hide.
                    // So if control's height less then preferred height and control has scroll bar, we would got that control's style: 
                    // 1. item Fill - fit control height. so content stretch in height, and control will get srcoll, when  items's content is too much;
                    // 2. item Top - item's height is possible preferred height, that will cause a vertical scroll bar, and the content maybe to narrow causing a horizontal scroll bar. 
                    if(childControl.Dock == DockStyle.Top)
                    {
                        // Top-docked children are capped at the remaining height so content
                        // scrolls instead of being clipped.
                        childSize = new Size(maxInnerWidth, Min(preferredSize.Height, maxInnerHeight));
                    }
                    else if (dock == DockStyle.Fill)
                    {
                        childSize = new Size(maxInnerWidth, maxInnerHeight);
                    }
                    else if (childControl.AutoSize)
                    {
                        childSize = new Size(preferredSize.Width, preferredSize.Height);
                    }

                    childControl.SetBounds(offset.X, offset.Y, childSize.Width, childSize.Height);
                    // X resets for each row, so margins do not accumulate horizontally.
                    offset.X = displayRectangle.X;
                    offset.Y += childControl.Height + childControl.Margin.Bottom;
                }
            }

            return false;
        }
    }
}
