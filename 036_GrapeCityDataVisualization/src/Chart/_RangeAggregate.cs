/*
 * Computes a range as the max aggregate minus the min aggregate, both taken from the compare
 * aggregates.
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
    public class _RangeAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            var max = _CompareAggregate._maxAggregate._aggregate(items, binding);
            var min = _CompareAggregate._minAggregate._aggregate(items, binding);
            // When the guard holds, a null bound counts as 0, so max 9 with min null gives 9; when
            // the guard fails, the fixed value after the colon is returned instead.
            return ((((max != "")) && ((min != ""))) && ((Functions.TypeOf(max) != "object") || (Functions.TypeOf(min) != "object"))) ? (
(((max == null)) ? 0 : (double)max) - (((min == null)) ? 0 : (double)min)) : 2;
        }
        public static readonly _RangeAggregate _defaultAggregate = new _RangeAggregate();
    }
    #endregion
}
