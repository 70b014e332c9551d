/*
 * A query item: a string-keyed map of DataValueType values, together with its data slices.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IQueryItem
    {
        _Map<string, DataValueType> item { get; }

        IDataSlices _dataSlices { get; }
    }
}
