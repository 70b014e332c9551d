/*
 * Counts distinct non-null bound values. For example, 1, 1, 2 gives 2.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CountDistinctAggregate
	: IAggregate
	{
		public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
		{
			// A new map is created on every call, so values seen in one aggregation never affect
			// another.
			_Map<DataValueType, int?> valuesMap = new _Map<DataValueType, int?>();
			return (DataValueType)_AggregateUtility._reduce(items, binding, (a, b) => 
			{
				if(b != null)
				{
					int? value = valuesMap._get(b);
					// A value already recorded with 1 is skipped. Any other value is recorded and
					// counted.
					if(value == null || value != 1)
					{
						valuesMap._set(b, 1);
						return new double?(((double)a) + 1);
					}
				}
				return a;
			}, new double?(0));
		}

		public static readonly _CountDistinctAggregate _defaultAggregate = new _CountDistinctAggregate();
	}
}
