/*
 * Draws one candlestick at a single x position. It draws a vertical wick from low to high, then a
 * body BodyWidth wide centred on x that spans open to close. The body is filled with the upswing
 * or downswing backdrop and outlined with BodyBorder. SetValues supplies the coordinates and
 * DrawStyle must be set, otherwise DrawInternal draws nothing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Graphics.Style3D;
using GrapeCity.QuaveRen.Chart.Core.Settings;


namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class CandleStickShape: Shape
	{
		SeriesStyleCandle _drawStyle = null;
		float _hi;
		float _low;
		float _open;
		float _close;
		float _x;

		// drawing properties:
		public SeriesStyleCandle DrawStyle
		{ 
			get{ return _drawStyle; }
			set{ _drawStyle = value; }
		}
		
		// other methods
		public void SetValues(double x, double hi, double low, double open, double close)
		{ 
			_x = (float)x;
			// Taking the max and min means hi and low passed in either order still give a wick
			// from the smaller to the larger coordinate.
			_hi = (float)Math.Max( hi , low );
			_low = (float)Math.Min( hi , low );
			_open = (float)open;
			_close = (float)close;
		}
		
		protected override void DrawInternal(Device d)
		{
			if( _drawStyle == null )
				return;

			// draw wick:
			{ 
				GrapeCity.QuaveRen.Chart.Graphics.Line l = _drawStyle.WickLine;
				if( l != null && l.Weight > 0 && l.Color != System.Drawing.Color.Transparent )
				{
					PointF[] points = new PointF[]{ 
						new PointF(_x, _low), new PointF(_x, _hi)
					};
					d.DrawPolyline( _drawStyle.WickLine, points, false);
				}
			}

			// draw candle body:
			if( _drawStyle.BodyWidth > 0 )
			{
				// Half the body width on each side of x: for example, BodyWidth 8 puts the body
				// edges at x-4 and x+4.
				float dw = ( _drawStyle.BodyWidth / 2f );
				PointF[] points = new PointF[]{ 
					new PointF(_x-dw, _open), new PointF(_x-dw, _close), new PointF(_x+dw, _close), new PointF(_x+dw, _open)
				};

				// backdrop
				GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop backdrop = (_open < _close) ? _drawStyle.BodyUpswingBk : _drawStyle.BodyDownswingBk;
				if (backdrop!=null)
				{
					// The fill rectangle's top is the smaller of open and close, and its height is
					// their distance. So the backdrop is fitted to the same area that the polygon
					// covers.
					backdrop.GraphicsBackdrop.IsInvertedY = true;
					RectangleF backRect = new RectangleF(_x-dw, Math.Min(_open,_close), _drawStyle.BodyWidth, Math.Abs(_close-_open));
					backdrop.GraphicsBackdrop.FitToRectangle(backRect);
					// A fill is drawn only when open and close differ by more than half a unit, so
					// a flat candle shows just its border.
					if(backdrop.GraphicsBackdrop!=null && Math.Abs(_open-_close)>0.5f)
						d.DrawPolygon(backdrop.GraphicsBackdrop, points);
				}
				
				// border:
				if( _drawStyle.BodyBorder != null )
				{
					d.DrawPolyline( _drawStyle.BodyBorder, points, true);
				}
			}
		}
	}

}
