/*
 * Models the nodes of the hierarchical point tree: a root node that holds the plot data model and
 * a lazily built style, and child nodes that find their path, depth and root by walking up parent
 * links. A child's path is its parent's path plus its own key, cached on the first call. Both node
 * kinds report the identifier of the plot definition's value encoding, reached through the root.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalPointDataModel : _BaseHierarchicalPointDataModel, IHierarchicalPointDataModel
    {
        public override List<string> _path()
        {
            // Example: key B under key A under the root gives the path [A, B], and a null key adds
            // an empty string. The cached list is not rebuilt later.
            if (!(_path_ != null))
            {
                var p = new List<string>();
                ArrayExtension.push(p, _getParent()._path().toArray());
                ArrayExtension.push(p, key == null ? "" : key.toString());
                _path_ = p;
            }
            return _path_;
        }

        public override string _valueDefinition()
        {
            // Needs the plot definition's value definition to be set, since _getIdentifier is
            // called on it directly.
            return _root()._plot()._hierarchicalPlotDefinition()._valueDefinition()._getIdentifier();
        }

        public override int _depth()
        {
            // The root returns 0, so a direct child of the root is at depth 1, its child at 2.
            return _getParent()._depth() + 1;
        }

        public override IRootHierarchicalPointDataModel _root()
        {
            // Recurses up through child nodes; returns null if a parent is neither a child nor a
            // root node.
            var p= _getParent();
            if(p is _HierarchicalPointDataModel)
            {
                return (p as _HierarchicalPointDataModel)._root();
            }
            if(p is _RootHierarchicalPointDataModel)
            {
                return p as _RootHierarchicalPointDataModel;
            }
            return null;
        }

        private List<string> _path_;

        public _HierarchicalPointDataModel(string name, IBaseHierarchicalPointDataModel parent, IAggregateValueEncodingDefinition valueDefinition, IDataSlices dataSlices, DataValueType key, DataValueType value, _Map<string, DataValueType> aggregateValues) : base(name, parent, valueDefinition, dataSlices, key, value, aggregateValues)
        {
        }
    }

    public class _RootHierarchicalPointDataModel : _BaseHierarchicalPointDataModel, IRootHierarchicalPointDataModel
    {
        public override List<string> _path()
        {
            return new List<string>();
        }

        public override string _valueDefinition()
        {
            return _plot()._hierarchicalPlotDefinition()._valueDefinition()._getIdentifier();
        }

        public override int _depth()
        {
            return 0;
        }

        public override IRootHierarchicalPointDataModel _root()
        {
            return this;
        }

        public IHierarchicalPlotDataModel _plot()
        {
            return _plot_;
        }

        public Options.IDataPointStyleOption _style()
        {
            if (_style_ == null)
            {
                // Built on the first call from the plot config style through the clone maker, then
                // reused.
                _style_ = _DataPointStyleOptionCloneMaker._dataPointStyleOptionCloneMaker._cloneOf(_plot()._definition()._plotConfigOption.style);
            }
            return _style_;
        }

        private IHierarchicalPlotDataModel _plot_;

        private Options.IDataPointStyleOption _style_;

        public _RootHierarchicalPointDataModel(IHierarchicalPlotDataModel plot, string name, IBaseHierarchicalPointDataModel parent, IAggregateValueEncodingDefinition valueDefinition, IDataSlices dataSlices, DataValueType key, DataValueType value, _Map<string, DataValueType> aggregateValues) : base(name, parent, valueDefinition, dataSlices, key, value, aggregateValues)
        {
            _plot_ = plot;
        }
    }
}
