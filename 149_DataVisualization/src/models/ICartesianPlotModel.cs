/*
 * A Cartesian plot model that exposes its list of Cartesian series.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{

	public interface ICartesianPlotModel : IPlotModel, IDataModel, IModel
	{
		List<ICartesianSeriesModel> seriesList { get; }
	}

}
