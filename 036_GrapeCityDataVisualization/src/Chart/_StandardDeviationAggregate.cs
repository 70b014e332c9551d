/*
 * Gives the sample standard deviation as the square root of the variance aggregate.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 * @eitherContextTypes chart
 */
    public class _StandardDeviationAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            // For 2 and 4 the variance is 2, so the result is about 1.414.
            return (DataValueType)TypeScript.Math.sqrt((double)(_VarianceAggregate._defaultAggregate._aggregate(items, binding)));
        }
        public static readonly _StandardDeviationAggregate _defaultAggregate = new _StandardDeviationAggregate();
    }
    #endregion
}
