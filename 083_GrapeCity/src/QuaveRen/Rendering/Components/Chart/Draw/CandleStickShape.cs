using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Custom shape - candle stick.
	/// </summary>
	internal class CandleStickShape : Shape
	{
		private SeriesStyleCandle _drawStyle;
		private float _hi;
		private float _low;
		private float _open;
		private float _close;
		private float _x;
		private float _width = -1;

		public SeriesStyleCandle DrawStyle
		{
			get { return _drawStyle; }
			set { _drawStyle = value; }
		}

		public float OverriddenWidth
		{
			get { return _width; }
			set { _width = value; }
		}

		public void SetValues(double x, double hi, double low, double open, double close)
		{
			_x = (float)x;
			// High and low are swapped if given reversed, so the wick always spans low to high.
			_hi = (float)Math.Max(hi, low);
			_low = (float)Math.Min(hi, low);
			_open = (float)open;
			_close = (float)close;
		}

		protected override void DrawInternal(DrawingDevice d)
		{
			// there is noting to draw
			if (_drawStyle == null) return;

			bool drawWick = !GraphicUtils.LineIsNullOrInvisible(_drawStyle.WickLine);

			// draw the wick
			if (drawWick && _low != _hi)
			{
				PointF[] pts = new PointF[] 
					{
						new PointF(_x, _low),
						new PointF(_x, _hi)
					};
				d.DrawPolyline(_drawStyle.WickLine, pts, false);
			}

			// A negative OverriddenWidth, the default -1, means the style's BodyWidth is used.
			float bw = OverriddenWidth < 0 ? _drawStyle.BodyWidth : OverriddenWidth;
			// draw the body
			if (bw > 0)
			{
				//drawing the body is a little confusing, because we are working 
				//in chart coordinates, remember that y values increase
				//from bottom to top when you are using chart coordinate system.
				float hbw = bw / 2;
				PointF[] pts = new PointF[] 
					{ 
						new PointF(_x - hbw, _open), 
						new PointF(_x - hbw, _close),
						new PointF(_x + hbw, _close),
						new PointF(_x + hbw, _open) 
					};
				// Y grows upward in chart coordinates, so close above open is an upswing.
				Backdrop backdrop = (_open < _close) ? _drawStyle.BodyUpswingBk
					: _drawStyle.BodyDownswingBk;
				if (backdrop != null)
				{
					backdrop.GraphicsBackdrop.IsInvertedY = true;
					RectangleF bounds = new RectangleF(_x - hbw, Math.Min(_open, _close), bw, Math.Abs(_close - _open));
					backdrop.GraphicsBackdrop.FitToRectangle(bounds);
					// Bodies with open and close within 0.5 units get no fill, only the border.
					if (backdrop.GraphicsBackdrop != null && Math.Abs(_open - _close) > 0.5f)//prevents exceptions in XP
						d.DrawPolygon(backdrop.GraphicsBackdrop, pts);
				}

				if (_drawStyle.BodyBorder != null)
					d.DrawPolyline(_drawStyle.BodyBorder, pts, true);
			}
		}
	}
}
