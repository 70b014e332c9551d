/*
 * A hierarchical plot model that exposes its root point.
 */
namespace DataVisualization.models
{
	internal interface IHierarchicalPlotModel : IPlotModel, IDataModel, IModel
	{
		IHierarchicalPointModel root { get; }
	}
}
