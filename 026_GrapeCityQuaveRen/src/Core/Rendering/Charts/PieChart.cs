/*
 * Renders all filtered series views as one pie. Prepare measures the outside labels and the room
 * needed for explode and leader lines into labelSize and radiusExtent, and Draw reads both to fit
 * the radius, so Prepare must run first. Draw turns the positive sum of every series into radians
 * per unit. DrawSlice walks the points of each series and carries the start angle between series
 * through a ref parameter, so all slices share one circle. Outside labels get a leader line and
 * text; inner labels become placed markers, drawn at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using TextMeasure = GrapeCity.QuaveRen.Core.Rendering.Charts.TextMeasurement2;
    /// <summary>
    /// Series renderer for pie Charts.
    /// </summary>
    internal class PieChart : ChartSeriesBase2
	{
		/// <summary>
		/// Lengths of the leader line's radial segment and horizontal tail, as fractions of the
		/// radius; ComputeLabelSizes reserves the same fractions, plus Margin, around the pie.
		/// </summary>
		private const float LabelLineLength = 0.2f;
		private const float LabelLineTail = 0.15f;
		private const float Margin = 0.03f;
		private const TextAnchor LeftSideAnchor = (TextAnchor)20;
		private const TextAnchor RightSideAnchor = (TextAnchor)12;

		private SizeF labelSize;
		private SizeF radiusExtent;

		public override bool IsAxisRanged
		{
			get { return false; }
		}

		public override void Prepare(ChartPlane device)
		{
			base.Prepare(device);
			ComputeLabelSizes(device, Layer);
		}

		/// <summary>
		/// Draw the pie chart.
		/// </summary>
		/// <param name="device">Pie chart is drawn on this.</param>
		public override void Draw(ProjectedDeviceBase device)
		{
			float width = Layer.AxisX.WorldWidth;
			float height = Layer.AxisY.WorldWidth;
			IEnumerable seriesViews = GetFilteredSeriesColl();

			double total = 0d;
			foreach (SeriesView2 seriesView in seriesViews)
				total += seriesView.Series.Aggregate(AggregateFunc.PosSum);

			if (total <= 0d)
				return;

			// Radians per unit of value across all series; with a total of 100, a value of 25
			// sweeps PI/2.
			float angleFactor = (float)(2 * Math.PI / total);
			float startAngle = 0f;
			bool startAngleSet = false;
			PointF center = new PointF(width / 2f, height / 2f);
			// The radius leaves room for the widest label and the label half-height on each side,
			// then divides by 1 plus the reserved extent. Example: width 10, height 8, label 1 by
			// 0.5 and extents 0.38 and 0.23 give min(4 / 1.38, 3.5 / 1.23), about 2.85.
			float radius = Math.Min((width / 2f - labelSize.Width) / (1f + radiusExtent.Width),
				(height / 2f - labelSize.Height) / (1f + radiusExtent.Height));

			// Slices are drawn only when the radius is positive; the markers are still
			// drawn.
			if (radius > 0f)
			{
				int seriesNo = 0;
				foreach (SeriesView2 seriesView in seriesViews)
				{
					// The start angle comes from the first series view only, negated; later series
					// continue from where the previous one ended.
					if (!startAngleSet)
					{
						PieSeriesStyle pieStyle = seriesView.Style as PieSeriesStyle;
						if (pieStyle != null)
							startAngle = -pieStyle.StartAngle;
						startAngleSet = true;
					}
					// A series view with no points, or with neither a series style nor per-point
					// styles, is skipped and does not advance seriesNo.
					if (seriesView.Series.Count > 0 && (seriesView.Style != null || seriesView.Point.HasPerPointStyles))
						DrawSlice(device, center, radius, angleFactor, ref startAngle, seriesView, seriesNo++);
				}
			}

			Layer.MarkerData.DrawMarkers(device);
		}

		/// <summary>
		/// The pie reads its values from series 0 and needs one series.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			switch (idx)
			{
				case SeriesIndexes.Count:
					return 1;
				case SeriesIndexes.Value:
					return 0;
				default:
					return -1;
			}
		}

		public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
		{
			return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Measures the outside labels and the room needed around the pies.
		/// </summary>
		protected virtual void ComputeLabelSizes(ChartPlane device, ChartLayer2 layer)
		{
			// Label sizes are maxima over all points, while the extent factors add up across
			// series views, so each extra pie series shrinks the radius.
			float maxLabelWidth = 0f;
			float maxLabelHalfHeight = 0f;
			float widthFactor = 0f;
			float heightFactor = 0f;

			foreach (SeriesView2 seriesView in GetFilteredSeriesColl())
			{
				PieSeriesStyle style = seriesView.Style as PieSeriesStyle;
				// Series views without a pie style add nothing, not even their share of the
				// extent.
				if (style == null)
					continue;

				float explodeFactor = style.ExplodeFactor;
				for (int count = seriesView.Series.Count, i = 0; i < count; i++)
				{
					LegendMarker marker = seriesView.Point[i].Marker;
					// Only points with a label of their own are measured, and only when the series
					// style asks for outside labels. The border weight counts on both sides of the
					// width and once on the half-height.
					if (style.OutsideLabels && marker != null && marker.Label != null)
					{
						ChartLabel label = marker.Label;
						int borderWidth = 0;
						if (label.BorderLine != null && label.BorderLine.Style != LineStyle.None)
							borderWidth = (int)label.BorderLine.Weight;

						TextShape text = new TextShape(new TextStyle2 { Font = label.Font.Font }, PointF.Empty, layer.GetLabelText(seriesView, i, label.Format));
						TextMeasure measure = device.MeasureText(text);
						maxLabelWidth = Math.Max(maxLabelWidth, measure.Bounds.Width + borderWidth * 2);
						maxLabelHalfHeight = Math.Max(maxLabelHalfHeight, measure.Bounds.Height / 2f + borderWidth);
					}
					// The largest explode factor of the series style and any per-point pie style
					// sets this series' share of the extent.
					if (seriesView.Point.IsStyleSpecified(i))
					{
						PieSeriesStyle pointStyle = seriesView.Point[i].SeriesStyle as PieSeriesStyle;
						if (pointStyle != null)
							explodeFactor = Math.Max(explodeFactor, pointStyle.ExplodeFactor);
					}
				}
				widthFactor += explodeFactor + LabelLineLength + LabelLineTail;
				heightFactor += explodeFactor + LabelLineLength;
			}

			// Margin is added once, after all series.
			widthFactor += Margin;
			heightFactor += Margin;
			radiusExtent = new SizeF(widthFactor, heightFactor);
			labelSize = new SizeF(maxLabelWidth, maxLabelHalfHeight);
		}

        /// <summary>
        /// Draws the slices of one series view.
        /// </summary>
        protected virtual void DrawSlice(ProjectedDeviceBase device, PointF center, float radius, float angleFactor, ref float startAngle, SeriesView2 sv, int seriesNo)
		{
			PieSeriesStyle style = sv.Style as PieSeriesStyle;
			bool outsideLabels = style != null && style.OutsideLabels;
			float holeSize = 0f;
			if (style != null)
				holeSize = style.HoleSize;

			// Slices and labels are collected and passed to the device in two calls, slices first.
			int count = sv.Series.Count;
			ArrayList slices = new ArrayList(count);
			ArrayList labels = new ArrayList(count * 2);
			LabelLayout layout = new LabelLayout();

			for (int i = 0; i < count; i++)
			{
				double value = sv.Series[i];
				// Empty and non-positive values are skipped, matching the positive sum used for
				// angleFactor.
				if (sv.Series.IsEmpty(i) || value <= 0d)
					continue;

				float sweepAngle = (float)(value * angleFactor);
				if ((startAngle -= sweepAngle) <= 2 * Math.PI)
					startAngle += (float)(2 * Math.PI);

				// startAngle has already moved back by the sweep, so slices advance toward smaller
				// angles and midAngle is the slice's centre angle.
				float midAngle = startAngle + sweepAngle / 2f;
				ArcShape arc = new ArcShape(sv.GetPointFillStyle(i, new RectangleF(0f, 0f, radius, radius), false), sv.GetPointBorderStyle(i), i, sv.ControlMouseHandler);
				// The explode factor comes from the point's style (0 when that is not a pie
				// style), while the hole size comes from the series style.
				float explodeFactor = GetExplodeFactor(sv, i);
				arc.InnerRY = arc.InnerRX = radius * holeSize;
				arc.OuterRY = arc.OuterRX = radius;
				arc.StartAngle = startAngle;
				arc.SweepAngle = sweepAngle;
				// An exploded slice moves its centre outward along midAngle by the radius times
				// the point's explode factor.
				arc.Center = explodeFactor > 0f
					? new PointF(center.X + (float)Math.Cos(midAngle) * radius * explodeFactor, center.Y + (float)Math.Sin(midAngle) * radius * explodeFactor)
					: center;
				slices.Add(arc);

				// Labels are made only when the series marker has a label with a non-empty format.
				if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
				{
					if (outsideLabels)
					{
						labels.AddRange(CreateLabels(center, radius, midAngle, sv, style, i, layout));
					}
					else
					{
						// Inner labels sit halfway between the shifted inner and outer edges. With
						// hole 0.5 and explode 0.1, the edges lie at 0.6 and 1.1 radius from the
						// pie centre, which gives 0.85.
						float labelRadius = radius * (holeSize + 1f + 2f * explodeFactor) / 2f;
						PointF labelPoint = new PointF(center.X + (float)Math.Cos(midAngle) * labelRadius, center.Y + (float)Math.Sin(midAngle) * labelRadius);
						PlaceMarker(seriesNo, i, labelPoint);
					}
				}
			}

			device.Draw(slices);
			if (labels.Count > 0)
				device.Draw(labels);
		}

		protected float GetExplodeFactor(SeriesView2 seriesView, int pointIndex)
		{
			PieSeriesStyle style = seriesView.Point[pointIndex].SeriesStyle as PieSeriesStyle;
			if (style == null)
				return 0f;
			return style.ExplodeFactor;
		}

		/// <summary>
		/// Returns 0 when the point's style is not a pie style.
		/// </summary>
		protected float GetHoleSize(SeriesView2 seriesView, int pointIndex)
		{
			PieSeriesStyle style = seriesView.Point[pointIndex].SeriesStyle as PieSeriesStyle;
			if (style == null)
				return 0f;
			return style.HoleSize;
		}

		/// <summary>
		/// Passing the radius as lineSizeFactor makes the leader segments radius times
		/// LabelLineLength and LabelLineTail long, the lengths ComputeLabelSizes allowed for.
		/// </summary>
		protected ICollection CreateLabels(PointF center, float radius, double midAngle, SeriesView2 sv, PieSeriesStyle pointStyle, int pointIndex, LabelLayout context)
		{
			return CreateLabelLines(center, radius, midAngle, sv, pointStyle, pointIndex, radius, context);
		}

		/// <summary>
		/// Creates an outside label with the line that joins it to its slice.
		/// </summary>
		protected ICollection CreateLabelLines(PointF center, float radius, double midAngle, SeriesView2 sv, PieSeriesStyle pointStyle, int pointIndex, float lineSizeFactor, LabelLayout context)
		{
			ArrayList result = new ArrayList(2);
			float explodeFactor = GetExplodeFactor(sv, pointIndex);
			LegendMarker marker = sv.Point[pointIndex].Marker;
			// A point without its own marker label falls back to the series marker.
			if (marker == null || marker.Label == null)
				marker = sv.Marker;

			// IEEERemainder returns a value in [-PI, PI], so adding 2 PI to negatives gives [0, 2
			// PI); -PI/4 becomes 7PI/4, on the right side. Angles strictly between PI/2 and 3PI/2
			// put the label on the left.
			midAngle = Math.IEEERemainder(midAngle, 2 * Math.PI);
			if (midAngle < 0d)
				midAngle += 2 * Math.PI;
			bool leftSide = midAngle > Math.PI / 2 && midAngle < Math.PI * 1.5;

			// The line runs from the exploded slice edge outward along midAngle, then horizontally
			// away from the pie.
			PointF[] linePoints = new PointF[3];
			float startRadius = radius * (1f + explodeFactor);
			linePoints[0] = new PointF(center.X + (float)Math.Cos(midAngle) * startRadius, center.Y + (float)Math.Sin(midAngle) * startRadius);
			linePoints[1] = new PointF(linePoints[0].X + (float)Math.Cos(midAngle) * lineSizeFactor * LabelLineLength,
				linePoints[0].Y + (float)Math.Sin(midAngle) * lineSizeFactor * LabelLineLength);
			linePoints[2] = new PointF(linePoints[1].X + LabelLineTail * (leftSide ? -lineSizeFactor : lineSizeFactor), linePoints[1].Y);

			TextStyle2 textStyle = new TextStyle2();
			textStyle.Anchor = leftSide ? LeftSideAnchor : RightSideAnchor;
			textStyle.Color = marker.Label.Font.Color;
			textStyle.Font = marker.Label.Font.Font;
			textStyle.Angle = marker.Label.Font.Angle;
			// The label box is the widest label by the tallest, as measured in ComputeLabelSizes.
			textStyle.ExternalBounds = new SizeF(labelSize.Width, labelSize.Height * 2f);

			string text = Layer.GetLabelText(sv, pointIndex, marker.Label.Format);
			// The layout context, shared by all points of one DrawSlice call, gives a free
			// horizontal spot. A spot outside the plot area drops both the label and its line.
			RectangleF labelBounds = context.FindFreeHorizontalArea(new RectangleF(linePoints[2], textStyle.ExternalBounds), leftSide);
			RectangleF plotBounds = new RectangleF(new PointF(0f, 0f), Layer.PlotArea.BoundRect.Size);
			if (!plotBounds.IntersectsWith(labelBounds))
				return result;

			// The tail's end moves to the placed label so the line meets it.
			linePoints[2] = labelBounds.Location;
			TextShape label = new TextShape(textStyle, linePoints[2], text);
			label.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
			label.BoundLineStyle = marker.Label.BorderLine;
			result.Add(new PolygonShape2(new StrokeStyle(marker.Label.Font.Color), linePoints));
			result.Add(label);
			return result;
		}
    }
}
