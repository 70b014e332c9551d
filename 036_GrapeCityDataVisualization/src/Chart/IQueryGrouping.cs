/*
 * A node in a tree of query groupings. Through the new keyword, item hides an inherited item
 * member and returns a _Map from string to DataValueType, with data slices and field definitions
 * alongside.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IQueryGrouping : ITreeNode<IQueryGrouping>, IGrouping<DataValueType>
    {
        new _Map<string, DataValueType> item { get; }

        IDataSlices _dataSlices { get; }

        List<IDataFieldDefinition> definitions { get; }
    }
}
