/*
 * Draws one sparkline into a given rectangle on a drawing canvas. Render sets the shared state
 * (canvas, chart info, plot bounds, value range and value scale) in a fixed order: PrepareBounds,
 * then the range choice, then CalculateScale. The drawing helpers read that state, so they only
 * work after those steps. PrepareBounds moves the canvas origin to the bottom-left corner of the
 * plot area. From then on, values map to zero or negative y through ToCanvasY, and higher values
 * get more negative y.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using System;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    // Facilitates rendering a single Sparkline chart item.
    internal sealed class SparklineChartRenderer: ChartRenderer2
	{
		/// <summary>
		///     Renders the given custom item into a specified canvas.
		/// </summary>
		/// <param name="dashboardItem">
		///     The custom object representation to be rendered.
		/// </param>
		/// <param name="canvas">
		///     The canvas to render the <paramref name="dashboardItem"/> into.
		/// </param>
		/// <param name="textMetrics">
		///     The object that is responsible for measuring a text height and a text width for the specified font.
		/// </param>
		/// <param name="rect">
		///		The region reserved for the render.
		/// </param>
		public void Render(IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics, RectangleF rect)
		{
			this.drawingCanvas = canvas;

			// Accepts either a sparkline item itself or a custom-item adapter that wraps one.
			ISparklineChart chart = dashboardItem as ISparklineChart;
			if (chart == null)
			{
				chart = (ISparklineChart)((ICustomReportItemAdapter)dashboardItem).OriginalReportItem;
			}

			sparkline = new SparklineChartInfo(chart);

			PrepareBounds(rect);

			// An empty series draws nothing, not even the range band.
			if (sparkline.Series.Count > 0)
			{
				// Each type gets its own value range. Columns always include zero so bars can grow
				// from a zero baseline. Whiskers and stacked bars use fixed ranges because they
				// draw by sign or by share, not by magnitude.
				switch (sparkline.SparklineType)
				{
					case SparklineType.Columns:
					{
						rangeMin = Math.Min(sparkline.Series.Statistics.Min, 0);
						rangeMax = Math.Max(sparkline.Series.Statistics.Max, 0);
					} break;

					case SparklineType.Whiskers:
					{
						rangeMin = -1;
						rangeMax = 1;
					} break;

					case SparklineType.StackedBar:
					{
						rangeMin = 0;
						rangeMax = 1;
					} break;

					default:
					{
						rangeMin = sparkline.Series.Statistics.Min;
						rangeMax = sparkline.Series.Statistics.Max;
					} break;
				}

				CalculateScale();

				DrawRange();

				switch (sparkline.SparklineType)
				{
					case SparklineType.Columns:
						DrawColumns();
						break;

					case SparklineType.Whiskers:
						DrawWhiskers();
						break;

					case SparklineType.Line:
					default:
						DrawLine();
						break;

					case SparklineType.Area:
						DrawArea();
						break;

					case SparklineType.StackedBar:
						DrawStackedBar();
						break;
				}
			}
		}

		// Finalizes the specified boundRect area to make it a good drawing surface.
		// Such a surface "aligns" well with all optional paddings (like lines containing a sparkline itself, markers, etc.)
		private void PrepareBounds(RectangleF boundRect)
		{
			// Takes 20 units off each side. For example, a rect of (0,0,200,100) becomes
			// (20,20,160,60).
			boundRect.X += COMPONENT_PADDING;
			boundRect.Y += COMPONENT_PADDING;

			boundRect.Width -= 2 * COMPONENT_PADDING;
			boundRect.Height -= 2 * COMPONENT_PADDING;

			float left = 0;

			float top = 0;
			float bottom = 0;
			float right = 0;

			// The end marker is drawn at the last point, on the right edge, with a radius of 1.5
			// times the pen width. Room for it is reserved on the right, top and bottom, but not
			// on the left.
			if (sparkline.IsMarkerVisible)
			{
				float lineHalf;
				using (PenEx markerPen = RenderHelpers.CreatePen(Canvas, sparkline.LineStyle))
				{
					lineHalf = 3 * markerPen.Width / 2;
				}

				right = Math.Max(right, lineHalf);
				top = Math.Max(top, lineHalf);
				bottom = Math.Max(bottom, lineHalf);
			}

			chartBounds = new RectangleF(
				boundRect.X + left,
				boundRect.Y + top,
				boundRect.Width - (left + right),
				boundRect.Height - (top + bottom));

			// Prepends a translation to the bottom-left of the plot area. This must run before X
			// and Y are zeroed below, because it reads them. Afterwards, Bounds is a zero-origin
			// rectangle in the translated space.
			Canvas.Transform = MatrixEx.Translate(
				Canvas.Transform,
				Bounds.Left,
				Bounds.Y + Bounds.Height,
				MatrixOrderEx.Prepend);

			chartBounds.X = 0;
			chartBounds.Y = 0;
		}

		private void CalculateScale()
		{
			// An empty or inverted range is widened by one unit on each side of the swapped
			// values. For example, min = max = 5 becomes 4..6, so the division below never divides
			// by zero.
			if (rangeMin >= rangeMax)
            {
				System.Diagnostics.Trace.TraceWarning("The chart range is not valid (min: {0}, max: {1}). Minimum value should be greater than maximum one.", rangeMin, rangeMax);

				double min = rangeMin;
				rangeMin = rangeMax - 1;
				rangeMax = min + 1;
			}

			double scale = rangeMax - rangeMin;
			if (double.IsInfinity(scale) || double.IsNaN(scale))
			{
				scale = 0;
			}

			double height = chartBounds.Height;
			if (scale != 0)
			{
				// Pixels per value unit. For example, a height of 54 over a range of 0..10 gives
				// 5.4.
				scale = height / scale;
			}

			if (double.IsInfinity(scale) || double.IsNaN(scale))
            {
				scale = 0;
            }

			valueScale = scale;
		}

		/// <summary>
		/// True only for column and whisker types with a positive maximum width, and only when that
		/// width times the slice count still fits in the plot. In that case, slices are packed from
		/// the left at the maximum width instead of stretching to fill.
		/// </summary>
		private bool IsColumnWidthLimited
        {
			get
			{
				switch (sparkline.SparklineType)
				{
					case SparklineType.Columns:
						if (sparkline.MaxColumnWidth > 0)
						{
							return sparkline.MaxColumnWidth*sparkline.SliceCount < Bounds.Width;
						}
						break;

					case SparklineType.Whiskers:
						if (sparkline.MaxColumnWidth > 0)
						{
							return sparkline.MaxColumnWidth*sparkline.SliceCount < Bounds.Width;
						}
						break;
				}

				return false;
			}
		}

		private float GetSliceLeft(int index)
		{
		    // Line and area types have one slice fewer than values, so the last point lands on the
		    // right edge. For example, a width of 160 with 5 values gives a slice of 40 and points
		    // at 0, 40, …, 160.
		    float columnWidth = Bounds.Width / sparkline.SliceCount;

			if (IsColumnWidthLimited)
			{
				columnWidth = sparkline.MaxColumnWidth;
			}

			return Bounds.X + index*columnWidth;
		}

		private float GetSliceRight(int index)
		{
            float columnWidth = Bounds.Width / sparkline.SliceCount;

			if (IsColumnWidthLimited)
			{
				columnWidth = sparkline.MaxColumnWidth;
			}

			return Bounds.X + (index + 1)*columnWidth;
		}

		private float ToCanvasY(double localValue)
		{
			// rangeMin maps to 0 (the bottom), and rangeMax maps to -Height (the top).
			return (float)(-((localValue - rangeMin)*valueScale));
		}

		private void DrawRange()
		{
			if (!sparkline.IsRangeVisible)
				return;

			if (!sparkline.Range.IsEmpty)
			{
				// The lower bound gives the larger y, so "top" here is the visually lower edge. If
				// the clamped bounds are inverted or equal, nothing is drawn.
				float top = ToCanvasY(Math.Max(sparkline.Range.LowerBound, rangeMin));
				float bottom = ToCanvasY(Math.Min(sparkline.Range.UpperBound, rangeMax));

				if (top <= bottom)
					return;

				var rect = new RectangleF(Bounds.Left, bottom, Bounds.Width, top - bottom);

				if (rect.Width == 0 || rect.Height == 0)
					return;

				using (BrushEx backdropBrush = RenderHelpers.CreateBrush(Canvas, sparkline.Range.Backdrop, rect))
				{
					Canvas.FillRectangle(backdropBrush, rect);
				}
			}
		}

		private void DrawLine()
		{
			using (PenEx pen = RenderHelpers.CreatePen(Canvas, sparkline.LineStyle))
			{
				pen.StartCap = LineCap.Round;
				pen.EndCap = LineCap.Round;
				pen.LineJoin = LineJoin.Round;

				float lastX = 0;
				float lastY = 0;

                PointF[] points = new PointF[sparkline.Series.Count];
                for (int i = 0; i < sparkline.Series.Count; i++)
				{
					float y = ToCanvasY(sparkline.Series[i]);
					float x = GetSliceLeft(i);

                    points[i] = new PointF(x, y);

					lastX = x;
					lastY = y;
				}

			    // The marker uses the same 1.5 times pen-width radius that PrepareBounds reserved
			    // room for.
			    Canvas.DrawLines(pen, points);

                if (!sparkline.IsMarkerVisible)
					return;

				float lineHalf = 3*pen.Width/2;
				using (BrushEx markerBrush = Canvas.CreateSolidBrush(sparkline.MarkerColor))
				{
				    Canvas.FillEllipse(markerBrush, new RectangleF(lastX - lineHalf, lastY - lineHalf, 2*lineHalf, 2*lineHalf));
                }
            }
		}

		private void DrawColumns()
		{
            // The y of the zero baseline, where every column starts.
            float top = ToCanvasY(0);
            const float minHeight = 20;

            for (int i = 0; i < sparkline.Series.Count; i++)
			{
                float left = GetSliceLeft(i);
				// This holds the slice's right edge, not a width. The rectangle below subtracts
				// left from it.
				float width = GetSliceRight(i);
				float bottom = ToCanvasY(sparkline.Series[i]);

				float y = Math.Min(bottom, top);
				float height = Math.Abs(bottom - top);

				// Nonzero columns shorter than 20 are stretched to 20. A positive value has its y
				// above the baseline, so it grows upward by moving y. A negative value starts at
				// the baseline and grows downward.
				if (height != 0 && height < minHeight)
				{
					if (y != top)
					{
						y -= minHeight - height;
					}

					height = minHeight;
				}

				var rect = new RectangleF(left, y, width - left, height);

				// Insets 10% on each side, so a column fills 80% of its slice.
				float halphWidth = 0.1f*rect.Width;
				rect.X += halphWidth;
				rect.Width -= 2*halphWidth;

				if (rect.Width == 0 || rect.Height == 0)
                    continue;

                using (BrushEx fillBrush = RenderHelpers.CreateBrush(Canvas, sparkline.FillStyle, rect))
				{
					Canvas.FillRectangle(fillBrush, rect);
				}
			}
		}

		private void DrawWhiskers()
		{
			for (int i = 0; i < sparkline.Series.Count; i++)
			{
				float left = GetSliceLeft(i);
				float right = GetSliceRight(i);
				// With the fixed range of -1..1, this is half the plot height: the distance from
				// zero to the top.
				float height = Math.Abs(ToCanvasY(rangeMax) - ToCanvasY(0));
				float top;

				if (sparkline.Series[i] > 0)
				{
					top = ToCanvasY(rangeMax);
				}
				else if (sparkline.Series[i] < 0)
				{
					top = ToCanvasY(0);
				}
				else
				{
					// A zero value gets a thin bar, 20% of the half-height, running from +0.1 to
					// -0.1 so it is centered on the zero line. For example, with a scale of 27, it
					// spans -29.7 to -24.3 around -27.
					top = ToCanvasY(rangeMax*0.2f/2);
					height *= 0.2f;
				}

				var rect = new RectangleF(left, top, right - left, height);

				float halphWidth = 0.1f*rect.Width;
				rect.X += halphWidth;
				rect.Width -= 2*halphWidth;

				if (rect.Width == 0 || rect.Height == 0)
                    continue;

                using (BrushEx fillBrush = RenderHelpers.CreateBrush(Canvas, sparkline.FillStyle, rect))
				{
					Canvas.FillRectangle(fillBrush, rect);
				}
            }
		}

        private void DrawArea()
        {
            PointF[] points = new PointF[sparkline.Series.Count + 2];

            // The fill closes along zero, or along the nearer range limit when every value is
            // positive or every value is negative.
            // The polygon is the value points plus one closing point at each end.
            float y1 = ToCanvasY(Math.Min(Math.Max(rangeMin, 0), rangeMax));
            float y2 = ToCanvasY(Math.Max(rangeMax, 0));

            for (int i = 0; i < sparkline.Series.Count; i++)
            {
                float x = GetSliceLeft(i);

                if (i == 0)
                {
                    points[i] = new PointF(x, y1);
                }

                points[i + 1] = new PointF(x, ToCanvasY(sparkline.Series[i]));

                if (i == sparkline.Series.Count - 1)
                {
                    points[i + 2] = new PointF(x, y1);
                }
            }

            // The brush rectangle runs from the closing baseline up to the top of the range, so
            // gradient fills follow the area's vertical extent.
            using (BrushEx fillBrush = RenderHelpers.CreateBrush(Canvas, sparkline.FillStyle, new RectangleF(Bounds.Left, Math.Min(y1, y2), Bounds.Width, Math.Abs(y2 - y1))))
            {
                Canvas.FillPolygon(fillBrush, points);
            }
		}

		private void DrawStackedBar()
		{
            float x = Bounds.X;

			// The bar fills the whole plot height without using ToCanvasY. The width per unit of
			// the series sum splits the full width among the values. For example, a sum of 40 over
			// a width of 160 gives 4 per unit, so a value of 10 gets a width of 40.
			float y = -Bounds.Height;
			float height = Bounds.Height;
			float dx = (float)(Bounds.Width / sparkline.Series.Statistics.Sum);

			Color baseColor = sparkline.FillStyle.FillColor;
			float delta = 0.125f;

			for (int i = 0; i < sparkline.Series.Count; i++)
			{
				float width = (float)(sparkline.Series[i]*dx);

				// Each segment lightens the fill color by a further 0.125, and the steps repeat
				// every 8 segments.
				Color color = HslColor.LightenColor(baseColor, (i%8)*delta);
				using (BrushEx fillBrush = Canvas.CreateSolidBrush(color))
				{
					Canvas.FillRectangle(fillBrush, new RectangleF(x, y, width, height));
                }

                x += width;
			}
		}

		private const int COMPONENT_PADDING = 20;
		private const int MIN_COLUMN_HEIGHT = 20;
		private const int MARKER_SIZE_FACTOR = 3;
		private const int LIGHTEN_STEP_COUNT = 8;

        private IDrawingCanvas drawingCanvas;
		/// <summary>
		/// After PrepareBounds, this holds the plot size at origin (0,0) in the translated canvas
		/// space.
		/// </summary>
		private RectangleF chartBounds;
		/// <summary>
		/// Pixels per value unit. It is 0 when the range or the result is not finite.
		/// </summary>
		private double valueScale;
        private double rangeMin;
        private double rangeMax;
        private SparklineChartInfo sparkline;

		private IDrawingCanvas Canvas
        {
			get { return drawingCanvas; }
		}

		private RectangleF Bounds
        {
			get { return chartBounds; }
		}

	}

}
