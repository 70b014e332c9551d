/*
 * A native color that exposes its red, green and blue channels as doubles.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public interface IRgbaNativeColor : INativeColor
	{
		double _red { get; }

		double _green { get; }

		double _blue { get; }
	}
}
