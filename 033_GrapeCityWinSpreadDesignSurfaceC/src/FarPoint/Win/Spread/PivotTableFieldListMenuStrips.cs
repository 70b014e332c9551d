/*
 * Restyles a menu strip in the Professional style: the renderer takes every color from the color
 * table below and replaces how item backgrounds, images and check marks are painted. Disabled
 * items get no hover background, and their images are painted from a grayscale copy. A checked
 * item is drawn as a filled box, a rounded border built by GdiPlusHelper with a 2-pixel radius,
 * and a tick drawn in two strokes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	internal class PivotTableFieldListMenuStripRenderer : ToolStripProfessionalRenderer
	{
        public PivotTableFieldListMenuStripRenderer()
            : base(new PivotTableFieldListMenuColorTable())
        {
        }

        /// <summary>
        /// Only enabled items get the base hover or pressed background, so a disabled item keeps
        /// whatever is already painted beneath it.
        /// </summary>
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Enabled)
            {
                base.OnRenderMenuItemBackground(e);
            }

        }
        /// <summary>
        /// Images are drawn unscaled into the item's image rectangle, and an item with no image
        /// draws nothing.
        /// </summary>
        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            if (e.Image == null)
            {
                return;
            }

            if (e.Item.Enabled)
            {
                e.Graphics.DrawImageUnscaled(e.Image, e.ImageRectangle);
            }
            else
            {
                if (e.Image != null)
                {
                    // Disabled items show a grayscale copy made by Office2007ToolStripRenderer
                    // from the image cast to Bitmap, and that copy is disposed right after
                    // drawing.
                    using (Image grayscaleImage = Office2007ToolStripRenderer.CreateGrayscaleImageInternal((Bitmap)e.Image))
                    {
                        e.Graphics.DrawImageUnscaled(grayscaleImage, e.ImageRectangle);
                    }
                }
            }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            // The box spans the image column plus 2 pixels on each side and the item height less 1
            // pixel at top and bottom; e.g. an image rectangle at X 4, width 16, on a 22-high item
            // gives X 2, Y 1, width 20, height 20.
            Rectangle rect = new Rectangle(e.ImageRectangle.Left - 2, 1, e.ImageRectangle.Width + 4, e.Item.Height - 2);
            Graphics g = e.Graphics;
            Color bgColor = e.Item.Selected ? base.ColorTable.CheckSelectedBackground : base.ColorTable.CheckBackground;
            // Pressed takes precedence over selected, which takes precedence over the plain check
            // background.
            bgColor = e.Item.Pressed ? base.ColorTable.CheckPressedBackground : bgColor;
            using (Brush b = new SolidBrush(bgColor))
            {
                e.Graphics.FillRectangle(b, rect);
            }

            using (Pen pen = new Pen(base.ColorTable.ButtonSelectedBorder))
            {
                // Shrinking by one keeps the right and bottom border strokes inside the filled
                // box.
                rect.Width--;
                rect.Height--;

                // Saving the state lets Restore undo the anti-aliasing used for the border and
                // tick before later items are painted.
                GraphicsState prevState = e.Graphics.Save();
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (GraphicsPath path = GdiPlusHelper.CreateRoundRectangle(rect, 2, 2, 2, 2))
                {
                    e.Graphics.DrawPath(pen, path);
                }

                // Draw a checkmark.
                using (Pen p = new Pen(Color.FromArgb(50, 51, 118), 1.5f))
                {
                    // The tick is two strokes meeting at (X+8, Y+14): a short stroke down from
                    // (X+6, Y+9), then a slightly thicker rise to (X+12.5, Y+4); with the box at X
                    // 2, Y 1 the joint lands at (10, 15).
                    e.Graphics.DrawLine(p, rect.X + 6, rect.Y + 9, rect.X + 8, rect.Y + 14);
                    p.Width = 1.75f;
                    e.Graphics.DrawLine(p, rect.X + 8, rect.Y + 14, rect.X + 12.5f, rect.Y + 4);
                }
                e.Graphics.Restore(prevState);
            }            
        }
    }

	/// <summary>
	/// Supplies fixed colors to the renderer; any color not overridden here falls back to
	/// ProfessionalColorTable's defaults.
	/// </summary>
	internal class PivotTableFieldListMenuColorTable : ProfessionalColorTable
	{
        private Color menuBorder = Color.FromArgb(101, 147, 207);
        private Color menuItemBorder = Color.FromArgb(255, 189, 105);
        private Color menuItemSelected = Color.FromArgb(255, 231, 162);
        private Color separatorDark = Color.FromArgb(154, 198, 255);
        private Color imageMargin = Color.FromArgb(233, 238, 238);

        private Color buttonCheckedHighlightBorder = Color.FromArgb(242, 149, 54);
        private Color checkBackground = Color.FromArgb(255, 227, 149);
        private Color buttonSelectedBorder = Color.FromArgb(242, 149, 54);

        public override Color MenuBorder
        {
            get { return menuBorder; }
        }

        public override Color MenuItemBorder
        {
            get { return menuItemBorder; }
        }

        public override Color MenuItemSelected
        {
            get { return menuItemSelected; }
        }

        public override Color SeparatorDark
        {
            get { return separatorDark; }
        }

        /// <summary>
        /// All three image-margin gradient stops return one color, so the margin is painted flat.
        /// </summary>
        public override Color ImageMarginGradientBegin
        {
            get
            {
                return this.imageMargin;
            }
        }
        public override Color ImageMarginGradientMiddle
        {
            get
            {
                return this.imageMargin;
            }
        }
        public override Color ImageMarginGradientEnd
        {
            get
            {
                return this.imageMargin;
            }
        }

        public override Color ButtonCheckedHighlightBorder
        {
            get
            {
                return this.buttonCheckedHighlightBorder;
            }
        }

        /// <summary>
        /// The plain, selected and pressed check backgrounds all return one value, so the check box
        /// fill does not change with hover or press.
        /// </summary>
        public override Color CheckBackground
        {
            get
            {
                return this.checkBackground;
            }
        }
        public override Color CheckSelectedBackground
        {
            get
            {
                return this.checkBackground;
            }
        }

        public override Color CheckPressedBackground
        {
            get
            {
                return this.checkBackground;
            }
        }
        /// <summary>
        /// This is the pen color for the rounded check box outline in OnRenderItemCheck.
        /// </summary>
        public override Color ButtonSelectedBorder
        {
            get
            {
                return this.buttonSelectedBorder;
            }
        }
    }

}
