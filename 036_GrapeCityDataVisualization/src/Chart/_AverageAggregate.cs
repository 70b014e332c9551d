/*
 * Computes the mean of the numeric values: their sum divided by how many numeric, non-NaN values
 * there are.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AverageAggregate : IAggregate
    {
        public static readonly _AverageAggregate _defaultAggregate = new _AverageAggregate();

        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            DataValueType count = _CountNumberAggregate._defaultAggregate._aggregate(items, binding);
            // With no numeric values the result is 0, not a division by zero.
            if (count == 0)
            {
                return 0;
            }

            // For example, values 2 and 4 give 6 / 2 = 3.
            return (double)_SumAggregate._defaultAggregate._aggregate(items, binding) / (double)count;
        }
    }
}
