/*
 * Computes the sample variance by scaling the population variance by count / (count - 1), with the
 * count taken from the number-count aggregate.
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
    public class _VarianceAggregate : IAggregate
    { 
        public DataValueType _aggregate(List<object> items, IBinding<DataValueType> binding)
        {
            var count = (double)(_CountNumberAggregate._defaultAggregate._aggregate(items, binding));
            // One or no numbers give 0, which also keeps count - 1 from being zero; for 2 and 4
            // the result is 1 * 2 / 1 = 2.
            return (count <= 1) ? ((DataValueType)(0)) : ((double)(_PopulationVarianceAggregate._defaultAggregate._aggregate(items, binding)) * count / (count - 1));
        }
        public static readonly _VarianceAggregate _defaultAggregate = new _VarianceAggregate();
    }
    #endregion
}
