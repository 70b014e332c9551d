/*
 * Generic tree link that gives a node's children as a list and its parent.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITreeNode<T>
    {
        List<T> _getChildren();

        T _getParent();
    }
}
