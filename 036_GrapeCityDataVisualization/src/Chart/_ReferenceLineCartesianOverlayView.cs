/*
 * Builds the item views of a reference-line overlay on a cartesian plot and supplies each with its
 * value. _buildOverlayItemViews slices each group view's data by series or by group. It filters
 * the slices by plot type, detail key and value field, then creates one item view per remaining
 * non-empty slice, picking the concrete class by axis mode and axis orientation. useData then
 * initializes every item and gives it one number: either an aggregate of its slice's x or y
 * values, or the option's fixed value converted through invert. Palette styling, legend text,
 * labels and the range policy all come from the same reference-line option.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    public class _ReferenceLineCartesianOverlayView : _CartesianOverlayView<ICartesianPlotView, IReferenceLineDefinition>, IReferenceLineCartesianOverlayView
    {
        public _ReferenceLineCartesianOverlayView(ICartesianPlotView ownerView, IReferenceLineDefinition definition) : base(ownerView, definition)
        {
        }

        /// <summary>
        /// Returns the definition held by the base class; every other member reads the
        /// reference-line option through it.
        /// </summary>
        public IReferenceLineDefinition _referenceLineOverlayDefinition()
        {
            return _definition;
        }

        /// <summary>
        /// Palette colors are skipped when the option sets its own stroke, or when lines are per
        /// group and carry their own legend text; in every other case the items get their styles
        /// initialized.
        /// </summary>
        protected virtual bool _shouldApplyColorFromPalette()
        {
            var option = _referenceLineOverlayDefinition()._option;
            if (option.style != null && option.style.stroke != null)
            {
                return false;
            }
            if (_isGroup() && option.legendText != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Item styles are initialized only when _shouldApplyColorFromPalette returns true;
        /// otherwise this method leaves them untouched.
        /// </summary>
        public override void _initializeStyle()
        {
            if (_shouldApplyColorFromPalette())
            {
                foreach (var item in _itemViews())
                {
                    item._initializeStyle();
                }
            }
        }

        /// <summary>
        /// A fixed value in the option makes the line non-group whatever detailLevel says; only
        /// when no value is set does detailLevel group count.
        /// </summary>
        protected bool _isGroup()
        {
            var option = _referenceLineOverlayDefinition()._option;
            if (option.value != null)
            {
                return false;
            }
            return option.detailLevel == GrapeCity.DataVisualization.Options.DetailLevel.group;
        }

        /// <summary>
        /// Group mode slices by group, otherwise by series. The last argument is true only when no
        /// fixed value is set, that is, when the line is computed from the data.
        /// </summary>
        protected virtual List<_CartesianOverlayDataSlice> _getDataSlices(ICartesianOverlayGroupView overlayGroupView)
        {
            var detailLevel = _isGroup() ? GrapeCity.DataVisualization.Options.DetailLevel.group : GrapeCity.DataVisualization.Options.DetailLevel.series;
            return new _CartesianOverlayDataSlicer()._slice(overlayGroupView._getCartesianGroupView(), detailLevel, _referenceLineOverlayDefinition()._option.value == null);
        }
        /// <summary>
        /// Runs the base build first, then adds item views for the slices of every group view that
        /// pass the checks in _createOverlayItemView.
        /// </summary>
        public override void _buildOverlayItemViews()
        {
            base._buildOverlayItemViews();
            foreach (var overlayGroupView in _getGroupViews())
            {
                var ds = _getDataSlices(overlayGroupView);
                foreach (var d in ds)
                {
                    _createOverlayItemView(d, overlayGroupView);
                }
            }
        }

        /// <summary>
        /// With no field list in the option every slice passes, and so does a slice without a value
        /// field; otherwise the slice's field must appear in the option's list.
        /// </summary>
        protected virtual bool _valueFieldFilter(_CartesianOverlayDataSlice slice, IValueEncodingDefinition valueDefinition)
        {
            var _referenceLineOverlayOption = _referenceLineOverlayDefinition()._option;
            if (_referenceLineOverlayOption.field == null)
            {
                return true;
            }
            var field = slice._valueField();
            if (field != null)
            {
                return _referenceLineOverlayOption.field.indexOf(field) >= 0;
            }
            return true;
        }

        /// <summary>
        /// Slices without a series view always pass. Series slices pass only when the detail-key
        /// policy, built from the plot's plugin options and plugin collection, says the option's
        /// detailKey contains the series' detail value.
        /// </summary>
        protected virtual bool _sliceDetailKeyFilter(_CartesianOverlayDataSlice slice)
        {
            if (slice._seriesView() != null)
            {
                var plotDefinition = _ownerView._getDefinition();
                var _referenceLineOverlayOption = _referenceLineOverlayDefinition()._option;
                return _BuildInOverlayDetailKeyPolicyBuilderCollection._buildInOverlayDetailKeys()._overlayDetailKey(plotDefinition._plotConfigOption.plugins, plotDefinition._pluginCollection)._containsDetailKey(_referenceLineOverlayOption.detailKey, slice._seriesView()._getCartesianSeriesDataModel()._detailValue());
            }

            return true;
        }


        /// <summary>
        /// Adds nothing for text cartesian plots, for slices rejected by the detail-key or
        /// value-field filter, or for slices with no point views. A created item receives the label
        /// and legend text only when legendText is set. Label layout injection runs for every
        /// created item, which is then appended to _itemViews, where useData later initializes and
        /// feeds it.
        /// </summary>
        protected void _createOverlayItemView(_CartesianOverlayDataSlice slice, ICartesianOverlayGroupView overlayGroupView)
        {
            if (_ownerView is ITextCartesianPlotView)
            {
                return;
            }
            if (!_sliceDetailKeyFilter(slice))
            {
                return;
            }
            var yValueDef = overlayGroupView._getCartesianGroupView()._getCartesianGroupDataModel()._yValueDefinition();
            if (!_valueFieldFilter(slice, yValueDef))
            {
                return;
            }

            if (slice._pointViews().Count > 0)
            {
                IReferenceLineCartesianOverlayItemView refLineOverlayItemView = _buildReferenceLineOverlayItemView(this, overlayGroupView, slice);
                if (refLineOverlayItemView != null)
                {
                    string legendText = _getLegendText();
                    string label = _getLable();
                    if (legendText != null)
                    {
                        refLineOverlayItemView._label(label);
                        refLineOverlayItemView._setLegendText(legendText);
                    }
                    _setOverlayItemLabelLayout(refLineOverlayItemView);
                    _itemViews().push(refLineOverlayItemView);
                }
            }
        }

        /// <summary>
        /// Rectangle axis mode always yields an XY item. Radial mode and any other mode yield a
        /// straight-line item when the data value lies on the horizontal axis and a circle item
        /// otherwise, using radial and polygonal variants respectively.
        /// </summary>
        private IReferenceLineCartesianOverlayItemView _buildReferenceLineOverlayItemView(IReferenceLineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice)
        {
            var axisMode = overlayView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();

            switch (axisMode)
            {
                case GrapeCity.DataVisualization.Options.AxisMode.rectangle:
                    return new _ReferenceLineXyCartesianOverlayItemView(overlayView, overlayGroupView, slice);
                case GrapeCity.DataVisualization.Options.AxisMode.radial:
                    if (_isDataValueOnHorizontalAxis())
                    {
                        return new _LineReferenceLineRadialCartesianOverlayItemView(overlayView, overlayGroupView, slice);
                    }
                    else
                    {
                        return new _CircleReferenceLineRadialCartesianOverlayItemView(overlayView, overlayGroupView, slice);
                    }
                default:
                    if (_isDataValueOnHorizontalAxis())
                    {
                        return new _LineReferenceLinePolygonalCartesianOverlayItemView(overlayView, overlayGroupView, slice);
                    }
                    else
                    {
                        return new _CircleReferenceLinePolygonalCartesianOverlayItemView(overlayView, overlayGroupView, slice);
                    }
            }
        }

        /// <summary>
        /// The value axis is horizontal only when axes are swapped, and any other axis type is
        /// horizontal only when they are not; for example, axis value with swapAxes false returns
        /// false.
        /// </summary>
        private bool _isDataValueOnHorizontalAxis()
        {
            var _axisType = _referenceLineOverlayDefinition()._option.axis;
            var _swapAxes = _getDefinition()._plotConfigOption.swapAxes;
            if (_axisType == GrapeCity.DataVisualization.Options.AxisType.value)
            {
                return _swapAxes;
            }
            else
            {
                return !_swapAxes;
            }
        }
        /// <summary>
        /// Returns the label's text, or null when the option has no label.
        /// </summary>
        private string _getLable()
        {
            var referenceLineOverlayOption = _referenceLineOverlayDefinition()._option;
            if (referenceLineOverlayOption.label != null)
            {
                return referenceLineOverlayOption.label.text;
            }
            return null;
        }
        private string _getLegendText()
        {
            return _referenceLineOverlayDefinition()._option.legendText;
        }

        /// <summary>
        /// Order matters: items are initialized before they receive their values.
        /// </summary>
        public override void useData()
        {

            _initializeEachReferenceLine();

            _updateEachReferenceLineData();
        }

        private void _initializeEachReferenceLine()
        {
            foreach (var item in _itemViews())
            {
                item.initialize();
            }
        }

        /// <summary>
        /// Passes the item, the definition's plugin options and its plugin collection to the
        /// built-in label layout injectors; a null item is ignored.
        /// </summary>
        private void _setOverlayItemLabelLayout(IReferenceLineCartesianOverlayItemView overlayItemView)
        {
            if (overlayItemView != null)
            {
                var pluginOptions = _definition._plotConfigOption.plugins;

                var pluginCollection = _definition._pluginCollection;
                _BuildInReferenceLineLabelLayoutInjectorCollection.defaultBuildInReferenceLineLabelLayoutInjectors()
                    .injectReferenceLineLabelLayout(overlayItemView, pluginOptions, pluginCollection);
            }
        }

        /// <summary>
        /// Without a fixed value, each item is given an aggregate of its own slice. The value axis
        /// uses the y values and any other axis uses the x values, with nulls dropped first; for
        /// example, ys [3, null, 5] become [3, 5] before the aggregater combines them according to
        /// the option. With a fixed value, that value is converted once and every item gets the
        /// same number.
        /// </summary>
        private void _updateEachReferenceLineData()
        {
            var referenceLineOverlayOption = _referenceLineOverlayDefinition()._option;
            IXyPoints xyPoints = null;
            if (referenceLineOverlayOption.value == null)
            {
                foreach (var item in _itemViews())
                {
                    if (item is IReferenceLineCartesianOverlayItemView referenceLineCartesianOverlayItem)
                    {
                        var slice = referenceLineCartesianOverlayItem._slice();
                        xyPoints = _extractData(slice);
                        List<double?> values;
                        if (referenceLineOverlayOption.axis == GrapeCity.DataVisualization.Options.AxisType.value)
                        {
                            values = xyPoints.ys;
                        }
                        else
                        {
                            values = xyPoints.xs;
                        }
                        // A slice with no value list for the chosen axis leaves its item without
                        // an update.
                        if (values != null)
                        {
                            values = values.filter(v => v.HasValue);
                            double? aggregateValue = _ReferenceLineAggregater.aggregate(values, referenceLineOverlayOption);
                            referenceLineCartesianOverlayItem._updateData(aggregateValue);
                        }
                    }
                }
            }
            else
            {
                double _invertedValue = _invertOptionValue(referenceLineOverlayOption.value, referenceLineOverlayOption.axis);
                foreach (var item in _itemViews())
                {
                    (item as IReferenceLineCartesianOverlayItemView)?._updateData(_invertedValue);
                }
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change how a slice's points are extracted before aggregation.
        /// </summary>
        protected virtual IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            return _CartesianPointDataExtractor.extract(slice, true, false);
        }

        private double _invertOptionValue(object optionValue, GrapeCity.DataVisualization.Options.AxisType axisType)
        {
            return invert(_ownerView, optionValue, axisType);
        }
        /// <summary>
        /// Turns an option value into the number used to place the line. It walks every group of
        /// the plot's data model, taking the x dimension for the label axis or the y dimension for
        /// the value axis; each group starts from the previous group's result. On non-ordinal
        /// scales a string may be parsed as a date, and on ordinal scales the value is replaced by
        /// the matching dimension value's _value().
        /// </summary>
        public double invert(ICartesianPlotView plotView, object optionValue, GrapeCity.DataVisualization.Options.AxisType valueType)
        {
            object invertedValue = optionValue;
            foreach (var dataModel in plotView._getCartesianPlotDataModel()._groups())
            {
                IDimension dimension = null;
                if (valueType == GrapeCity.DataVisualization.Options.AxisType.label)
                {
                    dimension = dataModel._x();
                }
                else if (valueType == GrapeCity.DataVisualization.Options.AxisType.value)
                {
                    dimension = dataModel._y();
                }
                if (dimension._getDefinition()._getDefaultScaleType() != global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    var definition = dimension._getDefinition();
                    if (definition == null)
                    {
                        continue;
                    }
                    var dataValueDefine = definition._getDataFieldDefinitions();
                    for (int i = 0; i < dataValueDefine.Length; i++)
                    {
                        var valueDefinition = dataValueDefine[i];
                        if (valueDefinition != null)
                        {
                            // Only string option values on a Date-typed field are parsed, and the
                            // first such field ends the scan for this dimension; numbers pass
                            // through unchanged.
                            if (valueDefinition._dataField._type() == GrapeCity.DataVisualization.Options.DataType.Date)
                            {
                                if (_AnyTypeExtension._isString(optionValue))
                                {
                                    invertedValue = _NativeExtension._parseDateByPlatform(_AnyTypeUtility._toStringOrNull(optionValue));
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    var dimensionvalues = dimension._dimensionValues();
                    foreach (var dimensionValue in dimensionvalues)
                    {
                        if (dimensionValue.rawValue != null)
                        {
                            // Date raw values are compared in milliseconds: a string option is
                            // parsed, any other value is cast to double, and a match swaps in the
                            // dimension value's _value().
                            if (_DataValueTypeUtil._isDate(dimensionValue.rawValue))
                            {
                                var date = (GrapeCity.DataVisualization.TypeScript.Date)dimensionValue.rawValue;
                                double? invertedValue_in_ms;
                                if (_AnyTypeExtension._isString(optionValue))
                                {
                                    invertedValue_in_ms = _NativeExtension._parseDateByPlatform(_AnyTypeUtility._toStringOrNull(optionValue));
                                }
                                else
                                {
                                    invertedValue_in_ms = (double)invertedValue;
                                }
                                // An unparseable date or a different time moves straight to the
                                // next dimension value, skipping the equality check below.
                                if (invertedValue_in_ms == null) 
                                    continue;
                                if (date.valueOf() != invertedValue_in_ms)
                                    continue;
                                invertedValue = dimensionValue._value();
                                break;
                            }

                        }
                        // Reached only for non-date or null raw values, since the date branch
                        // always continues or breaks. The comparison uses the data-value comparer
                        // against a data-value wrapper of the current value.
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(dimensionValue.rawValue, _DataValueTypeUtil._createDataValueType(invertedValue)))
                        {
                            invertedValue = dimensionValue._value();
                            break;
                        }
                    }
                }

            }

            // A non-number result, such as an unmatched string, is converted with
            // Functions.ToNumber; a number goes through _AnyTypeExtension._toNumber.
            if (Functions.TypeOf(invertedValue) != "number")
            {
                return Functions.ToNumber(invertedValue);
            }
            return _AnyTypeExtension._toNumber(invertedValue);
        }

        /// <summary>
        /// Recomputed on every read by mapping each item view to its overlay item model.
        /// </summary>
        public List<IOverlayItemModel> overlayItems
        {
            get
            {
                return _itemViews().slice().map(item => item._toOverlayItemModel());
            }
        }

        /// <summary>
        /// Each call returns a new range policy bound to this view.
        /// </summary>
        public IOverlayRangePolicy buildRangePolicy()
        {
            return new _CartesianReferenceLineOverlayRangePolicy(this);
        }

        /// <summary>
        /// Returns this view for the reference-line interface name and defers every other name to
        /// the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IReferenceLineCartesianOverlayView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
