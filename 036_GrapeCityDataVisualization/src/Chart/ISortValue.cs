/*
 * Anything that yields a data value to sort by.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public interface ISortValue
	{
		DataValueType _getSortValue();
	}
}
