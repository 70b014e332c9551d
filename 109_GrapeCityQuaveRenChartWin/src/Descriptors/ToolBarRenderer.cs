/*
 * Paints chart toolbars with vertical gradients. The strip background uses the normal colors.
 * Plain buttons are drawn by the base renderer first, and then IButtonPainter buttons draw over
 * them. Dropdown buttons get the hot fill and a split border when selected, or the normal fill
 * otherwise. Custom dropdown content is painted on top, and a down arrow is added only for the
 * listed designer types. The ChartColorTable passed to the base class supplies the hot colors for
 * the states the base renderer draws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal class ToolBarRenderer : ToolStripProfessionalRenderer
	{
		/// <summary>
		/// Pixel width of the arrow segment at the right edge of a dropdown button, used for both
		/// its border rectangle and the arrow bounds.
		/// </summary>
		const int CDROPDOWN_WIDTH = 12;

		/// <summary>
		/// The normal colors are copied once when the renderer is created, while the hot colors are
		/// read from ColorScheme at each paint.
		/// </summary>
		Color normalStartColor = ColorScheme.NormalStartColor;
		Color normalEndColor = ColorScheme.NormalEndColor;
		
		public ToolBarRenderer()
		: base(new ChartColorTable())
		{
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			Graphics g = e.Graphics;
			// Covers the whole strip from its own origin, so the gradient runs from the top edge
			// to the bottom edge.
			Rectangle r = new Rectangle(Point.Empty, e.ToolStrip.Size);
			using (Brush b = new LinearGradientBrush(r, normalStartColor, normalEndColor,LinearGradientMode.Vertical))
				g.FillRectangle(b, r);
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			base.OnRenderButtonBackground(e);
			ToolStripButton tb = e.Item as ToolStripButton;
            // tb is null when the item is not a ToolStripButton, and then the 'is' test fails, so
            // only painter buttons get the overlay.
            if (tb is IButtonPainter)
            {
                Graphics g = e.Graphics;
                Rectangle b = new Rectangle(Point.Empty, tb.Size);
                ((IButtonPainter)tb).Draw(g,b, true, false,false);
            }
		}

		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
		{
			Graphics G = e.Graphics;
			Point p = Point.Empty;
			Size s = e.Item.Size;
			Rectangle r = new Rectangle(p, s);

            ToolStripDropDownButton tb = e.Item as ToolStripDropDownButton;
			if (tb != null)
			{
				if (tb.Selected)
				{
					using (Brush b = new LinearGradientBrush(r, ColorScheme.HotStartColor, ColorScheme.HotEndColor,LinearGradientMode.Vertical))
						G.FillRectangle(b, r);
					using (Pen pen = new Pen(ColorTable.ButtonSelectedBorder))
					{
						// The outer box is one pixel smaller so its right and bottom lines stay
						// inside the item. For a 40x22 button the outer box is (0,0,39,21) and the
						// arrow segment is (28,0,12,21).
						G.DrawRectangles(pen, new RectangleF[]
					    {
						    new Rectangle (r.X, r.Y, r.Width - 1, r.Height - 1),
						    new Rectangle (r.X + (r.Width - CDROPDOWN_WIDTH), r.Y, CDROPDOWN_WIDTH, r.Height -1),
						});
					}
				}
				else
				{
					using (Brush b = new LinearGradientBrush(r, normalStartColor, normalEndColor,LinearGradientMode.Vertical))
						G.FillRectangle(b, r);
				}
				// The dropdown's painter draws over the gradient across the whole button,
				// including the arrow segment.
				if (tb.DropDown is IButtonPainter)
				{
					((IButtonPainter)tb.DropDown).Draw(G, r,true,false,false);
					if (tb.DropDown is Designer.ToolBtns.AngleToolBtn ||
						tb.DropDown is Designer.ToolBtns.PatternStyleToolBtn ||
						tb.DropDown is Designer.ToolBtns.ChooseGradientTypeToolBtn ||
						tb.DropDown is Designer.ToolBtns.StylePickerToolBtn ||
						tb.DropDown is Designer.ToolBtns.ChooseFillStyleToolBtn ||
						tb.DropDown is Designer.ToolBtns.ChooseColorToolBtn ||
						tb.DropDown is Designer.ToolBtns.ChoosePictureToolBtn ||
						tb.DropDown is Designer.ToolBtns.PictureAlignToolBtn ||
						tb.DropDown is Designer.ToolBtns.AlphaToolBtn ||
						tb.DropDown is Designer.ToolBtns.TextAlignToolBtn ||
						tb.DropDown is Designer.ToolBtns.ChooseShadowWeightToolBtn)
					{
						// The arrow is drawn last so it sits on top of the painter's output. For a
						// 40-pixel-wide button its bounds start at x = 28.
						DrawArrow(new ToolStripArrowRenderEventArgs(G, e.Item, new Rectangle(r.Right - CDROPDOWN_WIDTH,r.Y,CDROPDOWN_WIDTH,r.Height), SystemColors.ControlText, ArrowDirection.Down));
					}
				}
			}
		}

	}
}
