/*
 * A plot area placed by row and column, holding its legends, plots and shape.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	public interface IPlotAreaModel : IModel
	{
		IDvModel parent { get; }
		double row { get; }
		double column { get; }
		List<ILegendModel> legends { get; }
		List<IPlotModel> plots { get; }
		IShape Shape { get; }
	}
}
