/*
 * A plot with its points, name, and x and y axis models.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	public interface IPlotModel : IDataModel, IModel
	{
		List<IPointModel> points { get; }
		string name { get; }
		IAxisModel axisX { get; }
		IAxisModel axisY { get; }
	}
}
