/*
 * Offers a picture-placement chooser as a drop-down. It hosts a PicturePutPicker at a fixed
 * 208x200 that starts at Top. The button face is drawn as a small diagram of the current
 * placement.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class PictureAlignToolBtn : ToolStripDropDown, IOwnerDrawButton
	{
		readonly	PicturePutPicker picker =  new PicturePutPicker();

		public PictureAlignToolBtn()
		{
			picker.PictureAlign = PicturePutStyle.Top;

			Items.Add(new ToolStripControlHost(picker) { AutoSize = false, Size = new Size(208, 200) });
		}
		#region Properties

		public PicturePutStyle PictureAlign
		{
			get { return picker.PictureAlign; }
			set { picker.PictureAlign = value; }
		}
		#endregion
		#region IOwnerDrawButton Members

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, Boolean enabled, Boolean pressed, Boolean hot)
		{
			bounds = new Rectangle(bounds.X,bounds.Y,bounds.Width-12,bounds.Height);
			Rectangle r = Rectangle.Inflate(bounds, -2, -2);
			r.Offset(-1,0);
			// The marker starts as the top-left quarter of r and is shifted by quarter widths or
			// heights. With r at 24x20, the marker is 12x10. Top moves it to (6,0), Bottom to
			// (6,10), Left to (0,5), Right to (12,5) and Centered to (6,5). Stretched takes all of
			// r, and any other style leaves it at the corner.
			Rectangle rPic = new Rectangle(r.Left,r.Top,r.Width / 2,r.Height/2);
			int hOffset = r.Width / 4;
			int vOffset = r.Height / 4;
			switch( picker.PictureAlign )
			{
				case PicturePutStyle.Bottom : rPic.Offset(hOffset,r.Height - rPic.Height); break;
				case PicturePutStyle.Top : rPic.Offset(hOffset,0); break;
				case PicturePutStyle.Left : rPic.Offset(0,vOffset); break;
				case PicturePutStyle.Right : rPic.Offset(r.Width - rPic.Width,vOffset); break;
				case PicturePutStyle.Centered : rPic.Offset(hOffset, vOffset); break;
				case PicturePutStyle.Stretched : rPic = r; break;
			}

			// Tiled draws two markers on the diagonal: the top-left quarter, then a rectangle from
			// that quarter's far corner filling the rest. With r at 24x20 these are 12x10 at (0,0)
			// and 12x10 at (12,10).
			if ( PicturePutStyle.Tiled == picker.PictureAlign )
			{
				g.FillRectangle(SystemBrushes.ControlLightLight, r);
				g.DrawRectangle(SystemPens.ControlText, r);
				rPic.Location = r.Location;
				g.DrawRectangle(SystemPens.ControlText, rPic);
				rPic.Offset(rPic.Width,rPic.Height);
				rPic.Width = r.Width - rPic.Width;
				rPic.Height = r.Height - rPic.Height;
				g.DrawRectangle(SystemPens.ControlText, rPic);
			}
			else
			{
				g.FillRectangle(SystemBrushes.ControlLightLight, r);
				g.DrawRectangle(SystemPens.ControlText, rPic);
				g.DrawRectangle(SystemPens.ControlText, r);
			}
			// The disabled overlay covers the face without its right 12 pixels.
			if (!enabled) 
			{
                DrawHelper.DrawDisabled(g, bounds);
			}
		}

		#endregion
	}
}
