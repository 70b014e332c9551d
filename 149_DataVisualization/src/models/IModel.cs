/*
 * The root of the model tree: each model reports its element type and parent.
 */
namespace DataVisualization.models
{
	public interface IModel
	{
		ElementType type { get; }
		IModel parent { get; }
	}

}
