/*
 * A series that holds its points and settable selected and filtered states, with filtered as a
 * double.
 */
using System.Collections.Generic;
using DataVisualization.options;

namespace DataVisualization.models
{
	public interface ISeriesModel : IDataModel, IModel
	{
		List<IPointModel> points { get; }
		bool selected { get; set; }
		double filtered { get; set; }
	}

}
