/*
 * Adapts a stock data point (high, low, open, close) into a cartesian point view that supplies its
 * values, style, label, tooltip, visibility and hit testing to the chart. The four values are read
 * straight from the data model on each access, and style, label and tooltip are all derived from
 * them. Alternate styling is chosen when close is above open, and the series style is merged over
 * the chosen point style. Labels and tooltips are built by parsing a template and evaluating it
 * against the token resolvers at the end of the class, which getTokenValue dispatches to by token
 * name.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public partial class _StockPointView : _BaseCartesianPointView<ICartesianSeriesView, IStockValuePointDataModel>, IStockPointView
    {
        /// <summary>
        /// A point of a stock plot (high, low, open, close values) at the given index.
        /// </summary>
        public _StockPointView(ICartesianSeriesView ownerView, IStockValuePointDataModel data, int index, IPointStyleBuilder pointStyleBuilder = null)
            : base(ownerView, data, index, pointStyleBuilder)
        {
        }

        /// <summary>
        /// Exposes the stock data model this view was constructed with, so callers can reach the
        /// raw high, low, open and close accessors.
        /// </summary>
        public IStockValuePointDataModel _getStockValuePointDataModel()
        {
            return this._data;
        }

        #region IStockPointModel

        /// <summary>
        /// Each of the four value properties reads through to the data model on every access, so
        /// they always reflect the current data rather than a cached copy; null means the data has
        /// no such value.
        /// </summary>
        public double? high
        {
            get
            {
                return _data._getHigh();
            }
        }

        public double? low
        {
            get
            {
                return _data._getLow();
            }
        }

        public double? open
        {
            get
            {
                return _data._getOpen();
            }
        }

        public double? close
        {
            get
            {
                return _data._getClose();
            }
        }

        #endregion

        /// <summary>
        /// Returns the four values in the fixed order high, low, open, close; the isDisplayed flag
        /// does not change the result.
        /// </summary>
        public override List<double?> _getYValues(bool isDisplayed)
        {
            return new List<double?>() { _data._getHigh(), _data._getLow(), _data._getOpen(), _data._getClose() };
        }

        /// <summary>
        /// Reports the point's vertical extent as the largest and smallest of its four values, e.g.
        /// high 12, low 8, open 9, close 11 yields max 12 and min 8.
        /// </summary>
        public override INumberStackValue _getDisplayValue()
        {
            var yValues = _getYValues(false);
            var max = GrapeCity.DataVisualization.TypeScript.Math.max(yValues.ToArray());
            var min = GrapeCity.DataVisualization.TypeScript.Math.min(yValues.ToArray());
            return new _NumberStackValueInfo(max, min);
        }

        /// <summary>
        /// A stock point reports false here regardless of its values.
        /// </summary>
        public override bool isMax
        {
            get
            {
                return false;
            }
        }

        public override bool isMin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A point is alternate only when both open and close exist and close is strictly greater
        /// than open: open 9 and close 11 gives true, while open 11 and close 9, equal values, or a
        /// missing value give false.
        /// </summary>
        public bool _isAlternate()
        {
            double? open = this._data._getOpen();
            double? close = this._data._getClose();
            if (open == null || close == null)
            {
                return false;
            }
            return (open < close);
        }

        /// <summary>
        /// Picks the plot's altStyle for alternate points when one is configured; every other case,
        /// including an alternate point with no altStyle, falls back to the plot's default style.
        /// </summary>
        IDataPointStyleOption _getAltOrDefaultStyle()
        {
            if (this._isAlternate())
            {
                if (this._getDefinition()._plotConfigOption.altStyle != null)
                {
                    return this._getDefinition()._plotConfigOption.altStyle;
                }
            }

            return this._getDefinition()._plotConfigOption.style;
        }

        /// <summary>
        /// Builds the style model from the style chosen above, then applies point-specific
        /// adjustments before the series style is merged in.
        /// </summary>
        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            _DataPointStyleOptionModel model = new _DataPointStyleOptionModel(this._getAltOrDefaultStyle());
            // An alternate point without an altStyle was built from the default style, so its fill
            // is cleared to set it apart from non-alternate points that share that style.
            if (this._isAlternate())
            {
                if (this._getDefinition()._plotConfigOption.altStyle == null)
                {
                    model.fill = null;
                }
            }
            // The series style is merged last, after the alternate adjustment.
            var currentSeriesView = this._getCartesianSeriesView();
            var s = currentSeriesView._getCartesianSeriesDataModel();
            _DataPointStyleOptionExtension._mergeToInternalDataPointStyleOption(model, s._seriesStyle());
            return model;
        }

        /// <summary>
        /// Produces label content only when the plot defines text encodings; with none, or when the
        /// resulting template is null or empty, the point gets no label.
        /// </summary>
        protected override IDataLabelContent _createDataLabelContent()
        {
            List<IAggregateFieldEncodingDefinition> contentDefinitions = this._getPlotView()._getDefinition()._getEncodingsDefinition()._textEncodingDefinitions;
            string content = null;
            if (contentDefinitions != null && contentDefinitions.Count > 0)
            {
                // A user-supplied label template takes precedence; the default template is built
                // only when the custom one is null.
                content = this._customDataLabelTemplate();
                if (content == null)
                {
                    content = this._defaultDataLabelTemplate(contentDefinitions);
                }
            }
            if ((content == null) || (content == ""))
            {
                return null;
            }
            // The template is parsed once and evaluated with a token proxy that resolves tokens
            // through this view and the plot's string formatting, plus the plot's configured
            // plugins.
            var templateSyntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = templateSyntaxEngine.parse(content);
            var plugins = this._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = this._getDefinition()._pluginCollection;
            var templateProxy = new _PointViewTokenProxy(this, contentDefinitions, _getCartesianPlotView()._stringFormatting(), this);
            var textFormatProxy = new _PointViewTextFormatProxy(text.format, this);
            string labelText = templateSyntaxEngine.evaluate(syntaxExpression, new _TemplateProxyAgent(templateProxy, this, textFormatProxy), plugins, pluginCollection);
            // The evaluated text is split into lines, and an empty split yields no label rather
            // than an empty one.
            List<string> lines = _toLines(labelText);
            if (lines != null && lines.Count > 0)
            {
                return new _DataLabelContent(lines, this);
            }
            return null;
        }

        /// <summary>
        /// Follows the same custom-then-default template selection as the data label but uses the
        /// tooltip encodings, passes this view as the text-format proxy, and converts the evaluated
        /// text to HTML.
        /// </summary>
        public override string _createTooltipHtmlContent(IPlotConfigTooltipOption option)
        {
            List<IAggregateFieldEncodingDefinition> contentDefinitions = this._getCartesianPlotView()._getCartesianPlotDefinition()._encodingsDefinition._tooltipEncodingDefinitions;
            string content = null;
            if (contentDefinitions != null && contentDefinitions.Count > 0)
            {
                content = this._customTooltipTemplate(option);
                {
                    if (content == null)
                    {
                        content = this._defaultTooltipTemplate(contentDefinitions);
                    }
                }
            }
            var templateSyntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var syntaxExpression = templateSyntaxEngine.parse(content);
            var plugins = this._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = this._getDefinition()._pluginCollection;
            var templateProxy = new _PointViewTokenProxy(this, contentDefinitions, _getCartesianPlotView()._stringFormatting(), this);
            string text = templateSyntaxEngine.evaluate(syntaxExpression, new _TemplateProxyAgent(templateProxy, this, this), plugins, pluginCollection);
            return _toHtml(text);
        }

        /// <summary>
        /// Builds the default tooltip template by concatenating one value section per distinct data
        /// field, in encoding order; a field repeated across encodings appears once, so fields
        /// Open, Close, Open produce two sections.
        /// </summary>
        protected override string _defaultTooltipTemplate(List<IAggregateFieldEncodingDefinition> contentDefinitions)
        {
            List<string> groupByFieldNames = default(List<string>);
            List<string> groups = new List<string>();
            if (contentDefinitions != null && contentDefinitions.Count > 0)
            {
                // The seen-names list exists only when there are definitions; with a null or empty
                // list the loop does no work and the result is an empty string.
                groupByFieldNames = new List<string>();
            }
            // The leading empty entry makes the join start from an empty string, so the template
            // is the value sections joined with no separator.
            groups.push("");
            contentDefinitions?.ForEach(defination =>
            {
                var field = defination._dataFieldDefinition._dataField._name;
                // Checks the field name against the names already emitted; the comparison is exact
                // and case-sensitive.
                var groupByFieldNameFound = groupByFieldNames?.some(groupByFieldName => groupByFieldName == field);
                if (groupByFieldNameFound != true)
                {
                    var format = defination._dataFieldDefinition._format;
                    groups.push($@"{_EscapedCharacterStringUtility.getTemplateValueSection(field, format, true)}");
                    // Recording the name after emitting its section is what suppresses later
                    // duplicates of the same field.
                    groupByFieldNames.push(field);
                }
            });
            return groups.join("");
        }

        #region DataPointShape

        /// <summary>
        /// The background shape is built on first request and cached, so later calls return the
        /// same instance.
        /// </summary>
        public override IShape _backgroundShape()
        {
            if (this.___backgroundShape == null)
            {
                this.___backgroundShape = this._buildCartesianBackgroundShape();
            }
            return this.___backgroundShape;
        }

        /// <summary>
        /// Only a point whose value lies outside the axes range gets the extra geometric check;
        /// otherwise visibility is decided entirely by the base class.
        /// </summary>
        public override bool _isVisible()
        {
            if (this.valueIsOutOfAxesRange)
            {
                var outlineRect = this._getOutlineRectangle();
                IRectangle axisAreaRect = null;
                var cartesianGroupView = this._getCartesianGroupView();
                var xAxisView = cartesianGroupView._xAxisView();
                var yAxisView = cartesianGroupView._yAxisView();
                // The clipping area is the y axis plot rectangle when the y axis is a line axis,
                // otherwise the x axis plot rectangle when that is a line axis, and otherwise the
                // whole plot view rectangle.
                if (yAxisView != null && yAxisView is ILineAxisView)
                {
                    axisAreaRect = ((ILineAxisView)yAxisView)._plotRect();
                }
                else if (xAxisView != null && xAxisView is ILineAxisView)
                {
                    axisAreaRect = ((ILineAxisView)xAxisView)._plotRect();
                }
                else
                {
                    axisAreaRect = this._getCartesianPlotView()._rectangle();
                }

                // An out-of-range point is hidden only when its outline falls entirely outside
                // that area; a partial overlap still defers to the base check.
                if (!outlineRect.intersectsWith(axisAreaRect))
                {
                    return false;
                }
            }

            return base._isVisible();
        }

        #endregion

        /// <summary>
        /// Hit testing ignores points on other z-levels and requires the point to lie inside the
        /// point's rectangle; a point with no rectangle is never hit.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            var positionRect = this._getRectangle();
            if (positionRect != null)
            {
                if (positionRect.contains(point))
                {
                    HitTestResult r = new HitTestResult(point, this, this, ElementType.DataPoint, null);
                    // A supplied prediction acts as a filter that can reject the hit, while a null
                    // prediction accepts every hit inside the rectangle.
                    if (prediction != null && prediction.predicate(r))
                    {
                        return r;
                    }
                    else if (prediction == null)
                    {
                        return r;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        #region Token Proxy

        /// <summary>
        /// Each token resolver below treats an empty path as a request for a label and the path
        /// "value" as a request for the value; any other path resolves to null.
        /// </summary>
        private IValue OnGetTokenXProperty(string a)
        {
            if (a == "")
            {
                // For the x token the label is an empty string value rather than null, so the
                // template still receives a value.
                return new _DataValueInfo("", this._getCartesianPlotView()._stringFormatting());
            }
            else if (a == "value")
            {
                var value = this._getXValue();
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// The high, low, open and close resolvers share one pattern: an empty path yields an empty
        /// string value, and "value" yields the number, or null when the data lacks it.
        /// </summary>
        private IValue OnGetTokenHighProperty(string a)
        {
            if (a == "")
            {
                return new _DataValueInfo("", this._getCartesianPlotView()._stringFormatting());
            }
            else if (a == "value")
            {
                var value = this.high;
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }

        private IValue OnGetTokenLowProperty(string a)
        {
            if (a == "")
            {
                return new _DataValueInfo("", this._getCartesianPlotView()._stringFormatting());
            }
            else if (a == "value")
            {
                var value = this.low;
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }

        protected IValue _getOpenProperty(string property)
        {
            if (property == "")
            {
                return new _DataValueInfo("", this._getCartesianPlotView()._stringFormatting());
            }

            if (property == "value")
            {
                var value = this.open;
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }

        protected IValue _getCloseProperty(string property)
        {
            if (property == "")
            {
                return new _DataValueInfo("", this._getCartesianPlotView()._stringFormatting());
            }
            if (property == "value")
            {
                var value = this.close;
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// The y value token's empty path returns the label of the group's y value encoding, or
        /// null when there is no encoding or label.
        /// </summary>
        private IValue OnGetTokenYProperty(string a)
        {
            IValueEncodingDefinition yValueDefinition = this._getCartesianSeriesView()._getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();

            if (a == "")
            {
                if (yValueDefinition != null)
                {
                    var yValueLabel = yValueDefinition._getLabel();
                    if (yValueLabel != null)
                    {
                        return new _DataValueInfo(yValueLabel, this._getCartesianPlotView()._stringFormatting());
                    }
                }
                return null;
            }
            // The four values are wrapped in one HLOC value so that "value" yields all of them
            // together.
            var value = new _HLOCValueInfo(this.high, this.low, this.open, this.close, this._getCartesianPlotView()._stringFormatting());
            if (value != null)
            {
                if (a == "value")
                {
                    return new _HLOCValueInfo(value.high, value.low, value.open, value.close, this._getCartesianPlotView()._stringFormatting());
                }
                // Any other path is read from the HLOC value through a value binding on that path
                // and wrapped only if the binding produces a value.
                var v = _DataValueTypeUtil._createDataValueType(new _AnyValueBinding(a)._getValue(value));
                if (v != null)
                {
                    return new _DataValueInfo(v, this._getCartesianPlotView()._stringFormatting());
                }
            }
            return null;
        }

        /// <summary>
        /// The xfields token's empty path yields the x encoding's label only when that encoding is
        /// an identifier encoding; "value" yields the same x value as the x token.
        /// </summary>
        private IValue OnGetTokenXFieldsProperty(string a)
        {
            if (a == "")
            {
                var x = this._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition();
                if (x is IIdentifierEncodingDefinition)
                {
                    var xMappingLabel = (x as IIdentifierEncodingDefinition)._getLabel();
                    if (xMappingLabel != null)
                    {
                        return new _DataValueInfo(xMappingLabel, this._getCartesianPlotView()._stringFormatting());
                    }
                }
                return null;
            }
            if (a == "value")
            {
                var value = this._getXValue();
                if (value != null)
                {
                    return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                }
                return null;
            }
            return null;
        }



        /// <summary>
        /// Resolves a category data field on the x encoding by index; it applies only when the x
        /// encoding is a category encoding with field definitions, and yields null otherwise.
        /// </summary>
        private IValue OnGetTokenValueProperty(string a, double? b)
        {
            var xEncodingDefinition = this._getCartesianGroupView()._getCartesianGroupDataModel()._xEncodingDefinition();

            if (xEncodingDefinition != null)
            {
                if (xEncodingDefinition is ICartesianCategoryEncodingDefinition)
                {
                    // A missing index defaults to the first field.
                    b = b != null ? b : 0;
                    var dataFieldDefinitions = (xEncodingDefinition as ICartesianCategoryEncodingDefinition)._dataFieldDefinitions;

                    if (dataFieldDefinitions != null)
                    {

                        // The loop body runs at most once, since every path through it either
                        // returns or reaches the break.
                        while (true)
                        {
                            // The index must fall within the field list: with two fields, index 1
                            // selects the second field and index 2 yields null.
                            if (b >= 0 && b < dataFieldDefinitions.Count)
                            {

                                if (a == "")
                                {
                                    var dataFieldLabel = dataFieldDefinitions.get(b)._label;
                                    if (dataFieldLabel != null)
                                    {
                                        return new _DataValueInfo(dataFieldLabel, this._getCartesianPlotView()._stringFormatting());
                                    }
                                    return null;
                                }
                                else if (a == "value")
                                {
                                    // The "value" path returns the point's aggregate value for the
                                    // selected field, while an empty path returns that field's
                                    // label.
                                    var value = this._getAggregateValue(dataFieldDefinitions.get(b)._dataField);
                                    if (value != null)
                                    {
                                        return new _DataValueInfo(value, this._getCartesianPlotView()._stringFormatting());
                                    }
                                    return null;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Dispatches a template token to its resolver by exact, case-sensitive name; unknown or
        /// null tokens yield null, and only the "value" token uses the index.
        /// </summary>
        public override IValue getTokenValue(string token, string path, double? index)
        {
            if (token == null)
            {
                return null;
            }
            if (token == "x")
            {
                return OnGetTokenXProperty(path);
            }
            else if (token == "high")
            {
                return this.OnGetTokenHighProperty(path);
            }
            else if (token == "low")
            {
                return this.OnGetTokenLowProperty(path);
            }
            else if (token == "open")
            {
                return this._getOpenProperty(path);
            }
            else if (token == "close")
            {
                return this._getCloseProperty(path);
            }
            else if (token == "xfields")
            {
                return this.OnGetTokenXFieldsProperty(path);
            }
            else if (token == "value")
            {
                return this.OnGetTokenValueProperty(path, index);
            }
            else if (token == "yvalue")
            {
                return this.OnGetTokenYProperty(path);
            }
            return null;
        }

        /// <summary>
        /// Answers the stock point view interface name with this view itself and defers every other
        /// name to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IStockPointView")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        #endregion
    }
}
