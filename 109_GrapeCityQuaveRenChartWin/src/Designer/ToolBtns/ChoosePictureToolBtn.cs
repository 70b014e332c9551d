/*
 * Puts a PicturePicker inside a drop-down and draws the tool button's face. The face shows a
 * thumbnail of the picked picture, or centred resource text when no picture is set, and is hatched
 * over when the button is disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns{
	internal  class ChoosePictureToolBtn:ToolStripDropDown, IButtonPainter{

		public ChoosePictureToolBtn()
		{
			Items.Add(new ToolStripControlHost(control));
		}

		private Image image;
		private PicturePicker control= new PicturePicker();
		/// <summary>
		/// Reads and writes the hosted picker directly, so the picker holds the picture this button
		/// paints.
		/// </summary>
		public Image Image{
			get
			{
				return control.Image;
			}
			set
			{
				control.Image=value;
			}
		}


		void IButtonPainter.Draw(Graphics g,Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			Image img=Image;
			if(img!=null)
			{
				// Shrinks the face by 2 px on each side, so a 24x24 bounds gives a 20x20
				// thumbnail.
				Rectangle recP=Rectangle.Inflate(bounds,-2,-2);
				Rectangle rec=recP;
				using(Image thumImg=Image.GetThumbnailImage(rec.Width,rec.Height,null,new IntPtr(0)))
				{
					g.DrawImage(thumImg,rec);
				}
			}
			else
			{
				StringFormat sf=new StringFormat();
				sf.Alignment=StringAlignment.Center;
				sf.LineAlignment=StringAlignment.Center;
				g.DrawString(ResourceKeys.atk(56889),this.Font,SystemBrushes.ControlText,bounds,sf);
			}

			// Hatching is drawn last so that it covers either the thumbnail or the text.
			if(!enabled)
			{
				HatchPainter.FillHatch(g,bounds);
			}
		}
	}
}
