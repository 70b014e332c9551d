/*
 * Holds one flat query result: an item map that starts empty and that the query fills with field
 * and aggregate values, plus the slice set the result covers.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryItem : IQueryItem
    {
        public _Map<string, DataValueType> item { get; private set; }
        public IDataSlices _dataSlices { get; private set; }

        public _ItemsQueryItem(_ItemsDataSlices dataSlices)
        {
            this._dataSlices = dataSlices;
            this.item = new _Map<string, DataValueType>();
        }
    }
}
