/*
 * Draws an area series as a 3D slab whose depth is ShrinkRatio times the style width. fillArea
 * trims vertical end segments from the path and then draws the faces in a fixed order. The 2D area
 * fill and a Line3D ribbon form the front, and top, bottom and side rectangles complete the slab.
 * The device's orientation tests skip faces turned away from the viewer. The side and bottom
 * helpers each set a temporary plane at the device's last plane origin. beforeDrawSeries1 shifts
 * that origin in Z by the same depth, and afterDrawSeries1 draws the series markers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Area3D : Area
	{
		public Area3D()
		{
			DrawBackToFront = true;
		}

		protected override	void fillArea(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
		{
			SeriesStyleArea3D ser = sv.Style as SeriesStyleArea3D;
			if (ser == null)
				return;

			// Returns without drawing on a short path, because the end checks below read two
			// points from each end.
			if (fillPath.Count < 2)
				return;

			int n = fillPath.Count;
			int delta = 0;

			// Drops a vertical segment at either end of the path. For example,
			// (0,0),(0,10),(5,20),(10,15),(10,0) gives n 3 and delta 1, so pts is
			// (0,10),(5,20),(10,15).
			if (fillPath[n - 1].X == fillPath[n - 2].X)
			{
				--n;
			}

			if (fillPath[0].X == fillPath[1].X)
			{
				--n;
				delta = 1;
			}

			if(n < 2)
				return;

			PointF[] pts = new PointF[n];

			for(int j = 0; j < n; j++)
			{
				pts[j] = fillPath[j + delta];
			}

			Backdrop backdrop = null;
			// Prefers the line backdrop here, while the side and bottom planes prefer the series
			// backdrop.
			if(ser.LineBackdrop != null)
				backdrop = ser.LineBackdrop.GraphicsBackdrop;
			else if(ser.Backdrop != null)
				backdrop = ser.Backdrop.GraphicsBackdrop;

			Line3D line=new Line3D(ser.Line, backdrop, 
				ShrinkRatio*ser.Width, ser.Thickness, pts);			
			line.Thickness=ser.Thickness;
			line.Width=ShrinkRatio*ser.Width;

			if(GraphicUtils.LineIsNullOrInvisible(line.LineStyle))
				line.LineStyle = null;
			
			// Faces are drawn in index order: -1 top, 0 side, 1 front ribbon plus 2D fill, 2 side,
			// 3 bottom. Each later face is painted over earlier ones where they overlap.
			for (int i=-1; i<4; i++) // drawing top side
			{
				if(i == 1) // drawing front side
				{
					if (line.LineStyle != null || line.FillStyle != null)
						device.Draw(line);					

					base.fillArea(device, fillPath, sv);										
				}
				else if(i == 0 || i == 2)
				{
					// find first and last point in path
					PointF p0 = fillPath[0]; 

					// 3d drawing determines which bounds are to be displayed
					// and fill them properly

					// determine whether we observe left or right bound...
					bool bIsRightSide= !device.IsVectorOrientedToObserver(Vector3d.OrtX);

					// When the X axis does not face the viewer, pass 0 takes the last trimmed
					// point and pass 2 the first; otherwise it is the reverse. The side runs from
					// the untrimmed first point's Y to that point's Y and is skipped when the two
					// are equal.
					PointF pn = pts[bIsRightSide ? (i==0 ? pts.Length -1 : 0) : (i==0 ? 0 : pts.Length - 1)];

					if(pn.Y != p0.Y)
						DrawSidePlane(device, ser, p0, pn);
				}
				else if(i == 3 || i == -1)
				{
					// determine whether we observe bottom or upper side...
					if(i == 3 && device.IsVectorOrientedToObserver(-Vector3d.OrtY) 
						|| 
						i == -1 && device.IsVectorOrientedToObserver(Vector3d.OrtY))
					{

					
					// find first and last point in path
					PointF p0 = fillPath[0]; 

					// The span runs from the untrimmed first point to the last trimmed point and
					// is skipped when its width is zero.
					PointF n0 = fillPath[0];
					PointF n1 = pts[pts.Length -1];

					if(n0.X != n1.X)
						DrawBottomPlane(device, ser, p0, n1);
					}
				}
			}					 
		}    //end fillarea

		protected void beforeDrawSeries1(DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo)
		{
			SeriesStyleArea3D ser = sv.Style as SeriesStyleArea3D;
			if(ser != null)
			{
				Vector3d v = device.LastPlaneOrigin;
				// Moves the plane forward by the slab depth before the series is drawn.
				v.Z += ShrinkRatio*ser.Width;
				device.SetPlane(v, Vector3d.OrtX, Vector3d.OrtY);
			}
		}

		protected void afterDrawSeries1(DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo)
		{
			Layer.MarkerData.DrawMarkers(device, sv, seriesNo, (LabelRenderingContext)null);
		}

        protected override float getWidth(SeriesView sv)
        {
            SeriesStyleArea3D ser = sv.Style as SeriesStyleArea3D;
            if (ser != null)
                return ser.Width;

            return base.getWidth(sv);
        }

		private void DrawSidePlane(DrawingDevice device, SeriesStyleArea3D seriesStyle, PointF zeroPoint, PointF endingPoint)
		{
			using (DrawingDevice.StateKeeper keeper = new DrawingDevice.StateKeeper(device))
			{
				// The plane stands at the end point's X and the first point's Y, with depth along
				// -Z and height along Y. The height is negative when the end point lies below the
				// first point.
				device.SetPlane(device.LastPlaneOrigin + new Vector3d(endingPoint.X, zeroPoint.Y, 0), 
					-Vector3d.OrtZ, Vector3d.OrtY);

				RectangleF gradRegion = new RectangleF(0, 0, ShrinkRatio * seriesStyle.Width, endingPoint.Y - zeroPoint.Y);
				Backdrop bd = (seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop != null ? seriesStyle.LineBackdrop.GraphicsBackdrop : null)?.Clone() as Backdrop;
				// A left-right gradient is replaced by a solid backdrop of its second colour. Any
				// other backdrop is fitted to the face.
				if (bd != null && bd.GraphicsBackdropStyle == BackdropStyle.Gradient && 
					  bd.Gradient == GradientType.LeftRight)
				{
					bd = new Backdrop(bd.GraphicsColor2);
				}
				else if (bd != null)
				{
					bd.FitToRectangle(gradRegion);
				}
				Rectangle rect = new Rectangle(seriesStyle.Line, bd, 
					0, 0, 
					ShrinkRatio * seriesStyle.Width, endingPoint.Y - zeroPoint.Y);
				device.Draw(rect);
			}
		}

		

		private void DrawBottomPlane(DrawingDevice device, SeriesStyleArea3D seriesStyle,PointF p1, PointF p2)
		{
			using (DrawingDevice.StateKeeper keeper = new DrawingDevice.StateKeeper(device))
			{
				// Starts at p1's X on the zero Y line and spans X and -Z. The gradient region uses
				// the absolute width, while the rectangle keeps the signed width p2.X - p1.X.
				device.SetPlane(device.LastPlaneOrigin + new Vector3d(p1.X, 0, 0), Vector3d.OrtX, -Vector3d.OrtZ);

				RectangleF gradRegion = new RectangleF(0, 0, Math.Abs(p2.X - p1.X), ShrinkRatio * seriesStyle.Width);
				Backdrop bd = (seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : seriesStyle.LineBackdrop != null ? seriesStyle.LineBackdrop.GraphicsBackdrop : null)?.Clone() as Backdrop;
				if (bd != null && bd.GraphicsBackdropStyle == BackdropStyle.Gradient && 
					bd.Gradient == GradientType.LeftRight)
				{
					bd = new Backdrop(bd.GraphicsColor2);
				}
				else if (bd != null)
				{
					bd.FitToRectangle(gradRegion);
				}
				Rectangle rect = new Rectangle(seriesStyle.Line, bd, 
					0, 0, 
					p2.X - p1.X, ShrinkRatio * seriesStyle.Width);
				device.Draw(rect);
			}		
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
		}
	}
}
