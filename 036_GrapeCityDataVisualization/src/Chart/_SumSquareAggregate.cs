/*
 * Sums squares through the shared reduce helper, starting from 0, in the same pattern as the plain
 * sum. Numbers that are not NaN add their square, a true boolean adds 1, and other values add
 * nothing.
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
    public class _SumSquareAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            return (DataValueType)_AggregateUtility._reduce<double?>((items), binding, (sum, value) => 
            {
                if (((Functions.TypeOf(value) == "number") && !Functions.isNaN((double)value)))
                {
                    // Values 2, 3 and true give 4 + 9 + 1 = 14; a true adds 1, which matches 1
                    // squared.
                    return sum.Value + ((double)value * (double)value);
                }
                else if (((Functions.TypeOf(value) == "boolean") && _ViewUtility._assertAsBoolean(value)))
                {
                    return sum.Value + 1;
                }
                else
                {
                    return sum;
                }
            }, 0);
        }
        public static readonly _SumSquareAggregate _defaultAggregate = new _SumSquareAggregate();
    }
    #endregion
}
