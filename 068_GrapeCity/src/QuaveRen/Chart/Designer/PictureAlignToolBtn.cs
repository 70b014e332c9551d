/*
 * Hosts a PicturePutPicker in a drop-down, starting at Top, and passes PictureAlign straight
 * through to it. The button face shows a small diagram of the chosen placement: a frame for the
 * area and a half-size box for the picture.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class PictureAlignToolBtn : ToolStripDropDown, IGmButton
	{
		PicturePutPicker control = new PicturePutPicker();

		public PictureAlignToolBtn()
		{
			control.PictureAlign = PicturePutStyle.Top;
			this.Items.Add(new ToolStripControlHost(control) { AutoSize = false, Size = new Size(208, 200) });
		}

		public PicturePutStyle PictureAlign
		{
			get { return control.PictureAlign; }
			set { control.PictureAlign = value; }
		}

		#region IGmButton Members

		void IGmButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			int saveX = bounds.X;
			int saveY = bounds.Y;
			// Takes 12 pixels off the right edge before drawing, as the fill-style button does.
			int saveWidth = bounds.Width - 12;
			int saveHeight = bounds.Height;
			bounds = new Rectangle(saveX, saveY, saveWidth, saveHeight);
			Rectangle rc = Rectangle.Inflate(bounds, -2, -2);
			rc.Offset(-1, 0);
			// The picture box is half the area in each direction, and ox and oy are quarter
			// offsets that center it on the other axis. For a 20 by 16 area the box is 10 by 8,
			// and Bottom moves it by (5, 8) to the lower middle.
			Rectangle r = new Rectangle(rc.Left, rc.Top, rc.Width/2, rc.Height/2);
			int ox = rc.Width/4;
			int oy = rc.Height/4;
			switch (control.PictureAlign)
			{
				case PicturePutStyle.Bottom:
					r.Offset(ox, rc.Height - r.Height);
					break;
				case PicturePutStyle.Top:
					r.Offset(ox, 0);
					break;
				case PicturePutStyle.Left:
					r.Offset(0, oy);
					break;
				case PicturePutStyle.Right:
					r.Offset(rc.Width - r.Width, oy);
					break;
				case PicturePutStyle.Centered:
					r.Offset(ox, oy);
					break;
				case PicturePutStyle.Stretched:
					// Stretched makes the picture box the whole area.
					r = rc;
					break;
			}
			// Tiled has no switch case, so the box stays in the top-left corner. A second box from
			// the center to the far corner suggests repetition, and it takes the remainder so odd
			// sizes fill out: a width of 21 gives boxes 10 and 11 wide.
			if (PicturePutStyle.Tiled == control.PictureAlign)
			{
				g.FillRectangle(SystemBrushes.ControlLightLight, rc);
				g.DrawRectangle(SystemPens.ControlText, rc);
				r.Location = rc.Location;
				g.DrawRectangle(SystemPens.ControlText, r);
				r.Offset(r.Width, r.Height);
				r.Width = rc.Width - r.Width;
				r.Height = rc.Height - r.Height;
				g.DrawRectangle(SystemPens.ControlText, r);
			}
			else
			{
				// The frame is drawn after the inner box, so it stays on top wherever the two
				// edges meet.
				g.FillRectangle(SystemBrushes.ControlLightLight, rc);
				g.DrawRectangle(SystemPens.ControlText, r);
				g.DrawRectangle(SystemPens.ControlText, rc);
			}
			// The disabled overlay covers the whole trimmed face after the diagram is drawn.
			if (!enabled)
				GlobalMethods.DrawDisabled(g, bounds);
		}

		#endregion
	}
}
