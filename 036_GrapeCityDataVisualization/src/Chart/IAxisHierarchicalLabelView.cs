/*
 * Axis label view that is also a tree node of its own type, with a key list, an id string and a
 * settable parent.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisHierarchicalLabelView : IAxisLabelView, ITreeNode<IAxisHierarchicalLabelView>
    {
        List<DataValueType> _keys { get; }

        void _setParent(IAxisHierarchicalLabelView parent);
        string _id();
    }
}
