/*
 * Bar renderer with IsStacked100Pct on. Its default argument of 100 is clamped by PointWidth to 1,
 * which makes bars fill the whole cell width.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class PercentStackedBarRenderer : BarSeriesRenderer
	{
		public PercentStackedBarRenderer( float barGapPct ) : base( barGapPct, true )
		{
		}

		public PercentStackedBarRenderer() : this( 100f )
		{
		}
	}
}
