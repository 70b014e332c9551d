/*
 * Draws X/Y line series, taking each point's X from the series' first value set and its Y from the
 * second, both transformed into chart space. LayoutLegend sizes one SeriesPointBuffer for all
 * series and calls DrawLineSegments for each series. DrawLineSegments splits a series into
 * polylines wherever a point is selected in either set. Subclasses change what each run becomes
 * through CreateSegment and DrawPolyline: FilledLineSeries draws ribbons, and HiddenLineSeries
 * draws nothing while still recording point positions.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LineSeries : LegendRendererBase
	{
		public LineSeries(ChartLayer owner)
			: base(owner)
		{
		}

		public override void LayoutLegend(ChartRendererBase renderer, ref RenderContext renderContext)
		{
			// The buffer is sized by the number of series and the longest first value set.
			int seriesCount = 0;
			int pointCount = 0;
			foreach (DataSeries series in GetSeries())
			{
				pointCount = Math.Max(pointCount, series.FirstPoint.Count);
				seriesCount++;
			}

			SeriesPointBuffer buffer = new SeriesPointBuffer(Context, renderContext.Scale, renderContext.Index, false);
			buffer.AllocatePoints(seriesCount, pointCount);

			int index = 0;
			foreach (DataSeries series in GetSeries())
			{
				DrawLineSegments(renderer, series, index++, buffer);
			}
			buffer.SetEntries(GetSeries());
			renderContext.Shapes.Add(buffer);
		}

		protected void DrawLineSegments(ChartRendererBase renderer, DataSeries series, int seriesIndex, SeriesPointBuffer buffer)
		{
			int count = series.FirstPoint.Count;
			if (count <= 0)
			{
				return;
			}
			// An empty series returns before this check; a non-empty one without a second value
			// set throws.
			if (series.Points.Count < 2)
			{
				throw new InvalidOperationException(StringTable.GetString(50992));
			}

			SeriesView xValues = series.Points[0];
			SeriesView yValues = series.Points[1];
			ArrayList points = new ArrayList();
			// One item is created per series and passed to DrawPolyline for every run of that
			// series.
			ChartItem item = CreateSegment(series.Style);
			LineJoin join = GetLineJoin(series.Style);

			for (int k = 0; k < count; k++)
			{
				// A point selected in either set ends the current run. The run is drawn if it has
				// any points, and nothing is recorded for the selected point.
				if (xValues.IsSelected(k) || yValues.IsSelected(k))
				{
					if (points.Count > 0)
					{
						using (new ChartExtensions.DrawScope(series.MouseHandler, renderer))
						{
							DrawPolyline(renderer, item, (PointF[])points.ToArray(typeof(PointF)), join);
						}
					}
					points.Clear();
				}
				else
				{
					// Only unselected points reach the buffer, each at its own index k.
					PointF point = new PointF(Context.SourceSpace.Transform(xValues[k]), Context.TargetSpace.Transform(yValues[k]));
					buffer.SetPoint(seriesIndex, k, point);
					points.Add(point);
				}
			}

			if (points.Count > 0)
			{
				using (new ChartExtensions.DrawScope(series.MouseHandler, renderer))
				{
					DrawPolyline(renderer, item, (PointF[])points.ToArray(typeof(PointF)), join);
				}
			}
		}

		private static LineJoin GetLineJoin(ElementStyle style)
		{
			BorderStyle2 border = style as BorderStyle2;
			// Without a BorderStyle2 the join is LineJoin's default value.
			LineJoin join = default(LineJoin);
			if (border != null)
			{
				join = border.Join;
			}
			return join;
		}

		protected virtual ChartItem CreateSegment(ElementStyle style)
		{
			BorderStyle2 border = style as BorderStyle2;
			FilledPolyline line = new FilledPolyline();
			if (border != null)
			{
				line.Edge = border.BorderLine;
			}
			return line;
		}

		/// <summary>
		/// The three-argument overload always uses a miter join.
		/// </summary>
		protected virtual void DrawPolyline(ChartRendererBase renderer, ChartItem item, PointF[] points)
		{
			DrawPolyline(renderer, item, points, LineJoin.Miter);
		}

		protected virtual void DrawPolyline(ChartRendererBase renderer, ChartItem item, PointF[] points, LineJoin join)
		{
			FilledPolyline line = item as FilledPolyline;
			line.Join = join;
			// The join is set on every call, but runs of one point and lines without an edge are
			// not added.
			if (points.Length > 1 && line.Edge != null)
			{
				line.Points = points;
				renderer.AddItem(line);
			}
		}

		/// <summary>
		/// Maps each kind to the value set DrawLineSegments reads: XValue to Points[0], Value and
		/// YValue to Points[1], with 2 sets in all. Any other kind gives -1.
		/// </summary>
		public override int MapSeriesIndex(SeriesIndexes index)
		{
			switch (index)
			{
				case SeriesIndexes.Count:
					return 2;
				case SeriesIndexes.Value:
					return 1;
				case SeriesIndexes.XValue:
					return 0;
				case SeriesIndexes.YValue:
					return 1;
				default:
					return -1;
			}
		}

		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.Line);
		}
	}

	internal sealed class FilledLineSeries : LineSeries
	{
		public FilledLineSeries(ChartLayer owner)
			: base(owner)
		{
		}

		protected override ChartItem CreateSegment(ElementStyle style)
		{
			ShadowStyle shadow = style as ShadowStyle;
			RibbonRenderer ribbon = null;
			if (shadow != null)
			{
				// Ribbon depth is Blur and width is Width, and the points are set later for each
				// run. A style that is not a ShadowStyle gives null, and DrawPolyline then draws
				// nothing.
				ribbon = new RibbonRenderer(shadow.BorderLine, shadow.Fill.Backdrop, shadow.Blur, shadow.Width, null);
			}
			return ribbon;
		}

		protected override void DrawPolyline(ChartRendererBase renderer, ChartItem item, PointF[] points, LineJoin join)
		{
			// The join argument is ignored for ribbons.
			RibbonRenderer ribbon = item as RibbonRenderer;
			if (points.Length > 1 && ribbon != null)
			{
				ribbon.Points = points;
				renderer.AddItem(ribbon);
			}
		}
	}

	internal sealed class HiddenLineSeries : LineSeries
	{
		public HiddenLineSeries(ChartLayer owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Both overloads are empty, so DrawLineSegments still fills the buffer with point
		/// positions but no line is added.
		/// </summary>
		protected override void DrawPolyline(ChartRendererBase renderer, ChartItem item, PointF[] points)
		{
		}

		protected override void DrawPolyline(ChartRendererBase renderer, ChartItem item, PointF[] points, LineJoin join)
		{
		}

		/// <summary>
		/// The legend entry carries no marker.
		/// </summary>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.None);
		}
	}
}
