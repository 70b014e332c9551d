/*
 * Paints a menu item by hand, filling it with the hover color while the pointer is over it, else a
 * checked color when Checked, else BackColor. It then draws any image at 24×24 with a 10-pixel
 * inset and draws the text beside it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class FlatToolStripMenuItem : ToolStripMenuItem
	{
		private bool _isHover;
		private Color CheckedColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
		private Color HoverColor = Color.FromArgb(0xD2, 0xD2, 0xD2);

		internal FlatToolStripMenuItem()
		{
			// Hover is tracked through these two events, and each change repaints so OnPaint can
			// pick the background from _isHover.
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
		}

		private void OnMouseEnter(object sender, System.EventArgs e)
		{
			_isHover = true;
			Invalidate();
		}
		private void OnMouseLeave(object sender, System.EventArgs e)
		{
			_isHover = false;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color backgroundColorToUSe = _isHover ? HoverColor : Checked ? CheckedColor : BackColor;
			e.Graphics.Clear(backgroundColorToUSe);
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

			TextFormatFlags flags = TextFormatFlags.VerticalCenter;
			var imageSize = new Size(24, 24);
			int offset = 10;

			if (Image != null)
			{
				var rect = new Rectangle(new Point(offset, Height / 2 - imageSize.Height / 2), imageSize);
				e.Graphics.DrawImage(Image, rect);
			}

			var stringSize = e.Graphics.MeasureString(Text, Font);
			// Text always starts at 44 pixels (twice the 10 inset plus the 24 image width), even
			// without an image, so item labels line up.
			var textLocation = new Point(offset * 2 + imageSize.Width, Height / 2);

			TextRenderer.DrawText(e.Graphics, Text, Font, textLocation, ForeColor, flags);
		}
	}
}
