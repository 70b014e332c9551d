/*
 * Legend item base whose zero offsets keep it from stretching or taking leftover space.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class LegendMarker : ChartElement2
	{
		public override float OffsetX
		{
			get
			{
				return 0;
			}
		}
		public override float OffsetY
		{
			get
			{
				return 0;
			}
		}
	}
}
