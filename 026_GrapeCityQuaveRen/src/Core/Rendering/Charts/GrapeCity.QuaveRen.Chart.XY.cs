/*
 * Draws line series in three ways: a 3D curved ribbon, a spline through the points, and a reusable
 * spline for scatter ranges. The ribbon renderer trims duplicate end points the same way as the 3D
 * area renderer. It builds the ribbon from the line backdrop and the style's width. The scatter
 * renderer creates its curve once in CreateLineShape, and DrawLineShape then gives it each point
 * array to draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// Line-only plot with marker-filled points.
	internal sealed class Line3DWithMarkersDataRenderer : ClusteredSeriesBase
	{
		#region Legend.

		// Creates legend items - line and text.
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Line);
		}

		#endregion

		// fillPath is a set of scatter points.
		protected override void DrawLine(ProjectedDeviceBase device, List<PointF> fillPath, SeriesView2 sv)
		{
			// Drawing requires a LineSeriesStyle, which supplies the width and the tension.
			var s = sv.Style as LineSeriesStyle;

			if (s == null)
				return;

			// Draw straight line across by X-axis.
			if (fillPath.Count < 2)
				return;

			// Skip duplicated end points.
			int nn = fillPath.Count;
			int first = 0;
			// Equal X at the ends marks duplicates; for example, X 0,0,5,9 keeps 0,5,9.
			if (fillPath[nn - 1].X == fillPath[nn - 2].X)
				--nn;
			if (fillPath[0].X == fillPath[1].X)
			{
				--nn;
				first = 1;
			}
			if (nn < 2)
				return;
			var pts = new PointF[nn];
			for (int n = 0; n < nn; n++)
				pts[n] = fillPath[n + first];

			// Get fill.
			Backdrop2 gb = null;
			// LineBackdrop wins over Backdrop for the ribbon fill.
			if (s.LineBackdrop != null)
				gb = s.LineBackdrop.GraphicsBackdrop;
			else if (s.Backdrop != null)
				gb = s.Backdrop.GraphicsBackdrop;
			var line = new CurvedRibbon3D(s.Line, gb, BarWidth * s.Width, s.Tension, pts);
			if (GeometryUtils.LineIsNullOrInvisible(line.LineStyle))
				line.LineStyle = null;
			// The ribbon is drawn only if a visible line or a fill remains.
			if (line.LineStyle != null || line.FillStyle != null)
				device.Draw(line);
		}

		protected override float GetBarWidth(SeriesView2 sv)
		{
			// For an ErrorBarStyle, the bar width is the style's own Width.
			var seriesStyle = sv.Style as ErrorBarStyle;
			if (seriesStyle != null)
				return seriesStyle.Width;
			else
				return base.GetBarWidth(sv);
		}
	}

	// XY lined plot.
	internal sealed class LineWithMarkersDataRenderer : ClusteredSeriesBase
	{
		#region Legend.

		// Creates legend items - line only.
		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Line);
		}

		#endregion

		// pointData is a set of scatter points.
		protected override void DrawLine(ProjectedDeviceBase device, List<PointF> pointData, SeriesView2 sv)
		{
			var seriesStyle = sv.Style as SmoothLineSeriesStyle;
			// A SmoothLineSeriesStyle with a line and at least two points is needed.
			if (seriesStyle == null || seriesStyle.Line == null || pointData.Count < 2)
				return;

			var curve = new SplineShape3D(seriesStyle.Line, pointData.ToArray());
			curve.Tension = seriesStyle.Tension;
			if (curve.LineStyle == null)
				return;
			device.Draw(curve);
		}

		public override bool ClippingRequired
		{
			get { return true; }
		}
	}

	// XY lined series plot. 
	internal sealed class ScatterSmoothDataRenderer : RangeSeriesBase
	{
		// Creates curve shape.
		protected override ChartShape CreateLineShape(SeriesStyle2 style)
		{
			var seriesStyle = style as SmoothLineSeriesStyle;
			// The curve is created even for other styles, but then LineStyle keeps its default.
			// DrawLineShape does not draw a curve whose LineStyle is null.
			var curve = new SplineShape3D();
			if (seriesStyle != null)
			{
				curve.LineStyle = seriesStyle.Line;
				curve.Tension = seriesStyle.Tension;
			}
			return curve;
		}

		protected override void DrawLineShape(ProjectedDeviceBase device, ChartShape lineShape, PointF[] points)
		{
			var curve = lineShape as SplineShape3D;
			if (points.Length > 1 && curve.LineStyle != null)
			{
				// The same curve shape is reused, and its points are replaced on each call before
				// drawing.
				curve.Points = points;
				device.Draw(curve);
			}
		}
	}
}
