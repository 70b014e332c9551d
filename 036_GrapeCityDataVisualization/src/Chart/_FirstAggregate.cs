/*
 * Returns the first non-null value in item order, read through the binding, or the item itself
 * asserted as a data value when there is no binding.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System;
using System.Linq;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public class _FirstAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            for (var i = 0; (i < items.Count); i = (i + 1))
            {
                var value = (binding == null) ? _ViewUtility._assertAsDataValueType(items.get(i)) : binding._getValue(items.get(i));
                // Null values are skipped, so [null, 5, 7] gives 5; an empty list, or one holding
                // only nulls, gives null.
                if ((value != null))
                {
                    return value;
                }
            }
            return null;
        }
        public static readonly _FirstAggregate _defaultAggregate = new _FirstAggregate();
    }
    #endregion
}
