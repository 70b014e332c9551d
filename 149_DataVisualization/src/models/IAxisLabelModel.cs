/*
 * An axis label model with a settable hover state.
 */
namespace DataVisualization.models
{
	internal interface IAxisLabelModel : IModel
	{
		bool hover { get; set; }
	}
}
