/*
 * Draws a bullet chart into a rectangle on a drawing canvas. Render resolves the chart item,
 * either directly or through an adapter's original item, and wraps it in BulletChartInternal; it
 * stops early when that reports no value. Prepare then shrinks the rectangle by fixed gaps and by
 * tick and label padding, moves the canvas origin to the plot's bottom-left corner and zeroes the
 * plot's X and Y. CalculateScaleFactor maps values to distances. Ranges, marker, measure bar,
 * ticks and labels are then drawn in that order. Every helper reads the shared fields set in
 * Render, so it only gives correct results after Prepare and CalculateScaleFactor have run.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Dashboard.Rendering.Bullet
{
	internal sealed class BulletChartRenderer : IDasboardImageRenderer
	{
		private const int HorizontalGap = 20;
		private const int VerticalGap = 20;
		/// <summary>
		/// The measure bar is 30% as thick as the plot's cross size, which is its height when
		/// horizontal and its width when vertical.
		/// </summary>
		private const float MeasureWidthFactor = 0.3f;
		/// <summary>
		/// Marker size is 75% of the plot's cross size.
		/// </summary>
		private const float MarkerWidthFactor = 0.75f;

		private IBulletChart? _bulletChart;
		private BulletChartInternal? _chart;
		private IDrawingCanvas? _canvas;
		/// <summary>
		/// After Prepare this holds only the plot's width and height, since X and Y are reset to 0
		/// once the canvas origin moves.
		/// </summary>
		private RectangleF _chartArea;

		/// <summary>
		/// Factor to convert values to the distance.
		/// </summary>
		private double _scaleFactor;

		public void Render(IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics, RectangleF rect)
		{
			_canvas = canvas;
			_bulletChart = dashboardItem as IBulletChart;
			// If the item is neither an IBulletChart nor an adapter wrapping one, the explicit
			// casts throw InvalidCastException.
			if (_bulletChart == null)
			{
				var customReportItemAdapter =
					(ICustomReportItemAdapter)dashboardItem;
				_bulletChart = (IBulletChart)customReportItemAdapter.OriginalReportItem;
			}

			_chart = new BulletChartInternal(_bulletChart);

			if (!_chart.HasValue)
			{
				return;
			}

			// Must run before CalculateScaleFactor, because the scale divides the plot length that
			// Prepare computes.
			Prepare(rect, textMetrics);
			CalculateScaleFactor();

			// ranges
			DrawRanges();

			// marker
			if (_chart.MarkerValue.HasValue)
			{
				DrawMarker();
			}

			// measure
			DrawMeasure();

			// ticks and labels
			DrawScale(textMetrics);
		}

		/// <summary>
		/// Calculates the chart area and moves the canvas origin to its bottom-left corner.
		/// </summary>
		private void Prepare(RectangleF boundRect, ITextMetricsProvider metricsProvider)
		{
			// Example: a 200-wide rectangle at X 0 becomes a 160-wide area starting at X 20.
			boundRect.X += HorizontalGap;
			boundRect.Y += VerticalGap;
			boundRect.Width -= 2 * HorizontalGap;
			boundRect.Height -= 2 * VerticalGap;

			_chartArea = boundRect;

			// calculate plot padding
			// 1. Ticks
			var leftPadding = 0f;
			var bottomPadding = 0f;
			var topPadding = 0f;
			var rightPadding = 0f;

			// Ticks sit below the scale when the chart is horizontal and to its left when
			// vertical, so padding is reserved on that side.
			if (_chart!.ShowTicks)
			{
				if (_chart.IsHorizontal)
				{
					bottomPadding = Math.Max(bottomPadding, _chart.TickLength.ToTwips());
				}
				else
				{
					leftPadding = Math.Max(leftPadding, _chart.TickLength.ToTwips());
				}
			}

			// 2. Labels
			if (_chart.ShowLabels)
			{
				// Only the Min and Max labels are measured, because they are the end labels that
				// can overflow the plot.
				var metricsMinimum = MeasureText(RenderUtils.ConvertToString(_chart!.Min, _chart!.LabelFormat), GetAlignment(_chart.Min), metricsProvider);
				var metricsMaximum = MeasureText(RenderUtils.ConvertToString(_chart!.Max, _chart!.LabelFormat), GetAlignment(_chart.Max), metricsProvider);
				// Horizontal label height is added below the ticks and capped at half the bounded
				// height. For example, a height of 100 with a 60-high label reserves 50.
				if (_chart.IsHorizontal)
				{
					// labels are under scale
					bottomPadding +=
						(metricsMinimum.Height > boundRect.Height / 2)
							? boundRect.Height / 2
							: metricsMinimum.Height;
				}
				else
				{
					// labels are to the left of scale
					topPadding = Math.Max(topPadding, metricsMaximum.Height / 2);
					// Vertical end labels are centred on their ticks, so half a label height is
					// reserved above and below.
					bottomPadding = Math.Max(bottomPadding, metricsMinimum.Height / 2);

					var maxLabelLength = Math.Max(metricsMinimum.Width, metricsMaximum.Width);

					if (maxLabelLength > boundRect.Width / 2)
					{
						maxLabelLength = boundRect.Width / 2;
					}

					// The extra tick length matches DrawLabel, which moves vertical labels a
					// further tick length left.
					leftPadding += maxLabelLength + _chart.TickLength.ToTwips();
				}
			}

			_chartArea = new RectangleF(
				leftPadding,
				topPadding,
				boundRect.Width - (leftPadding + rightPadding),
				boundRect.Height - (topPadding + bottomPadding));

			// The padding was computed relative to boundRect, so the area is shifted into the
			// canvas coordinates.
			_chartArea.Offset(boundRect.X, boundRect.Y);

			// After this translation, y grows downward from the plot's bottom edge, so the plot
			// occupies negative Y. All rectangle and tick helpers rely on that.
			Canvas.Transform = MatrixEx.Translate(
				Canvas.Transform,
				ChartArea.Left,
				ChartArea.Y + ChartArea.Height,
				MatrixOrderEx.Prepend);

			// The origin now sits at the plot corner, so LocalToGlobal adds a zero offset.
			_chartArea.X = 0;
			_chartArea.Y = 0;
		}

		private void DrawRanges()
		{
			// Bands run from the previous bound to each range's BoundValue. They start at Min for
			// LeftToRight and at Max otherwise.
			var count = _chart!.Ranges.Count;
			double levelValueLeft =
				(_chart.Direction == Direction.LeftToRight)
					? _chart.Min
					: _chart.Max;

			var hslColor = new HlsColor(_chart.BackgroundColor);
			for (var rangeIndex = 0; rangeIndex < count; rangeIndex++)
			{
				var levelValueRight = _chart.Ranges[rangeIndex].BoundValue;
				// rangeIndex is always below count, so the modulo leaves it unchanged and the
				// lightening is rangeIndex × 0.25. Three ranges give 0, 0.25 and 0.5.
				var backdropSpecification = new FillStyle(hslColor.LightenColor((rangeIndex % (count + 1)) * 0.25f));
				DrawRange(levelValueLeft, levelValueRight, backdropSpecification);

				levelValueLeft = levelValueRight;
			}

			// stub
			var backdrop = new FillStyle(
				count > 0
					? hslColor.LightenColor(0.25f)
					: _chart.BackgroundColor);

			// The final band fills from the last bound to the far end of the scale. It is drawn in
			// the plain background colour when there are no ranges.
			DrawRange(
				levelValueLeft,
				_chart.Direction == Direction.LeftToRight ? _chart.Max : _chart.Min,
				backdrop);
		}

		private void DrawRange(double x1, double x2, FillStyle backdrop)
		{
			// Both ends are clamped into [Min, Max]. With Min 0 and Max 100, a band from 80 to 150
			// becomes 80 to 100, and a band lying wholly outside collapses and is skipped.
			var x1V = Math.Min(Math.Max(x1, _chart!.Min), _chart.Max);
			var x2V = Math.Max(Math.Min(x2, _chart.Max), _chart.Min);

			if (x1V == x2V)
			{
				return;
			}

			var rect = _chart.IsHorizontal
				? GetHorizontalRectangle(x1V, x2V)
				: GetVerticalRectangle(x1V, x2V);

			if (rect.Width == 0 || rect.Height == 0)
			{
				return;
			}

			using var brush = RenderUtils.CreateBrush(Canvas, backdrop, rect);
			Canvas.FillRectangle(brush, rect);
		}

		private void DrawMeasure()
		{
			// The value is clamped, so a bar never extends past the scale.
			var value = Math.Min(_chart!.Max, Math.Max(_chart.Min, _chart.Value));

			var valueCenter = GetCenterByValue(value);

			float widthFactor;
			if (_chart.IsHorizontal)
			{
				widthFactor = ChartArea.Height * MeasureWidthFactor;	
			}
			else
			{
				widthFactor = ChartArea.Width * MeasureWidthFactor;
			}


			using var brush = Canvas.CreateSolidBrush(_chart.ValueColor);
			// The bar starts at the item's own Min when set, otherwise at the computed Min. This
			// start value is not clamped.
			var min = _bulletChart!.Min ?? _chart.Min;
			var left = _chart.Direction == Direction.LeftToRight ? min : value;
			var right = _chart.Direction == Direction.LeftToRight ? value : min;

			// The two ends are swapped as needed so the rectangle helpers receive them in plot
			// order for the current direction.
			if ((left < right) == (_chart.Direction == Direction.LeftToRight))
			{
				var t = left;
				left = right;
				right = t;
			}

			RectangleF rect;
			if (_chart.IsHorizontal)
			{
				// The rectangle spans the value axis, then its cross size is replaced by a centred
				// band. For example, a plot height of 60 gives a thickness of 18 centred at -30,
				// so Y is -39.
				rect = GetHorizontalRectangle(right, left);
				rect.Y = valueCenter.Y - widthFactor / 2;
				rect.Height = widthFactor;
			}
			else
			{
				rect = GetVerticalRectangle(right, left);
				rect.X = valueCenter.X - widthFactor / 2;
				rect.Width = widthFactor;
			}

			Canvas.FillRectangle(brush, rect);
		}

		private void DrawMarker()
		{
			// A marker outside [Min, Max] is not drawn at all.
			if (_chart!.MarkerValue < _chart.Min ||
				_chart.MarkerValue > _chart.Max)
			{
				return;
			}

			var shape = GetMarkerShape();

			// A line marker is stroked with the marker pen, while the other shapes are filled with
			// the marker's line colour.
			if (_chart.MarkerShape == MarkerShape.Line)
			{
				using var pen = RenderUtils.CreatePen(Canvas, _chart.MarkerStyle);
				Canvas.DrawAndFillPath(pen, null, shape);
			}
			else
			{
				using var brush = Canvas.CreateSolidBrush(_chart.MarkerStyle.LineColor);
				Canvas.DrawAndFillPath(null, brush, shape);
			}
		}

		private void DrawScale(ITextMetricsProvider textMetrics)
		{
			using var tickPen = RenderUtils.CreatePen(Canvas, _chart!.TickStyle);
			// Example: Min 0, Max 100 and Interval 25 give ticks at 0, 25, 50, 75 and 100.
			for (double pos = _chart.Min; pos <= _chart.Max; pos += _chart.Interval)
			{
				var anchor = DrawTick(tickPen, pos);

				if (_chart.ShowLabels)
				{
					DrawLabel(pos, anchor, GetAlignment(pos), textMetrics);
				}
			}
		}

		private StringAlignmentEx GetAlignment(double tick)
		{
			StringAlignmentEx align;
			// End labels align inward so they stay within the scale's length. The scale's start is
			// Near and its end is Far, and these swap for other directions.
			if (tick <= _chart!.Min)
			{
				align = _chart.Direction == Direction.LeftToRight
					? StringAlignmentEx.Near
					: StringAlignmentEx.Far;
			}
			else if (tick >= _chart.Max)
			{
				align = _chart.Direction == Direction.LeftToRight
					? StringAlignmentEx.Far
					: StringAlignmentEx.Near;
			}
			else
			{
				align = StringAlignmentEx.Center;
			}

			return align;
		}

		/// <summary>
		/// Draws and tick and returns its label position relative the tick..
		/// </summary>
		/// <param name="tickPen">Pen to draw the tick with.</param>
		/// <param name="tickValue">Tick position in logical points.</param>
		/// <returns>Label anchor relative to the tick.</returns>
		private PointF DrawTick(PenEx tickPen, double tickValue)
		{
			PointF anchor;

			// Horizontal ticks sit on the baseline y = 0. Vertical positions are negated because
			// the plot lies above the origin.
			var left = _chart!.IsHorizontal
				? LocalToGlobal(tickValue)
				: 0;

			var top = _chart.IsHorizontal
				? 0
				: -LocalToGlobal(tickValue);

			switch (_chart.TickMark)
			{
				case TickMark.None:
					anchor = new PointF(left, top);
					break;
				// Inside ticks point into the plot and leave the anchor on the axis. Outside
				// ticks, which are also the default for other values, point away from the plot and
				// put the anchor at the tick's outer end.
				case TickMark.Inside:
					var tickBottom =
						_chart.IsHorizontal
							? left
							: left + _chart.TickLength.ToTwips();
					var tickTop =
						_chart.IsHorizontal
							? top - _chart.TickLength.ToTwips()
							: top;

					Canvas.DrawLine(tickPen, new PointF(left, top), new PointF(tickBottom, tickTop));
					anchor = new PointF(left, top);
					break;
				case TickMark.Outside:
				default:
					tickBottom =
						_chart.IsHorizontal
							? left
							: left - _chart.TickLength.ToTwips();
					tickTop =
						_chart.IsHorizontal
							? top + _chart.TickLength.ToTwips()
							: top;

					Canvas.DrawLine(tickPen, new PointF(left, top), new PointF(tickBottom, tickTop));
					anchor = new PointF(tickBottom, tickTop);

					break;
			}

			return anchor;
		}

		private void DrawLabel(double tickValue, PointF anchor, StringAlignmentEx align, ITextMetricsProvider metricsProvider)
		{
			string label = RenderUtils.ConvertToString(tickValue, _chart!.LabelFormat);
			if (!_chart.IsHorizontal)
			{
				// This is an extra tick length of room, mirrored in Prepare's left padding.
				anchor.X -= _chart.TickLength.ToTwips();
			}

			DrawText(label, anchor, align, metricsProvider);
		}

		private void CalculateScaleFactor()
		{
			// The factor is distance per value unit. For example, a width of 400 with Min 0 and
			// Max 200 gives 2. An empty, infinite or NaN range gives 0, which collapses every
			// value onto the start of the scale.
			var factor = (_chart!.Max - _chart.Min);

			if (double.IsInfinity(factor) || double.IsNaN(factor))
			{
				factor = 0;
			}

			var plotLength = _chart.IsHorizontal
				? _chartArea.Width
				: _chartArea.Height;

			if (factor != 0)
			{
				factor = plotLength / factor;
			}

			if (double.IsInfinity(factor) || double.IsNaN(factor))
			{
				factor = 0;
			}

			_scaleFactor = factor;
		}

		private float LocalToGlobal(double localValue)
		{
			// LeftToRight measures from the area's start. Otherwise the distance is subtracted
			// from the far end. Vertical results are positive distances that callers negate.
			if (_chart!.Direction == Direction.LeftToRight)
			{
				return _chart.IsHorizontal
					? (float)(((localValue - _chart.Min)) * _scaleFactor) + ChartArea.X
					: (float)(((localValue - _chart.Min)) * _scaleFactor) + ChartArea.Y;
			}

			return _chart.IsHorizontal
				? ChartArea.X + ChartArea.Width - (float) ((localValue - _chart.Min) * _scaleFactor)
				: ChartArea.Y + ChartArea.Height - (float) ((localValue - _chart.Min) * _scaleFactor);
		}

		private RectangleF GetHorizontalRectangle(double valueFrom, double valueTo)
		{
			var left = LocalToGlobal(valueFrom);
			// Top is -Height, so the band covers the full plot height above the baseline.
			var top = -ChartArea.Height;
			var width = LocalToGlobal(valueTo) - left;
			var height = ChartArea.Height;

			return new RectangleF(left, top, width, height);
		}

		private RectangleF GetVerticalRectangle(double valueFrom, double valueTo)
		{
			var left = 0.0f;
			var top = -LocalToGlobal(valueTo);
			var width = ChartArea.Width;
			// The height is the distance between the two positions. For example, valueFrom at 10
			// and valueTo at 50 give a top of -50 and a height of 40.
			var height = -(top) - (LocalToGlobal(valueFrom));

			return new RectangleF((float)left, (float)top, (float)width, (float)height);
		}

		private PointF GetCenterByValue(double value)
		{
			var round = LocalToGlobal(value);
			// The cross-axis coordinate is always the middle of the plot.
			var x = _chart!.IsHorizontal ? round : _chartArea.Width / 2;
			var y = _chart.IsHorizontal ? (-_chartArea.Height / 2) : -round;

			return new PointF(x, y);
		}

		private PathEx GetMarkerShape()
		{
			var result = new PathEx();
			var valueCenter = GetCenterByValue(_chart!.MarkerValue!.Value);
			float widthFactor;
			if (_chart.IsHorizontal)
			{
				widthFactor = ChartArea.Height * MarkerWidthFactor;
			}
			else
			{
				widthFactor = ChartArea.Width * MarkerWidthFactor;
			}

			// A Line marker is a segment across the bar, a Dot is a circle whose diameter is
			// widthFactor, and a Square is a closed four-point figure. Any other shape returns an
			// empty path.
			if (_chart.MarkerShape == MarkerShape.Line)
			{
				PointF[] points;

				if (_chart.IsHorizontal)
				{
					points = new[]
					{
						new PointF(valueCenter.X, valueCenter.Y - widthFactor / 2),
						new PointF(valueCenter.X, valueCenter.Y + widthFactor / 2)
					};
				}
				else
				{
					points = new[]
					{
						new PointF(valueCenter.X - widthFactor / 2, valueCenter.Y),
						new PointF(valueCenter.X + widthFactor / 2, valueCenter.Y),
					};
				}

				result.AddLines(points);
			}
			else if (_chart.MarkerShape == MarkerShape.Dot)
			{
				result.AddEllipse(
					valueCenter.X - widthFactor / 2,
					valueCenter.Y - widthFactor / 2,
					widthFactor, widthFactor);
			}
			else if (_chart.MarkerShape == MarkerShape.Square)
			{
				var radius = widthFactor / 2;
				var points = new[]
				{
					new PointF(valueCenter.X - radius, valueCenter.Y - radius),
					new PointF(valueCenter.X + radius, valueCenter.Y - radius),
					new PointF(valueCenter.X + radius, valueCenter.Y + radius),
					new PointF(valueCenter.X - radius, valueCenter.Y + radius),
				};
				result.AddLines(points);
				result.CloseAllFigures();
			}

			return result;
		}

		private SizeF MeasureText(string text, StringAlignmentEx align, ITextMetricsProvider tmProvider)
		{
			var fi = RenderUtils.CreateFontInfo(_chart!.LabelStyle);

			// The unbounded width and height stop the text from wrapping, so the size reflects a
			// single unbroken layout.
			var metrics = tmProvider.MeasureString(fi, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
			return new SizeF(metrics.Width, metrics.Height);
		}

		private void DrawText(string text, PointF anchor, StringAlignmentEx align, ITextMetricsProvider tm)
		{
			var requiredSize = MeasureText(text, align, tm);
			PointF reductedAnchor;

			// Horizontal labels hang below the anchor and shift left by the full width for Far or
			// half the width for Center. Vertical labels end at the anchor and are centred on it
			// vertically.
			if (_chart!.IsHorizontal)
			{
				reductedAnchor = new PointF(anchor.X, anchor.Y);
				if (align == StringAlignmentEx.Far)
				{
					reductedAnchor.X -= requiredSize.Width;
				}
				else if (align == StringAlignmentEx.Center)
				{
					reductedAnchor.X -= requiredSize.Width / 2;
				}
			}
			else
			{
				reductedAnchor = new PointF(anchor.X - requiredSize.Width, anchor.Y - requiredSize.Height / 2);
			}

			var fi = RenderUtils.CreateFontInfo(_chart.LabelStyle);

			using var brush = Canvas.CreateSolidBrush(_chart.LabelColor);
			Canvas.DrawString(text, fi, brush, new RectangleF(reductedAnchor, requiredSize), StringFormatEx.GetGenericTypographic);
		}

		private IDrawingCanvas Canvas => _canvas;

		private RectangleF ChartArea => _chartArea;
	}
}
