/*
 * Draws one OHLC bar at a projected x: a vertical high-low line, an open tick to its left and a
 * close tick to its right. Callers set DrawStyle, optionally set OverriddenWidth, and call
 * SetValues before rendering. Without a style or a HiloLine, nothing is drawn, ticks included.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

	//// Symbol node for OHLC
	internal class OhlcSymbol : ChartShape
	{
		private OhlcStyle style;
		private float high;
		private float low;
		private float open;
		private float close;
		private float x;
		/// <summary>
		/// A negative value means no override, so RenderTo uses the style's tick length.
		/// </summary>
		private float overriddenWidth = -1f;

		public OhlcStyle DrawStyle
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
			// high and low are stored as given, without reordering.
			high = (float)hi;
			this.low = (float)low;
			this.open = (float)open;
			this.close = (float)close;
		}

		protected override void RenderTo(ProjectedDeviceBase d)
		{
			if (style == null || style.HiloLine == null)
			{
				return;
			}

			float width = OverriddenWidth;
			// An override sets the tick length to half the width, so width 10 gives ticks of 5 on
			// each side.
			float tickLength = width < 0f ? style.TickLen : OverriddenWidth / 2f;
			if (tickLength > 0f)
			{
				if (style.OpenLine != null)
				{
					DrawLine(
						d,
						style.OpenLine,
						x - tickLength,
						open,
						x,
						open);
				}

				if (style.CloseLine != null)
				{
					DrawLine(
						d,
						style.CloseLine,
						x,
						close,
						x + tickLength,
						close);
				}
			}

			// A zero-length high-low line is skipped.
			if (low != high)
			{
				DrawLine(
					d,
					style.HiloLine,
					x,
					high,
					x,
					low);
			}
		}

		private static void DrawLine(ProjectedDeviceBase d, StrokeStyle ls, float x1, float y1, float x2, float y2)
		{
			// Null or invisible strokes are skipped, so each line of the bar is optional.
			if (!GeometryUtils.LineIsNullOrInvisible(ls))
			{
				var points = new[] { new PointF(x1, y1), new PointF(x2, y2) };
				d.StrokePolyline(ls, points, false);
			}
		}
	}
}
