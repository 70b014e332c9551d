/*
 * A parallel point with its parent series and dimension name.
 */
namespace DataVisualization.models
{
	public interface IParallelPointModel : IPointModel, IDataModel, IModel
	{
		IParallelSeriesModel parent { get; }
		string dimension { get; }
	}
}
