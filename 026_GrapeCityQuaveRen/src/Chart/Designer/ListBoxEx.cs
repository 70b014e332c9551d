/*
 * A double-buffered ListBox that, when it has no items, paints a localized no-items message over
 * its window after the normal painting.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	class ListBoxEx : ListBox
	{
		public ListBoxEx()
		{
			this.SetStyle(ControlStyles.DoubleBuffer, true);
		}

		protected override void WndProc(ref Message m)
		{
			// A window DC is taken and released around every message, but only WM_PAINT draws on
			// it.
			var hDC = Win.GetWindowDC(Handle);
			Graphics g = Graphics.FromHdc(hDC);
			if (m.Msg == Win.WM_PAINT)
			{
				base.WndProc(ref m);
				if (Items.Count == 0)
				{
					Rectangle bounds = ClientRectangle;
					// The message area is inset 5 pixels and filled with BackColor, then the text
					// is drawn horizontally centered at its top.
					bounds.Inflate(-5, -5);

					using (Brush brush = new SolidBrush(BackColor))
						g.FillRectangle(brush, bounds);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Center;
					using (Brush brush = new SolidBrush(ForeColor))
						g.DrawString(GrapeCity.QuaveRen.Chart.Globalization.SR.GetString("ListBoxEx_NoItems"), Font, brush, bounds, format);
				}
			}
			else
				base.WndProc(ref m);
			g.Dispose();
			Win.ReleaseDC(m.HWnd, hDC);
		}

	}
}
