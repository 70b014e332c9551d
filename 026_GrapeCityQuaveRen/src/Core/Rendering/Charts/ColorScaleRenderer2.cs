/*
 * Lays out and draws a map color scale legend: a title above a horizontal bar split into
 * equal-width cells, one per range, with tick marks and text labels above, below or alternating on
 * both sides. Measure estimates the needed size from the title and label text, and Render draws
 * shadow, backdrop, title, bar and border inside the given bounds. Both go through GetRanges,
 * which can insert gap cells between scalar ranges that don't touch, and GetFormattedLabels, which
 * turns range boundaries or middles into strings. MeasureLabels stores label extents in instance
 * fields that the bar and label drawing read, so it has to run before them.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using IPA = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapColorScaleElement;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
	using GrapeCity.QuaveRen.Drawing;
	using System.Globalization;
	using System.Linq;
	using GrapeCity.QuaveRen.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using Map = GrapeCity.QuaveRen.Rendering.Components.Map.Map;

	internal sealed class ColorScaleRenderer2 : ComponentRenderer
	{
		/// <summary>
		/// Added to the widest label in Measure to get the minimum width each range cell needs.
		/// </summary>
		private const float LabelWidthPadding = 100f;
		/// <summary>
		/// Inset Render applies on every side of the bounds before placing the title and bar.
		/// </summary>
		private const float Margin = 200f;
		private readonly IMapColorScale colorScale;
		/// <summary>
		/// Set by MeasureLabels and read while drawing; the bar is inset by this much on both sides
		/// so the first and last labels, centered on the bar edges, stay inside.
		/// </summary>
		private float edgeLabelHalfWidth;
		private float maxLabelHeight;
		private float maxLabelWidth;

		public ColorScaleRenderer2(IMapColorScale colorScale)
		{
			if (colorScale == null)
				throw new ArgumentNullException("colorScale");

			this.colorScale = colorScale;
		}

		private float EdgeLabelHalfWidth
		{
			get
			{
				return edgeLabelHalfWidth;
			}
			set
			{
				edgeLabelHalfWidth = value;
			}
		}

		private float MaxLabelHeight
		{
			get
			{
				return maxLabelHeight;
			}
			set
			{
				maxLabelHeight = value;
			}
		}
		private float MaxLabelWidth
		{
			get
			{
				return maxLabelWidth;
			}
			set
			{
				maxLabelWidth = value;
			}
		}

		/// <summary>
		/// Empty input sets all three extents to zero. Otherwise the edge half width comes from the
		/// wider of the first and last label only, because only those can overhang the bar ends.
		/// </summary>
		private void MeasureLabels(ITextMetricsProvider tm, IEnumerable<string> labels)
		{
			var sizes = labels.Select(label => StyleMeasureExtensions.MeasureString(colorScale.Style, tm, label)).ToArray();
			if (sizes.Length == 0)
			{
				EdgeLabelHalfWidth = 0;
				MaxLabelHeight = 0;
				MaxLabelWidth = 0;
				return;
			}
			EdgeLabelHalfWidth = Math.Max(sizes.First().Width, sizes.Last().Width) / 2;
			MaxLabelHeight = sizes.Max(s => s.Height);
			MaxLabelWidth = sizes.Max(s => s.Width);
		}

		/// <summary>
		/// Height stacks title, optional top label band, a label row, optional bottom label band
		/// and margins; width is the larger of the title width and cells times per-cell width plus
		/// the edge overhang. The result is clamped to the constraints.
		/// </summary>
		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			if (tm == null)
				throw new ArgumentNullException("tm");

			var titleSize = MeasureTitle(tm, constraints);
			var labels = GetFormattedLabels();
			var labelsCount = labels.Length;
			var size = titleSize;
			if (labelsCount != 0)
			{
				MeasureLabels(tm, labels);
				// Each cell gets at least three label heights, or the widest label plus padding if
				// that is larger; e.g. height 200 and width 500 give max(600, 600) = 600.
				var tickSize = 3 * MaxLabelHeight;
				var labelHeight = MaxLabelHeight;
				var labelWidth = MaxLabelWidth + LabelWidthPadding;
				if (tickSize < labelWidth)
					tickSize = labelWidth;
				if (TopLabelsVisible)
					size.Height += MaxLabelHeight + colorScale.TickMarkLength.ToTwips();
				size.Height += labelHeight;
				if (BottomLabelsVisible)
					size.Height += MaxLabelHeight + colorScale.TickMarkLength.ToTwips();
				size.Width = Math.Max(size.Width, GetRanges().Count() * tickSize + EdgeLabelHalfWidth * 2);
				//Add margin
				size.Width += 400;
			}

			// 400 is twice Margin, matching the inset Render takes off each side.
			size.Height += 400;
			var width = Math.Min(size.Width, constraints.Width);
			var height = Math.Min(size.Height, constraints.Height);
			return new SizeF(width, height);
		}

		/// <summary>
		/// Labels are measured again here because the color bar drawing depends on the extent
		/// fields, and Measure may not have run on this instance.
		/// </summary>
		public void Render(IMapRenderDevice device, RectangleF bounds)
		{
			var ranges = GetRanges();
			if (ranges.Count == 0)
				return;

			var tm = device.TextMetricsProvider;
			var labels = GetFormattedLabels();
			MeasureLabels(tm, labels);
			var canvas = device.Canvas;
			var style = colorScale;
			using (var interactiveScope = device.TrackInteractiveArea(colorScale, Map.ResolveElementAction(colorScale).IsActionEmpty(), bounds))
			{
				// Shadow and backdrop go first and the border last, so the border is painted over
				// the content.
				canvas.RenderShadow(style.Style, bounds, style.ShadowIntensity);
				canvas.RenderBackdrop(style.Style, bounds);

				// Render
				// First margin from bounds
				var margin = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				// Second margin by pecent to preserve proportions and text fit.
				margin.X += Margin;
				margin.Y += Margin;
				margin.Width = Math.Max(0, margin.Width - Margin * 2);
				margin.Height = Math.Max(0, margin.Height - Margin * 2);

				// Rectangle for title
				var titleRect = new RectangleF(margin.X, margin.Y, margin.Width, margin.Height);
				// Reduce title box
				titleRect.Height = MeasureTitle(device.TextMetricsProvider, new SizeF(titleRect.Width, titleRect.Height)).Height;

				RenderTitle(canvas, titleRect);

				// The bar takes the space left under the title; both heights are clamped at zero
				// when the bounds are too small.
				var colorBarRect = new RectangleF(margin.X, margin.Y + titleRect.Height, margin.Width, Math.Max(0, margin.Height - titleRect.Height));
				RenderColorBar(canvas, style, colorBarRect, ranges);

				canvas.RenderBorder(style.Style, bounds);
			}
		}

		public bool TopLabelsVisible => colorScale.LabelPlacement == MapLabelPlacement.Alternate || colorScale.LabelPlacement == MapLabelPlacement.Top;

		public bool BottomLabelsVisible => colorScale.LabelPlacement == MapLabelPlacement.Alternate || colorScale.LabelPlacement == MapLabelPlacement.Bottom;

		public bool MiddleTicks => colorScale.LabelBehavior == MapLabelBehavior.ShowMiddleValue;

		/// <summary>
		/// Labels are range middles or boundary values, then optionally trimmed at the ends and
		/// thinned by LabelInterval; nulls are dropped before formatting, so there can be fewer
		/// labels than boundaries.
		/// </summary>
		private string[] GetFormattedLabels()
		{
			var ranges = GetRanges();
			var count = ranges.Count;
			if (count == 0)
				return new string[0];

			IEnumerable<object> values;
			if (MiddleTicks)
				values = ranges.Select(r => r.Middle);
			else
				values = GetBoundaryValues(ranges);
			// Must come before Step so the interval counts from the first label that is kept.
			if (colorScale.HideEndLabels)
				values = SkipEndLabels(values);
			if (colorScale.LabelInterval > 1)
				values = SequenceExtensions.Step(values, colorScale.LabelInterval);

			return values.Where(x => x != null).Select(Format).ToArray();
		}

		/// <summary>
		/// Numbers and dates use LabelFormat with the invariant culture; shapes go through WkCoder;
		/// anything else uses its plain ToString.
		/// </summary>
		private string FormatLabel(object label)
		{
			IFormattable formattable = label as IFormattable;
			if (formattable != null)
				return formattable.ToString(colorScale.LabelFormat, CultureInfo.InvariantCulture);
			if (label is GeoShape)
				return WkCoder.ToString((GeoShape) label);
			return label.ToString();
		}

		/// <summary>
		/// Buffers the whole sequence, then yields all but the first and last; two or fewer items
		/// yield nothing.
		/// </summary>
		private IEnumerable<object> SkipEndLabels(IEnumerable<object> labels)
		{
			var array = labels.ToArray();
			for (var i = 1; i < array.Length - 1; i++)
				yield return array[i];
		}

		/// <summary>
		/// Emits each range's Start and finally the last range's End. When the next item's Start is
		/// null, the current End is emitted as well so that boundary still gets a label.
		/// </summary>
		private IEnumerable<object> GetBoundaryValues(IItemCollection<IPA> ranges)
		{
			for (var i = 0; i < ranges.Count; i++)
			{
				var item = ranges[i];
				yield return item.Start;
				var nextItem = i < ranges.Count - 1 ? ranges[i + 1] : null;
				if (nextItem != null && nextItem.Start == null && !MiddleTicks)
					yield return item.End;
			}
			yield return ranges[ranges.Count - 1].End;
		}

		/// <summary>
		/// For middle-value labels the elements are used as is. Otherwise a gap element with
		/// RangeGapColor is inserted between two neighbouring scalar ranges whose End does not
		/// equal the next Start, so the break shows as its own cell.
		/// </summary>
		private IItemCollection<IPA> GetRanges()
		{
			var val = colorScale.Elements.ToItemCollection();
			switch (colorScale.LabelBehavior)
			{
				case MapLabelBehavior.ShowMiddleValue:
					return val;
				default:
				{
					// With zero or one element there is no neighbour to compare, and the loop
					// below would index past the end.
					if (val.Count <= 1)
						return val;
					var list = new List<IPA>();
					for (var i = 0; i < val.Count; i++)
					{
						var elem = val[i];
						var nextElem = val[i + 1];
						list.Add(elem);
						if (elem.IsScalar && nextElem.IsScalar && !elem.End.Equals(nextElem.Start))
							list.Add(new MapColorScaleElement(colorScale.RangeGapColor, null));
						// Stops once the pair ending at the last element has been checked, e.g.
						// with 3 elements after i = 1; the last element is then added after the
						// loop.
						if (i >= val.Count - 2)
							break;
					}
					list.Add(val[val.Count - 1]);
					return list.ToItemCollection();
				}
			}
		}

		private SizeF MeasureTitle(ITextMetricsProvider tm, SizeF constraints)
		{
			var titleSize = StyleMeasureExtensions.MeasureString(colorScale.Title.Style, tm, colorScale.Title.Caption);
			var width = Math.Min(titleSize.Width, constraints.Width);
			var height = Math.Min(titleSize.Height, constraints.Height);
			return new SizeF(width, height);
		}

		private void RenderTitle(IDrawingCanvas canvas, RectangleF rect)
		{
			var title = colorScale.Title.Caption;
			var titleStyle = colorScale.Title.Style;
			using (var brush = canvas.CreateSolidBrush(titleStyle.Color.ToColor()))
			{
				var textFormat = new StringFormatEx();
				textFormat.Alignment = ToStringAlignment(titleStyle.TextAlign);

				textFormat.LineAlignment = StringLineAlignmentEx.Center;
				textFormat.WrapMode = Converters.WrapModeFromString(titleStyle.WrapMode);

				var font = StyleMeasureExtensions.CreateFontInfo(titleStyle);
				canvas.DrawString(title, font, brush, rect, textFormat);
			}
		}

		/// <summary>
		/// Unknown or null alignment falls back to centered text.
		/// </summary>
		private static StringAlignmentEx ToStringAlignment(string textAlignment)
		{
			switch ((textAlignment ?? "").ToLowerInvariant())
			{
				case "left":
					return StringAlignmentEx.Near;
				case "right":
					return StringAlignmentEx.Far;
				default:
					return StringAlignmentEx.Center;
			}
		}

		/// <summary>
		/// Shrinks the area by the edge overhang and the visible label bands, fills one equal-width
		/// cell per range with its style and outline, then places ticks and labels along the bar.
		/// </summary>
		private void RenderColorBar(IDrawingCanvas canvas, IMapColorScale mapColorScale, RectangleF rect, IItemCollection<IPA> ranges)
		{
			var tickMarkLength = (float) mapColorScale.TickMarkLength.ToTwips();
			var colorRect = new RectangleF(rect.X + EdgeLabelHalfWidth, rect.Y + (TopLabelsVisible ? MaxLabelHeight + tickMarkLength : 0), Math.Max(0, rect.Width - EdgeLabelHalfWidth * 2), Math.Max(0, rect.Height - (TopLabelsVisible ? MaxLabelHeight + tickMarkLength : 0) - (BottomLabelsVisible ? MaxLabelHeight + tickMarkLength : 0)));

			var borderPen = canvas.CreatePen(mapColorScale.ColorBarBorderColor);
			try
			{
				// E.g. a 3000-wide bar with 3 ranges gives cells 1000 wide.
				var rangeWidth = (float) colorRect.Width / ranges.Count;
				var rangeX = colorRect.Left;
				foreach (IPA range in ranges)
				{
					var rangeRectangle = new RectangleF(rangeX, colorRect.Top, rangeWidth, colorRect.Height);
					using (var brush = canvas.CreateBrush(range.Style, rangeRectangle))
						canvas.FillRectangle(brush, rangeRectangle);
					canvas.DrawPolygon(borderPen, ToPointFArray(rangeRectangle));
					rangeX += rangeWidth;
				}

				// Middle-value ticks start at the center of the first cell, e.g. 500 for 1000-wide
				// cells; boundary ticks start at the left edge.
				var ticksStartX = colorRect.Left + (MiddleTicks ? rangeWidth / 2 : 0);
				var ticksY1 = colorRect.Top;
				var ticksY2 = colorRect.Top + colorRect.Height;
				// Ticks follow the labels, so with LabelInterval 2 they sit two cells apart.
				var step = mapColorScale.LabelInterval > 1 ? rangeWidth * mapColorScale.LabelInterval : rangeWidth;
				// The first label was removed by SkipEndLabels, so the first tick moves one cell
				// right to stay aligned with the next value.
				if (mapColorScale.HideEndLabels)
					ticksStartX += rangeWidth;
				var labels = GetFormattedLabels();
				RenderTicksAndLabels(canvas, mapColorScale, ticksStartX, ticksY1, ticksY2, tickMarkLength, step, step, labels, borderPen);
			}
			finally
			{
				borderPen?.Dispose();
			}
		}

		/// <summary>
		/// Draws one tick and one label per string, moving right by step each time. A tick runs
		/// tickMarkLength outward from the bar's top or bottom edge, and the label box of
		/// MaxLabelHeight is centered on it.
		/// </summary>
		private void RenderTicksAndLabels(IDrawingCanvas canvas, IMapColorScale mapColorScale, float startX, float topTicksY, float bottomTicksY, float tickMarkLength, float step, float labelsStep, string[] formattedRangeLabels, PenEx pen)
		{
			// With alternating placement neighbouring labels sit on opposite sides, so each label
			// can use twice the step width without overlapping.
			var labelWidth = GetLabelWidth(mapColorScale.LabelPlacement, labelsStep);
			var labelFont = StyleMeasureExtensions.CreateFontInfo(mapColorScale.Style);
			using (var brush = canvas.CreateSolidBrush(mapColorScale.Style.Color.ToColor()))
			{
				var textFormat = new StringFormatEx();
				textFormat.Alignment = StringAlignmentEx.Center;
				textFormat.Trimming = StringTrimmingEx.Character;

				// Only Top starts above the bar; Bottom and Alternate start below.
				var swtchTicksY = mapColorScale.LabelPlacement == MapLabelPlacement.Top;
				var ticks = new PointF(startX, 0);
				var labelAnchor = new PointF(startX, 0);
				foreach (var label in formattedRangeLabels)
				{
					ticks.Y = swtchTicksY ? topTicksY : bottomTicksY;
					labelAnchor.Y = swtchTicksY ? topTicksY - tickMarkLength : bottomTicksY + tickMarkLength;

					canvas.DrawLine(pen, ticks, labelAnchor);
					// Labels above the bar end at the tick's outer end, labels below start there.
					var labelTopY = swtchTicksY ? labelAnchor.Y - MaxLabelHeight : labelAnchor.Y;
					canvas.DrawString(label, labelFont, brush, new RectangleF(ticks.X - labelWidth / 2, labelTopY, labelWidth, MaxLabelHeight), textFormat);

					// Alternate flips sides after every label, starting at the bottom.
					if (mapColorScale.LabelPlacement == MapLabelPlacement.Alternate)
						swtchTicksY = !swtchTicksY;

					labelAnchor.X = ticks.X = ticks.X + step;
				}
			}
		}

		private static float GetLabelWidth(MapLabelPlacement labelPlacement, float labelsStep)
		{
			return labelPlacement == MapLabelPlacement.Alternate ? labelsStep * 2 : labelsStep;
		}

		private static PointF[] ToPointFArray(RectangleF rectangleF)
		{
			var topLeft = new PointF(rectangleF.Left, rectangleF.Top);
			var topRight = new PointF(rectangleF.Left + rectangleF.Width, rectangleF.Top);
			var bottomRight = new PointF(rectangleF.Left + rectangleF.Width, rectangleF.Top + rectangleF.Height);
			var bottomLeft = new PointF(rectangleF.Left, rectangleF.Top + rectangleF.Height);
			return new[] {topLeft, topRight, bottomRight, bottomLeft};
		}

		private string Format(object x) => FormatLabel(x);
	}
}
