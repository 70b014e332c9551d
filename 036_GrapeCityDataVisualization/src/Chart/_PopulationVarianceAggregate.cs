/*
 * Computes the population variance as the mean of the squares minus the square of the mean. It
 * uses the sum-of-squares, average and number-count aggregates.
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
    public class _PopulationVarianceAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            var sum = (double)(_SumSquareAggregate._defaultAggregate._aggregate(items, binding));
            var average = (double)(_AverageAggregate._defaultAggregate._aggregate(items, binding));
            var count = (double)(_CountNumberAggregate._defaultAggregate._aggregate(items, binding));
            // One or no numbers give 0; for 2 and 4, with a count of 2 and an average of 3, the
            // result is 20 / 2 - 3 * 3 = 1.
            return (count <= 1) ? ((DataValueType)(0)) : (sum / count - average * average);
        }
        public static readonly _PopulationVarianceAggregate _defaultAggregate = new _PopulationVarianceAggregate();
    }
    #endregion
}
