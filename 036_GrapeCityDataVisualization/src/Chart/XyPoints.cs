/*
 * Holds lists of x values, y values, point views and source indices, kept aligned position by
 * position by the extractor.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public class XyPoints : IXyPoints
	{
		public List<double?> xs { get; set; }
		public List<double?> ys { get; set; }

		public List<ICartesianPointView> points { get; set; }

		public List<double> index { get; set; }
	}
}
