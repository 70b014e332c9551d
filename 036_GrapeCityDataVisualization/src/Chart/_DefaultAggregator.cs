/*
 * Computes an aggregate over a list of items, reading each value through the optional binding or
 * using the item itself. Mode and Median go through a pre-check first. Every other aggregate, and
 * Mode or Median when the pre-check does not return, is looked up in the default aggregate
 * function table and run there.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public class _DefaultAggregator : IAggregator
    { 
        // Default implementation for Aggregator.aggregate.
        public DataValueType _aggregate(Aggregate aggregate, List<object> items, IBinding<DataValueType> binding = null)
        {
            // For Mode and Median, an empty list, or one where every value is null, yields null.
            if (((aggregate == Aggregate.Mode) || (aggregate == Aggregate.Median)))
            {
                var valid = false;
                foreach (var item in items)
                {
                    if (((binding == null) ? item : binding._getValue(item)) != null)
                    {
                        valid = true;
                        break;
                    }
                }
                if (!valid)
                {
                    return null;
                }
                // This second scan stops at the first value that fails the test; the fixed result
                // below is returned only if no value fails.
                var hasNumber = true;
                foreach (var item in items)
                {
                    var value = ((binding == null) ? item : binding._getValue(item));
                    if (((value == null) || ((Functions.TypeOf(value) != "number") || !Functions.isNaN(value))))
                    {
                        hasNumber = false;
                        break;
                    }
                }
                if (hasNumber)
                {
                    return (DataValueType)(2);
                }
            }
            // If the table has no function for this aggregate, the ternary throws an AssertError
            // instead of returning.
            var agg = _AggregateFunctions._defaultAggregateFunctions._getAggregateFunction((Aggregate)aggregate);
            return ((agg != null)) ? agg._aggregate(items, binding) : throw new AssertError(ErrorCode.UnknownAggregate, aggregate);
        }
        public static readonly _DefaultAggregator _defaultAggregator = new _DefaultAggregator();
    }
    #endregion
}
