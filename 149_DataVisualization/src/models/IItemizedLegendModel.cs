/*
 * A legend model that lists its individual legend item models.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	internal interface IItemizedLegendModel : ILegendModel, IModel
	{
		List<ILegendItemModel> items { get; }
	}
}
