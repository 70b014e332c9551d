/*
 * Hosts a PicturePutPicker in a fixed 208 by 200 drop-down. The button face sketches where a
 * picture sits inside a frame for the picker's current alignment. PictureAlign reads and writes
 * the picker directly, so the sketch always follows it. A disabled button is hatched over.
 */
using GrapeCity.QuaveRen.Chart.Win.Support;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GT = GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	/// <summary>
	/// Picture align tool button.
	/// </summary>
	internal class PictureAlignToolBtn:ToolStripDropDown,IButtonRenderer
	{
		private PicturePutPicker control = new PicturePutPicker();

		public PictureAlignToolBtn()
		{
			// Top is the alignment shown until it is changed.
			control.PictureAlign = GT.PicturePutStyle.Top;
			this.Items.Add(new ToolStripControlHost(control)
			{
				AutoSize = false,
				Size = new Size(208, 200)
			});
		}

		public GT.PicturePutStyle PictureAlign
		{
			get{return control.PictureAlign;}
			set{control.PictureAlign = value;}
		}

		#region IButtonRenderer

		void IButtonRenderer.Draw(System.Drawing.Graphics g,Rectangle bounds,bool enabled,bool selected,bool down)
		{
			bounds = new Rectangle(bounds.X,bounds.Y,bounds.Width-12,bounds.Height);

			// Draw sample style
			Rectangle box = Rectangle.Inflate(bounds,-2,-2);
			// box is the trimmed bounds, inset by 2 and moved 1 pixel left.
			box.Offset(-1,0);

			// The picture sketch is half the box each way. A 40 by 20 box gives a 20 by 10 sketch
			// with quarters of 10 and 5, so Bottom moves it to (10, 10) and Right moves it to (20,
			// 5).
			Rectangle pic = new Rectangle(box.Left,box.Top,box.Width/2,box.Height/2);
			int quarterWidth = box.Width/4;
			int quarterHeight = box.Height/4;
			switch(control.PictureAlign)
			{
				case GT.PicturePutStyle.Bottom:
					pic.Offset(quarterWidth,box.Height-pic.Height);
					break;
				case GT.PicturePutStyle.Top:
					pic.Offset(quarterWidth,0);
					break;
				case GT.PicturePutStyle.Left:
					pic.Offset(0,quarterHeight);
					break;
				case GT.PicturePutStyle.Right:
					pic.Offset(box.Width-pic.Width,quarterHeight);
					break;
				case GT.PicturePutStyle.Centered:
					pic.Offset(quarterWidth,quarterHeight);
					break;
				case GT.PicturePutStyle.Stretched:
					pic = box;
					break;
			}

			// Tiled has no case above, so pic stays at the box origin; the top-left half-size tile
			// is outlined, then the lower-right remainder.
			if(control.PictureAlign == GT.PicturePutStyle.Tiled)
			{
				g.FillRectangle(SystemBrushes.ControlLightLight,box);
				g.DrawRectangle(SystemPens.ControlText,box);
				pic.Location = box.Location;
				g.DrawRectangle(SystemPens.ControlText,pic);
				pic.Offset(pic.Width,pic.Height);
				pic.Width = box.Width-pic.Width;
				pic.Height = box.Height-pic.Height;
				g.DrawRectangle(SystemPens.ControlText,pic);
			}
			else
			{
				g.FillRectangle(SystemBrushes.ControlLightLight,box);
				g.DrawRectangle(SystemPens.ControlText,pic);
				g.DrawRectangle(SystemPens.ControlText,box);
			}

			// Hatching covers the untrimmed bounds.
			if(!enabled)
                HatchPainter.FillHatchBackground(g, bounds);
		}

		#endregion IButtonRenderer
	}
}
