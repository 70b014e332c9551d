/*
 * A Cartesian point with its parent series, dimension and nullable value.
 */
namespace DataVisualization.models
{
	internal interface ICartesianPointModel : IPointModel, IDataModel, IModel
	{
		ICartesianSeriesModel parent { get; }
		_Dimension dimension { get; }
		double? value { get; }
	}
}
