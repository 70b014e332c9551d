/*
 * A legend with its parent plot area, title, shape and integer kind.
 */
namespace DataVisualization.models
{
	public interface ILegendModel : IModel
	{
		IPlotAreaModel parent { get; }
		string title { get; }
		IShape Shape { get; }
		int kind { get; }
	}
}
