/*
 * Draws one candlestick at a projected x: a vertical wick from low to high, and a rectangular body
 * between open and close. The body is filled with an upswing or downswing backdrop and outlined by
 * the body border. Callers set DrawStyle, optionally set OverriddenWidth, and call SetValues
 * before rendering. With no style, nothing is drawn.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

	//// Symbol node for Candle Stick
	internal class CandlestickSymbol : ChartShape
	{
		private CandlestickStyle style;
		private float high;
		private float low;
		private float open;
		private float close;
		private float x;
		/// <summary>
		/// A negative value means no override, so RenderTo falls back to the style's body width.
		/// </summary>
		private float overriddenWidth = -1f;

		public CandlestickStyle DrawStyle
		{
			get { return style; }
			set { style = value; }
		}

		public float OverriddenWidth
		{
			get { return overriddenWidth; }
			set { overriddenWidth = value; }
		}

		public void SetValues(double x, double hi, double low, double open, double close)
		{
			this.x = (float)x;
			// hi and low are swapped if needed, so high is never below low.
			high = (float)System.Math.Max(hi, low);
			this.low = (float)System.Math.Min(hi, low);
			this.open = (float)open;
			this.close = (float)close;
		}

		protected override void RenderTo(ProjectedDeviceBase d)
		{
			if (style == null)
			{
				return;
			}

			bool wickVisible = !GeometryUtils.LineIsNullOrInvisible(style.WickLine);
			// A zero-length wick is not stroked.
			if (wickVisible && low != high)
			{
				var points = new[] { new PointF(x, low), new PointF(x, high) };
				d.StrokePolyline(style.WickLine, points, false);
			}

			float width = OverriddenWidth < 0f ? style.BodyWidth : OverriddenWidth;
			if (width > 0f)
			{
				float half = width / 2f;
				var shape = new[]
				{
					new PointF(x - half, open), new PointF(x - half, close),
					new PointF(x + half, close), new PointF(x + half, open)
				};
				// open < close picks the upswing backdrop; equal or falling values take the
				// downswing one.
				BackdropElement bk = open < close ? style.BodyUpswingBk : style.BodyDownswingBk;
				if (bk != null && bk.GraphicsBackdrop != null)
				{
					// The backdrop is locked and fitted to the body rectangle before filling, so
					// its fill spans exactly this body.
					bk.GraphicsBackdrop.IsLocked = true;
					var boundRect = new RectangleF(
						x - half,
						System.Math.Min(open, close),
						width,
						System.Math.Abs(close - open));
					bk.GraphicsBackdrop.FitToRectangle(boundRect);
					// Bodies no taller than half a unit are not filled, but the border below is
					// still stroked.
					if (bk.GraphicsBackdrop != null && System.Math.Abs(open - close) > 0.5f)
					{
						d.FillPolygonStyled(bk.GraphicsBackdrop, shape);
					}
				}

				if (style.BodyBorder != null)
				{
					d.StrokePolyline(style.BodyBorder, shape, true);
				}
			}
		}
	}
}
