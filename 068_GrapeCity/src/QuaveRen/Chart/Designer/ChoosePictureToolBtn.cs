/*
 * Hosts a PicturePicker in a drop-down and passes Image straight through to it. The button face
 * shows a thumbnail of that image, or the text "pic" when there is none, and is greyed when
 * disabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class ChoosePictureToolBtn : ToolStripDropDown, IGmButton
	{
		Image image;

		PicturePicker control = new PicturePicker();

		/// <summary>
		/// Initializes a new instance of the <see cref="ChoosePictureToolBtn"/> class.
		/// </summary>
		public ChoosePictureToolBtn()
		{
			this.Items.Add(new ToolStripControlHost(this.control));
		}

		public Image Image
		{
			get { return this.control.Image; }
			set { this.control.Image = value; }
		}

		#region IGmButton Members

		void IGmButton.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			Image img = this.Image;
			if (img != null)
			{
				Rectangle rc = Rectangle.Inflate(bounds, -2, -2);
				// The thumbnail is scaled to the face inset by 2 pixels on each side and is
				// disposed right after drawing.
				using (Image thumb = this.Image.GetThumbnailImage(rc.Width, rc.Height, null, IntPtr.Zero))
					g.DrawImage(thumb, rc);
			}
			else
			{
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				g.DrawString("pic", this.Font, SystemBrushes.ControlText, bounds, sf);
			}
			// The disabled overlay is drawn last so it covers both the thumbnail and the text.
			if (!enabled)
				GlobalMethods.DrawDisabled(g, bounds);
		}

		#endregion
	}
}
