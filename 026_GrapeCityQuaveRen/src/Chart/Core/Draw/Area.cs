/*
 * Draws an area series. FillArea turns the fill path into a polygon, fills it with the series
 * style's backdrop fitted to the polygon's bounds, and outlines it with the style's border line.
 * Legend items use the standard area marker. Nothing is drawn when the style is not a SeriesStyle
 * or has no backdrop.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	
	internal class Area : PlotBase
	{
		/// <summary>
		/// These start at opposite extremes so the first point sets both. FillArea never resets
		/// them, so they hold the widest Y range this instance has seen.
		/// </summary>
		protected float minY = Single.MaxValue;
		protected float maxY = Single.MinValue;
		public Area(ChartLayer layer) : base (layer){}

		protected Area(ChartLayer layer, bool renderBackToFront) : base (layer, renderBackToFront)
		{}

		#region |34|Draw Legend Items for a series|34|
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
		}
		#endregion
		
		protected override void FillArea(Device device, ArrayList fillPath, SeriesView sv)
		{
			Core.Objects.SeriesStyle ss = sv.Style as Core.Objects.SeriesStyle;
			bool theBool = ss != null ? (ss.Backdrop != null) : false;
			if (!theBool)
				return;

			PointF[] points = new PointF[fillPath.Count];
			int index = fillPath.Count;
			while (--index >= 0)
			{
				points[index] = (PointF)fillPath[index];
				minY = Math.Min(minY, points[index].Y);
				maxY = Math.Max(maxY, points[index].Y);
			}

			// The fit rectangle takes its X span from the first and last path points and its
			// height from the Y range.
			System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(points[0].X, minY, points[fillPath.Count - 1].X - points[0].X, maxY - minY);
			Graphics.Backdrop backdrop = ss.Backdrop.GraphicsBackdrop;
			if (backdrop != null)
			{
				backdrop.IsInvertedY = true;
				backdrop.FitToRectangle(rectangle);
				device.DrawPolygon(backdrop, points);
			}

			if (ss.BorderLine != null)
				device.DrawPolyline(ss.BorderLine, points, true);
		}
	}
}
