/*
 * Aggregates one data field over data slices by passing the work to the default items-slices
 * aggregate, together with the default aggregator.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    

/**
 * @hidden
 */
    public class _DataSlicesAggregate : IDataSlicesAggregate
    { 
        public DataValueType _aggregate(IDataSlices dataSlices, IDataField dataField, Aggregate? aggregate, int? limit = null)
        {
            // A null aggregate returns null without calling anything; the slices are cast with as,
            // so slices of any other type are passed on as null.
            return (!((aggregate != null))) ? null : _ItemsDataSlicesAggregate._defaultAggregate._aggregate(_DefaultAggregator._defaultAggregator, (dataSlices as _ItemsDataSlices), dataField, (Aggregate)aggregate, limit);
        }
        public static readonly IDataSlicesAggregate _defaultAggregate = new _DataSlicesAggregate();
    }
    #endregion
}
