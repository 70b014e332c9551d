/*
 * Fills the region under a plotted line as a polygon, stretches the series backdrop over the
 * bounding box of the fill path, and then outlines the same points with the border line. It keeps
 * PlotLine's line drawing, replaces only the fill step, and uses the area legend marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;


namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Area : PlotLine
	{
		/// <summary>
		/// Y extent of the last filled path. fillArea resets both before it scans, so values never
		/// carry over between fills.
		/// </summary>
		protected float minY = float.MaxValue;
		protected float maxY = float.MinValue;

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
		}

		protected override	void fillArea(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
		{
			SeriesStyle ser=sv.Style as SeriesStyle;
			if (ser != null && ser.Backdrop != null)
			{
				// select min and max value from path 
				// for proper backdops fit
				PointF[] pts=new PointF[fillPath.Count];

				// minY and maxY are fields, reset here for each fill.
				minY = float.MaxValue;
				maxY = float.MinValue;
				// Copies the path while tracking its Y extent. For example, (10,5),(20,30),(40,12)
				// gives minY 5 and maxY 30, and the box becomes (10, 5, 30, 25) using the first
				// and last X.
				int i = fillPath.Count;
				while(--i >= 0)
				{
					pts[i] = fillPath[i];
					minY = Math.Min(minY, pts[i].Y);
					maxY = Math.Max(maxY, pts[i].Y);
				}

				// fit backdrop to paths inscribing rect 
				RectangleF r = new RectangleF(pts[0].X, minY, pts[fillPath.Count - 1].X - pts[0].X,
					maxY - minY);
				Backdrop bd = ser.Backdrop.GraphicsBackdrop;
				if(bd != null)
				{
					bd.IsInvertedY = true;
					bd.FitToRectangle(r);
					device.DrawPolygon(bd, pts);
				}

				if(ser.BorderLine != null)					
					device.DrawPolyline(ser.BorderLine, pts, true);
			}
		}
	}
}
