/*
 * A panel with no padding that stacks its children top to bottom through the shared vertical flow
 * engine and reports the summed height of the stack.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
    internal class VerticalPanel : PanelEx
    {
        public VerticalPanel()
        {
            Padding = Padding.Empty;
        }

        public override LayoutEngine LayoutEngine
        {
            get { return VerticalFlowLayoutEngine.Instance; }
        }

        /// <summary>
        /// Sums the heights of the visible children plus their vertical margins. Auto-sized or
        /// docked children are measured against the height still left, while the others use their
        /// current Size. With 100 proposed and a fixed 30 px child followed by an auto-sized 40 px
        /// child, each with 4 px of margins, the second child is asked with 66 remaining and the
        /// total is 78. The remaining height can go negative.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width;
            int height = 0;
            Size availableSize = proposedSize;

            foreach (Control child in Controls)
            {
                if (!child.Visible)
                {
                    continue;
                }

                Size childSize = child.Size;

                if (child.AutoSize || child.Dock != DockStyle.None)
                {
                    childSize = child.GetPreferredSize(availableSize);
                }

                int childHeight = childSize.Height + child.Margin.Vertical;
                availableSize.Height -= childHeight;
                height += childHeight;
            }

            return new Size(width, height);
        }
    }
}
