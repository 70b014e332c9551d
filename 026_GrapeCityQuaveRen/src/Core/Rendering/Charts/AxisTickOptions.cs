/*
 * Holds the settings used to draw axis tick marks (stroke, spacing, length, style and a gridline
 * flag) and works out from them whether any tick can be drawn at all.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class AxisTickOptions
	{
		public StrokeStyle Line { get; set; } = new StrokeStyle();
		public double Step { get; set; }
		public float TickLength { get; set; }
		public TickStyle TickStyle { get; set; }
		public bool ShowGridlines { get; set; } = true;

		public bool IsVisible
		{
			get
			{
				if (TickStyle == TickStyle.None)
					return false;
				// `!(Step > 0d)` rejects zero, negative values and NaN alike, because NaN fails
				// every comparison. A missing line, or one whose style is None, also hides the
				// ticks.
				if (!(Step > 0d) || Line == null || Line.Style == LineStyle.None)
					return false;
				return TickLength > 0f;
			}
		}
	}
}
