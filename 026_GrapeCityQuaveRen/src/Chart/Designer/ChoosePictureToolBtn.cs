/*
 * Offers an image chooser as a drop-down that hosts a PicturePicker and exposes its Image
 * directly. The button face shows that image, or a text placeholder when there is none.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class ChoosePictureToolBtn : ToolStripDropDown, IOwnerDrawButton
	{
		readonly	PicturePicker picker =  new PicturePicker();

		public ChoosePictureToolBtn()
		{
			Items.Add(new ToolStripControlHost(picker));
		}
		#region Properties

		public Image Image
		{
			get { return picker.Image; }
			set { picker.Image = value; }
		}
		#endregion
		#region IOwnerDrawButton Members

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, Boolean enabled, Boolean pressed, Boolean hot)
		{
			if (Image != null) 
			{
				Rectangle r = Rectangle.Inflate(bounds, -2, -2);
				// The thumbnail is scaled to the face inset by 2 pixels and disposed right after
				// drawing. With no image, the literal text "pic" is drawn instead. A disabled face
				// then gets DrawHelper.DrawDisabled over its whole bounds.
				using(Image image = Image.GetThumbnailImage(r.Width, r.Height, null, IntPtr.Zero))
				{
					g.DrawImage(image, r);
				}
			} 
			else 
			{
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
				g.DrawString("pic", Font, SystemBrushes.ControlText, bounds, sf);
			}

			if (!enabled) 
			{
                DrawHelper.DrawDisabled(g, bounds);
			}
		}

		#endregion
	}
}
