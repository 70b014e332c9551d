/*
 * Abstract base for series views in a cartesian plot. It turns a cartesian series data model into
 * point views through the subclass factory `_createCartesianPointView`, and reaches the plot view,
 * axes and dimension values through the owning group view. It builds and caches an identity string
 * for the series. It lays out only the point views inside the viewport, draws an optional
 * background shape, and applies style options in layers. It also decides whether a line between
 * two point views should be drawn, based on the gaps between them and the plot's null and NaN
 * display settings.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseCartesianSeriesView<TOwnerView, TPointView> : _BaseSeriesView<TOwnerView, TPointView, ICartesianSeriesDataModel>, ICartesianSeriesView
         where TOwnerView : ICartesianGroupView
         where TPointView : ICartesianPointView
    {
        /// <summary>
        /// Subclass factory for one point view; `data` is null when a placeholder is wanted for a
        /// category with no point. Returning null makes every caller skip that point.
        /// </summary>
        protected abstract TPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data);
        /// <summary>
        /// The cached identity starts empty so that the first `_createIdentityContent` call
        /// computes it.
        /// </summary>
        public _BaseCartesianSeriesView(TOwnerView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {
            this._identityContent = null;
        }
        /// <summary>
        /// Goes through `_getCartesianGroupView`, which casts the owner view, to reach the plot
        /// view.
        /// </summary>
        protected ICartesianPlotView _getCartesianPlotView()
        {
            return _getCartesianGroupView()._getCartesianPlotView();
        }
        protected GrapeCity.DataVisualization.Options.AxisMode _getAxisMode()
        {
            var ownerView = this._ownerView;
            return ownerView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
        }
        protected bool _isSwapedAxes()
        {
            var ownerView = this._ownerView;
            return ownerView._getCartesianPlotView()._isSwapedAxes();
        }
        /// <summary>
        /// Returns the same string as `_createIdentityContent`, which is computed once and then
        /// served from the cache.
        /// </summary>
        public string _getIdentityContent()
        {
            return _createIdentityContent();
        }
        /// <summary>
        /// The index comes from the series data model, not from where this view sits in any list.
        /// </summary>
        public int _index()
        {
            return _getCartesianSeriesDataModel()._index();
        }
        private string _identityContent;
        /// <summary>
        /// Builds the identity by joining, in order: the mirror dimension key (only for mirror
        /// groups), the detail, the x encoding identifier (only when x exists and is an identifier
        /// encoding), the value identifier, and the aggregate string when one is set. The result is
        /// normalized and cached, so later changes to the data model do not change the identity of
        /// this view.
        /// </summary>
        protected override string _createIdentityContent()
        {
            if (this._identityContent != null)
            {
                return this._identityContent;
            }

            // A view with no group view skips the mirror key and starts straight from the detail.
            var cartesianSeries = _getCartesianSeriesDataModel();
            var pathItem = "";
            if (this._getCartesianGroupView() != null)
            {
                var cartesianGroup = this._getCartesianGroupView()._getCartesianGroupDataModel();
                if (cartesianGroup is ICartesianMirrorGroupDataModel)
                {
                    var cartesianMirrorGroup = cartesianGroup as ICartesianMirrorGroupDataModel;
                    pathItem = pathItem + cartesianMirrorGroup._mirrorDimension()._key();
                }
            }
            pathItem = pathItem + cartesianSeries._detail();
            if (cartesianSeries._group()._x() != null)
            {
                var xEncoding = cartesianSeries._group()._xEncodingDefinition();
                if (xEncoding is IIdentifierEncodingDefinition)
                {
                    var identifierEncoding = xEncoding as IIdentifierEncodingDefinition;
                    pathItem += identifierEncoding._getIdentifier();
                }
            }
            var valueEncoding = cartesianSeries._valueDefinition();
            pathItem += valueEncoding._getIdentifier();
            // Only aggregate value encodings can add a suffix, and only when the aggregate
            // actually has a value.
            if (valueEncoding is IAggregateValueEncodingDefinition)
            {
                var aggregate = (valueEncoding as IAggregateValueEncodingDefinition)._getAggregate();
                if (aggregate != null)
                {
                    pathItem += _AggregateExtension.toAggregateString(aggregate.Value);
                }
            }
            this._identityContent = _StringExtension.normalize(pathItem == null ? "" : pathItem);
            return this._identityContent;
        }
        /// <summary>
        /// Has two modes. In the category fill mode every x dimension value gets a point view: real
        /// points are matched in order, and gaps get placeholder views. In every other case there
        /// is one view per data point. Point views the factory rejects are skipped in both modes.
        /// </summary>
        protected override void _appendPointViews(List<TPointView> pointViews, ICartesianSeriesDataModel dataModel)
        {
            var cartesianPlotView = this._getCartesianPlotView();
            var cartesianPlotDataModel = cartesianPlotView._getCartesianPlotDataModel();
            var xDimension = dataModel._group()._x();
            var yDimension = dataModel._group()._y();
            var showNulls = cartesianPlotView._showNulls();
            // Category fill mode needs all of the following: a category plot, an ordinal x scale,
            // a non-ordinal y scale, and ShowNulls set to True.
            var isXCategory = xDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal;
            // Any scale type whose underlying enum value is greater than Ordinal counts as numeric
            // or time, so this check depends on the order of the enum.
            var yIsNumericOrTime = (uint)yDimension._getDefinition()._getDefaultScaleType() > (uint)global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal;
            if (cartesianPlotDataModel is ICartesianCategoryPlotDataModel && isXCategory && yIsNumericOrTime && showNulls == GrapeCity.DataVisualization.Options.ShowNulls.True)
            {
                // Walks the dimension values with a cursor into the points, so the points must be
                // in the same order as the dimension values. For example, with dimensions [A,B,C]
                // and points [A,C]: A matches and moves the cursor, B does not match C and gets a
                // placeholder, then C matches, giving three views.
                var dimensionValues = dataModel._group()._x()._dimensionValues();
                var pointsStartIndex = 0;
                var points = dataModel.points();
                for (var i = 0; i < dimensionValues.Count; i += 1)
                {
                    // Once the cursor runs past the last point, every remaining dimension value
                    // gets a placeholder. Points not consumed by the end of the dimension values
                    // produce no view.
                    var point = pointsStartIndex < points.Count ? points.get(pointsStartIndex) : null;
                    if (point != null && _DimensionValueEqualityComparer._dimensionValueEqualityComparer._equalsWith(point._xValue(), dimensionValues.get(i)))
                    {
                        var candidatePointView = _createCartesianPointView(this, point);
                        // The cursor moves forward even if the factory rejects the point. The
                        // point is then used up and leaves no placeholder for its category.
                        pointsStartIndex += 1;
                        if (candidatePointView == null)
                        {
                            continue;
                        }
                        pointViews.push(candidatePointView);
                    }
                    else
                    {
                        var candidatePointView = _createCartesianPointView(this, null);
                        if (candidatePointView != null)
                        {
                            pointViews.push(candidatePointView);
                            // A placeholder has no data, so the dimension value it stands for is
                            // set on it directly.
                            candidatePointView._setXDimensionValue(dimensionValues.get(i));
                        }
                    }
                }
            }
            else
            {
                // Other plots, and category plots whose ShowNulls is not True, get no
                // placeholders. Missing categories are simply absent.
                foreach (var point in dataModel.points())
                {
                    var candidatePointView = _createCartesianPointView(this, point);
                    if (candidatePointView != null)
                    {
                        pointViews.push(candidatePointView);
                    }
                }
            }
        }
        public override IPlotView _getPlotView()
        {
            var ownerView = this._ownerView;
            return ownerView._getCartesianPlotView();
        }
        /// <summary>
        /// Both axes come from the owning group view, not from the series itself.
        /// </summary>
        public IAxisModel axisX
        {
            get
            {
                var ownerView = this._ownerView;
                return ownerView._xAxisView();
            }
        }
        public IAxisModel axisY
        {
            get
            {
                var ownerView = this._ownerView;
                return ownerView._yAxisView();
            }
        }
        public string valueDefinition
        {
            get
            {
                return _getCartesianSeriesDataModel()._valueDefinition()._getIdentifier();
            }
        }
        /// <summary>
        /// Null when the series has no detail value; otherwise the key of that detail value.
        /// </summary>
        public GrapeCity.DataVisualization.Options.DataValueType detail
        {
            get
            {
                var detailValue = _getCartesianSeriesDataModel()._detailValue();
                if (detailValue != null)
                {
                    return detailValue._key();
                }
                return null;
            }
        }
        /// <summary>
        /// Set from outside this class; `_renderBackground` draws it only when a background color
        /// also resolves.
        /// </summary>
        private IShape _backgroundShape;
        public IShape _getBackgroundShape()
        {
            return this._backgroundShape;
        }
        public void _setBackgroundShape(IShape value)
        {
            this._backgroundShape = value;
        }
        /// <summary>
        /// The style model is seeded from the series style. Its change handler copies each changed
        /// property, by name, from the model onto the style of every point view that has one, so
        /// series-level edits reach all points. A null property name is ignored. `_result` and
        /// `_this` are captured by the delegate so it refers to this model and this view.
        /// </summary>
        protected override _DataPointStyleOptionModel _createStyleModel()
        {
            _BaseCartesianSeriesView<TOwnerView, TPointView> _this = null;
            GrapeCity.DataVisualization.Options.IDataPointStyleOption _defaultStyle = _getCartesianSeriesDataModel()._seriesStyle();
            _DataPointStyleOptionModel _result = new _DataPointStyleOptionModel(_defaultStyle);
            _this = this;
            _result.propertyChanged = delegate (_NotifyPropertyChange _sender, string args)
            {
                if (!Object.ReferenceEquals(args, null))
                {
                    foreach (TPointView _pointView in _this._getPointViews())
                    {
                        GrapeCity.DataVisualization.Options.IDataPointStyleOption _pointViewStyle = _pointView.style;
                        if (_pointViewStyle != null)
                        {
                            _NativeExtension.setPropertyValue(_pointViewStyle, args, _NativeExtension.getPropertyValue(_result, args));
                        }
                    }
                }
            };
            return _result;
        }
        /// <summary>
        /// Stores a clone of the rectangle so the caller can reuse its own instance, then lays out
        /// only the viewport point views. Filtered views and views whose scale filter type is
        /// Unknown are not laid out.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _updateRectangle(rectangle.clone());
            foreach (var pointView in _viewportPointViews())
            {
                pointView._layout(render, context);
            }
        }
        /// <summary>
        /// Draws nothing unless both the shape and the resolved background color exist. Shapes
        /// other than rectangle or donut still begin and restore a transform but draw nothing.
        /// </summary>
        public void _renderBackground(IRender render, IRenderContext context)
        {
            var backgroundShape = this._getBackgroundShape();
            var backgroundColor = this._getStyleBackgroundColor();
            if (backgroundShape != null && backgroundColor != null)
            {
                render.beginTransform();
                {
                    // Fill opacity is cleared before the fill is applied, so the background does
                    // not pick up an opacity left over from earlier drawing.
                    render.fillOpacity = null;
                    _OptionUtility._applyFillOption(render, backgroundColor);
                    IShape backgroundShape2 = this._getBackgroundShape();
                    if (backgroundShape2 is _RectangleShape)
                    {
                        // The rectangle is stored by center and size, but is drawn from its
                        // top-left corner. For example, center (50,20) with size 40×10 is drawn at
                        // (30,15,40,10).
                        render.drawRect(
                            ((backgroundShape2 as _RectangleShape).center.x - (backgroundShape2 as _RectangleShape).size.width / 2), ((backgroundShape2 as _RectangleShape).center.y - (backgroundShape2 as _RectangleShape).size.height / 2), (backgroundShape2 as _RectangleShape).size.width, (backgroundShape2 as _RectangleShape).size.height, null, null);
                    }
                    else if (backgroundShape2 is _DonutShape)
                    {
                        // A donut is passed through unchanged: center, outer and inner radius,
                        // start angle and sweep angle.
                        render.drawDonut(
                            (backgroundShape2 as _DonutShape).center.x, (backgroundShape2 as _DonutShape).center.y, (backgroundShape2 as _DonutShape).radius, (backgroundShape2 as _DonutShape).innerRadius, (backgroundShape2 as _DonutShape).startAngle, (backgroundShape2 as _DonutShape).sweepAngle, null, null);
                    }
                }
                render.restoreTransform();
            }
        }
        protected IStyle _defaultStyle()
        {
            return _ViewUtility._defaultStyle();
        }
        /// <summary>
        /// Does nothing here. It runs between the default style and the data point layers in
        /// `_applyStyle`, so subclasses can set a color there.
        /// </summary>
        protected virtual void _applyColor(IStyle style)
        {
            return;
        }
        /// <summary>
        /// Layers are applied from the broadest scope to the narrowest: the whole-visual style,
        /// then the plot style, then the series style, then this view's internal style.
        /// </summary>
        protected virtual void _applyDataPointStyle(IStyle style, IRenderContext context)
        {
            _OptionUtility._applyStyleOption(style, this._getDefinition()._dvConfigOption.style);
            _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.style);
            _OptionUtility._applyDataPointStyleOption(style, this._getCartesianSeriesDataModel()._seriesStyle());
            _OptionUtility._applyDataPointStyleOption(style, this._internalStyle());
        }
        /// <summary>
        /// Selection styles apply only when something in the plot area is selected. A selected
        /// series gets the selected layers, with the API-supplied selected style last. An
        /// unselected series gets the unselected layers. The hover style is applied last whatever
        /// the selection state, and only from the plot configuration.
        /// </summary>
        protected void _applyDataPointStyleContext(IStyle style, IRenderContext context)
        {
            if (context.hasSelectionInPlotArea)
            {
                if (this._isSelected())
                {
                    _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._dvConfigOption.selectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.selectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._internalSelectedStyle());
                    if (context.apiSelectedStyle != null)
                    {
                        _OptionUtility._applyDataPointStyleOption(style, context.apiSelectedStyle);
                    }
                }
                else
                {
                    _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._dvConfigOption.unselectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.unselectedStyle);
                    _OptionUtility._applyDataPointStyleOption(style, this._internalUnselectedStyle());
                }
            }
            if (this._isHover())
            {
                _OptionUtility._applyDataPointStyleOption(style, this._getDefinition()._plotConfigOption.hoverStyle);
            }
        }
        /// <summary>
        /// Full style pipeline, in order: defaults, the color hook, the data point layers, then the
        /// selection and hover layers.
        /// </summary>
        protected void _applyStyle(IStyle style, IRenderContext context)
        {
            _StyleUtility._applyStyle(style, this._defaultStyle());
            this._applyColor(style);
            this._applyDataPointStyle(style, context);
            this._applyDataPointStyleContext(style, context);
        }
        /// <summary>
        /// Returns the first non-null background color it finds, looking in this order: the view's
        /// internal style, the series style, the plot style. The whole-visual style is not checked.
        /// A null result means no background is drawn.
        /// </summary>
        public override GrapeCity.DataVisualization.Options.IColorOption _getStyleBackgroundColor()
        {
            GrapeCity.DataVisualization.Options.IDataPointStyleOption viewStyle = this._internalStyle();
            if (viewStyle != null && viewStyle.backgroundColor != null)
            {
                return viewStyle.backgroundColor;
            }

            viewStyle = _getCartesianSeriesDataModel()._seriesStyle();
            if (viewStyle != null && viewStyle.backgroundColor != null)
            {
                return viewStyle.backgroundColor;
            }

            viewStyle = _getDefinition()._plotConfigOption.style;
            if (viewStyle != null && viewStyle.backgroundColor != null)
            {
                return viewStyle.backgroundColor;
            }

            return null;
        }
        /// <summary>
        /// Drops point views that report themselves as filtered.
        /// </summary>
        public List<ICartesianPointView> _filterPointViews()
        {
            return this._getCartesianPointViews().filter(a => a._isFiltered() == false);
        }
        public List<ICartesianPointView> _viewportPointViews()
        {
            // Narrows the filtered list to views whose scale filter type is known. Layout and the
            // wrap-around check use this set.
            return this._filterPointViews().filter(a => a._dataScaleFilteredType != _DataScaleFilteredType.Unknown);
        }
        /// <summary>
        /// With more than two viewport views, checks whether the last view connects back to the
        /// first, closing the series into a loop. Zero to two views always return true.
        /// </summary>
        public bool _canAppendPointView()
        {
            var viewportPointViews = _viewportPointViews();
            if (viewportPointViews.Count > 2)
            {
                var first = viewportPointViews.get(0);
                var last = viewportPointViews.get(viewportPointViews.Count - 1);
                return _getConnectedStatus(last, first);
            }
            return true;
        }
        /// <summary>
        /// Decides whether a line should join `pointView` to `nextPointView`. Indexes wrap around,
        /// so the last point view can connect to the first. Category plots also compare positions
        /// among the x dimension values; other plots use only point view indexes.
        /// </summary>
        public bool _getConnectedStatus(ICartesianPointView pointView, ICartesianPointView nextPointView)
        {
            var plotDataModel = _ownerView._getCartesianPlotView()._getCartesianPlotDataModel();
            var showNulls = _ownerView._getCartesianPlotView()._showNulls();
            var showNaNs = _ownerView._getCartesianPlotView()._showNaNs();
            if (plotDataModel is ICartesianCategoryPlotDataModel)
            {
                var xDimensionValueIndex = pointView._getXValueIndex();
                // Both point indexes must be non-negative and both x value indexes must exist.
                // Otherwise the method falls through to false.
                if (pointView._index() >= 0 && xDimensionValueIndex != null)
                {
                    var nextXDimensionValueIndex = nextPointView._getXValueIndex();
                    if (pointView._index() >= 0 && nextXDimensionValueIndex != null && nextPointView._index() >= 0)
                    {
                        var index = ((double)xDimensionValueIndex.Value);
                        var nextIndex = ((double)nextXDimensionValueIndex.Value);
                        // If either endpoint is filtered out on x, the line is always broken.
                        if (pointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX || nextPointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX)
                        {
                            return false;
                        }
                        // A point view is always considered connected to itself.
                        if (pointView._index() == nextPointView._index())
                        {
                            return true;
                        }
                        else if (pointView._index() + 1 == nextPointView._index() || (pointView._index() == _getPointViews().Count - 1 && nextPointView._index() == 0))
                        {
                            // Points that are next to each other in the list connect only if their
                            // categories are also next to each other. This includes wrapping from
                            // the last dimension value to index 0; for example, with 5 values, 4
                            // to 0 connects. Otherwise control falls through to the gap checks
                            // below.
                            if (index + 1 == nextIndex || index == _ownerView._getCartesianGroupDataModel()._x()._dimensionValues().Count - 1 && nextIndex == 0)
                            {
                                return true;
                            }
                        }
                        // Collects the point indexes strictly between the two, wrapping when the
                        // next point comes first. For example, with 6 point views, from 4 to 1 the
                        // list is [5, 0].
                        var notConnectedIndexes = new List<int>();
                        if (pointView._index() <= nextPointView._index())
                        {
                            for (var i = pointView._index() + 1; i < nextPointView._index(); i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                        }
                        else
                        {
                            for (var i = pointView._index() + 1; i < _getPointViews().Count; i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                            for (var i = 0; i < nextPointView._index(); i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                        }
                        if (notConnectedIndexes.Count > 0)
                        {
                            // Any point in between that is filtered on x, or has a null value
                            // while nulls are hidden, or a NaN while NaNs are hidden, breaks the
                            // line. Range points also check their `previous` value.
                            foreach (var pointIndex in notConnectedIndexes)
                            {
                                var curPointView = _getPointViews().get(pointIndex);
                                if (curPointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX)
                                {
                                    return false;
                                }
                                var val = curPointView._getDisplayValue();
                                if (val != null)
                                {
                                    if (val.value == null && showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                    {
                                        return false;
                                    }
                                    if (Functions.isNaN(val.value) && showNaNs == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                    {
                                        return false;
                                    }
                                    if (curPointView._isRangePointView())
                                    {
                                        if (val.previous == null && showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                        {
                                            return false;
                                        }
                                        if (Functions.isNaN(val.previous) && showNaNs == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                            // If the number of skipped points differs from the number of skipped
                            // categories, some categories have no point at all. ShowNulls Zero
                            // connects across them, False breaks, and any other setting connects.
                            if (notConnectedIndexes.Count != nextIndex - index - 1)
                            {
                                if (showNulls == GrapeCity.DataVisualization.Options.ShowNulls.Zero)
                                {
                                    return true;
                                }
                                if (showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else
                        {
                            if (showNulls == GrapeCity.DataVisualization.Options.ShowNulls.Zero)
                            {
                                return true;
                            }
                            if (showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                // For non-category plots only point view order matters. There is no check of
                // dimension gaps, so the line is broken only by filtered, null or NaN points in
                // between.
                var xIndex = pointView._index();
                var nextIndex = nextPointView._index();
                if (xIndex >= 0 && nextIndex >= 0)
                {
                    if (pointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX || nextPointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX)
                    {
                        return false;
                    }
                    // Neighbouring indexes connect directly, including from the last point view
                    // back to index 0.
                    if (xIndex + 1 == nextIndex || (xIndex == _getPointViews().Count - 1 && nextIndex == 0))
                    {
                        return true;
                    }
                    else
                    {
                        var notConnectedIndexes = new List<int>();
                        if (xIndex > nextIndex)
                        {
                            for (var i = xIndex + 1; i < _getPointViews().Count; i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                            for (var i = 0; i < nextIndex; i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                        }
                        else
                        {
                            for (var i = xIndex + 1; i < nextIndex; i += 1)
                            {
                                notConnectedIndexes.push(i);
                            }
                        }
                        foreach (var pointIndex in notConnectedIndexes)
                        {
                            var curPointView = this._getPointViews().get(pointIndex);
                            if (curPointView._dataScaleFilteredType == _DataScaleFilteredType.FilteredX)
                            {
                                return false;
                            }
                            var val = curPointView._getDisplayValue();
                            if (val != null)
                            {
                                if (val.value == null && showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                {
                                    return false;
                                }
                                if (Functions.isNaN(val.value) && showNaNs == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                {
                                    return false;
                                }
                                if (curPointView._isRangePointView())
                                {
                                    if (val.previous == null && showNulls == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                    {
                                        return false;
                                    }
                                    if (Functions.isNaN(val.previous) && showNaNs == GrapeCity.DataVisualization.Options.ShowNulls.False)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        return true;
                    }
                }
                // A negative index on either point view means no connection.
                return false;
            }
        }
        public override GrapeCity.DataVisualization.Options.ISeriesStyleOption _getSeriesStyle()
        {
            return this._dataModel._seriesStyle();
        }
        public override IDetailValue _getDetailValue()
        {
            return this._dataModel._detailValue();
        }
        /// <summary>
        /// A filtered series is hidden whatever the base visibility rules would say.
        /// </summary>
        public override bool _isVisible()
        {
            if (this._isFiltered())
            {
                return false;
            }
            return base._isVisible();
        }
        public ICartesianSeriesDataModel _getCartesianSeriesDataModel()
        {
            return this._dataModel;
        }
        public ICartesianGroupView _getCartesianGroupView()
        {
            // `TOwnerView` is constrained to `ICartesianGroupView`, so this cast cannot fail for a
            // non-null owner.
            return (ICartesianGroupView)this._ownerView;
        }
        /// <summary>
        /// Returns the point views typed as the cartesian point view interface, which the filter
        /// methods above build on.
        /// </summary>
        public List<ICartesianPointView> _getCartesianPointViews()
        {
            return this._getPointViews().asArray<ICartesianPointView>();
        }
        /// <summary>
        /// True as soon as one point view is selected; false for a series with no point views.
        /// </summary>
        public bool _hasSelectedPointView()
        {
            foreach (var pointView in this._getPointViews())
            {
                if (pointView._isSelected())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Visits every point view, typed as the cartesian interface, through the shared traversal
        /// utility.
        /// </summary>
        public void _traverseCartesianPointView<TContext>(ITraverseViewCallBack<ICartesianPointView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            _TraverseViewUtility._traverseViewArray<ICartesianPointView, TPointView, TContext>(callback, this._getPointViews(), context);
        }
        /// <summary>
        /// Looks up interfaces by name string: "_ICartesianSeriesView" resolves to this view, and
        /// every other name is passed to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "_ICartesianSeriesView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
