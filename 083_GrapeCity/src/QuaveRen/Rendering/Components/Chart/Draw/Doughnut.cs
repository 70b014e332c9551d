/*
 * Draws doughnut rings as pie sectors, with the radius shrunk to leave room for outside labels and
 * exploded slices. Prepare stores label and radial extents that Draw turns into a radius, so
 * Prepare must run first or both extents stay zero. Draw converts the total of all filtered series
 * into radians per unit value. It then passes one start angle by reference through drawSeriesView,
 * so each series continues where the previous one stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Data;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Properties;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Utilities;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Doughnut : Renderer
	{
		private const float OUTSIDE_LABEL_OFFSET = 0.2f;
		private const float OUTSIDE_LABEL_TICKLEN = 0.15f;
		private const float DOUGHNUT_MARGIN_RATIO = 0.03f;

		/// <summary>
		/// Widest outside label plus twice its border, and half the tallest label plus its border.
		/// </summary>
		private SizeF _staticExtent;
		/// <summary>
		/// Room beyond the radius as a fraction of it, summed over series; Draw divides each
		/// half-size by one plus this.
		/// </summary>
		private SizeF _radialExtent;

		public override bool IsAxisRanged
		{
			get { return false; }
		}

		public override void Prepare(MeasuringDevice device)
		{
			base.Prepare(device);
			calcLabelExtent(device, Layer);
		}

		public override void Draw(DrawingDevice device)
		{
			float chartWidth = Layer.AxisX.WorldWidth;
			float chartHeight = Layer.AxisY.WorldWidth;
			IEnumerable svColl = GetFilteredSeriesColl();

			// compute data sum
			double dataSum = 0;
			foreach (SeriesView sv in svColl)
				dataSum += sv.Series.CalcAggValue(AggregateFunc.PosSum);

			if (dataSum <= 0) return; // do not draw 

			// Radians per unit of value: with a sum of 200, a value of 50 sweeps 50 × π/100 = π/2.
			float totalAngle = (float)(2 * Math.PI / dataSum);
			float startAngle = 0;
			bool isAngleSet = false;

			// Get the center of the canvas
			PointF canvasCenter = new PointF(chartWidth / 2, chartHeight / 2);

			// compute the radius
			float penWeight = Math.Min((chartWidth / 2 - _staticExtent.Width) / (1 + _radialExtent.Width),
				(chartHeight / 2 - _staticExtent.Height) / (1 + _radialExtent.Height));

			// enumerate series
			int serNo; // series counter
			// Series are drawn only when the radius exceeds 200; markers below are drawn either
			// way. Example: width 1000, label width 50 and radial extent 0.48 give (500 - 50) /
			// 1.48 ≈ 304.
			if (penWeight > 200)
			{
				serNo = 0;
				foreach (SeriesView sv in svColl)
				{
					// Only the first enumerated series sets the start angle, even when it has no
					// doughnut style.
					if (!isAngleSet)
					{
						SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
						if (style != null) startAngle = -style.StartAngle;
						isAngleSet = true;
					}
					// serNo grows only for drawn series, so marker positions are keyed by the
					// index among drawn series.
					if (sv.Series.Count > 0)
						if (sv.Style != null || sv.Point.HasPerPointStyles)
							drawSeriesView(device, canvasCenter, penWeight, totalAngle, ref startAngle, sv, serNo++);
				}
			}

			// the last, draw markers
			Layer.MarkerData.DrawMarkers(device);
		}

		public override int SeriesIndex(SeriesIndexes idx)
		{
			int res = -1;
			switch(idx)
			{
				case SeriesIndexes.Count:
					res = 1;
					break;
				case SeriesIndexes.Value:
					res = 0;
					break;
			}
			return res;
		}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// For each series, explodeFactor is the largest of the series value and every per-point
		/// override, and both label constants are added even without outside labels. Example: one
		/// series with explode 0.1 gives width 0.1 + 0.2 + 0.15 + 0.03 = 0.48 and height 0.33.
		/// </summary>
		protected virtual void calcLabelExtent(MeasuringDevice device, ChartLayer layer)
		{
			float labelExtentWidth = 0;
			float labelExtentHeight = 0;
			float radialExtentWidth = 0;
			float radialExtentHeight = 0;

			IEnumerable svColl = GetFilteredSeriesColl();
			foreach (SeriesView sv in svColl)
			{
				SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
				if (style == null) continue;

				float explodeFactor = style.ExplodeFactor;
				int count = sv.Series.Count;
				for (int i = 0; i < count; i++)
				{
					Marker marker = sv.Point[i].Marker;
					if (style.OutsideLabels && marker != null && marker.Label != null)
					{
						Label lbl = marker.Label;
						int borderWidth = 0;
						if (lbl.BorderLine != null && lbl.BorderLine.Style != LineStyle.None)
							borderWidth = (int)lbl.BorderLine.Weight;
						
						TextStyle ts = new TextStyle();
						ts.Font = lbl.Font.Font;
						Text text = new Text(ts, PointF.Empty, layer.GetLabelText(sv, i, lbl.Format));
						var measureResult = device.MeasureText(text);
						labelExtentWidth = Math.Max(labelExtentWidth, measureResult.Bounds.Width + borderWidth * 2);
						labelExtentHeight = Math.Max(labelExtentHeight, measureResult.Bounds.Height / 2 + borderWidth);
					}
					if (sv.Point.IsStyleSpecified(i))
					{
						var perPointStyle = sv.Point[i].SeriesStyle as SeriesStyleDoughnut;
						if (perPointStyle != null)
							explodeFactor = Math.Max(explodeFactor, perPointStyle.ExplodeFactor);
					}
				}

				radialExtentWidth += explodeFactor + OUTSIDE_LABEL_OFFSET + OUTSIDE_LABEL_TICKLEN;
				radialExtentHeight += explodeFactor + OUTSIDE_LABEL_OFFSET;
			}

			radialExtentWidth += DOUGHNUT_MARGIN_RATIO;
			radialExtentHeight += DOUGHNUT_MARGIN_RATIO;
			_radialExtent = new SizeF(radialExtentWidth, radialExtentHeight);
			_staticExtent = new SizeF(labelExtentWidth, labelExtentHeight);
		}

		/// <summary>
		/// Lays out one series' points as consecutive sectors from startAngle and leaves startAngle
		/// at the last sector for the next series; empty or nonpositive points take no angle.
		/// </summary>
		protected virtual void drawSeriesView
			(DrawingDevice device, PointF center, float radius, float angleFactor,
			ref float startAngle, SeriesView sv, int seriesNo)
		{
			SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
			bool isLabelOutside = style != null && style.OutsideLabels;
			float holeSize = 0;
			if (style != null) holeSize = style.HoleSize;

			// retrieve some info from the series
			int count = sv.Series.Count;
			ArrayList sectorShapes = new ArrayList(count);
			ArrayList labelShapes = new ArrayList(count * 2);
			LabelRenderingContext labelContext = new LabelRenderingContext();

			// paint arcs
			for (int i = 0; i < count; i++)
			{
				double val = sv.Series[i];
				if (sv.Series.IsEmpty(i) || val <= 0)
					continue;

				float sweepAngle = (float)(val * angleFactor);
				// Each sector ends where the previous one started, so sectors advance toward
				// smaller angles; adding 2π leaves the point on the circle unchanged.
				if ((startAngle -= sweepAngle) <= 2 * Math.PI)
					startAngle += (float)(2 * Math.PI);

				float midAngle = startAngle + sweepAngle / 2;

				// draw "pie chart" part
				Sector sector = new Sector
					(sv.GetPointFillStyle(i, new RectangleF(0, 0, radius, radius), false),
					sv.GetPointBorderStyle(i), i, sv.ControlMouseHandler);

				// Only a per-point doughnut style explodes a sector; the series-level
				// ExplodeFactor used in measuring is not applied here.
				float explodeFactor = getPointExplodeFactor(sv, i);
				sector.InnerRY = sector.InnerRX = radius * holeSize;
				sector.OuterRY = sector.OuterRX = radius;
				sector.StartAngle = startAngle;
				sector.SweepAngle = sweepAngle;
				sector.Center = (explodeFactor > 0) ?
					new PointF(
					center.X + (float)Math.Cos(midAngle) * radius * explodeFactor,
					center.Y + (float)Math.Sin(midAngle) * radius * explodeFactor) :
					center;

				sectorShapes.Add(sector);

				// Labels depend on the series marker having a non-empty format; per-point markers
				// are consulted only for outside labels.
				if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length>0)
				{
					if (isLabelOutside) // prepare labels outside of doughnut
						labelShapes.AddRange(getShapesLabelOutside(center, radius, midAngle, sv, style, i, labelContext));
					else  // do format and put position for latter drawing for inside or at center types of labels
					{
						// Midpoint of the ring plus the explode shift: radius 300, hole 0.5 and
						// explode 0 give 225, halfway between 150 and 300; explode 0.1 gives 255.
						float dist = radius * (holeSize + 1 + 2 * explodeFactor) / 2;
						PointF pt = new PointF(center.X + (float)Math.Cos(midAngle) * dist, center.Y + (float)Math.Sin(midAngle) * dist);
						putMarkerPosition(seriesNo, i, pt);
					}
				}
			}

			device.Draw(sectorShapes);
			if (labelShapes.Count > 0) device.Draw(labelShapes);
		}

		/// <summary>
		/// Returns 0 when the point has no doughnut style of its own.
		/// </summary>
		protected float getPointExplodeFactor(SeriesView seriesView, int pointIndex)
		{
			SeriesStyleDoughnut pointStyle = seriesView.Point[pointIndex].SeriesStyle as SeriesStyleDoughnut;
			if (pointStyle == null) return 0;

			return pointStyle.ExplodeFactor;
		}

		protected float getPointHoleSize(SeriesView seriesView, int pointIndex)
		{
			SeriesStyleDoughnut pointStyle = seriesView.Point[pointIndex].SeriesStyle as SeriesStyleDoughnut;
			if (pointStyle == null) return 0;

			return pointStyle.HoleSize;
		}

		/// <summary>
		/// Uses the radius as the leader scale, so with radius 300 the radial segment is 60 and the
		/// horizontal tick 45.
		/// </summary>
		protected ICollection getShapesLabelOutside(
			PointF center, float radius, double midAngle,
			SeriesView sv, SeriesStyleDoughnut pointStyle, int pointIndex, LabelRenderingContext context)
		{
			return getShapesLabelOutside(center, radius, midAngle, sv, pointStyle, pointIndex, radius, context);
		}

		protected ICollection getShapesLabelOutside(
			PointF center, float radius, double midAngle,
			SeriesView sv, SeriesStyleDoughnut pointStyle, int pointIndex, float lineSizeFactor, LabelRenderingContext context)
		{
			ArrayList newShapes = new ArrayList(2);

			float explodeFactor = getPointExplodeFactor(sv, pointIndex);

			Marker marker = sv.Point[pointIndex].Marker;
			if (marker == null || marker.Label == null) marker = sv.Marker;
			// Normalizes the bisector into [0, 2π): IEEERemainder yields a value in [-π, π], and
			// negatives are shifted up by 2π.
			midAngle = Math.IEEERemainder(midAngle, 2 * Math.PI);
			if (midAngle < 0) midAngle += 2 * Math.PI;
			// On the left half of the circle, the tick points left and the label is anchored at
			// its northwest corner.
			bool isRightAlign = (midAngle > (Math.PI / 2) && midAngle < (Math.PI * 1.5));

			PointF[] points = new PointF[3];
			// The leader starts at the outer edge of the exploded sector, runs outward along the
			// bisector, then turns horizontally.
			float circRad = radius * (1 + explodeFactor);
			points[0] = new PointF(
				center.X + ((float)Math.Cos(midAngle) * circRad),
				center.Y + ((float)Math.Sin(midAngle) * circRad));
			points[1] = new PointF(
				points[0].X + ((float)Math.Cos(midAngle) * lineSizeFactor * OUTSIDE_LABEL_OFFSET),
				points[0].Y + ((float)Math.Sin(midAngle) * lineSizeFactor * OUTSIDE_LABEL_OFFSET));
			points[2] = new PointF(points[1].X + OUTSIDE_LABEL_TICKLEN * (isRightAlign ? -lineSizeFactor : lineSizeFactor), points[1].Y);

			TextStyle ts = new TextStyle();
			ts.Anchor = isRightAlign ? TextAnchor.NW : TextAnchor.SW;
			ts.Color = marker.Label.Font.Color;
			ts.Font = marker.Label.Font.Font;
			ts.Angle = marker.Label.Font.Angle;
			ts.ExternalBounds = new SizeF(_staticExtent.Width, _staticExtent.Height * 2);

			// create and get the text adjusted to not intersect the plot area
			String strLabel = Layer.GetLabelText(sv, pointIndex, marker.Label.Format);

			// One context per series view receives each label rectangle in turn; the location it
			// returns replaces the tick end.
			var resultRect = context.CalculateLabelAreaAdjustHorizontally(
				new RectangleF(points[2], ts.ExternalBounds),
				isRightAlign);

			// check whether the resulting rectangle intersects with the plot area
			if (new RectangleF(new PointF(), Layer.PlotArea.BoundRect.Size).IntersectsWith(resultRect))
			{
				points[2] = resultRect.Location;

				Text dlbl = new Text(ts, points[2], strLabel);
				dlbl.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
				dlbl.BoundLineStyle = marker.Label.BorderLine;
				newShapes.Add(new Polyline(new Line(marker.Label.Font.Color), points));
				newShapes.Add(dlbl);
			}
			return newShapes;
		}
	}
}
