/*
 * Draws one high-low-open-close bar at x: a vertical line from hi to low, a tick of TickLen to the
 * left at open, and one to the right at close. Nothing is drawn without DrawStyle and HiloLine,
 * and ticks appear only when TickLen is positive.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Graphics.Style3D;
using GrapeCity.QuaveRen.Chart.Core.Settings;


namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class HLOCShape: Shape
	{
		SeriesStyleHLOC _drawStyle = null;
		float _hi;
		float _low;
		float _open;
		float _close;
		float _x;

		// drawing properties:
		public SeriesStyleHLOC DrawStyle
		{ 
			get{ return _drawStyle; }
			set{ _drawStyle = value; }
		}
		
		// other methods
		public void SetValues(double x, double hi, double low, double open, double close)
		{ 
			_x = (float)x;
			// Unlike the candlestick, hi and low are stored as given, without reordering.
			_hi = (float)hi;
			_low = (float)low;
			_open = (float)open;
			_close = (float)close;
		}
		
		protected override void DrawInternal(Device d)
		{
			if( _drawStyle == null || _drawStyle.HiloLine == null)
				return;

			if( _drawStyle.TickLen > 0 )
			{
				//draw OpenLine:
				if( _drawStyle.OpenLine != null )
				{
					// The open tick spans x-TickLen to x: with TickLen 4 and x 100, it runs from
					// 96 to 100.
					drawLine(d, _drawStyle.OpenLine, _x-_drawStyle.TickLen, _open, _x, _open );
				}
				//draw CloseLine:
				if( _drawStyle.CloseLine != null )
				{
					drawLine(d, _drawStyle.CloseLine, _x, _close, _x+_drawStyle.TickLen, _close );
				}
			}
			
			//draw HiloLine:
			drawLine(d, _drawStyle.HiloLine, _x, _hi, _x, _low );
		}

		/// <summary>
		/// Skips a line whose style is null, whose weight is not positive or whose color is
		/// transparent.
		/// </summary>
		void drawLine(Device d, GrapeCity.QuaveRen.Chart.Graphics.Line ls, float x1, float y1, float x2, float y2 )
		{
			if( ls != null && ls.Weight > 0 && ls.Color != System.Drawing.Color.Transparent )
			{
				PointF[] points = new PointF[]{ 
					new PointF(x1, y1), new PointF(x2, y2)
				};
				d.DrawPolyline( ls, points, false);
			}
		}
	}

}
