/*
 * An object that converts itself into an IStringObject, a pair of type and value strings.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public interface IStringifyable : IQueryInterface
	{
		IStringObject _stringify();
	}
}
