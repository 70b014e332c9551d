/*
 * Draws a localized empty-list notice over a ListBox whenever it has no items. WndProc lets the
 * base control paint first, then fills a rectangle inset from the client area with the back color
 * and centers the notice text in it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	/// <summary>
	/// Extends the standard ListBox control with a notice drawn when it has no items.
	/// </summary>
	internal class ListBoxEx : ListBox
	{
		private const int WM_PAINT = 0x000F;

		public ListBoxEx()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void WndProc(ref Message m)
		{
			// A window DC is taken for every message, not just paint messages, and released after
			// the Graphics is disposed.
			IntPtr hDC = NativeMethods.GetWindowDC(this.Handle);
			using (Graphics grfx = Graphics.FromHdc(hDC))
			{
				if (m.Msg == WM_PAINT)
				{
					base.WndProc(ref m);
					if (Items.Count == 0)
					{
						Rectangle rc = this.ClientRectangle;
						// Insets 5 pixels on each side; for example, a 100x60 client area gives a
						// 90x50 rectangle at (5,5).
						rc.Inflate(-5, -5);
						using (Brush bkgBrush = new SolidBrush(this.BackColor))
						{
							grfx.FillRectangle(bkgBrush, rc);
						}
						StringFormat sf = new StringFormat();
						sf.Alignment = StringAlignment.Center;
						using (Brush foreBrush = new SolidBrush(this.ForeColor))
						{
							grfx.DrawString(String.Format(strings.ListBoxEx_ItemsEmpty), this.Font, foreBrush, rc, sf);
						}
					}
				}
				else
				{
					base.WndProc(ref m);
				}
			}
			NativeMethods.ReleaseDC(m.HWnd, hDC);
		}
	}
}
