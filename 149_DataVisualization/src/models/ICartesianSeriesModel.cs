/*
 * A Cartesian series with its parent plot, shape, value definition, detail value and settable
 * color.
 */
namespace DataVisualization.models
{
	public interface ICartesianSeriesModel : ISeriesModel, IDataModel, IModel
	{
		ICartesianPlotModel parent { get; }
		IShape Shape { get; }
		IValueDefinition valueDefinition { get; }
		MultiType detail { get; }
		string color { get; set; }
	}
}
