/*
 * Lays out a container's children left to right in a single row, each placed at the top of the
 * display area after its own margins. The display width is split evenly by the total child count,
 * and only auto-sized children are clamped to that slice; the others keep their current size. The
 * engine keeps no instance state and is shared through one static instance, which HorizontalPanel
 * returns as its layout engine.
 */
using System.Drawing;
using static System.Math;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
    internal sealed class HorizontalFlowLayoutEngine : LayoutEngine
    {
        public static readonly HorizontalFlowLayoutEngine Instance;

        static HorizontalFlowLayoutEngine()
        {
            Instance = new HorizontalFlowLayoutEngine();
        }

        private HorizontalFlowLayoutEngine() { }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            Control parentContainer = (Control)container;
            Rectangle displayRectangle = parentContainer.DisplayRectangle;
            Point offset = displayRectangle.Location;
            int maxChildWidth = displayRectangle.Width;

            if (parentContainer.Controls.Count > 0)
            {
                // Controls.Count includes hidden children, so a 300 px area with three children,
                // one of them hidden, still gives each visible child a 100 px slice. An empty
                // container skips the division.
                maxChildWidth /= parentContainer.Controls.Count;
            }

            foreach (Control childControl in parentContainer.Controls)
            {
                if (childControl.Visible)
                {
                    offset.Offset(childControl.Margin.Left, childControl.Margin.Top);

                    Size childSize = childControl.Size;

                    if (childControl.AutoSize)
                    {
                        // Margins come out of the slice: a 100 px slice with 5 px left and right
                        // margins caps the child at 90 px wide. The height cap is the full display
                        // height less the vertical margins.
                        int maxInnerWidth = maxChildWidth - childControl.Margin.Horizontal;
                        int maxInnerHeight = displayRectangle.Size.Height - childControl.Margin.Vertical;
                        Size preferredSize = childControl.GetPreferredSize(new Size(maxInnerWidth, maxInnerHeight));
                        childSize = new Size
                            (
                                Min(preferredSize.Width, maxInnerWidth),
                                Min(preferredSize.Height, maxInnerHeight)
                            );
                    }

                    childControl.SetBounds(offset.X, offset.Y, childSize.Width, childSize.Height);
                    // The offset advances by the child's actual Width after SetBounds, plus its
                    // right margin. Resetting Y keeps every child on the same top line.
                    offset.X += childControl.Width + childControl.Margin.Right;
                    offset.Y = displayRectangle.Y;
                }
            }

            // Returning false tells the parent that this layout does not require the parent to lay
            // out again.
            return false;
        }
    }
}
