/*
 * A single legend entry with title, size, color and shape. It has settable filtered, selected and
 * hover states, and relatedModels() returns the models linked to it.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	internal interface ILegendItemModel : IModel
	{
		IItemizedLegendModel parent { get; }
		string title { get; }
		double size { get; }
		string color { get; }
		string shape { get; }
		bool filtered { get; set; }
		bool selected { get; set; }
		bool hover { get; set; }
		List<IModel> relatedModels();
	}
}
