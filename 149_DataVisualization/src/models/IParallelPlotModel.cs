/*
 * A parallel plot model that exposes its list of parallel series.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{

	public interface IParallelPlotModel : IPlotModel, IDataModel, IModel
	{
		List<IParallelSeriesModel> seriesList { get; }

	}
}
