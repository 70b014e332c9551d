/*
 * Describes a donut sector's center, radii, start angle and sweep, plus axis swap and reversal
 * flags, as filled by the radial bar attachment agent.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class DonutAttachInfo
	{
		public IPoint center { get; set; }
		public double radius { get; set; }
		public double innerRadius { get; set; }
		public double startAngle { get; set; }
		public double sweep { get; set; }
		public bool swapAxes { get; set; }
		public bool xReversed { get; set; }
		public bool yReversed { get; set; }
	}
}
