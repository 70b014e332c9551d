namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents 100% stacked area chart.
	/// </summary>
	internal sealed class StackedAreaDataRenderer : AreaDataRenderer
	{
		public StackedAreaDataRenderer()
		{
			// Values are rescaled to percentages of each category total by the base stacked
			// renderer.
			IsStacked100Pct = true;
		}
	}
}
