/*
 * The top node of a hierarchical point data tree, which also gives access to its hierarchical plot
 * data model through _plot.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IRootHierarchicalPointDataModel : IBaseHierarchicalPointDataModel, IPointDataModel, IDataModel, IQueryInterface, ITreeNode<IBaseHierarchicalPointDataModel>, IGrouping<DataValueType>
	{
		IHierarchicalPlotDataModel _plot();
	}
}
