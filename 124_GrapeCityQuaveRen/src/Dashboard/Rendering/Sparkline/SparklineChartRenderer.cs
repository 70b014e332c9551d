/*
 * Draws one sparkline chart onto a drawing canvas. Render resolves the report item, wraps it in
 * SparklineChartInternal, and lets Prepare shrink the rectangle and move the canvas origin to the
 * chart area's bottom-left corner. It then picks Y limits for the sparkline type, turns them into
 * a scale factor, paints the optional range band and calls the type's renderer. The helpers read
 * the fields Render sets (canvas, chart, area, limits, scale), so they are only valid in that call
 * order.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;

namespace GrapeCity.QuaveRen.Dashboard.Rendering.Sparkline
{
	/// <summary>
	/// Rendering class for the SparklineChart.
	/// </summary>
	internal sealed class SparklineChartRenderer : IDasboardImageRenderer
	{
		#region private constants

		/// <summary>
		/// Each gap is subtracted on both sides in Prepare, so the usable width and height each
		/// lose 40 units.
		/// </summary>
		private const int HorizontalGap = 20; //points offset from left
		private const int VerticalGap = 20; //points offset from top and bottom
		/// <summary>
		/// The marker radius is this factor times half the pen width; for example, pen width 2
		/// gives radius 3.
		/// </summary>
		private const int MarkerWidthFactor = 3;
		private const int MaxColorSteps = 8;
		#endregion
		#region private members

		/// <summary>
		/// These fields are overwritten by every Render call and hold only the state of the current
		/// render.
		/// </summary>
		private IDrawingCanvas _canvas;
		private SparklineChartInternal _chart;
		/// <summary>
		/// After Prepare, X and Y are reset to zero because the canvas origin has been moved onto
		/// this area.
		/// </summary>
		private RectangleF _chartArea; //local rectangle for sparkline chart without paddings
		private double _minY;
		private double _maxY;
		/// <summary>
		/// Canvas height per data unit, or 0 when the Y range is degenerate.
		/// </summary>
		private double _scaleFactor;
		#endregion

		#region private properties

		private IDrawingCanvas Canvas
		{
			get { return _canvas; }
		}

		private RectangleF ChartArea
		{
			get { return _chartArea; }
		}

		#endregion

		#region public methods

		public void Render(Extensibility.Rendering.Components.IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics, RectangleF rect)
		{
			_canvas = canvas;

			// The item is used directly if it is a sparkline chart; otherwise it is cast as an
			// adapter and its original item is used.
			var chart = (dashboardItem as ISparklineChart)
				?? (ISparklineChart)((ICustomReportItemAdapter)dashboardItem).OriginalReportItem;

			_chart = new SparklineChartInternal(chart);

			// Runs before the empty-series check, so the canvas transform is moved even when
			// nothing is drawn.
			Prepare(rect);

			if (_chart.Series.Count <= 0)
				return;

			// Columns always include zero so bars rise from a baseline; Whiskers use fixed limits
			// of -1 to 1; StackedBar uses 0 to 1 because bars fill the full height.
			switch (_chart.SparklineType)
			{
				case SparklineType.Line:
					_minY = _chart.Series.Statistics.Min;
					_maxY = _chart.Series.Statistics.Max;
					break;
				case SparklineType.Columns:
					_minY = Math.Min(_chart.Series.Statistics.Min, 0);
					_maxY = Math.Max(_chart.Series.Statistics.Max, 0);
					break;
				case SparklineType.Whiskers:
					_minY = -1;
					_maxY = 1;
					break;
				case SparklineType.Area:
					_minY = _chart.Series.Statistics.Min;
					_maxY = _chart.Series.Statistics.Max;
					break;
				case SparklineType.StackedBar:
					_minY = 0;
					_maxY = 1;
					break;
			}

			// Must follow the limit selection because it may widen the limits it reads.
			CalculateScaleFactor();

			// The range band is drawn first so the series paints over it.
			DrawQualitativeRange();

			switch (_chart.SparklineType)
			{
				case SparklineType.Line:
					LineRenderer();
					break;
				case SparklineType.Columns:
					ColumnsRenderer();
					break;
				case SparklineType.Whiskers:
					WhiskersRenderer();
					break;
				case SparklineType.Area:
					AreaRenderer();
					break;
				case SparklineType.StackedBar:
					StackedBarRenderer();
					break;
			}
		}

		#endregion

		#region private and internal methods

		/// <summary>
		/// Calculates the chart area inside the bounding rectangle and moves the canvas origin to its bottom left corner.
		/// </summary>
		/// <param name="boundRect">The bounding rectangle.</param>
		private void Prepare(RectangleF boundRect)
		{
			boundRect.X += HorizontalGap;
			boundRect.Y += VerticalGap;
			boundRect.Width -= 2 * HorizontalGap;
			boundRect.Height -= 2 * VerticalGap;

			var left = 0f;
			var right = 0f;
			var top = 0f;
			var bottom = 0f;

			// Left gets no margin, but the right edge does, because the line marker is drawn at
			// the last point, which sits on the right edge.
			if (_chart.IsMarkerVisible)
			{
				float markerSize;
				using (var pen = RenderUtils.CreatePen(Canvas, _chart.LineStyle))
				{
					markerSize = MarkerWidthFactor * pen.Width / 2;
				}

				top = Math.Max(top, markerSize);
				right = Math.Max(right, markerSize);
				bottom = Math.Max(bottom, markerSize);
			}

			_chartArea = new RectangleF(
					boundRect.X + left,
					boundRect.Y + top,
					boundRect.Width - (left + right),
					boundRect.Height - (top + bottom));

			// The origin moves to the bottom-left of the area, so points above the baseline have
			// negative Y.
			Canvas.Transform = MatrixEx.Translate(Canvas.Transform, ChartArea.Left, ChartArea.Y + ChartArea.Height, MatrixOrderEx.Prepend);
			_chartArea.X = 0;
			_chartArea.Y = 0;
		}

		private void CalculateScaleFactor()
		{
			// Equal limits are widened by one on each side; a flat series at 5 gives limits 4 to
			// 6.
			if (_minY >= _maxY)
			{
				var temp = _minY;
				_minY = _maxY - 1;
				_maxY = temp + 1;
			}

			var dy = _maxY - _minY;
			// An infinite or NaN range gives a scale of 0, so every value lands on the baseline.
			if (double.IsInfinity(dy) || double.IsNaN(dy))
				dy = 0;
			var height = ChartArea.Height;
			// For example, height 100 and range 4 give 25 units per data unit.
			if (dy != 0)
				dy = height / dy;

			if (double.IsInfinity(dy) || double.IsNaN(dy))
				dy = 0;

			_scaleFactor = dy;
		}

		/// <summary>
		/// Checks if the size of symbols(columns or whiskers) must be changed.
		/// </summary>
		/// <returns>true if the size of symbols must be changed, otherwise false.</returns>
		private bool IsNeedToUpdateWidth
		{
			get
			{
				// Only Columns and Whiskers are capped. If MaxColumnWidth times the slice count
				// fits, each slot becomes MaxColumnWidth wide; width 200, 4 slices and max 30 give
				// 120 < 200, so slots are 30 wide and left-aligned.
				if (_chart.SparklineType == SparklineType.Columns || _chart.SparklineType == SparklineType.Whiskers)
				{
					if (_chart.MaxColumnWidth > 0)
						return _chart.MaxColumnWidth*_chart.SliceCount < ChartArea.Width;
					return false;
				}
				return false;
			}
		}

		private float GetLeftBoundary(int index)
		{
			// For Line and Area, SliceCount is Count - 1, so point i lands at i * Width / (Count -
			// 1) and the last point reaches the right edge.
			float dw = ChartArea.Width / _chart.SliceCount;
			if (IsNeedToUpdateWidth)
				dw = _chart.MaxColumnWidth;

			return ChartArea.X + (index * dw);
		}

		private float GetRightBoundary(int index)
		{
			float dw = ChartArea.Width / _chart.SliceCount;
			if (IsNeedToUpdateWidth)
				dw = _chart.MaxColumnWidth;
			return ChartArea.X + ((index + 1) * dw);
		}

		// local space to global space
		private float YToGlobal(double localValue)
		{
			// Negated because Y grows downward from the bottom origin; _minY maps to 0 and _maxY
			// maps to -Height.
			return -(float)((localValue - _minY) * _scaleFactor);
		}

		private void DrawQualitativeRange()
		{
			if (!_chart.IsRangeVisible || _chart.Range.IsEmpty)
				return;

			// The band is clipped to the axis limits. Top is the lower bound's position, so top <=
			// bottom means the clipped band is empty.
			var lb = Math.Max(_chart.Range.LowerBound, _minY);
			var ub = Math.Min(_chart.Range.UpperBound, _maxY);

			var top = YToGlobal(lb);
			var bottom = YToGlobal(ub);

			if (top <= bottom)
				return; // nothing to draw

			RectangleF rect = new RectangleF(ChartArea.Left, bottom, ChartArea.Width, top - bottom);
			if (rect.Width == 0 || rect.Height == 0)
				return;

			using (var brush = RenderUtils.CreateBrush(Canvas, _chart.Range.Backdrop, rect))
			{
				Canvas.FillRectangle(brush, rect);
			}
		}

		/// <summary>
		/// Rendering for the SparklineType.Line sparkline type.
		/// </summary>
		private void LineRenderer()
		{
			using (var pen = RenderUtils.CreatePen(Canvas, _chart.LineStyle))
			{
				pen.StartCap = LineCap.Round;
				pen.EndCap = LineCap.Round;
				pen.LineJoin = LineJoin.Round;

				float lastX = 0;
				float lastY = 0;

				// All points are collected and drawn with one DrawLines call; the marker is placed
				// only on the last point.
				var points = new PointF[_chart.Series.Count];

				for (int i = 0; i < _chart.Series.Count; i++)
				{
					var x1 = GetLeftBoundary(i);
					var y1 = YToGlobal(_chart.Series[i]);
					points[i] = new PointF(x1, y1);
					lastX = x1;
					lastY = y1;
				}

				Canvas.DrawLines(pen, points);

				if (_chart.IsMarkerVisible)
				{
					var markerSize = MarkerWidthFactor * (pen.Width / 2);
					using (var brush = Canvas.CreateSolidBrush(_chart.MarkerColor))
					{
						Canvas.FillEllipse(brush, new RectangleF(lastX - markerSize,
							lastY - markerSize, 2 * markerSize, 2 * markerSize));
					}
				}
			}
		}

		/// <summary>
		/// Rendering for the SparklineType.Columns sparkline type.
		/// </summary>
		private void ColumnsRenderer()
		{
			// Despite its name, x0 is the canvas Y of the zero line.
			var x0 = YToGlobal(0);

			const float minHeight = 20;
			for (int i = 0; i < _chart.Series.Count; i++)
			{
				var x1 = GetLeftBoundary(i);
				var x2 = GetRightBoundary(i);

				var yValue = YToGlobal(_chart.Series[i]);

				var y = Math.Min(yValue, x0);
				var h = Math.Abs(yValue - x0);
				// Non-zero bars shorter than 20 are stretched to 20. A positive bar moves up so
				// its bottom stays on the zero line; for example, h = 5 moves y up by 15. A
				// negative bar already starts at the zero line and grows downward.
				if (h != 0 && h < minHeight)
				{
					// > 0
					if (y != x0)
						y -= minHeight - h;
					h = minHeight;
				}

				var rectangle = new RectangleF(x1, y, x2 - x1, h);

				// A padding of 10% on each side leaves the bar 80% of its slot.
				var padding = 0.1f * rectangle.Width;
				rectangle.X += padding;
				rectangle.Width -= 2 * padding;

				if (rectangle.Width == 0 || rectangle.Height == 0)
					continue;
				
				using (var brush = RenderUtils.CreateBrush(Canvas, _chart.FillStyle, rectangle))
				{
					Canvas.FillRectangle(brush, rectangle);
				}
			}
		}

		/// <summary>
		/// Rendering for the SparklineType.Whiskers sparkline type.
		/// </summary>
		private void WhiskersRenderer()
		{
			for (int i = 0; i < _chart.Series.Count; i++)
			{
				var x1 = GetLeftBoundary(i);
				var x2 = GetRightBoundary(i);

				// y0 is the height from zero to _maxY. Positive values fill from the top down to
				// zero, negative values fill from zero downward by the same height, and zero gets
				// a bar 20% as tall centered on the zero line (from 0.1 to -0.1 with the -1..1
				// limits).
				var y0 = Math.Abs(YToGlobal(_maxY) - YToGlobal(0));
				float rectangleStart;
				if (_chart.Series[i] > 0)
				{
					rectangleStart = YToGlobal(_maxY);
				}
				else if (_chart.Series[i] < 0)
				{
					rectangleStart = YToGlobal(0);
				}
				else
				{
					rectangleStart = YToGlobal(_maxY * 0.2f / 2);
					y0 *= 0.2f;
				}

				var rectangle = new RectangleF(x1, rectangleStart, x2 - x1, y0);
				var padding = 0.1f * rectangle.Width;
				rectangle.X += padding;
				rectangle.Width -= 2 * padding;

				if (rectangle.Width == 0 || rectangle.Height == 0)
					continue;

				using (var brush = RenderUtils.CreateBrush(Canvas, _chart.FillStyle, rectangle))
				{
					Canvas.FillRectangle(brush, rectangle);
				}
			}
		}

		/// <summary>
		/// Rendering for the SparklineType.Area sparkline type.
		/// </summary>
		private void AreaRenderer()
		{
			// Two extra points close the polygon on the baseline under the first and the last X.
			var points = new PointF[_chart.Series.Count + 2];

			// Baseline is zero when zero is in range, otherwise the nearer limit, so all-positive data
			// fills down to the bottom edge and all-negative data up to the top edge.
			var x0 = YToGlobal(Math.Min(Math.Max(_minY, 0), _maxY));
			// x1 is used only to bound the brush rectangle, spanning the baseline to the top of
			// the positive range.
			var x1 = YToGlobal(Math.Max(_maxY, 0));

			for (var i = 0; i < _chart.Series.Count; i++)
			{
				var x2 = GetLeftBoundary(i);

				if (i == 0)
					points[i] = new PointF(x2, x0);

				points[i + 1] = new PointF(x2, YToGlobal(_chart.Series[i]));
				if (i == _chart.Series.Count - 1)
					points[i + 2] = new PointF(x2, x0);
			}

			using (var brush = RenderUtils.CreateBrush(Canvas, _chart.FillStyle,
				new RectangleF(ChartArea.Left, Math.Min(x0, x1), ChartArea.Width, Math.Abs(x1 - x0))))
				Canvas.FillPolygon(brush, points);
		}

		private void StackedBarRenderer()
		{
			var rectX = ChartArea.X;
			var rectY = -ChartArea.Height;
			var rectHeight = ChartArea.Height;
			// Gives canvas width per unit of the series sum; width 200 with values 1 and 3 (sum 4)
			// gives 50 per unit, so the bars are 50 and 150 wide.
			var fullWidth = (float)(ChartArea.Width / _chart.Series.Statistics.Sum);
			var baseColor = _chart.FillStyle.FillColor;
			const float step = 0.125f;
			for (int i = 0; i < _chart.Series.Count; ++i)
			{
				float rectWidth = (float)(_chart.Series[i]*fullWidth);
				// Each bar lightens the base color by another 0.125, restarting after eight bars,
				// so index 9 uses 0.125 again.
				var fillColor = HlsColor.LightenColor(baseColor, (i % MaxColorSteps)*step);
				using (var brush = Canvas.CreateSolidBrush(fillColor))
				{
					Canvas.FillRectangle(brush, new RectangleF(rectX, rectY, rectWidth, rectHeight));
				}
				rectX += rectWidth;
			}
		}

		#region debug drawing methods

		/// <summary>
		/// Calls to this method are kept only when DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void DrawDebugRectangle(PenEx pen, RectangleF rect)
		{
			PointF[] points =
			{
				new PointF(rect.X, rect.Y),
				new PointF(rect.X + rect.Width, rect.Y),
				new PointF(rect.X + rect.Width, rect.Y + rect.Height),
				new PointF(rect.X, rect.Y + rect.Height),
				new PointF(rect.X, rect.Y),
			};

			Canvas.DrawPolygon(pen, points);
		}

		#endregion

		#endregion
	}
}
