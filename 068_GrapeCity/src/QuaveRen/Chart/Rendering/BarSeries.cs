/*
 * Renders each unbroken run of a clustered series as a ribbon styled by the series' ShadowStyle,
 * and builds legend entries with bar markers. The base class walks the points and calls
 * DrawSegmentBody once per run. GetSegmentWidth feeds the base class's slot layout, and the
 * StackScale that layout produces then scales the ribbon depth here.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class BarSeries : ClusteredSeriesBase
	{
		public BarSeries(ChartLayer owner)
			: base(owner)
		{
		}

		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Style fields are copied only when style is a ShadowStyle; otherwise the entry carries
		/// just the markers, text and label.
		/// </summary>
		public override LegendEntryBase CreateEntry(StdLegendMarkers markers, ElementStyle style, string text, LegendMarker label)
		{
			LegendItem2 item = new LegendItem2();
			item.Markers = markers;
			item.Text = text;
			item.Label = label;
			ShadowStyle shadow = style as ShadowStyle;
			if (shadow != null)
			{
				item.Placement = shadow.ShadowFill;
				item.Layout = new LineBorder(shadow.Stroke, 0);
				item.Line = shadow.BorderLine;
			}
			return new LegendMarkerEntry(item);
		}

		protected override void DrawSegmentBody(ChartRendererBase renderer, ArrayList points, DataSeries series)
		{
			ShadowStyle style = series.Style as ShadowStyle;
			if (style == null)
			{
				return;
			}
			if (points.Count < 2)
			{
				return;
			}

			// Drops an end point that shares its X with its neighbour. For example, with 4 points
			// where the first two share X, count becomes 3 and offset 1, so segment takes
			// points[1] to points[3]. With exactly 2 points at one X both checks fire, count
			// reaches 0 and nothing is drawn.
			int count = points.Count;
			int offset = 0;
			if (((PointF)points[count - 1]).X == ((PointF)points[count - 2]).X)
			{
				count--;
			}
			if (((PointF)points[0]).X == ((PointF)points[1]).X)
			{
				count--;
				offset = 1;
			}
			if (count < 2)
			{
				return;
			}

			PointF[] segment = new PointF[count];
			for (int k = 0; k < count; k++)
			{
				segment[k] = (PointF)points[k + offset];
			}

			// ShadowFill is preferred over Fill; with neither, the ribbon has no fill.
			Backdrop fill = null;
			if (style.ShadowFill != null)
			{
				fill = style.ShadowFill.Backdrop;
			}
			else if (style.Fill != null)
			{
				fill = style.Fill.Backdrop;
			}

			RibbonRenderer ribbon = new RibbonRenderer(style.BorderLine, fill, StackScale * style.Blur, style.Width, segment);
			// A zero-weight edge is dropped, and the ribbon is added only if an edge or a fill
			// remains.
			if (ribbon.Edge != null && ribbon.Edge.Weight == 0)
			{
				ribbon.Edge = null;
			}
			if (ribbon.Edge != null || ribbon.Fill != null)
			{
				renderer.AddItem(ribbon);
			}
		}

		/// <summary>
		/// The Blur value doubles as this series' slot width when the base class lays out the
		/// clustered slots.
		/// </summary>
		protected override float GetSegmentWidth(DataSeries series)
		{
			ShadowStyle style = series.Style as ShadowStyle;
			if (style != null)
			{
				return style.Blur;
			}
			return base.GetSegmentWidth(series);
		}
	}
}
