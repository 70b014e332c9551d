/*
 * Renders flat, borderless tool strips whose hovered or checked buttons get a small rounded
 * highlight in ModernColors.Secondary. Each background hook hands unselected, unchecked items to
 * the base professional renderer. Otherwise it builds a rounded path with
 * RenderingTools.CreateRoundedRect, inset one pixel from the item's bounds, and paints it
 * antialiased before restoring the Graphics settings.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class ModernToolStripRenderer : ToolStripProfessionalRenderer
	{
        public ModernToolStripRenderer()
            : base()
        {
            // Turning this off makes the base renderer draw square strip corners instead of
            // rounded ones.
            this.RoundedEdges = false;
        }

        /// <summary>
        /// Left empty so no border line is drawn around the strip.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item is ToolStripDropDownItem item)
            {
                // While the item's drop-down is open, neither the base background nor the rounded
                // fill is drawn.
                if (item.Pressed && item.HasDropDownItems)
                {
                    return;
                }
            }
            if (!e.Item.Selected)
            {
                base.OnRenderDropDownButtonBackground(e);
            }
            else
            {
                // For a 24x22 item this gives (1,1,22,20), a one-pixel margin on every side.
                GraphicsPath path = RenderingTools.CreateRoundedRect(new Rectangle(1, 1, e.Item.Size.Width - 2, e.Item.Size.Height - 2));
                SmoothingMode mode = e.Graphics.SmoothingMode;
                var pixelMode = e.Graphics.PixelOffsetMode;
                try
                {
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    e.Graphics.FillPath(new SolidBrush(ModernColors.Secondary), path);
                }
                finally
                {
                    e.Graphics.SmoothingMode = mode;
                }
                e.Graphics.PixelOffsetMode = pixelMode;
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // A checked button gets a 2-pixel outline whether or not it is hovered, because this
            // test runs before the Selected test.
            if (e.Item is ToolStripButton button && button.CheckState == CheckState.Checked)
            {
                var path1 = RenderingTools.CreateRoundedRect(new Rectangle(1, 1, e.Item.Size.Width - 2, e.Item.Size.Height - 2));
                RenderingTools.DrawPath(e.Graphics, new Pen(ModernColors.Secondary, 2f), path1);
            }
            else if (!e.Item.Selected)
            {
                base.OnRenderButtonBackground(e);
            }
            else
            {
                // The hovered fill shrinks by only one pixel, so a 24x22 item gives (1,1,23,21),
                // which reaches the right and bottom edges.
                var path2 = RenderingTools.CreateRoundedRect(new Rectangle(1, 1, e.Item.Size.Width - 1, e.Item.Size.Height - 1));
                RenderingTools.FillPath(e.Graphics, new SolidBrush(ModernColors.Secondary), path2);
            }
        }
	}
}
