/*
 * Puts a PicturePutPicker, starting at LeftTop, in a drop-down with a fixed 208x200 host. The
 * button face shows the current alignment as a small diagram: a filled frame for the area, with a
 * half-size marker rectangle placed according to the chosen style.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns{
	internal class PictureAlignToolBtn:ToolStripDropDown, IButtonPainter{

		private PicturePutPicker control= new PicturePutPicker();
		public PictureAlignToolBtn()
		{
            control.PictureAlign=GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.LeftTop;
			Items.Add(new ToolStripControlHost(control){AutoSize=false,Size=new Size(208,200)});
		}
		
		public GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle PictureAlign{
			get
			{
				return control.PictureAlign;
			}
			set
			{
				control.PictureAlign=value;
			}
		}		
		void IButtonPainter.Draw(Graphics g,Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			int x=bounds.X;
			int y=bounds.Y;
			// Keeps the right 12 px out of the diagram, so a 40 px wide bounds gives 28.
			int width=bounds.Width-12;
			int height=bounds.Height;

			bounds=new Rectangle(x,y,width,height);	
		
			Rectangle recP=Rectangle.Inflate(bounds,-2,-2);
			Rectangle rec=recP;
			int dx=-1;
			int dy=0;
			rec.Offset(dx,dy);
			// The marker starts at the frame's top-left, at half its width and height. A 20x16
			// frame gives a 10x8 marker, with ddx 5 and ddy 4; Center then offsets it by (5,4) to
			// the middle.
			Rectangle recSrc=new Rectangle(rec.Left,rec.Top,rec.Width/2,rec.Height/2);

			int ddx=rec.Width/4;
			int ddy=rec.Height/4;
			// Styles with no case here keep the marker at the top-left, and None makes it fill the
			// frame.
			switch(control.PictureAlign)
			{ 
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.LeftBottom:
					recSrc.Offset(ddx,rec.Height-recSrc.Height);
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.LeftTop:	
					recSrc.Offset(ddx,0);
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.LeftCenter:	
					recSrc.Offset(0,ddy);
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.RightCenter:	
					recSrc.Offset(rec.Width-recSrc.Width,ddy);
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.Center:	
					recSrc.Offset(ddx,ddy);
					break;
				case GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.None:
					recSrc=rec;
					break;
			}

			// Draws two rectangles. The first is the marker at the frame's corner. The second runs
			// from the marker's far corner to the frame's bottom-right, so with a 10x8 marker in a
			// 20x16 frame it is 10x8, offset by (10,8).
			if(GrapeCity.QuaveRen.Chart.Graphics.PicturePutStyle.StretchToTitle == control.PictureAlign)
			{
				g.FillRectangle(SystemBrushes.ControlLightLight,rec);
				g.DrawRectangle(SystemPens.ControlText,rec);

				recSrc.Location=rec.Location;	
				g.DrawRectangle(SystemPens.ControlText,recSrc);

				recSrc.Offset(recSrc.Width,recSrc.Height);
				recSrc.Width=rec.Width-recSrc.Width;
				recSrc.Height=rec.Height-recSrc.Height;
				g.DrawRectangle(SystemPens.ControlText,recSrc);
			}
			else
			{
				g.FillRectangle(SystemBrushes.ControlLightLight,rec);
				g.DrawRectangle(SystemPens.ControlText,recSrc);
				g.DrawRectangle(SystemPens.ControlText,rec);
			}
			if(!enabled)
			{
				// bounds was narrowed above, so the hatch leaves the right 12 px uncovered.
				HatchPainter.FillHatch(g,bounds);
			}
		}
	}

}
