/*
 * Builds and manages the trendline overlay of a Cartesian plot. _buildOverlayItemViews splits each
 * group view's data into slices by the option's detailLevel. It filters each slice by plot kind,
 * detail key and value field, then creates one item view per slice that still has point views,
 * choosing a functional or a discrete-point item view from option.type. Each new item gets a label
 * rendered from the option's label template. useData then initializes every item view, which is
 * when the trendline values are computed. Style initialization decides whether items take palette
 * colors, and the view also exposes overlay item models, a range policy and a queryInterface
 * entry.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// class _CartesianTrendlineOverlayView
    /// </summary>
    public class _CartesianTrendlineOverlayView : _CartesianOverlayView<ICartesianPlotView, ITrendlineDefinition>, ITrendlineCartesianOverlayView, ICartesianOverlayView, IOverlayView, IView, IQueryInterface, IIdentityView, IViewModel, IModel, IEnumerableOverlayModel, IOverlayModel, IOverlayRangeBuilder
    {
        public _CartesianTrendlineOverlayView(ICartesianPlotView ownerView, ITrendlineDefinition definition) : base(ownerView, definition) { }

        public ITrendlineDefinition _trendlineOverlayDefinition() { return _definition; }

        /// <summary>
        /// A detailLevel of 0 counts as the slices case, which changes whether a label blocks
        /// palette coloring.
        /// </summary>
        bool _isSlices() { return _definition._option.detailLevel == 0; }

        protected override IStyle _createDefaultStyle()
        {
            return _StyleUtility._buildStrokeStyle(null, null, 1, null);
        }

        protected virtual bool _shouldApplyColorFromPalette()
        {
            ITrendlineOverlayOption option = _definition._option;
            // Palette colors apply unless an explicit stroke is set, or unless detailLevel is 0
            // and a label is set. For example, no stroke with detailLevel 1 and a label gives
            // true, while no stroke with detailLevel 0 and a label gives false.
            return !(option.style != null && option.style.stroke != null || _isSlices() && option.label != null);
        }

        /// <summary>
        /// When the palette does not apply, no item view's _initializeStyle is called and the base
        /// method is not invoked either.
        /// </summary>
        public override void _initializeStyle()
        {
            if (this._shouldApplyColorFromPalette())
            {
                foreach (var itemView in this._itemViews())
                {
                    itemView._initializeStyle();
                }
            }
        }

        /// <summary>
        /// Renders the option's label template against a proxy holding the slice's detail key, its
        /// value field and the owner's string formatting, using the plot's plugins. A null template
        /// gives a null label.
        /// </summary>
        protected virtual string _generateLabel(_CartesianOverlayDataSlice slice)
        {
            string labelTemplate = _definition._option.label;
            if (labelTemplate == null)
                return null;

            var syntaxEngine = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var templateSyntaxExpression = syntaxEngine.parse(labelTemplate);

            var proxy = new _CartesianTrendlineLabelTextProxy(this, slice._detailKey(), slice._valueField(), _ownerView._stringFormatting());
            var plugins = _definition._plotConfigOption.plugins;
            var labelText = syntaxEngine.evaluate(templateSyntaxExpression, proxy, plugins, _ownerView._getDefinition()._pluginCollection);
            var labels = _toLines(labelText);
            if (labels != null)
            {
                // Lines are joined with no separator, so the split markers are dropped from the
                // final label.
                return ArrayExtension.join(labels, "");
            }
            else
            {
                return labelTemplate;
            }


        }

        /// <summary>
        /// Splits the text on a fixed separator and rebuilds each piece by concatenating the value
        /// of every StringObject parsed from it. Null input gives an empty list, not null.
        /// </summary>
        protected List<string> _toLines(string str)
        {
            List<string> strCopy = new List<string>();
            if (str != null)
            {
                strCopy = str.split(cz.j("", 62237));
                for (int i = 0; i < strCopy.Count; i++)
                {
                    List<IStringObject> strObjects = StringObject._parse(strCopy.get(i));
                    string strTemp = "";
                    foreach (IStringObject strItem in strObjects)
                    {
                        strTemp = strTemp + strItem.value;
                    }
                    strCopy.set(i, strTemp);
                }
            }
            return strCopy;



        }

        /// <summary>
        /// With no field option every slice passes. Otherwise the slice's value field must be found
        /// in option.field, and a slice with no value field is rejected.
        /// </summary>
        protected virtual bool _valueFieldFilter(_CartesianOverlayDataSlice slice, IValueEncodingDefinition valueDefinition)
        {
            ITrendlineOverlayOption option = _definition._option;
            if (option.field == null) { return true; }
            string valueField = slice._valueField();
            if (valueField != null)
            {
                return option.field.indexOf(valueField) >= 0 == true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Slices without a series view always pass. Otherwise the detail key policy built from the
        /// plot's plugins decides whether option.detailKey covers the series' detail value.
        /// </summary>
        protected bool _sliceDetailKeyFilter(_CartesianOverlayDataSlice slice)
        {
            if (slice._seriesView() != null)
            {
                ITrendlineOverlayOption option = _definition._option;
                IPlotDefinition plotDefinition = _ownerView._getDefinition();
                return _BuildInOverlayDetailKeyPolicyBuilderCollection._buildInOverlayDetailKeys()._overlayDetailKey(plotDefinition._plotConfigOption.plugins, plotDefinition._pluginCollection)._containsDetailKey(option.detailKey, slice._seriesView()._getCartesianSeriesDataModel()._detailValue());
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Filters run in a fixed order: text plots get no trendlines, then the detail key, then
        /// the value field. Slices with no point views and option types the factory does not
        /// recognize produce no item.
        /// </summary>
        protected virtual void _createOverlayItemView(_CartesianOverlayDataSlice slice, ICartesianOverlayGroupView overlayGroupView)
        {
            if (_ownerView is ITextCartesianPlotView) { return; }
            if (!_sliceDetailKeyFilter(slice)) { return; }
            IValueEncodingDefinition valueDefinition = overlayGroupView._getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();
            if (!_valueFieldFilter(slice, valueDefinition)) { return; }
            if (slice._pointViews().Count > 0)
            {
                ITrendlineCartesianOverlayItemView trendlineCartesianOverlayItemView = _createTrendlineItemView(this, overlayGroupView, slice, _trendlineOverlayDefinition()._option);
                if (trendlineCartesianOverlayItemView != null)
                {
                    // The label is set before the item is added, so every stored item already
                    // carries its label.
                    trendlineCartesianOverlayItemView._setLabel(_generateLabel(slice));

                    _itemViews().push(trendlineCartesianOverlayItemView);
                }

            }

        }

        /// <summary>
        /// Dispatches on option.type. The first six matches are fitted trendlines wrapped in a
        /// functional item view along with the option's forecast setting. The last five are
        /// point-based trendlines wrapped in a discrete-point item view with no forecast. A type
        /// matching none of them returns null.
        /// </summary>
        ITrendlineCartesianOverlayItemView _createTrendlineItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, ITrendlineOverlayOption option)
        {
            if (option.type == cz.j("", 62079))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createLinearTrendline(option as ILinearTrendlineOverlayOption), (option as ILinearTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 58954))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createPolynomialTrendline(option as IPolynomialTrendlineOverlayOption), (option as IPolynomialTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 61898))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createExponentialTrendline(option as IExponentialTrendlineOverlayOption), (option as IExponentialTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 58718))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createLogarithmicTrendline(option as ILogarithmicTrendlineOverlayOption), (option as ILogarithmicTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 58620))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createPowerTrendline(option as IPowerTrendlineOverlayOption), (option as IPowerTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 58196))
                return new _CartesianFunctionalTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createFourierTrendline(option as IFourierTrendlineOverlayOption), (option as IFourierTrendlineOverlayOption).forecast);

            if (option.type == cz.j("", 59948))
                return new _CartesianDiscretePointTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createSimpleMovingAverageTrendline(option as ISimpleMovingAverageTrendlineOverlayOption));

            if (option.type == cz.j("", 62973))
                return new _CartesianDiscretePointTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createCumulativeMovingAverageTrendline(option as ICumulativeMovingAverageTrendlineOverlayOption));

            if (option.type == cz.j("", 58912))
                return new _CartesianDiscretePointTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createExponentialMovingAverageTrendline(option as IExponentialMovingAverageTrendlineOverlayOption));

            if (option.type == cz.j("", 57787))
                return new _CartesianDiscretePointTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createWeightedMovingAverageTrendline(option as IWeightedMovingAverageTrendlineOverlayOption));

            if (option.type == cz.j("", 62275))
                return new _CartesianDiscretePointTrendlineOverlayItemView(overlayView, overlayGroupView, slice, _createMovingAnnualTotalTrendline(option as IMovingAnnualTotalTrendlineOverlayOption));

            return null;

        }


        /// <summary>
        /// Each factory copies the settings its trendline takes from the matching option interface.
        /// The moving averages use period, linear and exponential use intercept, Fourier uses
        /// order, and polynomial uses order and intercept; the exponential moving average, power
        /// and logarithmic trendlines take none.
        /// </summary>
        MovingAnnualTotalTrendline _createMovingAnnualTotalTrendline(IMovingAnnualTotalTrendlineOverlayOption option)
        {
            return new MovingAnnualTotalTrendline(
                      option.period
                    );
        }

        CumulativeMovingAverageTrendline _createCumulativeMovingAverageTrendline(ICumulativeMovingAverageTrendlineOverlayOption option)
        {
            return new CumulativeMovingAverageTrendline(
                       option.period
                    );
        }

        SimpleMovingAverageTrendline _createSimpleMovingAverageTrendline(ISimpleMovingAverageTrendlineOverlayOption option)
        {
            return new SimpleMovingAverageTrendline(
                                   option.period
                                );
        }

        WeightedMovingAverageTrendline _createWeightedMovingAverageTrendline(IWeightedMovingAverageTrendlineOverlayOption option)
        {
            return new WeightedMovingAverageTrendline(
                                  option.period
                                );
        }

        ExponentialMovingAverageTrendline _createExponentialMovingAverageTrendline(IExponentialMovingAverageTrendlineOverlayOption option)
        {
            return new ExponentialMovingAverageTrendline();
        }

        _PowerTrendline _createPowerTrendline(IPowerTrendlineOverlayOption option)
        {
            return new _PowerTrendline();
        }

        _ExponentialTrendline _createExponentialTrendline(IExponentialTrendlineOverlayOption option)
        {
            return new _ExponentialTrendline(
                        option.intercept
                        );
        }


        _LinearTrendline _createLinearTrendline(ILinearTrendlineOverlayOption option)
        {
            return new _LinearTrendline(
                        option.intercept
                        );
        }

        _FourierTrendline _createFourierTrendline(IFourierTrendlineOverlayOption option)
        {
            return new _FourierTrendline(
                            option.order
                        );
        }

        _PolynomialTrendline _createPolynomialTrendline(IPolynomialTrendlineOverlayOption option)
        {
            return new _PolynomialTrendline(
                                   option.order,
                                   option.intercept
                                );
        }


        _LogarithmicTrendline _createLogarithmicTrendline(ILogarithmicTrendlineOverlayOption option)
        {
            return new _LogarithmicTrendline();
        }

        /// <summary>
        /// Slices the group view's data at the option's detailLevel; subclasses can override this
        /// to change how data is grouped.
        /// </summary>
        protected virtual List<_CartesianOverlayDataSlice> _getDataSlices(ICartesianOverlayGroupView overlayGroupView)
        {
            return new _CartesianOverlayDataSlicer()._slice(overlayGroupView._getCartesianGroupView(), _trendlineOverlayDefinition()._option.detailLevel, true);
        }

        /// <summary>
        /// Base items are built first. Then every slice of every group view is offered to
        /// _createOverlayItemView, which may skip it.
        /// </summary>
        public override void _buildOverlayItemViews()
        {
            base._buildOverlayItemViews();
            foreach (var overlayGroupView in _getGroupViews())
            {
                List<_CartesianOverlayDataSlice> cartesianOverlayDataSlices = _getDataSlices(overlayGroupView);
                foreach (var dataSlice in cartesianOverlayDataSlices)
                {
                    _createOverlayItemView(dataSlice, overlayGroupView);
                }
            }
        }

        /// <summary>
        /// Initializing each item view is what computes its trendline values, so this must run
        /// before layout. The base useData is not called.
        /// </summary>
        public override void useData()
        {
            this._itemViews().forEach((itemView, i, array) => { itemView.initialize(); });
        }

        /// <summary>
        /// slice() copies the item list before mapping, and each item converts itself to an overlay
        /// item model.
        /// </summary>
        public List<IOverlayItemModel> overlayItems => this._itemViews().slice().map(itemView => itemView._toOverlayItemModel());

        /// <summary>
        /// A new range policy object is built on each call, bound to this view.
        /// </summary>
        public IOverlayRangePolicy buildRangePolicy()
        {
            return new _CartesianTrendlineOverlayRangePolicy(this);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // This exact name resolves to this view itself; any other name goes to the base
            // lookup.
            if (name == "trendlineCartesianOverlayView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
