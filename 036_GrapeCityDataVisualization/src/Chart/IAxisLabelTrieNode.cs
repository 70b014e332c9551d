/*
 * Node of the axis label trie with its key list, a data domain range and a settable parent.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisLabelTrieNode : ITreeNode<IAxisLabelTrieNode>
    {
        List<DataValueType> _keys { get; }

        _DataDomain _range { get; }

        void _setParent(IAxisLabelTrieNode parent);
    }
}
