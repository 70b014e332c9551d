/*
 * Trie of axis labels in which each insert takes a tick and its list of keys, and nodes can be
 * walked in post order or depth first with the same callback type.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelTrie
    {
        void _insert(double tick, List<DataValueType> keys);
        void _traversePostOrder(_TreeNodeTraverseCallback<IAxisLabelTrieNode> callback);
        void _traverseDFS(_TreeNodeTraverseCallback<IAxisLabelTrieNode> callback);
    }
}
