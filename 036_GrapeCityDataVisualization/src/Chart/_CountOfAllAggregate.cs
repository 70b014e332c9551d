/*
 * Returns the raw item count, ignoring the binding, so null and non-numeric items are counted too.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CountOfAllAggregate
	: IAggregate
	{
		public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
		{
			return items.Count;
		}
		public static readonly _CountOfAllAggregate _defaultAggregate = new _CountOfAllAggregate();
	}

}
