/*
 * Delegate shapes shared by the chart code: one turns a JSON element into a typed value using
 * deserializer settings, one reports a property change, and three walk trees, each receiving the
 * node's depth.
 */
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public delegate T _ArrayOptionConverterCallback<T>(JsonElement json, _JsonDeserializerSettings option);

    public delegate void _PropertyChangedEventHandler(_NotifyPropertyChange sender, string propertyName);

    public delegate N _TreeNodeGroupingTraverseCallback<N, T>(N parent, T treeNode, int level);

    public delegate bool _TreeNodePredicateCallback<T>(T treeNode, int level);

    public delegate void _TreeNodeTraverseCallback<T>(T treeNode, int level);
}
