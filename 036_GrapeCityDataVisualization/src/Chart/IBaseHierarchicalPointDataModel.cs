/*
 * Point data model that is a tree node and a grouping by DataValueType. It has a root, an integer
 * depth, a value and a summary value that may each be null, a path of strings, a value definition
 * and a name.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBaseHierarchicalPointDataModel : IPointDataModel, ITreeNode<IBaseHierarchicalPointDataModel>, IGrouping<Options.DataValueType>
    {
        IRootHierarchicalPointDataModel _root();
        int _depth();

        double? _value();
        double? _getSummaryValue();
        List<string> _path();
        string _valueDefinition();
        string _name();
    }
}
