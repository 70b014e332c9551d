/*
 * Differs from StackedAreaRenderer only by setting IsStacked100Pct in its constructor.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class PercentStackedAreaRenderer : StackedAreaRenderer
	{
		public PercentStackedAreaRenderer()
		{
			this.IsStacked100Pct = true;
		}
	}
}
