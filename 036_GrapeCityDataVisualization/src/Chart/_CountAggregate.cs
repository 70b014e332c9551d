/*
 * Counts the bound values that are not null. An empty list gives 0.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CountAggregate
	: IAggregate
	{
		public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
		{
			return (DataValueType)_AggregateUtility._reduce(items, binding, this._countValue, new double?(0.0));
		}
		public static readonly _CountAggregate _defaultAggregate = new _CountAggregate();

		#region private

		/// <summary>
		/// The running count arrives boxed as a nullable double, and one is added for each non-null
		/// value.
		/// </summary>
		private double? _countValue(double? a, DataValueType b)
		{
			if(b != null)
			{
				return new double?(((double)a) + 1);
			}
			return a;
		}

		#endregion // private
	}
}
