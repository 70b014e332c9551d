/*
 * Renders the first visible series as a flat pie. Render measures the space labels need, fits the
 * largest radius into the plot and calls DrawSlices. DrawSlices walks the points with a running
 * angle, builds one arc per positive value and registers a label for each slice. The per-point
 * helpers read PieSettings from each point's Options, and subclasses reuse them while overriding
 * DrawSlices. The point sink is completed and queued as a post-renderer whether or not slices were
 * drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class PieRenderer : PlotBase
	{
		protected const double PI2 = 2.0 * Math.PI;

		public PieRenderer(SeriesLayer layer)
			: base(layer)
		{
		}

		/// <summary>
		/// Returns at most one series, the first visible one.
		/// </summary>
		public override IEnumerable GetVisibleSeries()
		{
			ArrayList arrayList = new ArrayList();
			foreach (LegendItem3 item in Context.Series)
			{
				if (item.Visible)
				{
					arrayList.Add(item);
					break;
				}
			}
			return arrayList;
		}

		public override void Render(ChartRendererBase renderer, ref RenderState state)
		{
			float width = Context.PrimaryAxis.Length;
			float height = Context.SecondaryAxis.Length;
			LegendItem3 series = null;
			foreach (object visible in GetVisibleSeries())
			{
				series = (LegendItem3)visible;
				break;
			}
			if (series == null)
			{
				return;
			}
			MeasureLabels(renderer, series, out var labelSize, out var radiusFactor);
			PointSink sink = new PointSink(Context, state.Surface, state.Region, false);
			sink.SetRange(1, series.FirstPoint.Count);
			PointF center = new PointF(width / 2f, height / 2f);
			// Radius fitting example: width 400, label width 50 and factorX 0.38 give
			// (200-50)/1.38≈108.7. Height 300, half-height 10 and factorY 0.23 give
			// (150-10)/1.23≈113.8. The smaller value, 108.7, wins.
			float radius = Math.Min((width / 2f - labelSize.Width) / (1f + radiusFactor.Width), (height / 2f - labelSize.Height) / (1f + radiusFactor.Height));
			// When the radius is 5 or less, no slices are drawn, but the sink is still completed.
			if (radius > 5f)
			{
				DrawSlices(renderer, center, radius, series, 0, ref sink);
			}
			sink.Complete(series);
			state.PostRenderers.Add(sink);
		}

		/// <summary>
		/// Count maps to 1, Value to 0, and any other index to -1.
		/// </summary>
		public override int MapSeriesIndex(SeriesIndexes index)
		{
			int result = -1;
			switch (index)
			{
			case SeriesIndexes.Count:
				result = 1;
				break;
			case SeriesIndexes.Value:
				result = 0;
				break;
			}
			return result;
		}

		public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
		{
			return CollectLegendMarkers(series, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Returns the widest label plus borders, the tallest half-height, and per-axis radius
		/// growth factors. Labels are measured and ratios included only when series.Defaults is
		/// PieSettings; label text counts only when Shadow is on. Otherwise both factors are 0.03
		/// and the label size is zero.
		/// </summary>
		private void MeasureLabels(ChartRendererBase renderer, LegendItem3 series, out SizeF labelSize, out SizeF radiusFactor)
		{
			float maxWidth = 0f;
			float maxHalfHeight = 0f;
			float factorX = 0f;
			float factorY = 0f;
			PieSettings settings = series.Defaults as PieSettings;
			if (settings != null)
			{
				float maxRatio = settings.Ratio;
				int count = series.FirstPoint.Count;
				for (int i = 0; i < count; i++)
				{
					DataPointMarker marker = series.Settings[i].Marker;
					if (settings.Shadow && marker != null && marker.Label != null)
					{
						ILabelSettings label = marker.Label;
						int border = 0;
						if (label.Border != null && label.Border.Style != default(LineStyle))
						{
							// Border weight counts on both sides of the width but only once on the
							// half-height.
							border = label.Border.Weight;
						}
						TextShape text = new TextShape(new TextStyle
						{
							Font = label.Appearance.Font
						}, PointF.Empty, Context.FormatLabel(series, i, label.Format));
						RectangleF rectangleF = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(text, false));
						maxWidth = Math.Max(maxWidth, rectangleF.Width + (float)(border * 2));
						maxHalfHeight = Math.Max(maxHalfHeight, rectangleF.Height / 2f + (float)border);
					}
					if (series.Settings.Contains(i))
					{
						PieSettings pointSettings = series.Settings[i].Options as PieSettings;
						if (pointSettings != null)
						{
							maxRatio = Math.Max(maxRatio, pointSettings.Ratio);
						}
					}
				}
				// X gets the largest explode ratio plus the 0.2 leader run and the 0.15 horizontal
				// segment that callouts use. Y gets only the 0.2 run.
				factorX += maxRatio + 0.2f + 0.15f;
				factorY += maxRatio + 0.2f;
			}
			// A fixed 0.03 margin is added on both axes in every case.
			factorX += 0.03f;
			factorY += 0.03f;
			radiusFactor = new SizeF(factorX, factorY);
			labelSize = new SizeF(maxWidth, maxHalfHeight);
		}

		protected virtual void DrawSlices(ChartRendererBase renderer, PointF center, float radius, LegendItem3 series, int seriesIndex, ref PointSink sink)
		{
			int count = series.FirstPoint.Count;
			double total = series.FirstPoint.Aggregate(AggregateFunc.PosSum);
			if (count <= 0 || total <= 0.0)
			{
				return;
			}
			if (series.Defaults == null && !series.Settings.HasItems)
			{
				return;
			}
			// Radians per unit of value; for example, total 40 and value 10 give a sweep of π/2.
			float anglePerValue = (float)(PI2 / total);
			PieSettings settings = series.Defaults as PieSettings;
			float angle = 0f;
			if (settings != null)
			{
				angle = settings.Rotation;
			}
			List<RenderItem> list = new List<RenderItem>(count);
			LabelLayout labels = LabelLayout.Create(renderer, sink, series, seriesIndex, new RectangleF(0f, 0f, Context.PrimaryAxis.Length, Context.SecondaryAxis.Length));
			for (int j = 0; j < count; j++)
			{
				float sliceRadius = radius * GetSliceScale(series, j);
				double value = series.FirstPoint[j];
				// Empty or non-positive points take no angle and get no label.
				if (series.FirstPoint.IsEmpty(j) || value <= 0.0)
				{
					continue;
				}
				float sweep = (float)(value * (double)anglePerValue);
				RadialArc arc = new RadialArc(series.GetBackdrop(j, new RectangleF(0f, 0f, sliceRadius, sliceRadius), false), series.GetLine(j), j, series.MouseHandler);
				bool selected = IsSliceSelected(series, j);
				float offset = GetSliceOffset(series, j);
				float width = GetSliceWidth(series, j);
				// The inner hole radius is sliceRadius times InnerRatio, which is 0 when unset.
				arc.OffsetY = (arc.OffsetX = sliceRadius * width);
				arc.RadiusY = (arc.RadiusX = sliceRadius);
				float midAngle = angle + sweep / 2f;
				if (selected)
				{
					midAngle = (float)(PI2 - (angle + sweep)) + sweep / 2f;
				}
				arc.StartAngle = angle;
				if (selected)
				{
					arc.StartAngle = (float)(PI2 - (angle + sweep));
				}
				arc.SweepAngle = sweep;
				// Exploding moves the arc center along the mid angle by sliceRadius*offset.
				// Non-positive offsets leave it at the pie center.
				SizeF sizeF = ((offset <= 0f) ? SizeF.Empty : PolarOffset(sliceRadius * offset, midAngle));
				arc.Center = center + sizeF;
				list.Add(arc);
				labels.AddLabelItem(j, center, width, offset, sliceRadius, midAngle);
				angle += sweep;
				// Wraps the running angle back by one full turn once it passes 2π.
				if (angle > PI2)
				{
					angle -= (float)PI2;
				}
			}
			renderer.DrawItems(list);
			labels.ApplyLayout();
		}

		/// <summary>
		/// These helpers read only the point's own Options. Without PieSettings they give offset 0,
		/// width 0, scale 1 and not exploded.
		/// </summary>
		protected float GetSliceOffset(LegendItem3 series, int index)
		{
			PieSettings settings = series.Settings[index].Options as PieSettings;
			if (settings == null)
			{
				return 0f;
			}
			return settings.Ratio;
		}

		protected bool IsSliceSelected(LegendItem3 series, int index)
		{
			PieSettings settings = series.Settings[index].Options as PieSettings;
			return settings?.Explode ?? false;
		}

		protected float GetSliceWidth(LegendItem3 series, int index)
		{
			PieSettings settings = series.Settings[index].Options as PieSettings;
			if (settings == null)
			{
				return 0f;
			}
			return settings.InnerRatio;
		}

		protected float GetSliceScale(LegendItem3 series, int index)
		{
			PieSettings settings = series.Settings[index].Options as PieSettings;
			if (settings == null)
			{
				return 1f;
			}
			return settings.Scale;
		}

		private static SizeF PolarOffset(double length, double angle)
		{
			return new SizeF((float)(Math.Cos(angle) * length), (float)(Math.Sin(angle) * length));
		}
	}
}
