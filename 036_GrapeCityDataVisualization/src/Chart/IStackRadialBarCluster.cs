/*
 * A stacked cluster in a radial bar chart, described by start angle, sweep, radius, inner radius
 * and center, which maps a point's angle and radius to a coordinate.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IStackRadialBarCluster : IStackClusterView
	{
		double _startAngle();
		double _sweep();
		double _radius();
		double _innerRadius();

		IPoint _center();

		IPoint _getPointCoordOnStackRadialBarCluster(double pointAngle, double pointRadius);
	}
}
