/*
 * Shaped bar renderer that always passes true for IsStacked100Pct, with the same default of 100 as
 * ShapedBarRenderer.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class PercentStackedShapedBarRenderer : ShapedBarRenderer
	{
		public PercentStackedShapedBarRenderer() : base( 100f, true )
		{
		}

		public PercentStackedShapedBarRenderer( float barGapPct )
			: base( barGapPct, true )
		{}
	}
}
