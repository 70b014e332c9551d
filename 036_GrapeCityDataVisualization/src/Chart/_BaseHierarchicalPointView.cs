/*
 * Builds a tree of point views that mirrors a hierarchical data model, with each view creating its
 * child views while it is being constructed, so the whole subtree exists once the root is built.
 * Each view exposes its node's path, depth, key, value and cached summary value, and computes its
 * share of the value against its siblings, against every node at the same depth, or against the
 * root. Data labels and tooltips choose a custom or a default template, parse it with the default
 * template engine and evaluate it against a token proxy and this view. This view also answers
 * token, identifier and default-format lookups during that evaluation. Traversal and selection
 * checks walk the `_children` list depth-first.
 */
using System.Linq;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _BaseHierarchicalPointView<TOwnerView, TParentView> : _BasePointView<TOwnerView, IBaseHierarchicalPointDataModel>, IHierarchicalPointView, ITokenProxy, IIdentifierProxy, ITextFormatProxy
        where TOwnerView : IHierarchicalPlotView where TParentView : IHierarchicalPointView
    {
        /// <summary>
        /// The parent view is stored before the children are built. The children come from the
        /// abstract `_createChildView`, which runs during base construction, before any derived
        /// constructor body has assigned its fields.
        /// </summary>
        public _BaseHierarchicalPointView(TOwnerView ownerView, TParentView parentPointView,IBaseHierarchicalPointDataModel dataModel, IPointStyleBuilder pointStyleBuilder) : base(ownerView, dataModel, pointStyleBuilder)
        {
            // A null parent marks the root. The `parent` property and all three percentage methods
            // branch on this.
            this._parentPointView = parentPointView;

            this._children = _initChildren(dataModel);
        }

        /// <summary>
        /// 用于进行 Identity 计算的字符串
        /// </summary>
        protected override string _createIdentityContent()
        {
            // The identity text is the detail field names up to this point's depth, followed by
            // its path segments, with a leading slash. For example, with detail fields Region and
            // City, depth 1 and path ["East"], the input is "/Region/East".
            var str = _detailDefinitionLimitPath() + "/" + this._data._path().join("/");
            return _IdentityUtility._createIdentity("/" + str);
        }

        /// <summary>
        /// Model children are visited in order. A child for which the factory returns null is
        /// dropped, so `_children` can be shorter than the model's child list.
        /// </summary>
        private List<IHierarchicalPointView> _initChildren(IBaseHierarchicalPointDataModel dataModel)
        {
            var result = new List<IHierarchicalPointView>();
            foreach (var dataModel1 in dataModel._getChildren())
            {
                var child = _createChildView(dataModel1);
                if(child != null)
                {
                    result.push(child);
                }
            }
            return result;
        }

        /// <summary>
        /// Subclasses create the concrete child view here. Returning null leaves that data node
        /// without a view.
        /// </summary>
        protected abstract IHierarchicalPointView _createChildView(IBaseHierarchicalPointDataModel dataModel);

        /// <summary>
        /// Returns the names of the first `depth` detail fields joined by "/", or an empty string
        /// when the plot has no detail definition.
        /// </summary>
        private string _detailDefinitionLimitPath()
        {
            var definition = this._ownerView._getHierarchicalPlotDefinition()._detailDefinition();
            if (definition != null)
            {
                var definitions = definition._dataFieldDefinitions.slice(0, _data._depth());
                return definitions.map(x => x._dataField._name).join("/");
            }
            return "";
        }

        /// <summary>
        /// 获取 Point 对应的数据值
        /// </summary>
        public double _getDataValue()
        {
            // Zero is passed to `_toNonNullNumber` as the fallback for a missing value. All three
            // percentage methods sum this value.
            return _data._value()._toNonNullNumber(0);
        }
        /// <summary>
        /// 获取 Point 对应的聚合数据值
        /// </summary>
        public double _getDataSummaryValue()
        {
            // The summary value is read from the model once and cached in `_dataSummaryValue`.
            // Later calls return the cached number even if the model changes.
            return _dataSummaryValue ?? (_dataSummaryValue = _data._getSummaryValue()._toNonNullNumber(0)).Value;
        }

        public override bool _isFiltered()
        {
            // A point selected through an adorner never reports itself as filtered, whatever the
            // base rule says.
            if (_isAdornerSelected())
            {
                return false;
            }

            return base._isFiltered();
        }

        public override IDataLabelOption text
        {
            get
            {
                if (_text == null)
                {
                    // The label option is built once through the clone marker from the plot's data
                    // point label option, then reused on every later access.
                    _text = _getPlotView()._textDefinition().dataLabelCloneMarker._cloneOf(_getPlotView()._dataPointDataLabelOption());
                }

                return this._text;
            }
        }

        public override IPlotConfigTooltipOption tooltip
        {
            get
            {
                if (___tooltipOption == null)
                {
                    // Same lazy pattern as `text`: the tooltip option is built from the plot's
                    // data point tooltip option on first access and kept in `___tooltipOption`.
                    this.___tooltipOption = _PlotConfigTooltipOptionCloneMarker._plotConfigTooltipOptionCloneMarker._cloneOf(_getPlotView()._dataPointTooltipOption());
                }

                return this.___tooltipOption;
            }
        }

        /// <summary>
        /// With no text encodings, the template stays null and no label is made. Otherwise a custom
        /// template takes precedence over the generated default. The result is split into lines,
        /// and null is returned when there are none.
        /// </summary>
        protected override IDataLabelContent _createDataLabelContent()
        {
            var contentDefinitions = this._ownerView._getHierarchicalPlotDefinition()._encodingsDefinition._textEncodingDefinitions;

            var template = default(string);
            if (contentDefinitions != null && contentDefinitions.Count > 0)
            {
                template = _customDataLabelTemplate();
                if (template == null)
                {
                    template = _defaultDataLabelTemplate(contentDefinitions);
                }
            }

            // An empty template is treated like a missing one, so the engine is never run for it.
            if (template == null || template == "") return null;

            var engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = engine.parse(template);

            var plugins = this._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = this._getDefinition()._pluginCollection;
            var tokenProxy = new _HierarchicalPointViewTokenProxy(this, contentDefinitions, this._ownerView._stringFormatting(), this);
            var labelStr = engine.evaluate(syntaxExpression, new _TemplateProxyAgent(tokenProxy, this, this), plugins, pluginCollection);

            var lines = this._toLines(labelStr);
            return lines != null && lines.Count > 0 ? new _DataLabelContent(lines, this) : null;
        }

        /// <summary>
        /// Builds the label script from the detail levels and then the text encodings. Each detail
        /// field name goes into `nameList` so that an encoding of the same field is not printed
        /// twice. Lines are joined with "\r".
        /// </summary>
        protected override string _defaultDataLabelTemplate(List<IAggregateFieldEncodingDefinition> contentDefinitions)
        {
            var lines = new List<string>();
            var nameList = new List<string>();

            var definition = this._ownerView._getHierarchicalPlotDefinition()._detailDefinition();
            if (definition != null)
            {
                var fieldDefinitions = definition._dataFieldDefinitions;
                if (fieldDefinitions != null && fieldDefinitions.Count > 0)
                {
                    var depth = _data._depth();
                    for (var i = 0; i < fieldDefinitions.Count; i++)
                    {
                        var fieldDefinition = fieldDefinitions[i];
                        var path = "Path" + i.toString();
                        // For each level below the depth, `lines` is replaced by a one-element
                        // list declaring `PathN` from `params.data._path`. So at depth 2, only the
                        // `Path1` declaration remains when the encoding loop starts.
                        if (i < depth)
                        {
                            lines = new List<string>
                            {
                                $"var {path} = params.data._path ? params.data._path[{i}] : undefined;"
                            };
                        }
                        nameList.push(fieldDefinition._dataField._name);
                    }
                }
            }
            // This loop skips encodings whose field is already in `nameList`, including encodings
            // repeated within the list. For example, with detail fields Region and City and text
            // encodings City and Sales, only Sales adds a value section.
            foreach (IAggregateFieldEncodingDefinition definition1 in contentDefinitions)
            {
                if (!nameList.some(name => name == definition1._dataFieldDefinition._dataField._name))
                {
                    var format = definition1._dataFieldDefinition._format;
                    lines.push(_EscapedCharacterStringUtility.getTemplateValueSection(definition1._dataFieldDefinition._dataField._name, format, false));
                    nameList.push(definition1._dataFieldDefinition._dataField._name);
                }
            }
            return lines.join("\r");
        }

        /// <summary>
        /// Follows the same choose, parse and evaluate flow as the data label, using the tooltip
        /// encodings, and converts the evaluated text to HTML.
        /// </summary>
        public override string _createTooltipHtmlContent(IPlotConfigTooltipOption option)
        {
            var contentDefinitions = this._ownerView._getHierarchicalPlotDefinition()._encodingsDefinition._tooltipEncodingDefinitions;
            var template = default(string);
            if (contentDefinitions != null && contentDefinitions.Count > 0)
            {
                template = _customTooltipTemplate(option);
                if (template == null)
                {
                    template = _defaultTooltipTemplate(contentDefinitions);
                }
            }

            var engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = engine.parse(template);

            var plugins = this._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = this._getDefinition()._pluginCollection;
            var tokenProxy = new _HierarchicalPointViewTokenProxy(this, contentDefinitions, this._ownerView._stringFormatting(), this);
            var tooltipStr = engine.evaluate(syntaxExpression, new _TemplateProxyAgent(tokenProxy, this, this), plugins, pluginCollection);

            return this._toHtml(tooltipStr);
        }

        /// <summary>
        /// Generates one HTML row per detail level within the depth, then one value section per
        /// remaining tooltip encoding, joined with "&lt;br /&gt;". The `true` flag passed to
        /// `getTemplateValueSection` here differs from the `false` flag used for labels.
        /// </summary>
        protected override string _defaultTooltipTemplate(List<IAggregateFieldEncodingDefinition> contentDefinitions)
        {
            var lines = new List<string>();
            var nameList = new List<string>();

            var definition = this._ownerView._getHierarchicalPlotDefinition()._detailDefinition();
            if (definition != null)
            {
                var fieldDefinitions = definition._dataFieldDefinitions;
                if (fieldDefinitions != null && fieldDefinitions.Count > 0)
                {
                    var depth = this._data._depth();
                    for (int i = 0; i < fieldDefinitions.Count; i++)
                    {
                        var fieldDefinition = fieldDefinitions[i];
                        var path = "Path" + i.toString();
                        if (i < depth)
                        {
                            // Each doubled brace in the interpolated string becomes one literal
                            // brace, so `{{{{` yields the template's `{{` delimiter. For i=0 and
                            // field Region, the row reads
                            // <div><span>{{iif(not(isNull(Path0)),'Region:'+Path0,'')}}</span></div>,
                            // which prints nothing when `Path0` is null.
                            lines.push($"<div><span>{{{{iif(not(isNull({path})),'{fieldDefinition._dataField._name}:'+{path},'')}}}}</span></div>");
                        }
                        nameList.push(fieldDefinition._dataField._name);
                    }
                }
            }
            foreach (IAggregateFieldEncodingDefinition definition1 in contentDefinitions)
            {
                if (!nameList.some(name => name == definition1._dataFieldDefinition._dataField._name))
                {
                    var format = definition1._dataFieldDefinition._format;
                    lines.push(_EscapedCharacterStringUtility.getTemplateValueSection(definition1._dataFieldDefinition._dataField._name, format,true));
                    nameList.push(definition1._dataFieldDefinition._dataField._name);
                }
            }
            return lines.join("<br />");
        }

        #region right part
        public override IViewModel parent
        {
            // The root has no parent point, so the plot view is reported as its parent instead.
            get { return this._parentPointView == null ? (IViewModel)_getPlotView() : (IViewModel)_parentPointView; }
        }

        public string valueDefinition
        {
            get
            {
                return _data._valueDefinition();
            }
        }
        public DataValueType detail
        {
            get { return _data.key; }
        }
        public string name
        {
            get { return _getName(); }
        }
        public int depth
        {
            get { return _data._depth(); }
        }
        public double? value
        {
            get { return _data._value(); }
        }

        public List<IHierarchicalPointModel> children
        {
            // A new list is built on each access. Children that the utility maps to null are left
            // out.
            get { return _children.map(_HierarchicalViewModelUtility._toHierarchicalPointModel).filter(child => child != null); }
        }


        #endregion

        #region method
        public IHierarchicalPlotView _getHierarchicalPlotView()
        {
            return (IHierarchicalPlotView)this._ownerView;
        }

        public string _getName()
        {
            return this._data._name();
        }

        public void _traverseHierarchicalChildView<TContext>(ITraverseViewCallBack<IHierarchicalPointView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            // Hands the direct `_children` list to the shared traversal utility, rather than
            // recursing here.
            _TraverseViewUtility._traverseViewArray(callback, this._children, context);
        }
        /// <summary>
        /// A pre-order walk: the callback sees this node before its children. Cancellation is
        /// checked only on entry, so once a callback sets `_cancel`, every node visited afterwards
        /// returns at once. A null context never cancels.
        /// </summary>
        public void _traverseHierarchicalPointView<TContext>(ITraverseViewCallBack<IHierarchicalPointView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            if (context != null && context._cancel) return;
            callback(this, context);
            foreach (var child in this._children)
            {
                child._traverseHierarchicalPointView(callback, context);
            }
        }

        public bool _hasSelectedPointView()
        {
            // A depth-first search that stops at the first selected node found in this subtree.
            if (this._isSelected()) return true;

            foreach (var child in this._children)
            {
                if (child._hasSelectedPointView()) return true;
            }
            return false;
        }
        #endregion

        #region property field
        private IDataLabelOption _text;
        /// <summary>
        /// Cache for `_getDataSummaryValue`. It stays null until the first call.
        /// </summary>
        private double? _dataSummaryValue;
        private bool? __isAdornerSelected;
        /// <summary>
        /// Null for the root view. It is set only in the constructor.
        /// </summary>
        protected readonly TParentView _parentPointView;
        private List<IHierarchicalPointView> __children;
        /// <summary>
        /// Assigned only by the constructor through the private setter. Traversal, selection checks
        /// and sibling sums all read it.
        /// </summary>
        public List<IHierarchicalPointView> _children
        {
            get { return this.__children; }
            private set { this.__children = value; }
        }
        public int _depth()
        {
            return this._data._depth();
        }
        public List<string> _path()
        {
            return this._data._path();
        }

        public DataValueType _key()
        {
            return this._data.key;
        }

        /// <summary>
        /// The share of this value among its siblings. For example, with sibling values 30, 50 and
        /// 20, a point with 30 gives 0.3. The root gives 1, and a zero sum gives 0. The absolute
        /// value keeps the result non-negative: values 10 and -30 sum to -20, so the point with 10
        /// gives 0.5.
        /// </summary>
        public double _percentageDetail()
        {
            if (this._parentPointView == null) return 1.0;
            var allValue = this._parentPointView._children.reduce((p, c) => p + c._getDataValue(), 0.0);
            if (allValue == 0.0)
            {
                return 0.0;
            }
            return Math.abs(this._getDataValue() / allValue);
        }

        /// <summary>
        /// The share among all nodes at this depth anywhere in the tree. Every call walks the whole
        /// tree from the root. For example, level values 10, 20 and 70 give 0.1 for the first node.
        /// The root gives 1, and a zero sum gives 0.
        /// </summary>
        public double _percentageLevel()
        {
            if (this._parentPointView == null) return 1.0;
            var rootPointView = this._getHierarchicalPlotView()._getRootPointView();
            var levelViews = new List<IHierarchicalPointView>();
            // The lambda captures `levelViews`. A null context is passed, so this walk is never
            // cancelled.
            rootPointView._traverseHierarchicalPointView<ITraverseContext>((x, context) =>
            {
                if (x._depth() == this._depth())
                {
                    levelViews.push(x);
                }
            }, null);
        
            var sumValue =levelViews.reduce((p, c) => p + c._getDataValue(), 0.0);
            if (sumValue == 0.0)
            {
                return 0.0;
            }

            return Math.abs(this._getDataValue() / sumValue);
        }

        /// <summary>
        /// Compares with the root's own data value rather than a sum of leaves. For example, 25
        /// under a root of 200 gives 0.125. A root value of zero gives 0.
        /// </summary>
        public double _percentagePlot()
        {
            if (this._parentPointView == null) return 1.0;
            var rootPointView = this._getHierarchicalPlotView()._getRootPointView();
            var currentValue = this._getDataValue();
            var allValue = rootPointView._getDataValue();
            if (allValue == 0)
            {
                return 0;
            }
            return Math.abs(currentValue / allValue);
        }

        public override IPlotView _getPlotView()
        {
            return (IPlotView)_ownerView;
        }

        /// <summary>
        /// The token name comes from a token expression when there is one, otherwise from the
        /// expression's `syntaxExpression` text. Only `name`, `detail` and `path` get the string
        /// default format. Every other token gets null.
        /// </summary>
        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            var token = syntaxExpression as ITokenSyntaxExpression;
            var type = token != null ? token.token : syntaxExpression.syntaxExpression;

            if (type != "name" && type != "detail" && type != "path") return null;

            return _ownerView._stringFormatting().defaultFormat(DataType.String, true);
        }
        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._ownerView._stringFormatting();
        }

        /// <summary>
        /// Handles the paths of the `detailPointsUnderCurrent` token. The path "value" returns the
        /// sibling share from `_percentageDetail`, a path equal to the token's own name returns a
        /// fixed label, and any other path returns null.
        /// </summary>
        private IValue __detailPointsUnderCurrent(string a)
        {
            if (a == "detailPointsUnderCurrent")
            {
                return new _DataValueInfo((DataValueType)"Detail Percentage", this._ownerView._stringFormatting());
            }
            if (a == "value")
            {
                return new _DataValueInfo((DataValueType)_percentageDetail(), this._ownerView._stringFormatting());
            }
            return null;
        }
        /// <summary>
        /// Handles the paths of the `detailPointsPercentageUnderCurrent` token. "label" returns a
        /// fixed text, "value" returns the level share from `_percentageLevel`, and anything else
        /// returns null.
        /// </summary>
        private IValue __detailPointsPercentageUnderCurrent(string a)
        {
            if (a == "label")
            {
                return new _DataValueInfo((DataValueType)"Level Percentage", this._ownerView._stringFormatting());
            }
            if (a == "value")
            {
                return new _DataValueInfo((DataValueType)_percentageLevel(), this._ownerView._stringFormatting());
            }
            return null;
        }
        /// <summary>
        /// Handles the paths of the `valuePercentageUnderCurrent` token. "label" returns a fixed
        /// text and "value" returns the share of the root from `_percentagePlot`.
        /// </summary>
        private IValue __valuePercentageUnderCurrent(string a)
        {
            if (a == "label")
            {
                return new _DataValueInfo((DataValueType)"Plot Percentage", this._ownerView._stringFormatting());
            }
            if (a == "value")
            {
                return new _DataValueInfo((DataValueType)_percentagePlot(), this._ownerView._stringFormatting());
            }
            return null;
        }

        /// <summary>
        /// Answers from the plot's value definition. "plotValue" returns the field name,
        /// "plotValueAggregate" returns this point's aggregate of that field using the plot's
        /// aggregate, and "aggregate" returns the aggregate's display string. A missing part yields
        /// null.
        /// </summary>
        private IValue __plotValue(string a)
        {
            var valueDefinition = this._ownerView._getHierarchicalPlotDefinition()._valueDefinition();

            if (a == "plotValue")
            {
                var name = valueDefinition._getDataFieldDefinition()._dataField._name;
                if (name == null) return null;
                return new _DataValueInfo((DataValueType)name, this._ownerView._stringFormatting());
            }

            if (a == "plotValueAggregate")
            {
                var value = this._getAggregateValue(valueDefinition._getDataFieldDefinition()._dataField, valueDefinition._getAggregate());
                if (value == null) return null;
                return new _DataValueInfo(value, this._ownerView._stringFormatting());
            }
            if (a == "aggregate")
            {
                var aggregate = valueDefinition._getAggregate();
                if (aggregate == null) return null;
                var aggregateExplain = _AggregateStringUtility._toAggregateString(aggregate.Value);
                if (aggregateExplain == null) return null;
                return new _DataValueInfo((DataValueType)aggregateExplain, this._ownerView._stringFormatting());
            }
            return null;
        }
        /// <summary>
        /// The index selects a detail level. With no index, the current level (depth - 1) is used.
        /// An index at or above the depth yields null. With fields Region and City at depth 2: no
        /// index gives City, 0 gives Region, and 2 gives nothing. Depth 0 always yields null.
        /// </summary>
        private IValue __detailValue(string a, double? b)
        {
            var detailDefinition = this._ownerView._getHierarchicalPlotDefinition()._detailDefinition();
            if (detailDefinition == null) return null;

            var detailDefinitions = detailDefinition._dataFieldDefinitions;
            if (detailDefinitions != null && detailDefinitions.Count > 0)
            {
                var depth = this._depth();
                if (depth > 0)
                {
                    var dataFieldDefinition = default(IDataFieldDefinition);
                    if (b == null)
                    {
                        dataFieldDefinition = detailDefinitions[depth - 1];
                    }
                    else
                    {
                        if (b < depth)
                        {
                            // The cast truncates any fractional index toward zero, so 1.7 reads
                            // level 1.
                            dataFieldDefinition = detailDefinitions[(int)b];
                        }
                    }

                    if (dataFieldDefinition != null)
                    {
                        if (a == "currentDetail")
                        {
                            var label = dataFieldDefinition._label;
                            if (label == null) return null;
                            return new _DataValueInfo((DataValueType)label, this._ownerView._stringFormatting());
                        }
                        if (a == "currentDetailAggregate")
                        {
                            // The detail aggregate is always a sum, whatever aggregate the plot's
                            // value uses.
                            var detailValue = this._getAggregateValue(dataFieldDefinition._dataField, Aggregate.Sum);
                            if (detailValue == null) return null;
                            return new _DataValueInfo(detailValue, this._ownerView._stringFormatting());
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Dispatches on the token name to the handlers above. The path selects which sub-value to
        /// return, and the index is used only by `detailValue`. A null or unknown token yields
        /// null.
        /// </summary>
        public IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }
            if (token == "detailPointsUnderCurrent")
            {
                return __detailPointsUnderCurrent(path);
            }
            if (token == "detailPointsPercentageUnderCurrent")
            {
                return __detailPointsPercentageUnderCurrent(path);
            }
            if (token == "valuePercentageUnderCurrent")
            {
                return __valuePercentageUnderCurrent(path);
            }
            if (token == "plotValue")
            {
                return __plotValue(path);
            }
            if (token == "detailValue")
            {
                return __detailValue(path, index);
            }
            return null;
        }

        public object getIdentifierValue(string identifier)
        {
            return _PointViewIdentifierProxyUtility.getIdentifierValue(this, identifier);
        }

        /// <summary>
        /// The two hierarchical names resolve to this view itself. Any other name is passed to the
        /// base implementation.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (!(name == "_traverseHierarchicalPointView" || name == "IHierarchicalPointView"))
            {
                return base.queryInterface(name);
            }
            return this;
        }
        #endregion
    }
}
