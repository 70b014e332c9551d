/*
 * Draws a 3D area series as an extruded ribbon with walls. FillArea drops vertical drop segments
 * at the ends of the fill path and builds a Line3D ribbon from the remaining points. It then draws
 * in five passes (-1 to 3) so that nearer faces land on top: one baseline plane, one end wall, the
 * ribbon with the base 2D fill, the other end wall, then the other baseline plane. DrawSidePlane
 * and DrawBottomPlane re-aim the device plane inside a Device.StateKeeper, which restores the
 * previous plane when the wall is done. getWidth gives the base class the style's Width.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class Area3D : Area
	{
		public Area3D(ChartLayer layer) : base(layer, true) {}

		protected override void FillArea(Device device, ArrayList fillPath, SeriesView sv)
		{
			SeriesStyleArea3D seriesStyle = sv.Style as SeriesStyleArea3D;
			if (seriesStyle == null) return;

			if (fillPath.Count < 2) return;

			//calculate and create fake polygon to render real one
			int usedCount = fillPath.Count;
			// When the last two points share an X, the last one is the drop to the baseline and is
			// left out; the same holds for the first point. For example, a 5-point path with
			// vertical ends gives usedCount 3 and startIndex 1, so points 1 to 3 become the
			// ribbon.
			int startIndex = 0;
			if ( ((PointF) fillPath[usedCount - 1]).X == ((PointF) fillPath[usedCount - 2]).X) 
				usedCount--;
			if ( ((PointF) fillPath[0]).X == ((PointF) fillPath[1]).X) 
			{
				usedCount--;
				startIndex = 1;
			}
			// After trimming, fewer than two points leaves nothing to extrude.
			if (usedCount < 2  ||  sv.Style == null) return;

            PointF[] basePolygon = new PointF[usedCount];
            for (int i = 0; i < usedCount; i++)
            {
                basePolygon[i] = (PointF)fillPath[i + startIndex];
            }

            // LineBackdrop takes precedence over Backdrop for the ribbon fill.
            Backdrop backdrop = null;
            if (seriesStyle.LineBackdrop != null)
                backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
            else if (seriesStyle.Backdrop != null)
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
            Line3D poly = new Line3D(seriesStyle.Line,
                backdrop, (ShrinkRatio)*seriesStyle.Width, seriesStyle.Thickness, basePolygon);
            poly.Thickness = seriesStyle.Thickness;
            poly.Width = (ShrinkRatio)*seriesStyle.Width;
            // A zero-weight line counts as no outline. If there is also no fill, the ribbon is
            // skipped in pass 1.
            if( poly.LineStyle != null && poly.LineStyle.Weight == 0)
                poly.LineStyle = null;

            // draw areas in correct Z order
            for (int pass = -1; pass < 4; pass++)
            {
                // Pass 1 draws the ribbon and then the base class fill, using the untrimmed path.
                if (pass == 1)
                {
                    if (poly.LineStyle != null || poly.FillStyle != null) 
                        device.Draw( poly as Shape );
                    base.FillArea(device, fillPath, sv);
                }
                else if ((pass == 0) || (pass == 2))            //draw side planes
                {
                    // The first untrimmed path point gives the base Y that each end wall rises
                    // from.
                    PointF zeroPoint = (PointF) fillPath[0];
                    // When +X does not face the observer, pass 0 walls the last point and pass 2
                    // the first. Otherwise the order flips, so the end walls swap draw order with
                    // the view direction.
                    bool bYScaleAxis = !device.IsVectorOrientedToObserver(Vector3d.OrtX);
                    PointF endingPoint = basePolygon[bYScaleAxis ?
                        (pass == 0 ? usedCount - 1 : 0) :
                        (pass == 0 ? 0 : usedCount - 1)];
                    // A wall with zero height is not drawn.
                    if (endingPoint.Y != zeroPoint.Y)
                        DrawSidePlane(device, seriesStyle, zeroPoint, endingPoint);
                }
                else if ((pass == 3) || (pass == -1))            //draw top/bottom plane
                {
                    // The baseline plane is drawn before everything else when +Y faces the
                    // observer, and after everything when -Y does. When neither faces the
                    // observer, it is not drawn at all.
                    if (  (pass == 3  && device.IsVectorOrientedToObserver(-Vector3d.OrtY))
                        ||(pass == -1 && device.IsVectorOrientedToObserver( Vector3d.OrtY)))
                    {
                        PointF zeroP = (PointF) fillPath[0];
                        PointF lastP = basePolygon[usedCount - 1];
                        // A baseline plane of zero length is skipped.
                        if (zeroP.X != lastP.X)
                            DrawBottomPlane(device, seriesStyle, zeroP, lastP);
                    }
                }
            }
		}

        protected override float getWidth(SeriesView sv)
        {
            SeriesStyleArea3D seriesStyle = sv.Style as SeriesStyleArea3D;
            if (seriesStyle != null)
                return seriesStyle.Width;
            return base.getWidth(sv);
        }

		/// <summary>
		/// Moves the plane origin to (endingPoint.X, zeroPoint.Y) with axes -Oz and Oy. The
		/// rectangle then runs ShrinkRatio*Width along depth and rises from the base Y to the end
		/// point's Y.
		/// </summary>
		private void DrawSidePlane(Device device, SeriesStyleArea3D seriesStyle,
			PointF zeroPoint, PointF endingPoint)
		{
			using (new Device.StateKeeper(device)) 
			{
				device.SetPlane(
					device.LastPlaneOrigin + device.LastPlaneOx*endingPoint.X + device.LastPlaneOy*zeroPoint.Y,
					-device.LastPlaneOz,
					device.LastPlaneOy);

				RectangleF planeBounds = new RectangleF(0, 0, (ShrinkRatio)*seriesStyle.Width, endingPoint.Y - zeroPoint.Y);
				Backdrop backdrop = seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : null;
                // A centre gradient is replaced by a solid backdrop in its second colour. Any
                // other backdrop is fitted to the wall bounds.
                if (backdrop != null && backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient && backdrop.Gradient == GradientStyle.Center)
                    backdrop = new Backdrop(backdrop.GraphicsColor2);
                else if (backdrop != null)
                    backdrop.FitToRectangle(planeBounds);
				Graphics.Shapes.Rectangle side = new Graphics.Shapes.Rectangle(seriesStyle.Line, backdrop, 
					0, 0, (ShrinkRatio)*seriesStyle.Width, endingPoint.Y - zeroPoint.Y);

                device.Draw(side);
			}
		}

		/// <summary>
		/// Moves the plane origin to p1 with axes Ox and -Oz, so the rectangle spans p1 to p2 along
		/// X and the ribbon width along depth.
		/// </summary>
		private void DrawBottomPlane(Device device,
			SeriesStyleArea3D seriesStyle, PointF p1, PointF p2)
		{
			using (new Device.StateKeeper(device)) 
			{
				device.SetPlane(
					device.LastPlaneOrigin + device.LastPlaneOx*p1.X + device.LastPlaneOy*p1.Y,
					device.LastPlaneOx,
					-device.LastPlaneOz);

				// The fitting bounds use the absolute X span, while the drawn rectangle keeps the
				// signed width p2.X - p1.X.
				RectangleF planeBounds = new RectangleF(0, 0, Math.Abs(p2.X - p1.X),
					(ShrinkRatio)*seriesStyle.Width);
				Backdrop backdrop = seriesStyle.Backdrop != null ? seriesStyle.Backdrop.GraphicsBackdrop : null;
                if (backdrop != null && backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient && backdrop.Gradient == GradientStyle.Center)
                    backdrop = new Backdrop(backdrop.GraphicsColor2);
                else if (backdrop != null)
                    backdrop.FitToRectangle(planeBounds);

				Graphics.Shapes.Rectangle side = new Graphics.Shapes.Rectangle(seriesStyle.Line, backdrop,
					0, 0, p2.X - p1.X, (ShrinkRatio)*seriesStyle.Width);

				device.Draw(side);
			}
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
		}
	}
}
