/*
 * Prepares, clips and draws a plot on two axes, in cartesian, polygonal or radial axis mode, and
 * hands per-group work to group views built on demand from the plot's data model. When the
 * coordinate system is attached, the group views attach first and supply the horizontal and
 * vertical axis views. The plot attaches axes itself from the X and Y axis options only when the
 * groups supplied none, and swapped axes send the X option to the vertical side. Stack layout runs
 * before attachment, while percentage layout, axis expansion and overlay domains run after it;
 * _initAxisScale then rebuilds axis range padding so point symbols and overlay items fit inside
 * the plot. Offsets, the base line, the minimum x distance, the flattened point list and the
 * string formatting are computed on first use and kept in fields, and _layoutContent clears the
 * base line cache and the visual view list before each layout.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _BaseCartesianPlotView<TOwnerView, TGroupView, TSeriesView, TPointView>:
        _BasePlotView<TOwnerView, ICartesianPlotDefinition, ICartesianPlotDataModel, TPointView>, ICartesianPlotView, ICartesianPlotModel
        where TOwnerView : IPlotListLayoutView
        where TGroupView : ICartesianGroupView
        where TSeriesView : ICartesianSeriesView
        where TPointView : ICartesianPointView
    {
        /// <summary>
        /// Screen-oriented axis views. _xAxisView and _yAxisView map them to logical X and Y, and
        /// exchange the two when _isSwapedAxes is true.
        /// </summary>
        private IAxisView _horizontalAxis;
        private IAxisView _verticalAxis;
        /// <summary>
        /// Flattened point views of every group, filled on the first call to
        /// _getCartesianPointViews and reused after that.
        /// </summary>
        private List<ICartesianPointView> _pointViews;
        /// <summary>
        /// Cached smallest gap between distinct x values. _distanceCalc records that the
        /// calculation has already run, so a null result (fewer than two distinct values) is not
        /// computed again on every call.
        /// </summary>
        private double? _minDistance;
        private bool _distanceCalc;
        /// <summary>
        /// String formatting built from the plugin collection on the first call to
        /// _stringFormatting.
        /// </summary>
        private IStringFormatting _strFomat;
        private IQueryInterface _viewLayouter;
        /// <summary>
        /// Center used by _cx and _cy in polygonal and radial modes. While it is null, both fall
        /// back to the center of the plot rectangle.
        /// </summary>
        private IPoint _center;

        /// <summary>
        /// Factory for one group view. The index is the number of group views kept so far, and a
        /// null result is dropped by _getGroupViews.
        /// </summary>
        protected abstract TGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index);

        /// <summary>
        /// Starts every cache empty and builds the point view layouter from the plot option's
        /// plugins and the definition's plugin collection.
        /// </summary>
        public _BaseCartesianPlotView(TOwnerView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            this._distanceCalc = false;
            this._strFomat = null;
            this._pointViews = null;
            this._visualViews = new List<IView>();
            this._minDistance = null;
            this._baseValue = null;
            this._xOffset = null;
            this._yOffset = null;

            this._pointViewLayouter = _BuildInPointViewLayoutBuilderCollection._defaultBuildInPointViewLayoutBuilders()._viewLayout(this, _getDefinition()._plotConfigOption.plugins, _getDefinition()._pluginCollection);
        }

        /// <summary>
        /// Cached axis offsets read from the plot option. They stay null, and are read again on
        /// each call, while the option has no entry for that axis.
        /// </summary>
        private double? _xOffset;
        private double? _yOffset;

        public IQueryInterface _pointViewLayouter { get { return this._viewLayouter; } private set { this._viewLayouter = value; } }

        private List<TGroupView> _groupViews;
        /// <summary>
        /// Builds the group views once, one per data group, in the order the data model returns
        /// them. Later calls return the same list.
        /// </summary>
        protected List<TGroupView> _getGroupViews()
        {
            if (this._groupViews == null)
            {
                this._groupViews = new List<TGroupView>();

                foreach (var groupData in this._dataModel._groups())
                {
                    // Passing the current count keeps indices contiguous among the views that were
                    // kept. For example, if the factory returns null for the second data group,
                    // the third group receives index 1.
                    var groupView = this._createCartesianGroupView(groupData, this._groupViews.Count);
                    if (groupView != null)
                    {
                        this._groupViews.push(groupView);
                    }
                }
            }

            return this._groupViews;
        }

        protected ClippingMode _getClippingMode()
        {
            return this._definition._plotConfigOption.clippingMode;
        }

        /// <summary>
        /// Rules of any type other than Legend go to every series view of every group. Legend rules
        /// go to the base implementation.
        /// </summary>
        protected override void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            if (rule._option.type != ConditionFormatType.Legend)
            {
                var callback = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((a, b) =>
                {
                    a._applyConditionFormattingRule(rule);
                });

                foreach (var groupView in this._getGroupViews())
                {
                    groupView._traverseCartesianSeriesView(callback);
                }
            }
            else
            {
                base._applyConditionFormattingRule(rule);
            }
        }

        /// <summary>
        /// Lets each series finish its own formatting pass before the base class runs its
        /// post-processing.
        /// </summary>
        protected override void _afterApplyConditionFormattingRules()
        {
            var callback = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((a, b) =>
            {
                a._afterApplyConditionFormattingRules();
            });
            foreach (var groupView in this._getGroupViews())
            {
                groupView._traverseCartesianSeriesView(callback);
            }

            base._afterApplyConditionFormattingRules();
        }

        /// <summary>
        /// Yields null when the layout view's coordinate system for this definition is not
        /// cartesian.
        /// </summary>
        public ICartesianCoordinateSystemView _cartesianCoordinateSystemView()
        {
            return this._getLayoutView()._coordinateSystemView(this._definition.coordinateSystemDefinition) as ICartesianCoordinateSystemView;
        }

        public override IDataLabelsRender _getDataLabelsRender()
        {
            return new _CartesianDataLabelsRender(this);
        }

        public List<IView> _visualViews { get; private set; }

        /// <summary>
        /// Reads the first offset entry and clamps it to the range from -0.37 to 1 before caching
        /// it. For example, 1.5 is stored as 1, -0.5 as -0.37 and 0.2 as 0.2.
        /// </summary>
        public double? _getXOffset()
        {
            if (this._xOffset == null)
            {
                var offset = this._definition._plotConfigOption.offset;
                if (offset.Count > 0)
                {
                    if (offset.get(0) != null)
                    {
                        var xoffset = offset.get(0).value;
                        if (xoffset > 1)
                        {
                            xoffset = 1;
                        }
                        else
                        {
                            if (xoffset < -0.37)
                            {
                                xoffset = -0.37;
                            }
                        }

                        this._xOffset = xoffset;
                    }
                }
            }

            return this._xOffset;
        }

        /// <summary>
        /// Reads the second offset entry and caches it unclamped, unlike the x offset.
        /// </summary>
        public double? _getYOffset()
        {
            if (this._yOffset == null)
            {
                var offset = this._definition._plotConfigOption.offset;
                if (offset.Count > 1)
                {
                    if (offset.get(1) != null)
                    {
                        this._yOffset = offset.get(1).value;
                    }
                }
            }

            return this._yOffset;
        }

        /// <summary>
        /// Both ends share the same padding. Subclasses change it by overriding _xPadding, which
        /// defaults to 0.
        /// </summary>
        public double _xMinPadding()
        {
            return this._xPadding();
        }

        public double _xMaxPadding()
        {
            return this._xPadding();
        }

        protected virtual double _xPadding()
        {
            return 0;
        }

        /// <summary>
        /// Gives half the smallest gap between x values, or 0.5 when no gap exists. For example, x
        /// values 1, 3 and 4 have a smallest gap of 1, so the padding is 0.5; with a single x value
        /// the padding is 0.5 as well.
        /// </summary>
        protected double _getXPaddingByMinDistance()
        {
            var minDistnace = this._minDistanceInDimensionValues();

            if (minDistnace == null)
            {
                return 0.5;
            }
            else
            {
                return 0.5 * minDistnace.Value;
            }
        }

        public virtual bool _isSwapedAxes()
        {
            return this._definition._plotConfigOption.swapAxes;
        }

        public bool _reversed()
        {
            return this._yAxisView()._scaleModel._getReversed();
        }

        /// <summary>
        /// Runs the calculation at most once. The flag stops repeated work when the result is null,
        /// and a non-null result is returned straight from the field.
        /// </summary>
        public double? _minDistanceInDimensionValues()
        {
            if (this._minDistance == null)
            {
                if (!this._distanceCalc)
                {
                    this._minDistance = this._calculateMinDistanceInValues();
                    this._distanceCalc = true;
                }
            }

            return this._minDistance;
        }

        /// <summary>
        /// Chooses the y value where the x axis crosses. The x axis origin option is used if it
        /// lies within the y domain. Otherwise the domain end nearest zero is used when the whole
        /// domain is negative or positive, and 0 in any other case. Examples: origin 5 with domain
        /// 0 to 10 gives 5; no origin with domain -10 to -2 gives -2; domain 3 to 9 gives 3; domain
        /// -5 to 5 gives 0.
        /// </summary>
        protected double _yOrigin()
        {
            var xView = this._xAxisView();
            var yView = this._yAxisView();
            var origin = xView._getDefinition()._option.origin;

            var domain = yView._scaleModel._scale != null ? yView._scaleModel._scale._valueRange() : null;
            var bot = domain?._min;
            var top = domain?._max;

            double baseLine;
            // A missing domain bound counts as 0, so with no scale an explicit origin is accepted
            // only when it equals 0.
            if (origin != null && origin >= (bot ?? 0) && origin <= (top ?? 0))
            {
                baseLine = origin.Value;
            }
            else if (top != null && top < 0)
            {
                baseLine = top.Value;
            }
            else if (bot != null && bot > 0)
            {
                baseLine = bot.Value;
            }
            else
            {
                baseLine = 0;
            }

            return baseLine;
        }

        /// <summary>
        /// Mirrors _yOrigin with the roles swapped. It reads the origin option of the y axis and
        /// checks it against the x scale's value range.
        /// </summary>
        protected double _xOrigin()
        {
            var xView = this._xAxisView();
            var origin = this._yAxisView()._getDefinition()._option.origin;

            var baseLine = 0.0;
            var xScale = xView._scaleModel._scale;
            var domain = xScale != null ? xScale._valueRange() : null;
            var bot = domain?._min;
            var top = domain?._max;

            if (origin != null && origin >= (bot ?? 0) && origin <= (top ?? 0))
            {
                baseLine = origin.Value;
            }
            else if (top != null && top < 0)
            {
                baseLine = top.Value;
            }
            else if (bot != null && bot > 0)
            {
                baseLine = bot.Value;
            }

            return baseLine;
        }

        private double? _baseValue;
        /// <summary>
        /// Gives the y value that bars and areas grow from. The result is cached until
        /// _layoutContent clears it, because the y domain can change between layouts.
        /// </summary>
        public double _getBaseLineValue()
        {
            if (this._baseValue != null)
            {
                return this._baseValue.Value;
            }

            var yView = this._yAxisView();
            var baseValue = 0.0;

            // Plain series use the axis origin logic. Stacked and percentage series ignore any
            // origin option and use only the domain. For example, a stacked domain of 2 to 50
            // gives 2, and -30 to 40 gives 0.
            if (!this._isPercentage() && !this._isStack())
            {
                baseValue = this._yOrigin();
            }
            else
            {
                // This branch reads the y scale without a null check, so it needs a y axis with a
                // scale already assigned.
                var domain = yView._scaleModel._scale._valueRange();
                if (domain._max != null && domain._max < 0)
                {
                    baseValue = domain._max.Value;
                }
                else if (domain._min != null && domain._min > 0)
                {
                    baseValue = domain._min.Value;
                }
                else
                {
                    baseValue = 0;
                }
            }

            this._baseValue = baseValue;
            return this._baseValue.Value;
        }

        /// <summary>
        /// Returns 1 when the value is at or above the x origin and -1 when below, and flips the
        /// sign when the x axis is reversed. For example, with origin 0, the value -3 gives -1, or
        /// 1 on a reversed axis.
        /// </summary>
        public virtual double _xAxisDirection(double value)
        {
            var reversed = this._xAxisView()._scaleModel._getReversed();
            var positive = this._aValueIsLargerThanXAxixOriginValue(value);
            if (reversed)
            {
                positive = positive != true;
            }

            return positive ? 1 : -1;
        }

        /// <summary>
        /// Works like _xAxisDirection but compares against the base line value. A null value counts
        /// as 0, so with a base line of 0 it counts as positive.
        /// </summary>
        public double _yAxisDirection(double? value = null)
        {
            var reversed = this._yAxisView()._scaleModel._getReversed();
            var positive = this._yPositive(value);
            if (reversed)
            {
                positive = positive != true;
            }

            return positive ? 1 : -1;
        }

        /// <summary>
        /// A value equal to the base line counts as positive, so only values strictly below it
        /// return false.
        /// </summary>
        public bool _yPositive(double? value = null)
        {
            var positive = true;
            if ((value ?? 0) < this._getBaseLineValue())
            {
                positive = false;
            }

            return positive;
        }

        private bool _aValueIsLargerThanXAxixOriginValue(double a)
        {
            var positive = true;
            if (a < this._xOrigin())
            {
                positive = false;
            }

            return positive;
        }

        /// <summary>
        /// Each group attaches its own axes, and the plot keeps the axis views of the last group,
        /// overwriting those of earlier groups. When the layout's coordinate system is cartesian,
        /// an axis that no group supplied is attached from the axis options.
        /// </summary>
        protected override void _attachCoordinateSystem(List<IAxisOption> axisOptions)
        {
            foreach (var group in this._getGroupViews())
            {
                group._attachCoordinateSystem(axisOptions);
                this._horizontalAxis = group._horizontalAxisView();
                this._verticalAxis = group._verticalAxisView();
            }

            var cv = this._getLayoutView()._coordinateSystemView(this._definition.coordinateSystemDefinition);
            if (cv != null)
            {

                if (cv is ICartesianCoordinateSystemView ccv)
                {
                    // Both an X and a Y axis option must exist whenever the coordinate system is
                    // cartesian. A missing one throws, even if the groups already supplied both
                    // axes.
                    var xo = axisOptions._find(o => o.type == global::GrapeCity.DataVisualization.Options.AxisType.X);
                    var yo = axisOptions._find(o => o.type == global::GrapeCity.DataVisualization.Options.AxisType.Y);

                    if (xo == null)
                    {
                        throw new RuntimeError(ErrorCode.Invalid_Axis_Configuration);
                    }

                    if (yo == null)
                    {
                        throw new RuntimeError(ErrorCode.Invalid_Axis_Configuration);
                    }

                    // With swapped axes the Y option drives the horizontal axis and the X option
                    // drives the vertical axis.
                    var px = this._isSwapedAxes() ? yo : xo;
                    var py = this._isSwapedAxes() ? xo : yo;

                    if (this._horizontalAxis == null)
                    {
                        this._horizontalAxis = ccv._attachAxisView(px, this._getDefinition());
                    }

                    if (this._verticalAxis == null)
                    {
                        this._verticalAxis = ccv._attachAxisView(py, this._getDefinition());
                    }
                }
            }
        }

        /// <summary>
        /// Clears the visual views and the cached base line after the base layout, so this pass
        /// recomputes the base line from the current y domain before the group views lay out.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);

            this._visualViews.setLength(0);
            this._baseValue = null;

            this._layoutGroupViews(render, rectangle, context);
        }

        /// <summary>
        /// Collects one rectangle shape per overlay view. Annotation overlays contribute the union
        /// of their visible items' bounding boxes; other overlays contribute their own bounding box
        /// when they expose IBoxBounded.
        /// </summary>
        public List<_RectangleShape> _getLayoutShapes()
        {
            var shapes = new List<_RectangleShape>();
            foreach (var o in this._getOverlayViews())
            {
                if (o is IAnnotationOverlayView && o is ICartesianAnnotationOverlayView)
                {
                    var lrs = new List<IRectangle>();
                    foreach (var item in (o as ICartesianAnnotationOverlayView)._getAnnotationOverlayItemViews())
                    {
                        if (item._isVisible())
                        {
                            // Cartesian overlay items whose x or y values fall outside the current
                            // axis bounds are left out of the shape.
                            if (!(item is ICartesianOverlayItemView) || !this._isManual(item as ICartesianAnnotationOverlayItemView))
                            {
                                var ibb = item.queryInterface(nameof(IBoxBounded)) as IBoxBounded;
                                if (ibb != null)
                                {
                                    lrs.push(ibb._getBoundingRectangle());
                                }
                            }
                        }
                    }

                    if (lrs.Count > 0)
                    {
                        // Uniting the rectangles gives a single shape per annotation overlay
                        // rather than one shape per item.
                        var br = _RectangleUtility._unionOfRectangles(lrs.ToArray());
                        shapes.push(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(br));
                    }
                }
                else
                {
                    var ibb = o.queryInterface(nameof(IBoxBounded)) as IBoxBounded;
                    if (ibb != null)
                    {
                        var br = ibb._getBoundingRectangle();
                        shapes.push(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(br));
                    }
                }
            }

            return shapes;
        }

        /// <summary>
        /// Returns true when any x value, or any y value if y values exist, lies outside the
        /// corresponding axis scale's minimum and maximum. A null bound is not checked, and a
        /// missing axis view makes both of its bounds null.
        /// </summary>
        private bool _isManual(ICartesianAnnotationOverlayItemView annotation)
        {
            var groupView = annotation._getCartesianGroupView();
            var xView = groupView._xAxisView();
            var yView = groupView._yAxisView();

            var maxXValue = xView?._scaleModel._maximum;
            var minXValue = xView?._scaleModel._minimum;

            var maxYValue = yView?._scaleModel._maximum;
            var minYValue = yView?._scaleModel._minimum;

            List<double> xValue = annotation._xs();
            List<double> yValue = annotation._ys();

            var x_verify = this._allValueOutOfRange(xValue, minXValue, maxXValue);
            if (x_verify || (yValue != null && this._allValueOutOfRange(yValue, minYValue, maxYValue)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first value beyond either bound; the parameters are the values, the
        /// minimum and the maximum. For example, values 2 and 12 with bounds 0 and 10 give true,
        /// and an empty list gives false.
        /// </summary>
        private bool _allValueOutOfRange(List<double> a, double? b, double? c)
        {
            foreach (var o in a)
            {
                if (c != null && o > c || (b != null && o < b))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stack layout runs here, before the coordinate system is attached.
        /// </summary>
        protected override void _beforeAttachCoordinateSystem()
        {
            base._beforeAttachCoordinateSystem();
            this._layoutStack();
        }

        /// <summary>
        /// Percentage layout runs after the base attachment code has been reached, because
        /// _isPercentage reads the y axis definition and returns false while no axis view has been
        /// set. Expansion and overlay domains run last so they see the attached axes.
        /// </summary>
        protected override void _afterAttachCoordinateSystem()
        {
            if (this._isPercentage())
            {
                this._layoutPercentage();
            }

            base._afterAttachCoordinateSystem();

            this._expandAxis();
            this._expandReferenceLine();
        }

        /// <summary>
        /// Applies only in Standard axis mode. Bar plots expand the X axis, or every axis when axes
        /// are swapped. Column and Range plots expand the Y axis, or the X axis when axes are
        /// swapped. All other cases return false.
        /// </summary>
        protected virtual bool _isExpandAxis(IAxisView axisView)
        {
            var mode = this._getAxisMode();
            switch (mode)
            {
                case AxisMode.Standard:
                    {
                        switch (this._getType())
                        {
                            case SeriesType.Bar:
                                if (this._isSwapedAxes())
                                {
                                    return true;
                                }
                                else
                                {
                                    return axisView._getDefinition()._option.type == global::GrapeCity.DataVisualization.Options.AxisType.X;
                                }
                            case SeriesType.Column:
                            case SeriesType.Range:
                                if (this._isSwapedAxes())
                                {
                                    return axisView._getDefinition()._option.type == global::GrapeCity.DataVisualization.Options.AxisType.X;
                                }
                                else
                                {
                                    return axisView._getDefinition()._option.type == global::GrapeCity.DataVisualization.Options.AxisType.Y;
                                }
                        }
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Only the vertical axis view is handed an expand setting here.
        /// </summary>
        protected void _expandAxis()
        {
            var axisView = this._verticalAxisView();
            if (axisView != null)
            {
                axisView._setExpand(this._isExpandAxis(axisView));
            }
        }

        /// <summary>
        /// Gathers the x and y extents that overlay range builders report and widens the x and y
        /// axis domains to include them.
        /// </summary>
        private void _expandReferenceLine()
        {
            List<double> values_min = new List<double>(), values_max = new List<double>(), values_point_min = new List<double>(), values_point_max = new List<double>();

            foreach (var a in this._getOverlayViews())
            {
                if (a is IOverlayRangeBuilder)
                {
                    var ab = a as IOverlayRangeBuilder;
                    if (ab != null)
                    {
                        var rbp = ab.buildRangePolicy();
                        if (rbp != null)
                        {
                            // The policy is queried with no arguments, so the range it returns
                            // does not depend on the current axis scales.
                            var range = rbp.getOverlayRange(null, null, null, null);
                            if (range != null)
                            {
                                // Null and NaN bounds are skipped, so a policy that reports only
                                // some bounds still adds the ones it has.
                                if (range.minX != null)
                                {
                                    if (!Double.IsNaN(range.minX.Value))
                                    {
                                        values_min.push(range.minX.Value);
                                    }
                                }

                                if (range.maxX != null)
                                {
                                    if (!Double.IsNaN(range.maxX.Value))
                                    {
                                        values_max.push(range.maxX.Value);
                                    }
                                }

                                if (range.minY != null)
                                {
                                    if (!Double.IsNaN(range.minY.Value))
                                    {
                                        values_point_min.push(range.minY.Value);
                                    }
                                }

                                if (range.maxY != null)
                                {
                                    if (!Double.IsNaN(range.maxY.Value))
                                    {
                                        values_point_max.push(range.maxY.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Takes the smallest reported minimum and the largest reported maximum per axis. For
            // example, reference ranges with minimum x values 3 and -1 give an x minimum of -1.
            double? minValue = null, maxValue = null, minPointValue = null, maxPointValue = null;

            if (values_min.Count != 0)
            {
                minValue = Math.min(values_min.ToArray());
            }

            if (values_max.Count != 0)
            {
                maxValue = Math.max(values_max.ToArray());
            }

            if (values_point_min.Count != 0)
            {
                minPointValue = Math.min(values_point_min.ToArray());
            }

            if (values_point_max.Count != 0)
            {
                maxPointValue = Math.max(values_point_max.ToArray());
            }

            var xAxisView = this._xAxisView();
            var yAxisView = this._yAxisView();

            // An axis gets an overlay domain when at least one of its bounds exists; the missing
            // bound is passed as null.
            if (xAxisView != null && ((minValue != null && !Double.IsNaN(minValue.Value)) || (maxValue != null && !Double.IsNaN(maxValue.Value))))
            {
                xAxisView._applyOverlayDomain(new _DataDomain(minValue, maxValue));
            }

            if (yAxisView != null && ((minPointValue != null && !Double.IsNaN(minPointValue.Value)) || (maxPointValue != null && !Double.IsNaN(maxPointValue.Value))))
            {
                yAxisView._applyOverlayDomain(new _DataDomain(minPointValue, maxPointValue));
            }
        }

        /// <summary>
        /// Builds a new cartesian layout from the plot option's plugins and the plugin collection
        /// on every call.
        /// </summary>
        protected ICartesianPlotLayout _getPlotLayout()
        {
            var plugins = this._definition._plotConfigOption.plugins;
            var pluginCollection = this._definition._pluginCollection;
            return _BuildInCartesianPlotLayoutBuilderCollection.defaultBuildInCartesianPlotLayoutBuilders()._cartesianPlotLayout(this, plugins, pluginCollection);
        }

        protected void _layoutStack()
        {
            this._getPlotLayout()._layout(this);
        }

        protected void _layoutPercentage()
        {
            this._getPlotLayout()._percentagewise(this);
        }

        /// <summary>
        /// Lays out the groups in list order inside the same rectangle and render context.
        /// </summary>
        protected virtual void _layoutGroupViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            foreach (var groupView in this._getGroupViews())
            {
                groupView._layout(render, rectangle, context);
            }
        }

        public virtual ShowNulls _showNulls()
        {
            return this._definition._plotConfigOption.showNulls;
        }

        public virtual ShowNulls _showNaNs()
        {
            return this._definition._plotConfigOption.showNaNs;
        }

        /// <summary>
        /// Gives 0 when the option has no inner radius.
        /// </summary>
        public double _innerRadius()
        {
            var innerRadius = this._definition._plotConfigOption.innerRadius;
            if (innerRadius != null)
            {
                return innerRadius.Value;
            }

            return 0;
        }

        public double _sweep()
        {
            return this._definition._plotConfigOption.sweep;
        }

        public double _startAngle()
        {
            return this._definition._plotConfigOption.startAngle;
        }

        /// <summary>
        /// Prefers the x scale's base value when it has one. Otherwise it gathers the distinct x
        /// scale values of every point in non-ordinal groups, sorts them and returns the smallest
        /// gap between neighbours. For example, values 8, 1, 4 and 3 sort to 1, 3, 4, 8 and give 1.
        /// A single value or no values give null.
        /// </summary>
        protected double? _calculateMinDistanceInValues()
        {
            var xView = this._xAxisView();
            if (xView != null)
            {
                var baseValue = xView._scaleModel._getBaseValue();
                if (baseValue != null)
                {
                    return baseValue;
                }
            }

            var values = new List<double>();
            foreach (var groupView in this._getGroupViews())
            {
                var group = groupView;
                // Ordinal groups are skipped, so a plot with only ordinal x data yields null here.
                if (group._getCartesianGroupDataModel()._x()._getDefinition()._getDefaultScaleType() != global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    group._traverseCartesianSeriesView(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((seriesView, seriesContext) =>
                    {
                        foreach (var pointView in seriesView._getCartesianPointViews())
                        {
                            var xValue = group._getXScaleValue(pointView);
                            if (xValue != null)
                            {
                                // The linear indexOf check keeps duplicates out, so a zero gap
                                // cannot come from the same x value appearing in two series.
                                if (values.indexOf(xValue.Value) < 0)
                                {
                                    values.push(xValue.Value);
                                }
                            }
                        }
                    }));
                }
            }

            // The comparer sorts ascending, so adjacent differences are never negative. Math.abs
            // only wraps the value in a nullable for the comparison.
            values.sort((a, b) => a - b);

            double? minDistance = null;
            for (var i = 0; i < values.Count - 1; i++)
            {
                var distance = Math.abs(new double?(values.get(i + 1) - values.get(i)));
                if (minDistance == null || minDistance > distance)
                {
                    minDistance = distance;
                }
            }

            return minDistance;
        }

        public IAxisView _horizontalAxisView()
        {
            return this._horizontalAxis;
        }

        public IAxisView _verticalAxisView()
        {
            return this._verticalAxis;
        }

        /// <summary>
        /// Logical X is the horizontal axis unless axes are swapped, in which case it is the
        /// vertical one. _yAxisView is the mirror image.
        /// </summary>
        public IAxisView _xAxisView()
        {
            if (!this._isSwapedAxes())
            {
                return this._horizontalAxisView();
            }

            return this._verticalAxisView();
        }

        public IAxisView _yAxisView()
        {
            if (!this._isSwapedAxes())
            {
                return this._verticalAxisView();
            }

            return this._horizontalAxisView();
        }

        public IPoint _getCenter()
        {
            return this._center;
        }

        public void _setCenter(IPoint value)
        {
            this._center = value;
        }

        /// <summary>
        /// For example, a rectangle with left 10 and width 200 gives 110 when no center applies.
        /// </summary>
        public double _cx()
        {
            var mode = this._getAxisMode();
            if ((mode == AxisMode.Polygonal || mode == AxisMode.Radial) && this._getCenter() != null)
            {
                return this._getCenter().x;
            }

            return this._rectangle().left + this._rectangle().width / 2;
        }

        public double _cy()
        {
            var mode = this._getAxisMode();
            if ((mode == AxisMode.Polygonal || mode == AxisMode.Radial) && this._getCenter() != null)
            {
                return this._getCenter().y;
            }

            return this._rectangle().top + this._rectangle().height / 2;
        }

        /// <summary>
        /// Merges the range padding that each overlay needs into the axis paddings. The first entry
        /// keeps the smaller value and the second the larger, so the result covers both. For
        /// example, x padding [0, 3] and an overlay's [-2, 5] become [-2, 5].
        /// </summary>
        private void _applyOverlayAxialPadding(IRender render)
        {
            var xPadding = this._xAxisView()._scaleModel._getRangePadding();
            var yPadding = this._yAxisView()._scaleModel._getRangePadding();
            foreach (var overlayView in this._getOverlayViews())
            {
                var consumer = overlayView.queryInterface("") as IAxialPaddingConsumer;
                if (consumer != null)
                {
                    // Each consumer prepares its padding with the render before its x and y
                    // paddings are read.
                    consumer._preparePadding(render);

                    var padding = consumer._xRangePadding();
                    if (padding != null)
                    {
                        xPadding.set(0, Math.min(xPadding.get(0), padding.get(0)));
                        xPadding.set(1, Math.max(xPadding.get(1), padding.get(1)));
                    }

                    padding = consumer._yRangePadding();
                    if (padding != null)
                    {
                        yPadding.set(0, Math.min(yPadding.get(0), padding.get(0)));
                        yPadding.set(1, Math.max(yPadding.get(1), padding.get(1)));
                    }
                }
            }

            this._xAxisView()._scaleModel._setRangePadding(xPadding);
            this._yAxisView()._scaleModel._setRangePadding(yPadding);
        }

        public virtual void _initAxis()
        {
            foreach (var groupView in this._getGroupViews())
            {
                groupView._initAxis();
            }
        }

        /// <summary>
        /// Resets both axes' range padding to zero and then applies symbol-fit padding followed by
        /// overlay padding. The order matters because each step only widens what the previous one
        /// left, so skipping the reset would let padding from an earlier layout build up.
        /// </summary>
        public void _initAxisScale(IRender render)
        {
            var xView = this._xAxisView();
            var yView = this._yAxisView();
            xView._scaleModel._setRangePadding(new List<double> { 0, 0 });
            yView._scaleModel._setRangePadding(new List<double> { 0, 0 });
            this._analysisFitRangePadding();
            this._applyOverlayAxialPadding(render);
        }

        /// <summary>
        /// Adds pixel padding at each end of the axis ranges so point symbols near the domain edges
        /// are not clipped. It works only in Cartesian axis mode with Plot clipping. Reversal, x
        /// domain padding and swapped ranges are changed temporarily for the measurement, and the
        /// original values are restored at the end.
        /// </summary>
        protected virtual void _analysisFitRangePadding()
        {
            if (AxisMode.Cartesian != this._getAxisMode())
            {
                return;
            }

            if (this._getClippingMode() != ClippingMode.Plot)
            {
                return;
            }

            var xAxis = this._xAxisView();
            // Turning reversal off and zeroing the domain padding makes positions grow from the
            // first range entry and map the raw domain onto the full range, which the overflow
            // arithmetic below relies on.
            var xReversed = xAxis._scaleModel._getReversed();
            xAxis._scaleModel._setReversed(false);
            List<double> xRange = xAxis._scaleModel._getRange();
            // The copies keep the original ranges for restoring at the end, because reverse()
            // below changes the range lists in place.
            var xRangeOrigin = xRange.slice();

            List<double> xDomain = xAxis._scaleModel._getDomainPadding();
            xAxis._scaleModel._setDomainPadding(new List<double> { 0, 0 });

            var yAxisView = this._yAxisView();
            var yReversed = yAxisView._scaleModel._getReversed();
            yAxisView._scaleModel._setReversed(false);
            List<double> yRange = yAxisView._scaleModel._getRange();
            var yRangeOrigin = yRange.slice();

            // With swapped axes both ranges are reversed, so the measurement runs in the
            // orientation the swapped layout uses.
            if (this._isSwapedAxes())
            {
                xRange.reverse();
                yRange.reverse();

                xAxis._scaleModel._setRange(xRange);
                yAxisView._scaleModel._setRange(yRange);
            }

            var xRangeDomain = xAxis._scaleModel._scale._valueRange();
            var yRangeDomain = yAxisView._scaleModel._scale._valueRange();

            // A missing domain bound counts as 0.
            var xDomainMax = xRangeDomain._max != null ? xRangeDomain._max.Value : 0;
            var xDomainMin = xRangeDomain._min != null ? xRangeDomain._min.Value : 0;
            var yDomainMax = yRangeDomain._max != null ? yRangeDomain._max.Value : 0;
            var yDomainMin = yRangeDomain._min != null ? yRangeDomain._min.Value : 0;

            var xDomainLength = xDomainMax - xDomainMin;
            var yDomainLength = yDomainMax - yDomainMin;

            double xMinPadding = 0, xMaxPadding = 0, yMinPadding = 0, yMaxPadding = 0;
            // Placeholder distances and radii. They are overwritten together with the overflow, so
            // they only matter when an overflow was recorded.
            double xMinDistance = 2, xMaxDistance = 2, yMinDistance = 2, yMaxDistance = 2;
            double xMinRadius = 2, xMaxRadius = 2, yMinRadius = 2, yMaxRadius = 2;
            double xMinOverflow = 0, xMaxOverflow = 0, yMinOverflow = 0, yMaxOverflow = 0;

            foreach (var groupView in this._getGroupViews())
            {
                foreach (var seriesView in groupView._getCartesianSeriesViews())
                {
                    foreach (var pointView in seriesView._getCartesianPointViews())
                    {
                        // Points outside the axis range are ignored, so they never cause padding.
                        if (!pointView.valueIsOutOfAxesRange)
                        {
                            var seriesSize = pointView._getLegendSize();
                            var styleSymbolSize = pointView._getStyleSymbolSize();
                            // The symbol size is scaled by the legend size when one is present.
                            // For example, a style size 10 with legend size 1.5 gives 15, and a
                            // radius of 7.5.
                            var symbolSize = seriesSize != null ? styleSymbolSize * seriesSize : styleSymbolSize;
                            var radius = symbolSize.Value * 0.5;

                            // A zero-length x range would make every position equal, so x overflow
                            // is measured only when the range has length.
                            if (xRange[0] != xRange[1])
                            {
                                var xvalue = groupView._getXScaleValue(pointView);
                                var xValue = xvalue != null ? xvalue.Value : 0;

                                var xScale = xAxis._scaleModel._value(xValue);
                                var xPosition = xScale != null ? xScale.Value : 0;

                                // left and right are the point's distances from the domain ends in
                                // data units; leftSpace and rightSpace are its pixel distances
                                // from the range ends.
                                var left = xValue - xDomainMin;
                                var right = xDomainMax - xValue;

                                var leftSpace = xPosition - xRange[0];
                                var rightSpace = xRange[1] - xPosition;
                                // Each side keeps only the point that overflows most, meaning the
                                // point whose radius exceeds the pixel space it has by the largest
                                // amount. A point with a 6 pixel radius placed 2 pixels from the
                                // start overflows by 4.
                                if (radius - leftSpace > xMinOverflow) { xMinDistance = left; xMinRadius = radius; xMinOverflow = radius - leftSpace; }
                                if (radius - rightSpace > xMaxOverflow) { xMaxDistance = right; xMaxRadius = radius; xMaxOverflow = radius - rightSpace; }
                            }

                            // With a zero-length y range the default spaces of 2 stay in place, so
                            // a symbol whose radius exceeds 2 still records a y overflow against
                            // those defaults.
                            double bottom = 2, top = 2, bottomSpace = 2, topSpace = 2;
                            if (yRange[0] != yRange[1])
                            {
                                // The top of a stacked point is the larger of its value and its
                                // previous value. For example, previous 3 and value 5 measure at
                                // 5; with no value the previous value is used alone.
                                var displayValue = pointView._getDisplayValue();
                                double? y1 = null;
                                if (displayValue.previous != null)
                                {
                                    y1 = displayValue.previous.Value;
                                }

                                if (displayValue.value != null)
                                {
                                    y1 = Math.max(new double?[] { displayValue.value.Value, y1 });
                                }

                                var yScale = yAxisView._scaleModel._value(y1);
                                var yPosition = yScale != null ? yScale.Value : 0;

                                // A missing value is mapped to a position first and only then
                                // replaced by 0 for the data distances.
                                if (y1 == null)
                                {
                                    y1 = 0;
                                }

                                bottom = y1.Value - yDomainMin;
                                top = yDomainMax - y1.Value;

                                // Y space is measured from yRange[0] downward to the position and
                                // from the position to yRange[1].
                                bottomSpace = yRange[0] - yPosition;
                                topSpace = yPosition - yRange[1];
                            }

                            if (radius - bottomSpace > yMinOverflow) { yMinDistance = bottom; yMinRadius = radius; yMinOverflow = radius - bottomSpace; }
                            if (radius - topSpace > yMaxOverflow) { yMaxDistance = top; yMaxRadius = radius; yMaxOverflow = radius - topSpace; }
                        }
                    }
                }
            }

            // When both ends overflow, both paddings must hold at once. Each symbol must fit after
            // the range shrinks by both paddings, which gives two linear equations in the two
            // paddings.
            if (xMinOverflow != 0 && xMaxOverflow != 0)
            {
                var rangeLength = Math.abs(new double?(xRange[1] - xRange[0]));
                // In this case the equations' determinant, D·(D − dmin − dmax) with D the domain
                // length, is zero, so each end is padded by its full radius.
                if (xMinDistance + xMaxDistance == xDomainLength)
                {
                    xMinPadding = xMinRadius;
                    xMaxPadding = xMaxRadius;
                }
                else
                {
                    // Closed-form solution of the two equations pmin + dmin·(L − pmin − pmax)/D =
                    // rmin and pmax + dmax·(L − pmin − pmax)/D = rmax, where L is the pixel range
                    // length and d and r are the recorded distances and radii. A result that is
                    // not above zero is discarded.
                    var minPadding = (xDomainLength * xMinRadius * (xDomainLength - xMaxDistance) -
                    (rangeLength * (xDomainLength - xMaxDistance) -
                        xDomainLength * xMaxRadius + rangeLength * xMaxDistance) * xMinDistance) /
                    ((xDomainLength - xMinDistance) * (xDomainLength - xMaxDistance) -
                    xMinDistance * xMaxDistance);
                    if (minPadding > xMinPadding)
                    {
                        xMinPadding = minPadding;
                    }

                    var maxPadding = (xDomainLength * xMaxRadius * (xDomainLength - xMinDistance) -
                    (rangeLength * (xDomainLength - xMinDistance) -
                        xDomainLength * xMinRadius + rangeLength * xMinDistance) * xMaxDistance) /
                    ((xDomainLength - xMinDistance) * (xDomainLength - xMaxDistance) -
                    xMinDistance * xMaxDistance);
                    if (maxPadding > xMaxPadding)
                    {
                        xMaxPadding = maxPadding;
                    }
                }
            }
            else if (xMinOverflow != 0)
            {
                // When one end overflows, its padding is the radius minus the pixels the point
                // already has at the full range. For example, radius 5, range 400, domain 100 and
                // distance 0.5 give 5 − 400·0.5/100 = 3.
                var padding = xMinRadius - Math.abs(new double?(xRange[1] - xRange[0])) * xMinDistance / xDomainLength;
                if (padding > xMinPadding)
                {
                    xMinPadding = padding;
                }
            }
            else if (xMaxOverflow != 0)
            {
                var padding = xMaxRadius - Math.abs(new double?(xRange[1] - xRange[0])) * xMaxDistance / xDomainLength;
                if (padding > xMaxPadding)
                {
                    xMaxPadding = padding;
                }
            }

            // Same solution for the y axis, using yRange[0] to yRange[1] as the pixel length.
            if (yMinOverflow != 0 && yMaxOverflow != 0)
            {
                var rangeLength = Math.abs(new double?(yRange[0] - yRange[1]));
                if (yMinDistance + yMaxDistance == yDomainLength)
                {
                    yMinPadding = yMinRadius;
                    yMaxPadding = yMaxRadius;
                }
                else
                {
                    var minPadding = (yDomainLength * yMinRadius * (yDomainLength - yMaxDistance) -
                    (rangeLength * (yDomainLength - yMaxDistance) -
                        yDomainLength * yMaxRadius + rangeLength * yMaxDistance) * yMinDistance) /
                    ((yDomainLength - yMinDistance) * (yDomainLength - yMaxDistance) -
                    yMinDistance * yMaxDistance);
                    if (minPadding > yMinPadding)
                    {
                        yMinPadding = minPadding;
                    }

                    var maxPadding = (yDomainLength * yMaxRadius * (yDomainLength - yMinDistance) -
                    (rangeLength * (yDomainLength - yMinDistance) -
                        yDomainLength * yMinRadius + rangeLength * yMinDistance) * yMaxDistance) /
                    ((yDomainLength - yMinDistance) * (yDomainLength - yMaxDistance) -
                    yMinDistance * yMaxDistance);
                    if (maxPadding > yMaxPadding)
                    {
                        yMaxPadding = maxPadding;
                    }
                }
            }
            else if (yMinOverflow != 0)
            {
                var padding = yMinRadius - Math.abs(new double?(yRange[0] - yRange[1])) * yMinDistance / yDomainLength;
                if (padding > yMinPadding)
                {
                    yMinPadding = padding;
                }
            }
            else if (yMaxOverflow != 0)
            {
                var padding = yMaxRadius - Math.abs(new double?(yRange[0] - yRange[1])) * yMaxDistance / yDomainLength;
                if (padding > yMaxPadding)
                {
                    yMaxPadding = padding;
                }
            }

            // The computed paddings can only raise the axis range padding, never lower it. A null
            // padding list is passed back unchanged.
            var rangePadding = xAxis._scaleModel._getRangePadding();
            if (rangePadding != null && xMinPadding > rangePadding[0])
            {
                rangePadding[0] = xMinPadding;
            }

            if (rangePadding != null && xMaxPadding > rangePadding[1])
            {
                rangePadding[1] = xMaxPadding;
            }

            xAxis._scaleModel._setRangePadding(rangePadding);

            var rangePaddingy = yAxisView._scaleModel._getRangePadding();
            if (rangePaddingy != null && yMinPadding > rangePaddingy[0])
            {
                rangePaddingy[0] = yMinPadding;
            }

            if (rangePaddingy != null && yMaxPadding > rangePaddingy[1])
            {
                rangePaddingy[1] = yMaxPadding;
            }

            yAxisView._scaleModel._setRangePadding(rangePaddingy);

            // Only the x domain padding was changed above, so it is the only domain padding
            // restored.
            xAxis._scaleModel._setDomainPadding(xDomain);

            xAxis._scaleModel._setReversed(xReversed);
            yAxisView._scaleModel._setReversed(yReversed);

            xAxis._scaleModel._setRange(xRangeOrigin);
            yAxisView._scaleModel._setRange(yRangeOrigin);
        }

        public IRegion _getClippingRegion()
        {
            return this._getClipping();
        }

        /// <summary>
        /// Returns null when _withinClippingRange reports false. In Cartesian mode it returns the
        /// axes outline, otherwise the bounds of the radial outline path.
        /// </summary>
        public IRectangle _getOutlineRectangle()
        {
            if (!this._withinClippingRange())
            {
                return null;
            }
            if (AxisMode.Cartesian == this._getAxisMode())
            {
                return this._getCartesianOutlineRectangle();
            }
            else
            {
                var path = this._getRadialOutlinePath();
                if (path != null)
                {
                    return _PathBoundRectangleBuilder._defaultPathBoundRectangleBuilder._buildPathBoundRectangle(path);
                }
            }
            return null;
        }

        /// <summary>
        /// Unites, over every group, the rectangle spanned by the x axis's left and width and the y
        /// axis's top and height. The result is null when there are no groups.
        /// </summary>
        protected IRectangle _getCartesianOutlineRectangle()
        {
            IAxisView xView;
            IAxisView yView;
            IRectangle valueAxisRect = null;
            foreach (var groupView in this._getGroupViews())
            {
                xView = groupView._horizontalAxisView();
                yView = groupView._verticalAxisView();
                var axesRect = new _Rectangle(
                    xView._rectangle().left,
                    yView._rectangle().top,
                    xView._rectangle().width,
                    yView._rectangle().height);
                valueAxisRect = valueAxisRect != null ? _RectangleUtility._unionOfRectangles(new[] { axesRect, valueAxisRect }) : axesRect;
            }

            // In any clipping mode other than Axis, the outline also grows to take in visible
            // point outlines that touch the plot rectangle.
            if (this._getClippingMode() != ClippingMode.Axis)
            {
                return this._getModifiedOutlineRectangle(valueAxisRect);
            }

            return valueAxisRect;
        }

        /// <summary>
        /// Builds a donut segment from the radial horizontal axis. It gives null when the
        /// horizontal axis is not radial.
        /// </summary>
        protected IPath _getRadialOutlinePath()
        {
            var horAxis = this._horizontalAxisView();
            if (horAxis is IRadialAxisView radialAxis)
            {
                var cx = radialAxis._cx;
                var cy = radialAxis._cy;
                var startAngle = radialAxis._startAngle();
                // The axis inner radius is a fraction of the radius. For example, 0.5 with a
                // radius of 100 gives 50 pixels.
                var innerRadius = radialAxis._innerRadius * radialAxis._radius;
                var sweep = radialAxis._sweep;
                var radius = radialAxis._radius;
                var pathData = _PathBuilder._defaultPathBuilder._buildDonutSegment(cx, cy, radius, innerRadius, startAngle, sweep);

                return pathData;
            }

            return null;
        }

        /// <summary>
        /// Starts from the given outline and unites into it each visible, in-range point outline
        /// that intersects the plot rectangle. The traversal context carries the growing rectangle
        /// through the callback.
        /// </summary>
        protected virtual IRectangle _getModifiedOutlineRectangle(IRectangle outlineRect)
        {
            var plotRect = this._rectangle();

            var ctx = new _TraverseContextForRectangle(outlineRect);
            var callback = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((seriesView, context) =>
                {
                    foreach (var pointView in seriesView._getCartesianPointViews())
                    {
                        if (pointView._isVisible())
                        {
                            var pointRect = pointView._getOutlineRectangle();
                            if (!pointView.valueIsOutOfAxesRange && pointRect.intersectsWith(plotRect))
                            {
                                ctx._rectangle = _RectangleUtility._unionOfRectangles(new[] { ctx._rectangle, pointRect });
                            }
                        }
                    }
                });

            foreach (var group in this._getGroupViews())
            {
                group._traverseCartesianSeriesView(callback, ctx);
            }

            return ctx._rectangle;
        }

        /// <summary>
        /// Returns true when either axis is radial with neither a min nor a max option. Otherwise
        /// it returns true as soon as any point was filtered out of range or lies outside the axes
        /// range, and false when every point is inside.
        /// </summary>
        private bool _withinClippingRange()
        {
            var xView = this._horizontalAxisView();
            if (xView is IRadialAxisView radialAxis)
            {
                if ((radialAxis._getDefinition()._option.max == null) && (radialAxis._getDefinition()._option.min == null))
                {
                    return true;
                }
            }

            var yView = this._verticalAxisView();
            if (yView is IRadialAxisView yRadialAxis)
            {
                if ((yRadialAxis._getDefinition()._option.max == null) && (yRadialAxis._getDefinition()._option.min == null))
                {
                    return true;
                }
            }

            var withinRange = true;
            foreach (var group in this._getGroupViews())
            {
                foreach (var series in group._getCartesianSeriesViews())
                {
                    foreach (var point in series._getCartesianPointViews())
                    {
                        if (point._dataScaleFilteredType == _DataScaleFilteredType.OutOfRange)
                        {
                            return true;
                        }
                        if (point.valueIsOutOfAxesRange)
                        {
                            withinRange = false;
                        }
                        if (!withinRange)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A clip region exists only for Axis clipping mode or when _withinClippingRange is true.
        /// It is a rectangle in Cartesian mode and the radial outline path in the other modes.
        /// Otherwise it is null.
        /// </summary>
        protected override IRegion _getClipping()
        {
            IRegion rgn = null;
            if (this._getClippingMode() == ClippingMode.Axis || this._withinClippingRange())
            {
                if (AxisMode.Cartesian == this._getAxisMode())
                {
                    var outlineRect = this._getCartesianOutlineRectangle();
                    if (outlineRect != null)
                    {
                        rgn = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(outlineRect.left, outlineRect.top, outlineRect.width, outlineRect.height);
                    }
                }
                else
                {
                    var path = this._getRadialOutlinePath();
                    rgn = RegionBuilder.defaultRegionBuilder.buildPathRegion(path);
                }
            }
            return rgn;
        }

        /// <summary>
        /// Drawing goes through the displayable pipeline, which flushes its queued output to the
        /// render.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            this._displayablePipeLine._flush(render, context);
        }

        /// <summary>
        /// Draws in three passes: every series background, then every point background, then the
        /// visual views. Backgrounds therefore always sit beneath all visual views.
        /// </summary>
        public override void _draw(IRender render, IRenderContext context)
        {
            var backgroundCallback = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((view, ctx) =>
            {
                view._renderBackground(render, context);
            });

            var colorMarkerAreaCallback = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((view, ctx) =>
            {
                foreach (var ptView in view._getCartesianPointViews())
                {
                    ptView._renderBackground(render, context);
                }
            });

            foreach (var gv in this._getGroupViews())
            {
                gv._traverseCartesianSeriesView(backgroundCallback);
            }

            foreach (var gv in this._getGroupViews())
            {
                gv._traverseCartesianSeriesView(colorMarkerAreaCallback);
            }

            var views = this._visualViews;
            // Sorting in place with the definition's comparer sets the draw order of the visual
            // views.
            views.sort((a, b) => this._definition._visualViewOrderComparer._compare(a, b));
            for (var i = 0; i < views.Count; ++i)
            {
                views.get(i)._render(render, context);
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ICartesianPlotView")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        /// <summary>
        /// True only for stacked Column or Bar plots whose y axis scale type is Percentage. It is
        /// false while no y axis view is attached.
        /// </summary>
        public bool _isPercentage()
        {
            var axisView = this._yAxisView();
            if (axisView != null && axisView._getDefinition()._option.scale != null)
            {
                var type = axisView._getDefinition()._option.scale.type;
                switch (this._getType())
                {
                    case SeriesType.Column:
                        return this._isStack() && type == ValueScaleType.Percentage;
                    case SeriesType.Bar:
                        return this._isStack() && type == ValueScaleType.Percentage;
                    default:
                        break;
                }
            }

            return false;
        }

        public bool _isStack()
        {
            return this._definition._isStack();
        }

        public IStringFormatting _stringFormatting()
        {
            if (null == this._strFomat)
            {
                this._strFomat = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._definition._pluginCollection);
            }

            return this._strFomat;
        }

        public ICartesianPlotDefinition _getCartesianPlotDefinition()
        {
            return this._definition;
        }

        public ICartesianPlotDataModel _getCartesianPlotDataModel()
        {
            return this._dataModel;
        }

        protected AxisMode _getAxisMode()
        {
            return this._definition._getAxisMode();
        }

        /// <summary>
        /// Visits the group views in list order, passing the context to the callback.
        /// </summary>
        public void _traverseCartesianGroupView<TContext>(ITraverseViewCallBack<ICartesianGroupView, TContext> callback, TContext context)
            where TContext : ITraverseContext
        {
            _TraverseViewUtility._traverseViewArray(callback, this._getGroupViews(), context);
        }

        /// <summary>
        /// The flattened list of point views is built once in group, series and point order and
        /// reused on every later call.
        /// </summary>
        public List<ICartesianPointView> _getCartesianPointViews()
        {
            if (this._pointViews == null)
            {
                var views = new List<ICartesianPointView>();
                foreach (var groupV in this._getGroupViews())
                {
                    groupV._traverseCartesianSeriesView(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((viewC, contextC) =>
                        {
                            foreach (var viewP in viewC._getCartesianPointViews())
                            {
                                views.push(viewP);
                            }
                        }));
                }

                this._pointViews = views;
            }

            return this._pointViews.asArray();
        }

        /// <summary>
        /// A missing symbols option counts as false.
        /// </summary>
        public virtual bool showSymbol()
        {
            return this._definition._plotConfigOption.symbols._toNonNullBoolean(false);
        }

        public override List<IPointView> _getPointViews()
        {
            return this._getCartesianPointViews().asArray<IPointView>();
        }

        /// <summary>
        /// Wraps the point callback in series and group callbacks so one traversal reaches every
        /// point of every series in every group, carrying the context down through each level.
        /// </summary>
        public override void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context)
        {
            var pointCallback = new ITraverseViewCallBack<ICartesianPointView, TContext>((view, innnerContext) => callback(view, innnerContext));

            var seriesCallback = new ITraverseViewCallBack<ICartesianSeriesView, TContext>((view, seriesContext) =>
            {
                view._traverseCartesianPointView(pointCallback, seriesContext);
            });

            this._traverseCartesianGroupView(
                new ITraverseViewCallBack<ICartesianGroupView, TContext>((group, groupContext) => { group._traverseCartesianSeriesView(seriesCallback, groupContext); }), context);
        }

        /// <summary>
        /// True when any group reports a selected point view.
        /// </summary>
        public override bool _hasSelectedPointView()
        {
            foreach (var group in this._getGroupViews())
            {
                if (group._hasSelectedPointView())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new list of series models on each read, leaving out series that yield no model.
        /// </summary>
        public List<ICartesianSeriesModel> seriesList
        {
            get
            {
                var modelArray = new List<ICartesianSeriesModel>();
                foreach (var groupV in this._getGroupViews())
                {
                    groupV._traverseCartesianSeriesView(new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((view, ctx) =>
                    {
                        var md = _CartesianPlotViewModelUtility._toCartesianSeriesModel(view);
                        if (md != null)
                        {
                            modelArray.push(md);
                        }
                    }));
                }

                return modelArray;
            }
        }
    }
}
