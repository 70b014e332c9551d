/*
 * Hosts a PicturePicker in a drop-down and draws the button face from the picker's current image.
 * The face shows a thumbnail when there is an image, otherwise the localized find text. A disabled
 * button is hatched over.
 */
using GrapeCity.QuaveRen.Chart.Win.Support;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Choose picture tool button.
	/// </summary>
	internal class ChoosePictureToolBtn:ToolStripDropDown,IButtonRenderer
	{
		private System.Drawing.Image image;

		private PicturePicker control = new PicturePicker();

		/// <summary>
		/// Initializes a new instance of the <see cref="ChoosePictureToolBtn"/> class.
		/// </summary>
		public ChoosePictureToolBtn()
		{
			this.Items.Add(new ToolStripControlHost(control));
		}

		public System.Drawing.Image Image
		{
			// The picker holds the image, so reads and writes pass straight through to it.
			get{return control.Image;}
			set{control.Image = value;}
		}

		#region IButtonRenderer

		void IButtonRenderer.Draw(System.Drawing.Graphics g,System.Drawing.Rectangle bounds,bool enabled,bool selected,bool down)
		{
			if(Image != null)
			{
				System.Drawing.Rectangle r = System.Drawing.Rectangle.Inflate(bounds, -2, -2);
				// A thumbnail scaled to the rectangle inset by 2 is drawn and then disposed; the
				// source image is not touched.
				System.Drawing.Image img = Image.GetThumbnailImage(r.Width, r.Height, null, System.IntPtr.Zero);
				try
				{
					g.DrawImage(img, r);
				}
				finally
				{
					img.Dispose();
				}
			}
			else
			{
				// With no image, the button shows the find text, vertically centered.
				System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
				sf.Alignment = System.Drawing.StringAlignment.Near;
				sf.LineAlignment = System.Drawing.StringAlignment.Center;
				// The face uses the localized find string, vertically centered.
				g.DrawString(
					Globalization.strings.find,
					Font,
					System.Drawing.SystemBrushes.ControlText,
					bounds,
					sf);
			}

			// Hatching covers the full bounds after the content is drawn.
			if(!enabled)
				HatchPainter.FillHatchBackground(g,bounds);
		}

		#endregion IButtonRenderer
	}
}
