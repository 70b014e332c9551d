/*
 * A panel with no padding that arranges its children in one row through the shared horizontal flow
 * engine and reports a preferred size for that row.
 */
using System.Drawing;
using static System.Math;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
    internal class HorizontalPanel : PanelEx
    {
        public HorizontalPanel()
        {
            Padding = Padding.Empty;
        }

        public override LayoutEngine LayoutEngine
        {
            get { return HorizontalFlowLayoutEngine.Instance; }
        }

        /// <summary>
        /// Keeps the proposed width and takes the tallest visible child, using the larger of its
        /// preferred and current height plus its vertical margins. A child that prefers 20 px but
        /// is 25 px tall, with 3 px margins top and bottom, gives 31. With no visible children the
        /// height is 0.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width;
            int height = 0;

            foreach (Control child in Controls)
            {
                if (!child.Visible)
                {
                    continue;
                }

                Size childPreferredSize = child.GetPreferredSize(proposedSize);
                childPreferredSize.Height = Max(childPreferredSize.Height, child.Height);
                height = Max(height, childPreferredSize.Height + child.Margin.Vertical);
            }

            return new Size(width, height);
        }
    }
}
