/*
 * Builds a tree of point models for hierarchical charts from one grouped query over the data
 * source, and exposes that tree as a flat point list. The _HierarchicalPlotDataModel constructor
 * calls _createPoints. That method groups all rows under one synthetic group and then by each
 * detail field in turn. It then walks the grouping tree, placing one _HierarchicalPointDataModel
 * per group under a _RootHierarchicalPointDataModel. Each node turns its aggregated value into a
 * nullable double when it is built and sums its subtree lazily. When no sort is configured, the
 * constructor then reorders children by descending value, and _points lists every node in
 * pre-order.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Abstract tree node that holds a group's name, key, converted value, parent and children;
    /// subclasses supply depth, root and path. The children list starts empty and is filled from
    /// outside through _getChildren(), as _createPoints does.
    /// </summary>
    public abstract class _BaseHierarchicalPointDataModel : _PointDataModel, IBaseHierarchicalPointDataModel, IPointDataModel, IDataModel, IQueryInterface, ITreeNode<IBaseHierarchicalPointDataModel>, IGrouping<GrapeCity.DataVisualization.Options.DataValueType>
    {
        private readonly string _name_;
        private readonly IAggregateValueEncodingDefinition _valueDefinition_;
        private double? _value_;
        /// <summary>
        /// Cache for _getSummaryValue. A computed null is not kept, so a leaf whose value is null
        /// recomputes on every call.
        /// </summary>
        private double? _summaryValue;
        private readonly List<IBaseHierarchicalPointDataModel> _children;
        public GrapeCity.DataVisualization.Options.DataValueType key { get; private set; }
        private readonly IBaseHierarchicalPointDataModel _parent;

        public abstract List<string> _path();
        public abstract string _valueDefinition();
        public _BaseHierarchicalPointDataModel(string name, IBaseHierarchicalPointDataModel parent, IAggregateValueEncodingDefinition valueDefinition, IDataSlices dataSlices, GrapeCity.DataVisualization.Options.DataValueType key, GrapeCity.DataVisualization.Options.DataValueType value, _Map<string, GrapeCity.DataVisualization.Options.DataValueType> aggregateValues) : base(dataSlices, aggregateValues)
        {
            this._name_ = name;
            this.key = key;
            this._children = new List<IBaseHierarchicalPointDataModel>();
            this._valueDefinition_ = valueDefinition;
            // Must come after _valueDefinition_ is assigned, because _storeValue reads it to
            // decide whether to write the raw value into the item.
            this._value_ = this._storeValue(value);
            this._summaryValue = default(double?);
            this._parent = parent;
        }

        public string _name() => this._name_;
        public double? _value() => this._value_;

        /// <summary>
        /// An internal node adds up its children's summaries recursively and skips nulls; a leaf
        /// returns its own value. Example: children with summaries 4, null and 6 give 10, and
        /// children that are all null give 0, not null. The result is cached after the first
        /// non-null computation, so children added later are not counted.
        /// </summary>
        public double? _getSummaryValue()
        {
            if (!(this._summaryValue != null))
            {
                var children = this._getChildren();
                if (children.Count > 0)
                {
                    this._summaryValue = 0;
                    foreach (var i in children)
                    {
                        var childSummaryValue = i._getSummaryValue();
                        if (childSummaryValue != null)
                            this._summaryValue = this._summaryValue + childSummaryValue;
                    }
                }
                else
                    this._summaryValue = this._value();
            }
            return this._summaryValue;
        }

        private double? _storeValue(GrapeCity.DataVisualization.Options.DataValueType a)
        {
            if (this._valueDefinition_ != null)
            {
                // Writes the raw, unconverted value into the point's item under the value field's
                // name, so lookups by field name see the original data value.
                var dict = this._item();
                var name = this._valueDefinition_._getDataFieldDefinition()._dataField._name;
                dict.set(name, a);
            }
            return this._convertValue(a);
        }

        /// <summary>
        /// Converts a data value to a number. Null or undefined gives null, a date gives its
        /// valueOf, a boolean gives 1 or 0, a negative number gives null, and anything else is
        /// cast. Example: -3 gives null and true gives 1.
        /// </summary>
        private double? _convertValue(GrapeCity.DataVisualization.Options.DataValueType a)
        {
            double? result = default;
            if (_DataValueTypeUtility.isNullOrUndefined(a)) return result = default(double?);
            if (_DataValueTypeUtility.isDate(a)) return ((GrapeCity.DataVisualization.TypeScript.Date)a).valueOf();
            if (_DataValueTypeUtility.isBoolean(a)) return _DataValueTypeUtility.isTrue(a) ? 1 : 0;
            if (_DataValueTypeUtility.isNumber(a))
            {
                // Negative numbers become null, so they add nothing to a parent's summary and sort
                // as 0 in the constructor.
                if (_DataValueTypeUtility.toNumber(a) < 0) return result;
            }
            return (double?)a;
        }

        public List<IBaseHierarchicalPointDataModel> _getChildren() => this._children;
        public IBaseHierarchicalPointDataModel _getParent() => this._parent;
        public abstract int _depth();
        public abstract IRootHierarchicalPointDataModel _root();
    }

    public class _HierarchicalPlotDataModel : _PlotDataModel, IHierarchicalPlotDataModel, IPlotDataModel, IDataModel, IQueryInterface
    {
        private readonly IRootHierarchicalPointDataModel _root_;
        /// <summary>
        /// Rebuilt on every call by flattening the tree from the root; the result is empty when no
        /// root was created.
        /// </summary>
        public override List<IPointDataModel> _points() => this._getPoints(this._root());
        public IRootHierarchicalPointDataModel _root() => this._root_;

        public _HierarchicalPlotDataModel(IDataSource dataSource, IPlotDefinition definition) : base(dataSource, definition)
        {
            this._root_ = this._createPoints(dataSource);
            var detailsDef = this._hierarchicalPlotDefinition()._detailDefinition();
            if (this._root_ != null)
            {
                if (detailsDef != null)
                {
                    // Runs only when neither sort definition is set. It visits every node, root
                    // included, and sorts its children by descending value, treating null as 0.
                    // Example: child values 2, null and 5 end up ordered 5, 2, null.
                    if (detailsDef._sortDefinition == null && detailsDef._dataSliceSortDefinition == null)
                    {
                        var rootNodes = new List<IBaseHierarchicalPointDataModel>();
                        rootNodes.Add(this._root_);
                        _TreeNodeUtility._traverseDFS<IBaseHierarchicalPointDataModel>(rootNodes,
                            (a, b) => a._getChildren().sort((x, y) => (y._value() ?? 0) - (x._value() ?? 0)), 0);
                    }
                }
            }
        }

        public IHierarchicalPlotDefinition _hierarchicalPlotDefinition() => this._definition() as IHierarchicalPlotDefinition;

        private List<IPointDataModel> _getPoints(IBaseHierarchicalPointDataModel a)
        {
            if (a == null)
                return new List<IPointDataModel>();
            // Pre-order: a node comes before its descendants, and each child's whole subtree is
            // appended before the next sibling. Example: root R with children A (which has child
            // A1) and B yields R, A, A1, B.
            var result = new List<IPointDataModel>() { a };
            using (var i = a._getChildren().GetEnumerator())
            {
                while (i.MoveNext())
                {
                    var c = i.Current;
                    if (c != null)
                        result.push(this._getPoints(c).toArray());
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when there is no value definition, when there are no detail fields, or when
        /// the query does not produce exactly one top group.
        /// </summary>
        protected IRootHierarchicalPointDataModel _createPoints(IDataSource dataSource)
        {
            IRootHierarchicalPointDataModel rootPoint = default;
            IStringFormatting stringFormatting;
            var plotDef = this._hierarchicalPlotDefinition();
            var valueDefinition = plotDef._valueDefinition();
            if (valueDefinition == null) return null;
            stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, plotDef._pluginCollection);
            var detailsDef = plotDef._detailDefinition();
            List<IDataFieldDefinition> dataFieldDefinitions;
            if (detailsDef != null && detailsDef._dataFieldDefinitions.Count > 0)
            {
                dataFieldDefinitions = detailsDef._dataFieldDefinitions;
                string tempKeyName;
                tempKeyName = "key_90af03bec0564a1eb28d2099dba556c2";
                var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, this._definition()._pluginCollection);
                var orderByOptions = new List<GrapeCity.DataVisualization.Options.QueryOrderByOption>();
                // Rows are ordered by the first detail field, using the data-slice sort
                // definition.
                orderByOptions.push(new GrapeCity.DataVisualization.Options.QueryOrderByOption(detailsDef._dataSliceSortDefinition, dataFieldDefinitions[0]));
                // Synthetic grouping field. If its name already exists in the schema, the loop
                // appends 1, 2 and so on until the name is free, so it cannot clash with a real
                // field. Grouping by it first puts every row into a single group, which becomes
                // the root.
                var nullDataField = new _NullDataField(tempKeyName, null);
                var d = 0.0;
                while (dataSource._schema._fields.get(nullDataField._name) != null)
                {
                    d = d + 1;
                    nullDataField = new _NullDataField(tempKeyName + d.ToString(), null);
                }
                var nullDataFieldDefinition = new _DataFieldDefinition(nullDataField);
                var groupByOptions = new List<GrapeCity.DataVisualization.Options.QueryGroupByOption>();
                groupByOptions.push(new GrapeCity.DataVisualization.Options.QueryGroupByOption(new _GroupingDefinition(nullDataFieldDefinition)));
                foreach (var i in dataFieldDefinitions)
                {
                    // Adds one grouping level per detail field, in order, each using the detail
                    // sort definition.
                    groupByOptions.push(new GrapeCity.DataVisualization.Options.QueryGroupByOption(new _GroupingDefinition(i, detailsDef._sortDefinition)));
                }
                var aggregateValueDefinition = valueDefinition._getDataFieldDefinition();
                var aggregateOptions = new List<GrapeCity.DataVisualization.Options.QueryAggregateOption>();
                var aggregateValueAggregate = valueDefinition._getAggregate();
                // With no aggregate configured, values are summed.
                if (aggregateValueAggregate == null)
                    aggregateValueAggregate = GrapeCity.DataVisualization.Options.Aggregate.Sum;
                // Result column name built from the aggregate's name, a fixed marker and the field
                // name. The same name is used to read the value back from each grouping's item.
                var aggregateValueNameInData = _AggregateUtility.toString(aggregateValueAggregate.Value) + "_90027ee48d6647baa245b8a2b6466d4b" + aggregateValueDefinition._dataField._name;
                aggregateOptions.push(new GrapeCity.DataVisualization.Options.QueryAggregateOption(aggregateValueDefinition, aggregateValueAggregate.Value, aggregateValueNameInData));
                // Also sums each detail field and adds the text, tooltip and legend aggregates, so
                // these appear in every grouping's item.
                aggregateOptions.push(this._buildHierarchicalDetailsQueryAggregateOptions(dataFieldDefinitions).toArray());
                aggregateOptions.push(this._buildTextQueryAggregateOptions().toArray());
                aggregateOptions.push(this._buildTooltipQueryAggregateOptions().toArray());
                aggregateOptions.push(this._buildLegendQueryAggregateOptions().toArray());
                var queryResult = query.orderBy(orderByOptions).groupBy(groupByOptions).aggregate(aggregateOptions).query();
                // The synthetic first grouping should give exactly one group; any other count
                // leaves rootPoint null.
                if (queryResult.groups.Count == 1)
                {
                    var rootQueryGrouping = queryResult.groups[0];
                    // The root has an empty name, no parent and a null key, and takes its value
                    // from the single top group.
                    rootPoint = new _RootHierarchicalPointDataModel(this, "", null, valueDefinition, dataSource._slice(), null, rootQueryGrouping.item._get(aggregateValueNameInData), rootQueryGrouping.item);
                    // The callback gets a parent node, a grouping and its depth. It creates the
                    // node, attaches it to the parent and returns it; a null parent yields null.
                    _TreeNodeUtility._traverseGrouping<IBaseHierarchicalPointDataModel, IQueryGrouping>(rootQueryGrouping._getChildren(), rootPoint, 0, (a, grouping, currDepth) =>
                    {
                        if (a == null) return null;
                        var name = default(string);
                        // currDepth indexes the detail fields, so depth 0 uses the first detail
                        // field's format.
                        var g = dataFieldDefinitions[currDepth]._format;
                        // The name comes from the field's format when string formatting is
                        // available; otherwise it is the key's text, or a fixed marker when the
                        // key is null.
                        if (stringFormatting != null) name = stringFormatting.format(g, (grouping).key, null);
                        else name = grouping.key == null ? "null_0eadde37a4844496962f41b816ed2c57" : grouping.key.toString();
                        var node = new _HierarchicalPointDataModel(name, a, valueDefinition, grouping._dataSlices, grouping.key, grouping.item._get(aggregateValueNameInData), grouping.item);
                        a._getChildren().push(node);
                        return node;
                    });
                }
            }
            return rootPoint;
        }
        /// <summary>
        /// One Sum aggregate per detail field, each stored under its own generated column name.
        /// </summary>
        protected List<GrapeCity.DataVisualization.Options.QueryAggregateOption> _buildHierarchicalDetailsQueryAggregateOptions(List<IDataFieldDefinition> dataFieldDefinitions)
        {
            var result = new List<GrapeCity.DataVisualization.Options.QueryAggregateOption>();
            foreach (var i in dataFieldDefinitions)
            {
                GrapeCity.DataVisualization.Options.Aggregate aggregate = GrapeCity.DataVisualization.Options.Aggregate.Sum;
                var aggregateValueNameInData = _AggregateUtility.toString(aggregate) + "_3c097e9670f4473d9a983f8edb54163b" + i._dataField._name;
                result.push(new GrapeCity.DataVisualization.Options.QueryAggregateOption(i, aggregate, aggregateValueNameInData));
            }
            return result;
        }
    }
}
