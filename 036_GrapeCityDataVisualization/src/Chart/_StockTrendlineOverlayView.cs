/*
 * Builds trendline overlays for stock plots and the text proxy that renders their labels. The
 * overlay view slices each group's data and keeps only the slices whose value field passes
 * _valueFieldFilter. For each non-empty slice it creates an item view chosen by the option's type
 * string, then attaches a label from _generateLabel. Label generation parses the template and
 * evaluates it against a _StockTrendlineLabelTextProxy, which resolves the value token and
 * trendline identifiers back to the overlay view.
 */
using System;
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    using Number = System.Double;

    /// <summary>
    /// Answers the template engine's lookups while a trendline label is evaluated. The value token
    /// maps to the slice's value field, and trendline identifiers map to the owning overlay view.
    /// </summary>
    public class _StockTrendlineLabelTextProxy : ITemplateProxy, ITokenProxy, IQueryInterface, IIdentifierProxy, ITextFormatProxy
    {
        private readonly _StockTrendlineOverlayView _context;
        private readonly string _valueFieldName;
        private readonly IStringFormatting _stringFormatting;

        public _StockTrendlineLabelTextProxy(_StockTrendlineOverlayView context, string valueFieldName, IStringFormatting stringFormatting)
        {
            this._context = context;
            // A null field name is stored as an empty string.
            this._valueFieldName = valueFieldName ?? "";

            // Without a formatter from the caller, the default built-in formatting is built from
            // the owning definition's plugin collection.
            this._stringFormatting = stringFormatting != null
                ? stringFormatting
                : _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._context._getDefinition()._pluginCollection);
        }

        public string _getDefaultFormat(ISyntaxExpression expression)
        {
            // Every expression gets the default format for plain value data; the expression
            // argument is not consulted.
            return this._stringFormatting.defaultFormat(DataType.Value, false);
        }
        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return this._stringFormatting;
        }

        public IValue getTokenValue(string token, string path, double? index)
        {
            // Only the token named value is resolved. A null token and every other token yield
            // null.
            if (token == null) return null;

            if (token == "value" && this._valueFieldName != null)
            {
                // The field name, cast to DataValueType, becomes the token's value and is
                // formatted with this proxy's formatter.
                return new _DataValueInfo((DataValueType)this._valueFieldName, this._stringFormatting);
            }

            return null;
        }

        public object getIdentifierValue(string identifier)
        {
            // The bare identifier trendline returns the overlay view itself.
            if (identifier == "trendline") return this._context;

            // The identifier must be longer than the prefix, so the remaining binding path is
            // non-empty. For example, trendline.value.abc leaves the path abc, which is read from
            // the overlay view through _AnyValueBinding.
            if (identifier.Length > "trendline.value.".Length)
            {
                if (identifier.substring(0, "trendline.value.".Length) == "trendline.value." && this._context != null)
                {
                    var valueBinding = new _AnyValueBinding(identifier.substring("trendline.value.".Length));
                    return valueBinding._getValue(this._context);
                }
            }

            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only these three interface names resolve, all of them to this object; any other name
            // yields null.
            if(name == "_es_IIdentifierProxy" || name == "_es_ITokenProxy" || name == "_es_ITextFormatProxy") {
                return this;
            }
            return null;
        }
    }

    /// <summary>
    /// Cartesian trendline overlay view for stock plots. It overrides slicing, filtering, item
    /// creation and labelling so that each trendline follows one price component of a stock series.
    /// </summary>
    public class _StockTrendlineOverlayView : _CartesianTrendlineOverlayView
    {
        public _StockTrendlineOverlayView(ICartesianPlotView ownerView, ITrendlineDefinition definition) : base(ownerView, definition)
        {
        }

        protected override bool _shouldApplyColorFromPalette()
        {
            // The palette colour is used only when the option sets no explicit stroke and does
            // define a label. An explicit stroke always wins, and a missing label also turns the
            // palette off.
            var option = this._definition._option;

            if (option.style != null && option.style.stroke != null)
            {
                return false;
            }
            else if (option.label == null)
            {
                return false;
            }

            return true;
        }

        protected override List<_CartesianOverlayDataSlice> _getDataSlices(ICartesianOverlayGroupView overlayGroupView)
        {
            var slicer = new _StockOverlayDataSlicer();
            // The stock slicer cuts the group at all-series detail level. Each resulting slice is
            // then filtered and becomes at most one item view.
            return slicer._slice(overlayGroupView._getCartesianGroupView(), DetailLevel.AllSeries, true);
        }

        protected override void _createOverlayItemView(_CartesianOverlayDataSlice slice, ICartesianOverlayGroupView overlayGroupView)
        {
            var groupView = overlayGroupView._getCartesianGroupView();
            var yValueDefinition = groupView._getCartesianGroupDataModel()._yValueDefinition();

            // A slice rejected by the value field filter gets no item view.
            if (!this._valueFieldFilter(slice, yValueDefinition))
            {
                return;
            }

            // An empty slice is skipped, so no trendline is fitted to zero points.
            if (slice._pointViews().Count > 0)
            {
                var itemView = this._createTrendlineOverlayItemView(this, overlayGroupView, slice, this._trendlineOverlayDefinition()._option);

                // An unrecognised trendline type yields null, and that slice is dropped. Otherwise
                // the label is set before the item view joins the list.
                if (itemView != null)
                {
                    itemView._setLabel(this._generateLabel(slice));
                    this._itemViews().push(itemView);
                }
            }
        }

        /// <summary>
        /// Chooses the item view class from the option's type string. The six fitted-curve types
        /// get the functional item view together with their forecast option. The five moving-window
        /// types get the discrete-point item view without a forecast. The option is cast to the
        /// interface that matches its type string.
        /// </summary>
        private ITrendlineCartesianOverlayItemView _createTrendlineOverlayItemView(_StockTrendlineOverlayView that, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, ITrendlineOverlayOption option)
        {
            var type = option.type;

            if (type == "linear")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as ILinearTrendlineOverlayOption), (option as ILinearTrendlineOverlayOption).forecast);
            }
            else if (type == "polynomial")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IPolynomialTrendlineOverlayOption), (option as IPolynomialTrendlineOverlayOption).forecast);
            }
            else if (type == "exponential")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IExponentialTrendlineOverlayOption), (option as IExponentialTrendlineOverlayOption).forecast);
            }
            else if (type == "logarithmic")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as ILogarithmicTrendlineOverlayOption), (option as ILogarithmicTrendlineOverlayOption).forecast);
            }
            else if (type == "power")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IPowerTrendlineOverlayOption), (option as IPowerTrendlineOverlayOption).forecast);
            }
            else if (type == "fourier")
            {
                return new _StockFunctionalTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IFourierTrendlineOverlayOption), (option as IFourierTrendlineOverlayOption).forecast);
            }
            else if (type == "simple moving average")
            {
                return new _StockDiscretePointTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as ISimpleMovingAverageTrendlineOverlayOption));
            }
            else if (type == "cumulative moving average")
            {
                return new _StockDiscretePointTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as ICumulativeMovingAverageTrendlineOverlayOption));
            }
            else if (type == "exponential moving average")
            {
                return new _StockDiscretePointTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IExponentialMovingAverageTrendlineOverlayOption));
            }
            else if (type == "weighted moving average")
            {
                return new _StockDiscretePointTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IWeightedMovingAverageTrendlineOverlayOption));
            }
            else if (type == "moving annual total")
            {
                return new _StockDiscretePointTrendlineOverlayItemView(that, overlayGroupView, slice, this._createTrendline(option as IMovingAnnualTotalTrendlineOverlayOption));
            }

            return null;
        }

        /// <summary>
        /// Each overload builds the trendline model for one option interface, and the static type
        /// of the cast in _createTrendlineOverlayItemView selects the overload. The moving-window
        /// models take the option's period.
        /// </summary>
        private MovingAnnualTotalTrendline _createTrendline(IMovingAnnualTotalTrendlineOverlayOption option)
        {
            return new MovingAnnualTotalTrendline(option.period);
        }
        private CumulativeMovingAverageTrendline _createTrendline(ICumulativeMovingAverageTrendlineOverlayOption option)
        {
            return new CumulativeMovingAverageTrendline(option.period);
        }
        private SimpleMovingAverageTrendline _createTrendline(ISimpleMovingAverageTrendlineOverlayOption option)
        {
            return new SimpleMovingAverageTrendline(option.period);
        }
        private WeightedMovingAverageTrendline _createTrendline(IWeightedMovingAverageTrendlineOverlayOption option)
        {
            return new WeightedMovingAverageTrendline(option.period);
        }
        private ExponentialMovingAverageTrendline _createTrendline(IExponentialMovingAverageTrendlineOverlayOption option)
        {
            // The exponential moving average is built without reading any option value.
            return new ExponentialMovingAverageTrendline();
        }
        private _PowerTrendline _createTrendline(IPowerTrendlineOverlayOption option)
        {
            // Power fits, like logarithmic fits below, take no settings from the option.
            return new _PowerTrendline();
        }
        private _ExponentialTrendline _createTrendline(IExponentialTrendlineOverlayOption option)
        {
            // The exponential and linear fits pass the option's intercept through.
            return new _ExponentialTrendline(option.intercept);
        }
        private _LinearTrendline _createTrendline(ILinearTrendlineOverlayOption option)
        {
            return new _LinearTrendline(option.intercept);
        }
        private _FourierTrendline _createTrendline(IFourierTrendlineOverlayOption option)
        {
            // Fourier passes its order as a nullable number and null as its second argument.
            return new _FourierTrendline((Number?)option.order, null);
        }
        private _PolynomialTrendline _createTrendline(IPolynomialTrendlineOverlayOption option)
        {
            // Polynomial passes both order and intercept, converted to nullable numbers.
            return new _PolynomialTrendline((Number?)option.order, (Number?)option.intercept);
        }
        private _LogarithmicTrendline _createTrendline(ILogarithmicTrendlineOverlayOption option)
        {
            return new _LogarithmicTrendline();
        }

        /// <summary>
        /// Decides whether a slice gets a trendline, and a slice without a value field never does.
        /// When the option lists fields, the slice's value field must be among them: a list holding
        /// only close accepts the close slice and rejects high. When no field is listed, the value
        /// field must first match the stock series pattern and then appear among the component
        /// names whose field definitions exist.
        /// </summary>
        protected override bool _valueFieldFilter(_CartesianOverlayDataSlice slice, IValueEncodingDefinition valueDefinition)
        {
            var valueField = slice._valueField();
            var option = this._definition._option;

            if (valueField != null)
            {
                if (option.field == null)
                {
                    if(this._isStockSeries(valueField))
                    {
                        var definition = valueDefinition as IHlocStockValueEncodingDefinition;
                        return new List<string>(this._getValueFields(definition)).indexOf(valueField) >= 0;
                    }
                    else
                    {
                        return false;
                    }    
                }
                else
                {
                    return new List<string>(option.field).indexOf(valueField) >= 0;
                }   
            }
            else
            {
                return false;
            }
        }

        private bool _isStockSeries(string seriesField) {
            // Matches when any of highField, lowField, openField or closeField occurs anywhere in
            // the name, because the pattern is not anchored.
            if (new RegExp("highField|lowField|openField|closeField", "".Replace("g", "")).test(seriesField)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists high, low, open and close in that order, keeping only those whose field definition
        /// is set. For example, an encoding with only high and close defined gives [high, close].
        /// </summary>
        private List<string> _getValueFields(IHlocStockValueEncodingDefinition definition) {
            var valueFields = new List<string>();
            if(definition._highFieldDefinition != null) {
                valueFields.push("high");
            }

            if(definition._lowFieldDefinition != null) {
                valueFields.push("low");
            }

            if(definition._openFieldDefinition != null) {
                valueFields.push("open");
            }

            if(definition._closeFieldDefinition != null) {
                valueFields.push("close");
            }

            return valueFields;
        }

        protected override string _generateLabel(_CartesianOverlayDataSlice slice)
        {
            // Without a label template there is no label.
            var template = this._definition._option.label;
            if (template == null) return null;

            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var expression = syntaxEngine.parse(template);
            // A proxy is built per slice so that the value token resolves to this slice's field.
            var proxy = new _StockTrendlineLabelTextProxy(this, slice._valueField(), this._ownerView._stringFormatting());
            var option = this._ownerView._getDefinition()._plotConfigOption;
            var lines = syntaxEngine.evaluate(expression, proxy, option.plugins, this._ownerView._getDefinition()._pluginCollection);
            var text = _toLines(lines);
            // Evaluated lines are joined with no separator. When evaluation gives no lines, the
            // raw template text is returned unchanged.
            if (text != null)
            {
                return text.join("");
            }
            return template;
        }
    }
}
