/*
 * Draws one high-low-open-close mark: a vertical line between high and low, a tick to the left at
 * the open value and a tick to the right at the close value.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Custom shape - HLOC.
	/// </summary>
	internal class HLOCShape : Shape
	{
		private SeriesStyleHLOC _drawStyle;
		private float _hi;
		private float _low;
		private float _open;
		private float _close;
		private float _x;
		/// <summary>
		/// Negative means not overridden, and DrawInternal then uses the style's TickLen.
		/// </summary>
		private float _width = -1;

		public SeriesStyleHLOC DrawStyle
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
			// Stored as given; high and low are not reordered.
			_hi = (float)hi;
			_low = (float)low;
			_open = (float)open;
			_close = (float)close;
		}

		protected override void DrawInternal(DrawingDevice d)
		{
			// nothing to draw
			if (_drawStyle == null || _drawStyle.HiloLine == null) return;

			// An overridden width is halved so the two ticks together span it; a tail of zero or
			// less draws no ticks.
			float tailSize = OverriddenWidth < 0 ? _drawStyle.TickLen
				: OverriddenWidth / 2;

			if (tailSize > 0)
			{
				if (_drawStyle.OpenLine != null)
					drawLine(d, _drawStyle.OpenLine, _x - tailSize, _open, _x, _open);
				if (_drawStyle.CloseLine != null)
					drawLine(d, _drawStyle.CloseLine, _x, _close, _x + tailSize, _close);
			}

			// draw HI-LO line
			if (_low != _hi)
				drawLine(d, _drawStyle.HiloLine, _x, _hi, _x, _low);
		}

		/// <summary>
		/// Skips null or invisible lines, so each part of the mark can be hidden on its own.
		/// </summary>
		private static void drawLine(DrawingDevice d, Line ls, float x1, float y1, float x2, float y2)
		{
			if (!GraphicUtils.LineIsNullOrInvisible(ls))
			{
				PointF[] pts = new PointF[] 
				{
					new PointF(x1, y1),
					new PointF(x2, y2)
				};
				d.DrawPolyline(ls, pts, false);
			}
		}
	}
}
