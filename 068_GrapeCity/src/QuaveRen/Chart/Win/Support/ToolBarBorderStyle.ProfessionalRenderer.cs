/*
 * Paints the border tool strip. It uses BorderColorTable for the states the base professional
 * renderer draws, and takes over the strip background and the drop-down button backgrounds with
 * its own vertical gradients. Items and drop-downs that implement IButtonRenderer are asked to
 * draw their content over the item's rectangle. For an AngleToolBtn drop-down, the renderer also
 * draws a down arrow.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
    internal class ToolStripBorderRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Width in pixels of the right-hand section of a drop-down button, which holds the arrow
        /// and its separator.
        /// </summary>
        private const Int32 DropDownButtonArrowWithSeparatorWidth = 12;
        /// <summary>
        /// The strip gradient, which is also reused for drop-down buttons that are not selected.
        /// </summary>
        private Color startColor = ChartPalette2.LightBlue;
        private Color endColor = ChartPalette2.MidBlue;

        public ToolStripBorderRenderer()
            : base(new BorderColorTable())
        {
        }

        /// <summary>
        /// Fills the whole strip, from startColor at the top to endColor at the bottom. The base
        /// method is not called, so no default background is drawn.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            Rectangle rect = new Rectangle(Point.Empty, e.ToolStrip.Size);
            using (Brush br = new LinearGradientBrush(rect, startColor, endColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(br, rect);
            }
        }

        /// <summary>
        /// The base draws the state background first. Then a ToolStripButton that implements
        /// IButtonRenderer draws its content over its full bounds.
        /// </summary>
        protected override void OnRenderButtonBackground( ToolStripItemRenderEventArgs e )
        {
            base.OnRenderButtonBackground( e );
            ToolStripButton tsb = e.Item as ToolStripButton;
            ToolStripButton stb = tsb;
            if (stb != null)
            {
                if (stb is IButtonRenderer)
                {
                    System.Drawing.Graphics g = e.Graphics;
                    Rectangle rect = new Rectangle(Point.Empty, stb.Size);
                    ((IButtonRenderer)stb).Draw(g, rect, true, false, false);
                }
            }
        }

        protected override void OnRenderDropDownButtonBackground( ToolStripItemRenderEventArgs e )
        {
            System.Drawing.Graphics g = e.Graphics;
            Point pt = Point.Empty;
            Size sz = e.Item.Size;
            Rectangle btnRect = new Rectangle( pt, sz );

            ToolStripDropDownButton tsb = e.Item as ToolStripDropDownButton;
            if ( tsb != null )
            {
                // A selected button gets the highlight gradient and an outline. A button that is
                // not selected gets the strip gradient, so it blends into the background.
                if ( tsb.Selected )
                {
                    using ( Brush br = new LinearGradientBrush( btnRect, ChartPalette2.HighlightColor, ChartPalette2.WarmHighlightColor, LinearGradientMode.Vertical ) )
                    {
                        g.FillRectangle( br, btnRect );
                    }
                    using ( Pen pen = new Pen( ColorTable.ButtonSelectedBorder ) )
                    {
                        // The first rectangle is one pixel smaller so its right and bottom edges
                        // fall inside the item. For example, a 40 by 22 item gives an outline at
                        // (0,0,39,21) and an arrow box at (28,0,12,21).
                        g.DrawRectangles( pen, new RectangleF[] {
                            new Rectangle( btnRect.X, btnRect.Y, btnRect.Width - 1, btnRect.Height - 1 ),
                            new Rectangle( btnRect.X + btnRect.Width - DropDownButtonArrowWithSeparatorWidth, btnRect.Y, DropDownButtonArrowWithSeparatorWidth, btnRect.Height - 1 )
                        } );
                    }
                }
                else
                {
                    using ( Brush br = new LinearGradientBrush( btnRect, startColor, endColor, LinearGradientMode.Vertical ) )
                    {
                        g.FillRectangle( br, btnRect );
                    }
                }

                // The drop-down, not the button, draws the current value. An AngleToolBtn
                // drop-down also gets a down arrow in the rightmost 12 pixels.
                if ( tsb.DropDown is IButtonRenderer )
                {
                    ( ( IButtonRenderer )tsb.DropDown ).Draw( g, btnRect, true, false, false );
                    if ( tsb.DropDown is AngleToolBtn )
                        this.DrawArrow( new ToolStripArrowRenderEventArgs( g, e.Item, new Rectangle( btnRect.Right - DropDownButtonArrowWithSeparatorWidth, btnRect.Y, DropDownButtonArrowWithSeparatorWidth, btnRect.Height ), SystemColors.ControlText, ArrowDirection.Down ) );
                }
            }
        }
    }
}
