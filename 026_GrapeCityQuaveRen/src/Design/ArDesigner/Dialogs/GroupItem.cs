/*
 * Holds one group's list position, name and layout rectangle, and provides static helpers that
 * measure and draw a group box with a raised 3D border, a background fill and padded text. The
 * reorder panel uses CalcSize to lay boxes out and Paint to draw them, and the drag popup also
 * draws with Paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class GroupItem
	{
		public int index;
		public string Name;
		public Rectangle Rect;

		private static int Padding = 4; 

		public static void Paint(string text, Graphics graphics, Rectangle rect, Font font, Color bgColor, bool noBorder)
		{
			//draw control
			using (SolidBrush bgBrush = new SolidBrush(bgColor))
			{
				Rectangle rcBorder = rect;
				if (!noBorder)
					ControlPaint.DrawBorder3D(graphics, rcBorder, Border3DStyle.Raised, Border3DSide.All);
				// Shrinks the fill area by the 3D border thickness so the fill does not paint over
				// the border just drawn.
				rcBorder.Inflate(-SystemInformation.Border3DSize.Height, -SystemInformation.Border3DSize.Width);
				graphics.FillRectangle(bgBrush, rcBorder);
			}

			//draw  text
			using (SolidBrush textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText)))
			{
				graphics.DrawString(text, font, textBrush, rect.Left + GroupItem.Padding, rect.Top + GroupItem.Padding);
			}
		}

		public static Size CalcSize(string text, Font font, Graphics measureGraphics)
		{
			Size textSize = Size.Ceiling(CalcTextSize(text, font, measureGraphics));
			// Padding on both sides, scaled from 96 DPI: at 96 DPI this adds 8 pixels, and at 144
			// DPI it adds 12.
			int hExtra = (int)(GroupItem.Padding * 2 * measureGraphics.DpiX / 96f);
			int vExtra = (int)(GroupItem.Padding * 2 * measureGraphics.DpiY / 96f);
			return new Size(textSize.Width + hExtra, textSize.Height + vExtra);
		}

		public static SizeF CalcTextSize(string sText, Font theFont, Graphics measureGraphics)
		{
			return measureGraphics.MeasureString(sText, theFont);
		}
	}
}
