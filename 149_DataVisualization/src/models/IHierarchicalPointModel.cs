/*
 * A tree node with a name, depth, value and children. Its color is redeclared with new, which
 * hides IPointModel.color.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	internal interface IHierarchicalPointModel : IPointModel, IDataModel, IModel
	{
		string name { get; }
		double depth { get; }
		double value { get; }
		new string color { get; }
		List<IHierarchicalPointModel> children { get; }
	}
}
