/*
 * Draws a bullet chart onto a drawing canvas: a scale from Min to Max split into shaded range
 * bands, a bar for the current value, an optional target marker, and ticks with labels, laid out
 * horizontally or vertically and running forward or reversed. Render resolves the chart model,
 * wraps it in a BulletScale, and then calls the drawing steps in a fixed order that the later
 * steps rely on. CalculateChartArea shrinks the rectangle for padding, ticks and labels and moves
 * the canvas origin to the bottom-left corner of the plot area. UpdateUnitMeasure then derives
 * drawing units per scale unit. Every later step maps values through GetPoint, reading the shared
 * fields _boundRect, _unitMeasure and _dashboardItem, and draws relative to the shifted origin, so
 * y coordinates inside the plot are negative.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Keeps per-call drawing state in fields that Render sets, so one instance draws one chart at
	/// a time.
	/// </summary>
	internal sealed class BulletChartRenderer : ChartRenderer2
	{
		const int PaddingSize = 20;
		const int PaddingSizeVertical = 20;
		/// <summary>
		/// Value bar thickness as a fraction of the plot's cross size, which is its height when
		/// horizontal and its width when vertical.
		/// </summary>
		const float ViewpointFactor = 0.3f;
		/// <summary>
		/// Target marker size as a fraction of the same cross size; for a 120-high horizontal plot
		/// the marker spans 90 while the value bar is 36 thick.
		/// </summary>
		const float TargetFactor = 0.75f;
		IBulletChart _chart;
		BulletScale _dashboardItem;
		IDrawingCanvas _canvas;
		RectangleF _boundRect;
		/// <summary>
		/// Drawing units per scale unit, set by UpdateUnitMeasure; it is 0 when the scale span is
		/// zero or not finite.
		/// </summary>
		double _unitMeasure;

		IDrawingCanvas Canvas => _canvas;

		RectangleF BoundRect => _boundRect;

		public void Render(IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics, RectangleF rect)
		{
			_canvas = canvas;
			// A report item that is not itself an IBulletChart is treated as a custom item adapter
			// and unwrapped to its original item.
			_chart = dashboardItem is IBulletChart chart ? chart : (IBulletChart)((ICustomReportItemAdapter)dashboardItem).OriginalReportItem;
			_dashboardItem = new BulletScale(_chart);

			// When the scale has no value nothing is drawn, and the canvas transform is left
			// untouched.
			if (!_dashboardItem.HasValue)
				return;

			// Must run before UpdateUnitMeasure and any drawing, because it fixes _boundRect and
			// shifts the canvas origin that every later coordinate depends on.
			CalculateChartArea(rect, textMetrics);

			UpdateUnitMeasure();

			// Ranges are drawn first so that the value bar, the marker and the ticks paint over
			// them.
			DrawRanges();

			if (_dashboardItem.MarkerValue != null) DrawTargetValue();

			DrawValue();

			DrawTicks(textMetrics);
		}

		#region DRAW

		void CalculateChartArea(RectangleF boundRect, ITextMetricsProvider metricsProvider)
		{
			// Example, horizontal with ticks and labels: a 400 by 200 rectangle at 0,0 pads to
			// 20,20 with size 360 by 160; a tick length of 10 plus a label height of 30 reserves
			// 40 below, giving a 360 by 120 plot whose bottom-left corner lands at 20,140.
			boundRect.X += PaddingSize;
			boundRect.Y += PaddingSizeVertical;
			boundRect.Width -= PaddingSize * 2;
			boundRect.Height -= PaddingSizeVertical * 2;

			_boundRect = boundRect;
			var labelsWidth = 0f;
			var labelsHeight = 0f;
			var tickHeight = 0f;
			var tickWidth = 0f;

			if (_dashboardItem.ShowTicks)
			{
				// Horizontal ticks reserve room below the plot, and vertical ticks reserve room to
				// its left.
				if (_dashboardItem.IsHorizontal)
					tickHeight = Math.Max(tickHeight, _dashboardItem.TickLength.ToTwips());
				else
					tickWidth = Math.Max(tickWidth, _dashboardItem.TickLength.ToTwips());
			}

			if (_dashboardItem.ShowLabels)
			{
				var minLabelSize = MeasureStringSize(RenderHelpers.ConvertToString(_dashboardItem.Min, _dashboardItem.LabelFormat), GetAlignment(_dashboardItem.Min), metricsProvider);
				var maxLabelSize = MeasureStringSize(RenderHelpers.ConvertToString(_dashboardItem.Max, _dashboardItem.LabelFormat), GetAlignment(_dashboardItem.Max), metricsProvider);


				if (_dashboardItem.IsHorizontal)
				{
					// Horizontal labels sit under the ticks, and their height is capped at half
					// the padded height.
					var h = minLabelSize.Height;
					if (h > boundRect.Height / 2)
						h = boundRect.Height / 2;
					tickHeight += h;
				}
				else
				{
					// Vertical labels are centred on their ticks, so half a label height is
					// reserved above for the Max label and below for the Min label, and the wider
					// label plus another tick length is reserved on the left.
					labelsHeight = Math.Max(labelsHeight, maxLabelSize.Height / 2);
					tickHeight = Math.Max(tickHeight, minLabelSize.Height / 2);
					var w = Math.Max(minLabelSize.Width, maxLabelSize.Width);
					if (w > boundRect.Width / 2)
						w = boundRect.Width / 2;
					tickWidth += w + _dashboardItem.TickLength.ToTwips();
				}
			}

			// The plot starts after the left and top reservations; labelsWidth stays zero, so
			// nothing is reserved on the right.
			_boundRect = new RectangleF(tickWidth, labelsHeight, boundRect.Width - (tickWidth + labelsWidth), boundRect.Height - (labelsHeight + tickHeight));
			_boundRect.Offset(boundRect.X, boundRect.Y);

			// Prepending the translation puts the origin at the plot's bottom-left corner ahead of
			// any existing transform, and zeroing X and Y afterwards makes all later math local to
			// that origin.
			_canvas.Transform = MatrixEx.Translate(_canvas.Transform, _boundRect.Left, _boundRect.Y + _boundRect.Height, MatrixOrderEx.Prepend);

			_boundRect.X = 0;
			_boundRect.Y = 0;
		}


		void DrawRanges()
		{
			var ranges = _dashboardItem.Ranges;

			double prevBoundValue;
			// Bands start at the end where the scale begins, which is Min when forward and Max
			// otherwise.
			switch (_dashboardItem.Direction)
			{
				case Dashboard.Rendering.Bullet.Direction.Forward:
					prevBoundValue = _dashboardItem.Min;
					break;
				default:
					prevBoundValue = _dashboardItem.Max;
					break;
			}

			var style = new HslColor(_dashboardItem.BackgroundColor, false);

			for (var i = 0; i < ranges.Count; i++)
			{
				var boundValue = ranges[i].BoundValue;
				// Because i is always below Ranges.Count, the modulo leaves i unchanged and each
				// band is lightened by 0.25 more than the one before; with two ranges the bands
				// get 0 and 0.25, and the closing band gets 0.25 again.
				DrawRange(prevBoundValue, boundValue, new FillStyle(style.LightenColor((i % (_dashboardItem.Ranges.Count + 1)) * .25f)));
				prevBoundValue = boundValue;
			}
			// The closing band runs from the last bound to the far end of the scale, and with no
			// ranges it is a single band in the plain background colour.
			DrawRange(prevBoundValue, _dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward ? _dashboardItem.Max : _dashboardItem.Min,
				new FillStyle(_dashboardItem.Ranges.Count > 0 ? style.LightenColor(.25f) : _dashboardItem.BackgroundColor));
		}


		void DrawRange(double x1, double x2, FillStyle backdrop)
		{
			// Both ends are clamped into Min..Max, so bounds outside the scale draw only the
			// visible part, and a band that collapses to a single value is skipped.
			x1 = Math.Min(Math.Max(x1, _dashboardItem.Min), _dashboardItem.Max);
			x2 = Math.Max(Math.Min(x2, _dashboardItem.Max), _dashboardItem.Min);

			if (x1 == x2)
				return;

			var rect = _dashboardItem.IsHorizontal ? GetLocalRect(x1, x2) : GetLocalRectVertical(x1, x2);

			// A zero-size rectangle is skipped before any brush is created.
			if (rect.Width == 0 || rect.Height == 0)
				return;

			var backdropBrush = RenderHelpers.CreateBrush(_canvas, backdrop, rect);
			try
			{
				_canvas.FillRectangle(backdropBrush, rect);
			}
			finally
			{
				backdropBrush?.Dispose();
			}
		}

		void DrawValue()
		{
			// A value outside Min..Max draws no bar and only writes a trace warning.
			if (_dashboardItem.Value < _dashboardItem.Min)
			{
				System.Diagnostics.Trace.TraceWarning("The Value should be in min and max range.");
				return;
			}
			if (_dashboardItem.Value > _dashboardItem.Max)
			{
				System.Diagnostics.Trace.TraceWarning("The Value should be in min and max range.");
				return;
			}


			var valuePos = GetValuePosition(_dashboardItem.Value);


			var valueWidth = _dashboardItem.IsHorizontal ? _boundRect.Height * ViewpointFactor : _boundRect.Width * ViewpointFactor;

			var brush = _canvas.CreateSolidBrush(_dashboardItem.ValueColor);
			try
			{
				// The bar grows from the chart's own Min when that is set, and otherwise from the
				// scale's Min.
				var orientValue = _chart.Min ?? _dashboardItem.Min;
				var v1 = _dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward ? orientValue : _dashboardItem.Value;
				var v2 = _dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward ? _dashboardItem.Value : orientValue;
				// Orders the pair so that the rectangle gets a non-negative extent: forward it
				// runs from the start value to Value, and reversed it runs from Value to the start
				// value, because GetPoint then maps larger values nearer the origin.
				if ((v1 < v2) == (_dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward))
				{

					var tempVal = v1;
					v1 = v2;
					v2 = tempVal;

				}

				RectangleF entry;
				if (_dashboardItem.IsHorizontal)
				{
					// Only the along-scale extent comes from this rectangle; its cross position is
					// replaced so the bar is centred on the plot's centre line.
					entry = GetLocalRect(v2, v1);
					entry.Y = valuePos.Y - valueWidth / 2f;
					entry.Height = valueWidth;
				}
				else
				{
					entry = GetLocalRectVertical(v2, v1);
					entry.X = valuePos.X - valueWidth / 2f;
					entry.Width = valueWidth;
				}

				_canvas.FillRectangle(brush, entry);

			}
			finally
			{
				brush?.Dispose();
			}
		}


		void UpdateUnitMeasure()
		{
			var worstValue = _dashboardItem.Min;
			var bestValue = _dashboardItem.Max;

			// When Min is not below Max only an error is logged, and drawing continues with
			// whatever factor results.
			if (worstValue >= bestValue)
				System.Diagnostics.Trace.TraceError("The scale factor cannot be evaluated because the worst and the best values are equal.");

			var dist = _dashboardItem.Max - _dashboardItem.Min;
			if (double.IsInfinity(dist) || double.IsNaN(dist))
				dist = 0;

			// Example: a 360-wide horizontal plot over Min 0 to Max 90 gives 4 drawing units per
			// scale unit.
			var count = _dashboardItem.IsHorizontal ? _boundRect.Width : _boundRect.Height;

			_unitMeasure = dist == 0 ? 0 : count / dist;
			if (double.IsInfinity(_unitMeasure) || double.IsNaN(_unitMeasure))
				_unitMeasure = 0;
		}

		/// <summary>
		/// Maps a scale value to a distance along the axis. Forward counts up from Min, and
		/// otherwise it counts back from the far edge, so with Min 0, factor 4 and width 360 the
		/// value 25 lands at 100 forward and 260 reversed. Vertical callers negate the result,
		/// because moving upward from the bottom-edge origin means negative y.
		/// </summary>
		float GetPoint(double localValue)
		{
			switch (_dashboardItem.Direction)
			{
				case Dashboard.Rendering.Bullet.Direction.Forward:
					return _dashboardItem.IsHorizontal ?
					   (float)((localValue - _dashboardItem.Min) * _unitMeasure) + _boundRect.X :
					   (float)((localValue - _dashboardItem.Min) * _unitMeasure) + _boundRect.Y;
				default:
					return _dashboardItem.IsHorizontal ?
					   _boundRect.X + _boundRect.Width - (float)((localValue - _dashboardItem.Min) * _unitMeasure) :
					   _boundRect.Y + _boundRect.Height - (float)((localValue - _dashboardItem.Min) * _unitMeasure);
			}
		}

		/// <summary>
		/// Band spanning the full plot height, from y = -Height down to the bottom edge at 0.
		/// </summary>
		RectangleF GetLocalRect(double valueFrom, double valueTo)
		{
			var xPosFrom = GetPoint(valueFrom);
			var yPos = -_boundRect.Height;
			var width = GetPoint(valueTo) - xPosFrom;
			var height = _boundRect.Height;

			return new RectangleF(xPosFrom, yPos, width, height);
		}

		/// <summary>
		/// Vertical band across the full width; its top is the negated point of valueTo, and its
		/// height is the distance between the two points.
		/// </summary>
		RectangleF GetLocalRectVertical(double valueFrom, double valueTo)
		{
			var x = 0;
			var yPosFrom = -GetPoint(valueTo);

			var width = _boundRect.Width;
			var height = -yPosFrom - GetPoint(valueFrom);
			return new RectangleF(x, yPosFrom, width, height);
		}



		/// <summary>
		/// Gives the point on the plot's centre line for a value: (point, -Height/2) when
		/// horizontal, and (Width/2, -point) when vertical.
		/// </summary>
		PointF GetValuePosition(double value)
		{
			var val = GetPoint(value);
			var posY = _dashboardItem.IsHorizontal ? val : _boundRect.Width / 2f;
			var posX = _dashboardItem.IsHorizontal ? -_boundRect.Height / 2f : -val;

			return new PointF(posY, posX);
		}

		/// <summary>
		/// Builds the target marker centred on the MarkerValue position and sized at 75% of the
		/// cross size: a line across the scale, a circle, or a closed square; any other shape gives
		/// an empty path. MarkerValue must be non-null.
		/// </summary>
		PathEx GetValueShape()
		{
			var path = new PathEx();

			var point = GetValuePosition(_dashboardItem.MarkerValue.Value);

			float maxSize;

			if (_dashboardItem.IsHorizontal)
				maxSize = _boundRect.Height * TargetFactor;
			else
				maxSize = _boundRect.Width * TargetFactor;

			switch (_dashboardItem.MarkerShape)
			{
				case MarkerShape.Line:
					var lines = _dashboardItem.IsHorizontal ?
						new[] { new PointF(point.X, point.Y - (maxSize / 2f)), new PointF(point.X, point.Y + (maxSize / 2f)) } :
						new[] { new PointF(point.X - (maxSize / 2f), point.Y), new PointF(point.X + (maxSize / 2f), point.Y) };

					path.AddLines(lines);
					break;
				case MarkerShape.Dot:
					path.AddEllipse(point.X - (maxSize / 2f), point.Y - (maxSize / 2f), maxSize, maxSize);
					break;
				case MarkerShape.Square:
					var halfSize = maxSize / 2f;
					path.AddLines(new[]{
						new PointF(point.X-halfSize,point.Y-halfSize),
						new PointF(point.X+halfSize,point.Y-halfSize),
						new PointF(point.X+halfSize,point.Y+halfSize),
						new PointF(point.X-halfSize,point.Y+halfSize)});
					path.CloseAllFigures();
					break;
			}
			return path;
		}


		void DrawTargetValue()
		{
			// A marker outside Min..Max is skipped with a trace warning.
			if (_dashboardItem.MarkerValue < _dashboardItem.Min)
			{
				System.Diagnostics.Trace.TraceWarning("The target value should be in min and max range.");
				return;
			}
			if (_dashboardItem.MarkerValue > _dashboardItem.Max)
			{
				System.Diagnostics.Trace.TraceWarning("The target value should be in min and max range.");
				return;
			}

			var shape = GetValueShape();


			// A line marker can only be stroked, so it uses the marker pen; dots and squares are
			// filled with the marker's line colour and get no outline.
			if (_dashboardItem.MarkerShape == MarkerShape.Line)
			{
				var pen = RenderHelpers.CreatePen(_canvas, _dashboardItem.MarkerStyle);
				try
				{
					_canvas.DrawAndFillPath(pen, null, shape);
				}
				finally
				{
					pen?.Dispose();
				}
			}
			else
			{
				var brush = _canvas.CreateSolidBrush(_dashboardItem.MarkerStyle.LineColor);
				try
				{
					_canvas.DrawAndFillPath(null, brush, shape);
				}
				finally
				{
					brush?.Dispose();
				}
			}
		}

		#endregion

		#region TICKS

		void DrawTicks(ITextMetricsProvider textMetrics)
		{
			var tickPen = RenderHelpers.CreatePen(_canvas, _dashboardItem.TickStyle);
			try
			{
				// Ticks run from Min in steps of Interval for as long as they do not pass Max, and
				// each label is anchored where DrawTick reports the tick ends.
				for (var val = _dashboardItem.Min; val <= _dashboardItem.Max; val += _dashboardItem.Interval)
				{
					var point = DrawTick(tickPen, val);

					if (_dashboardItem.ShowLabels)
						DrawLabel(val, point, GetAlignment(val), textMetrics);
				}

			}
			finally
			{
				tickPen?.Dispose();
			}
		}

		/// <summary>
		/// End labels are aligned so they stay inside the scale: at the start edge they align Near
		/// and at the end edge Far, swapped when reversed, while inner labels are centred.
		/// </summary>
		StringAlignmentEx GetAlignment(double tick)
		{
			var val = tick;

			if (val <= _dashboardItem.Min)
				return _dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward ? StringAlignmentEx.Near : StringAlignmentEx.Far;

			if (tick >= _dashboardItem.Max)
				return _dashboardItem.Direction == Dashboard.Rendering.Bullet.Direction.Forward ? StringAlignmentEx.Far : StringAlignmentEx.Near;

			return StringAlignmentEx.Center;
		}

		/// <summary>
		/// Draws one tick from the plot edge, the bottom when horizontal or the left when vertical,
		/// and returns the label anchor. Inside ticks point into the plot and return their base;
		/// any other mark draws outward and returns the outer end, so the label sits beyond the
		/// tick.
		/// </summary>
		PointF DrawTick(PenEx tickPen, double tickValue)
		{
			var orientationBegin = _dashboardItem.IsHorizontal ? GetPoint(tickValue) : 0;
			var orientationEnd = _dashboardItem.IsHorizontal ? 0 : -GetPoint(tickValue);

			switch (_dashboardItem.TickMark)
			{
				case TickMark.None:
					return new PointF(orientationBegin, orientationEnd);

				case TickMark.Inside:
					var xfEnd = _dashboardItem.IsHorizontal ? orientationBegin : orientationBegin + _dashboardItem.TickLength.ToTwips();
					var yfEnd = _dashboardItem.IsHorizontal ? orientationEnd - _dashboardItem.TickLength.ToTwips() : orientationEnd;

					_canvas.DrawLine(tickPen, new PointF(orientationBegin, orientationEnd), new PointF(xfEnd, yfEnd));
					return new PointF(orientationBegin, orientationEnd);
			}

			var xfOutEnd = _dashboardItem.IsHorizontal ? orientationBegin : orientationBegin - _dashboardItem.TickLength.ToTwips();
			var yfOutEnd = _dashboardItem.IsHorizontal ? orientationEnd + _dashboardItem.TickLength.ToTwips() : orientationEnd;

			_canvas.DrawLine(tickPen, new PointF(orientationBegin, orientationEnd), new PointF(xfOutEnd, yfOutEnd)); //Draw tick out
			return new PointF(xfOutEnd, yfOutEnd);
		}

		void DrawLabel(double tickValue, PointF anchor, StringAlignmentEx align, ITextMetricsProvider metricsProvider)
		{
			var text = RenderHelpers.ConvertToString(tickValue, _dashboardItem.LabelFormat);

			// Vertical labels move left by one more tick length, which matches the extra tick
			// length reserved in CalculateChartArea.
			if (!_dashboardItem.IsHorizontal)
				anchor.X = anchor.X - _dashboardItem.TickLength.ToTwips();

			DrawString(text, anchor, align, metricsProvider);
		}

		#endregion

		#region Measure
		SizeF MeasureStringSize(string text, StringAlignmentEx align, ITextMetricsProvider tmProvider)
		{
			var font = RenderHelpers.CreateFontInfo(_dashboardItem.LabelStyle);
			// The text is measured with no width or height limit, so the result is its natural
			// size.
			var size = tmProvider.MeasureString(font, text, StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);

			return new SizeF(size.Width, size.Height);
		}

		void DrawString(string text, PointF anchor, StringAlignmentEx align, ITextMetricsProvider tm)
		{
			var size = MeasureStringSize(text, align, tm);

			// Horizontal labels hang below the anchor, while vertical labels end at the anchor and
			// are centred on it vertically; alignment then shifts X by the full width or half the
			// width.
			PointF pos;
			if (_dashboardItem.IsHorizontal)
				pos = new PointF(anchor.X, anchor.Y);
			else
				pos = new PointF(anchor.X - size.Width, anchor.Y - size.Height / 2);

			if (align == StringAlignmentEx.Far)
				pos.X -= size.Width;
			else if (align == StringAlignmentEx.Center)
				pos.X -= size.Width / 2;

			var font = RenderHelpers.CreateFontInfo(_dashboardItem.LabelStyle);
			var brush = _canvas.CreateSolidBrush(_dashboardItem.LabelColor);


			try
			{
				_canvas.DrawString(text, font, brush, new RectangleF(pos, size), StringFormatEx.GetGenericTypographic);

			}
			finally
			{
				brush?.Dispose();
			}

		}
		#endregion
	}
}
