/*
 * Gives the population standard deviation as the square root of the population variance aggregate
 * over the same items and binding.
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
    public class _PopulationStandardDeviationAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            // The variance is cast to double before the root is taken, so values 2 and 4, with a
            // variance of 1, give 1.
            return (DataValueType)TypeScript.Math.sqrt((double)(_PopulationVarianceAggregate._defaultAggregate._aggregate(items, binding)));
        }
        public static readonly _PopulationStandardDeviationAggregate _defaultAggregate = new _PopulationStandardDeviationAggregate();
    }
    #endregion
}
