/*
 * An abstract view of one sankey flow, the link between a source node view and a target node view.
 * It supplies the flow's style, hit test and tooltip, and answers template tokens. Derived classes
 * supply the plot view, the two node views, the index and the `_flowPath` geometry. The
 * constructor builds a string formatter from the plot's plugins, which tooltip evaluation and
 * token values then share. For a tooltip, `_tooltipContent` picks a template, parses it with the
 * default syntax engine, and evaluates it with this object acting as token, identifier and format
 * proxy. The result is converted to HTML.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    /// <summary>
    /// Implements the token, identifier and text-format proxy interfaces itself, so one instance
    /// serves as the proxy for its own tooltip template.
    /// </summary>
    public abstract class _SankeyFlowView
        : _BasePointView<ISankeyPlotView, ISankeyFlowDataModel>, ISankeyFlowView, ISankeyFlowModel, ITokenProxy, IIdentifierProxy, ITextFormatProxy
    {
        /// <summary>
        /// Typed access to the owning plot; the tooltip, style and token code reach the plot
        /// definition and its encodings through it.
        /// </summary>
        public abstract ISankeyPlotView _getSankeyPlotView();

        /// <summary>
        /// Node views at either end of the flow; `getTokenValue` reads their `_value` for the
        /// "source" and "target" tokens.
        /// </summary>
        public abstract ISankeyNodeView _getSourceNodeView();
        public abstract ISankeyNodeView _getTargetNodeView();

        public abstract int _getIndex();

        //  ~ IViewModel

        public override ElementType type { get { return ElementType.Flow; } }
        /// <summary>
        /// A flow's parent in the view tree is the plot view that owns it, not a series or node.
        /// </summary>
        public override IViewModel parent { get { return _getPlotView(); } }

        //  ~ IFlowModel

        public double? value { get { return _weight; } }
        /// <summary>
        /// Backs `value`; only this class can assign it.
        /// </summary>
        public double? _weight { get; private set; }

        /// <summary>
        /// The view is its own flow model, so no separate model object is built.
        /// </summary>
        public ISankeyFlowModel _toSankeyFlowModel()
        {
            return this;
        }

        //  ~ IFlowDataModel

        public IColor _color { get; set; }

        //  ~ IFlowView

        private readonly IStringFormatting _stringFormatting;

        /// <summary>
        /// A flow of a sankey plot, with the string formatting of the plot's plugins.
        /// </summary>
        protected _SankeyFlowView(ISankeyPlotView plotView, ISankeyFlowDataModel data, IPointStyleBuilder pointStyleBuilder = null)
            : base(plotView, data, pointStyleBuilder)
        {
            // A null plot view leaves the definition null, so the formatter below is built with no
            // plugin collection.
            var definition = plotView != null ? plotView._getSankeyPlotDefinition() : null;
            _stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, definition != null ? definition._pluginCollection : null);
        }

        /// <summary>
        /// Geometry of the drawn flow; while it is null, `_hitTest` reports no hit.
        /// </summary>
        protected IPath _flowPath;

        private double _showWeight;
        
        public double _getShowWeight()
        {
            return this._showWeight;
        }
        
        //  ~ IChildView

        public override IPlotView _getPlotView()
        {
            return this._ownerView;
        }

        private IDataLabelOption _text;
        public override IDataLabelOption text { get { return this._text; } }

        private IPlotConfigTooltipOption _tooltip;
        public override IPlotConfigTooltipOption tooltip { get { return this._tooltip; } }

        /// <summary>
        /// Returns null both when no template applies and when the evaluated text is empty, so
        /// callers get content only for non-empty text.
        /// </summary>
        public override ITooltipContent _tooltipContent()
        {
            var tooltipOption = this._tooltip;
            var format = this._getTooltipFormat(this, tooltipOption);
            if (format == null)
            {
                return null;
            }
            var flowStyle = _tooltipStyle();
            if (format.Length > 0)
            {
                return new _TextTooltipContent(format, flowStyle);
            }
            return null;
        }

        //  ~ IQueryInterface

        public override IQueryInterface queryInterface(string name)
        {
            // Both flow interface names resolve to this object; any other name goes to the base
            // lookup.
            if (name == "IFlowModel" || name == "IFlowView")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        /// <summary>
        /// Style options come from the `flow.style` entry of the sankey plot config, shared by
        /// every flow of that plot.
        /// </summary>
        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            return new _DataPointStyleOptionModel(
                this._getSankeyPlotView()._getSankeyPlotDefinition()._getSankeyPlotConfigOption().flow.style);
        }

        /// <summary>
        /// Each call yields a separate clone of the definition's flow tooltip option, or a fresh
        /// option built from null when the definition has none.
        /// </summary>
        private IPlotConfigTooltipOption _createFlowTooltipOption(ISankeyPlotDefinition plotDefinition)
        {
            var pointTooltipOption = plotDefinition._getFlowTooltipOption();
            if (pointTooltipOption != null)
            {
                return _PlotConfigTooltipOptionCloneMarker._plotConfigTooltipOptionCloneMarker._cloneOf(pointTooltipOption);
            }
            else
            {
                return new _PlotConfigTooltipOption(null);
            }
        }

        /// <summary>
        /// Ignores the definition and always builds a label option from null.
        /// </summary>
        private IDataLabelOption _createFlowDataLabelOption(ISankeyPlotDefinition plotDefinition)
        {
            return new _DataLabelOption(null);
        }

        /// <summary>
        /// Returns null when no template is chosen; otherwise the parsed template is evaluated with
        /// a point token proxy over the tooltip encoding fields, the plot's template plugins and
        /// the plugin collection.
        /// </summary>
        private string _getTooltipFormat(ISankeyFlowView pointView, IPlotConfigTooltipOption tooltipOption)
        {
            var plotDefinition = pointView._getSankeyPlotView()._getSankeyPlotDefinition();

            var templateString = this._getTooltipTemplate(
                tooltipOption,
                plotDefinition._encodingsDefinition._tooltipEncodingDefinitions);
            if (templateString == null)
            {
                return null;
            }

            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var templateSyntax = syntaxEngine.parse(templateString);

            var templatePlugins = plotDefinition._plotConfigOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;

            var encodingFields = this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition._tooltipEncodingDefinitions;
            // This view is passed as both the point and the format source, so tokens are formatted
            // with this flow's `_stringFormatting`.
            var proxy = new _PointViewTokenProxy(this, encodingFields, this._stringFormatting, this);

            var rawString = syntaxEngine.evaluate(
              templateSyntax,
              new _TemplateProxyAgent(proxy, this, this),
              templatePlugins,
              pluginCollection);

            return _toHtml(rawString);
        }

        private string _getTooltipTemplate(
            IPlotConfigTooltipOption tooltipOption,
            List<IAggregateFieldEncodingDefinition> tooltipEncodingFields)
        {
            // With no tooltip encoding fields there is no tooltip at all, even if the option
            // carries its own template.
            if (tooltipEncodingFields != null && tooltipEncodingFields.Count > 0)
            {
                if (tooltipOption != null)
                {
                    if (tooltipOption.template != null)
                    {
                        return tooltipOption.template;
                    }
                }
                // Used when the option is null or has no template.
                return this._getDefaultTooltipTemplateFromFields(tooltipEncodingFields);
            }
            else
            {
                return null;
            }
        }

        private string _getDefaultTooltipTemplateFromFields(List<IAggregateFieldEncodingDefinition> tooltipEncodingFields)
        {
            var templateValueSections = new List<string>();

            var legendEncodingNames = default(List<string>);
            {
                templateValueSections.push("@Category");
                legendEncodingNames = new List<string>();
                foreach (var encodingField in tooltipEncodingFields)
                {
                    var curFieldName = encodingField._dataFieldDefinition._dataField._name;
                    var curFormat = curFieldName;

                    // Skips a field whose name already produced a section, so a repeated field
                    // appears once.
                    if (!(legendEncodingNames.some(n => n == curFieldName)))
                    {
                        var format = encodingField._dataFieldDefinition._format;
                        templateValueSections.push(_EscapedCharacterStringUtility.getTemplateValueSection(curFormat, format, true));
                        legendEncodingNames.push(curFormat);
                    }
                }
            }
            return templateValueSections.join("\\n");
        }

        //  ~ IViewModel

        public override HitTestResult _hitTest(
            IPoint point,
            int currentZLevel,
            IPrediction<HitTestResult> prediction)
        {
            // Only flows on the z-level currently being tested can be hit.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            var pathUtil = new _PathUtil();

            var flowStyle = this._pointStyleBuilder._buildPointStyle(this);
            // Half the stroke width serves as the tolerance around the path edge.
            var lineWidth = this._getFlowWidth(flowStyle.strokeWidth);

            if (this._flowPath != null)
            {
                // A point hits when it lies inside the filled path or within the stroke band
                // around it.
                if (pathUtil.contain(this._flowPath, point.x, point.y)
                    || pathUtil.containStroke(this._flowPath, lineWidth, point.x, point.y))
                {
                    var hitTestResult = new HitTestResult(point, this, this, ElementType.Flow, null);
                    // A prediction can reject the hit; the method then returns null rather than
                    // trying anything else.
                    if (prediction == null || (prediction.predicate(hitTestResult)))
                    {
                        return hitTestResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A missing width counts as 1, giving 0.5; a negative width gives 0; a width of 4 gives 2.
        /// </summary>
        private double _getFlowWidth(double? strokeWidth)
        {
            if (!strokeWidth.HasValue)
            {
                strokeWidth = 1;
            }
            if (strokeWidth.Value < 0)
            {
                return 0;
            }
            return strokeWidth.Value / 2;
        }

        /// <summary>
        /// A null value becomes 0 when `showNulls` is Show, and a NaN becomes 0 when `showNaNs` is
        /// Show. Other values pass through unchanged.
        /// </summary>
        private double _getFlowValue(double? value, IPlotDefinition plotDefinition)
        {
            var showNulls = plotDefinition._plotOption.config.showNulls;
            var showNaNs = plotDefinition._plotOption.config.showNaNs;
            if (value != null || showNulls != ShowNulls.Show)
            {
                if (!Functions.isNaN(value) || showNaNs != ShowNulls.Show)
                {
                    return value.Value;
                }
            }
            return 0;
        }

        //  ~ ITemplateProxy

        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            // Only token expressions get a default format; any other expression gets null.
            if (syntaxExpression is ITokenSyntaxExpression)
            {
                var token = (syntaxExpression as ITokenSyntaxExpression).token;
                var path = (syntaxExpression as ITokenSyntaxExpression).path;
                switch (token)
                {
                    // "source" and "target" use the format of the from and to fields of the sankey
                    // category encoding.
                    case "source":
                        {
                            return this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition
                                ._getSankeyCategoryEncodingDefinition()._fromFieldDefinition._format;
                        }
                    case "target":
                        {
                            return this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition
                                ._getSankeyCategoryEncodingDefinition()._toFieldDefinition._format;
                        }
                    // "value" takes the first value encoding's format only when the path is
                    // "Aggregate". With any other path it falls to the default branch and its
                    // field-name search.
                    case "value" when path == "Aggregate":
                        {
                            return ((this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition
                                    ._valueEncodingDefinitions[0] as IAggregateValueEncodingDefinition)
                                ._getDataFieldDefinition()._format);
                        }
                    default:
                        {
                            // Returns the format of the first tooltip encoding whose field name
                            // equals the token. With no match the switch exits and null is
                            // returned.
                            foreach (var dataFieldDefinition in
                                this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition
                                    ._tooltipEncodingDefinitions)
                            {
                                var definition = dataFieldDefinition._dataFieldDefinition;
                                if (token == definition._dataField._name)
                                {
                                    return definition._format;
                                }
                            }
                            break;
                        }
                }
            }

            return null;
        }

        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._stringFormatting;
        }

        /// <summary>
        /// Consumes the first path section and chooses by it. "Aggregate" gives the encoding's
        /// label, "value" the flow's raw data value, and "Agg" the aggregate's enum name. Any other
        /// section, or a missing label, value or aggregate, gives null.
        /// </summary>
        private IValue _getWeightTokenValue(List<string> pathSections)
        {
            var str = pathSections.shift();
            var encodingField = (this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition
                ._valueEncodingDefinitions[0]) as IAggregateValueEncodingDefinition;
            if (str == "Aggregate")
            {
                var label = encodingField._getLabel();
                if (label != null)
                {
                    // The first value encoding is taken as the aggregate encoding for both the
                    // "Aggregate" and "Agg" sections.
                    return new _DataValueInfo((DataValueType)label, this._stringFormatting);
                }
            }
            else if (str == "value")
            {
                var value = this._data._value;
                if (value != null)
                {
                    return new _DataValueInfo(value, this._stringFormatting);
                }
            }
            else if (str == "Agg")
            {
                var label = encodingField._getAggregate();
                if (label != null)
                {
                    var aggregate = label.Value.ToEnumString();
                    if (aggregate != null)
                    {
                        return new _DataValueInfo((DataValueType)aggregate, this._stringFormatting);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Consumes the first path section. "Category" joins the from and to field labels with "-",
        /// so labels "From" and "To" give "From-To". "Agg" formats this flow's source and target
        /// with their field formats and joins them with "-", giving "A-B" for A and B. Any other
        /// section gives null.
        /// </summary>
        private IValue _getCategoryTokenValue(List<string> pathSections)
        {
            DataValueType source = default(DataValueType), target = default(DataValueType);

            var pathSeg = pathSections.shift();
            var pathEnc = this._getSankeyPlotView()._getSankeyPlotDefinition()._encodingsDefinition._getSankeyCategoryEncodingDefinition();
            var sourceFormat = pathEnc._fromFieldDefinition;
            var targetFormat = pathEnc._toFieldDefinition;

            if (pathSeg == "Category")
            {
                var label = sourceFormat._label + "-" + targetFormat._label;
                if (label != null)
                {
                    return new _DataValueInfo((DataValueType)label, this._stringFormatting);
                }
            }
            else if (pathSeg == "Agg")
            {
                source = this._data._source;
                target = this._data._target;
                // Both ends must be present; if either is missing, no combined value is built.
                if (source != null && target != null)
                {
                    var sourceValue = this._stringFormatting.format(sourceFormat._format, source, null);
                    var targetValue = this._stringFormatting.format(targetFormat._format, target, null);
                    return new _DataValueInfo((DataValueType)(sourceValue + "-" + targetValue), this._stringFormatting);
                }
            }
            return null;
        }

        /// <summary>
        /// "source" and "target" read the end node views directly. A missing target node yields a
        /// value wrapping null, while the source node is read without a check.
        /// </summary>
        public IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }
            else if (token == "source")
            {
                return new _DataValueInfo(this._getSourceNodeView()._value, this._stringFormatting);
            }
            else if (token == "target")
            {
                return
                    new _DataValueInfo(
                        this._getTargetNodeView() == null ? null :
                        this._getTargetNodeView()._value, this._stringFormatting);
            }
            else
            {
                // The path is split on "/" and the sections are consumed in order. For example,
                // "Agg/x" hands "Agg" to the chosen helper. Tokens other than "value" and
                // "Category" return null.
                var pathSections = path.split("/");
                if (token == "value")
                {
                    return this._getWeightTokenValue(pathSections);
                }
                else if (token == "Category")
                {
                    return this._getCategoryTokenValue(pathSections);
                }
            }
            return null;
        }

        // ~ IIdentifierProxy

        public object getIdentifierValue(string identifier)
        {
            // Identifier lookup is delegated to the shared point-view utility, with this flow as
            // the point.
            return _PointViewIdentifierProxyUtility.getIdentifierValue(this, identifier);
        }
    }
}
