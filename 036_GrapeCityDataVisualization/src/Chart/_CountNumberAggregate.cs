/*
 * Counts bound values that are non-NaN numbers or bigints, which the average uses as its divisor.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CountNumberAggregate
	: IAggregate
	{
		public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
		{
			return (DataValueType)_AggregateUtility._reduce(items, binding, this._countNumber, new double? (0));
		}
		public static readonly _CountNumberAggregate _defaultAggregate = new _CountNumberAggregate();
		#region private

		private double? _countNumber(double? a, DataValueType b)
		{
			// For example, 1, NaN, "a" and null give a count of 1.
			if (((Functions.TypeOf(b) == "number") && !Functions.isNaN(b)) || (Functions.TypeOf(b) == "bigint"))
			{
				return new double? (((double)a) + 1);
			}
			return a;
		}

		#endregion // private
	}
}
