/*
 * Works out bar geometry for a bar plot: bottom, top and final bar widths, overlap and neck
 * height. Each value is read from the plot-level bar option first and the global bar option
 * second, and most are stored in nullable fields once computed. _analysisClusterGroups gives each
 * visible series a cluster name and an index within that cluster; _initAxis and the stacked-value
 * cache later read those. In radial or polar mode the view also changes axis expansion, x padding,
 * the radial axis radius offset and the pie direction sign. Each layout pass builds the point
 * space policy before the base layout runs. Percentage plots get a zero value added to their y
 * dimension after the coordinate system is attached.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Support bar chart and vertical barchart, show data as vertical bars
    /// </summary>
    public class _BarCartesianPlotView<TOwnerView> : _BaseCartesianPlotView<TOwnerView, ICartesianGroupView, ICartesianSeriesView, IBarCartesianPointView>, IBarCartesianPlotView where TOwnerView : IPlotListLayoutView
    {
        public _BarCartesianPlotView(
            TOwnerView layoutView,
            ICartesianPlotDefinition definition,
            ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {

        }

        /// <summary>
        /// The base class calls this for each group data model; every group of a bar plot becomes a
        /// _BarCartesianGroupView bound to this plot.
        /// </summary>
        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            return new _BarCartesianGroupView(this, data);
        }

        /// <summary>
        /// Cartesian mode gets the cartesian bar label renderer. Every other axis mode gets the
        /// radial renderer, configured with the current overlapping-labels setting of the data
        /// point label option.
        /// </summary>
        public override IDataLabelsRender _getDataLabelsRender()
        {
            if (_getAxisMode() == AxisMode.cartesian)
                return new _CartesianBarDataLabelsRender(this);
            else
                return new _RadialBarDataLabelsRender(this._dataPointDataLabelOption().overlappingLabels);
        }

        /// <summary>
        /// Rebuilt at the start of each _layoutContent call and null before the first layout.
        /// </summary>
        private IPointSpacePolicy _pointSpacePolicy;
        public IPointSpacePolicy _getPointSpacePolicy()
        {
            return this._pointSpacePolicy;
        }

        /// <summary>
        /// Plot-level bar settings. The getters below read these before falling back to the global
        /// ones.
        /// </summary>
        public IPlotBarOption _plotBarOption()
        {
            return _definition._plotConfigOption.bar;
        }

        public IBarOption _globalBarOption()
        {
            return _definition._dvConfigOption.bar;
        }

        /// <summary>
        /// optimize single bar width by cluster space policy
        /// </summary>
        double? ___barWidth;
        /// <summary>
        /// Computed once and then returned from the field on every later call. The starting value m
        /// is the larger of the bottom and top widths, unless the plot is a non-pyramid funnel. An
        /// explicit plot width, or else a global width, is then combined with it by max. For
        /// example, bottom 0.3, top 0.6 and plot width 0.5 give m = 0.6. The cluster space policy
        /// turns m into the stored width.
        /// </summary>
        public double _barWidth()
        {
            if(___barWidth != null)
            {
                return (double)___barWidth;
            }

            double? m = null;
            // Rectangular and "both" funnels skip the bottom and top widths, so m stays null
            // unless an explicit width is set.
            if(!_isFunnel() || _globalBarOption().funnelType == FunnelType.pyramid)
            {
                m = Math.max(this._barBottom(), this._barTop());
            }

            if(this._plotBarOption().width != null && !Functions.isNaN(this._plotBarOption().width))
            {
                m = Math.max(
                    this._plotBarOption().width,
                    m);
            }
            else if(this._globalBarOption().width != null && !Functions.isNaN(this._globalBarOption().width))
            {
                m = Math.max(
                    this._globalBarOption().width,
                    m);
            }

            // The policy comes from the built-in builders together with any configured plugins.
            var clusterSpacePolicy = _BuildInBarWidthOptionPolicyBuilderCollection._defaultBuildInBarWidthOptionPolicyBuilders()._barWidthOptionPolicy(
                _definition._plotConfigOption.plugins,
                _definition._pluginCollection);

            ___barWidth = clusterSpacePolicy.buildBarWidthOption(this, m);

            return (double)___barWidth;
        }

        double? ___barBottom;
        /// <summary>
        /// Fallback order: plot bottomWidth, global bottomWidth, plot width, global width. A found
        /// value is clamped to [0, 1], so 1.4 becomes 1 and -0.2 becomes 0. If nothing is set, or
        /// the value is NaN, the fixed default 42 is stored without clamping.
        /// </summary>
        public double _barBottom()
        {
            if (___barBottom != null)
            {
                return (double)___barBottom;
            }

            var m = _plotBarOption().bottomWidth;
            if (m == null)
                m = _globalBarOption().bottomWidth;
            if (m == null)
                m = _plotBarOption().width;
            if (m == null)
                m = _globalBarOption().width;

            if (m == null || double.IsNaN((double)m))
            {
                ___barBottom = 42;
            }
            else
            {
                if ((double)m > 1)
                {
                    m = 1;
                }
                if ((double)m < 0)
                {
                    m = 0;
                }
                ___barBottom = (double)m;
            }

            return (double)___barBottom;
        }

        double? ___barTop;
        /// <summary>
        /// Same fallback order and clamp as _barBottom, but starting from topWidth. The top and
        /// bottom values are compared by _isFunnel to detect a pyramid shape.
        /// </summary>
        public double _barTop()
        {
            if (___barTop != null)
            {
                return (double)___barTop;
            }

            var m = _plotBarOption().topWidth;
            if (m == null)
                m = _globalBarOption().topWidth;
            if (m == null)
                m = _plotBarOption().width;
            if (m == null)
                m = _globalBarOption().width;

            if (m == null || double.IsNaN((double)m))
            {
                ___barTop = 42;
            }
            else
            {
                if ((double)m > 1)
                {
                    m = 1;
                }
                if ((double)m < 0)
                {
                    m = 0;
                }

                ___barTop = (double)m;
            }

            return (double)___barTop;
        }

        /// <summary>
        /// Plot value first, then global; null or NaN gives 0. The result is neither clamped nor
        /// stored, so every call reads the options again.
        /// </summary>
        public double _neckHeight()
        {
            var m = _plotBarOption().neckHeight;
            if (m == null)
                m = _globalBarOption().neckHeight;
            if (m == null || double.IsNaN((double)m))
            {
                return 0;
            }
            return (double)m;
        }

        double? ___barOverlap;
        /// <summary>
        /// Overlap is clamped to [-1, 1], so 1.5 becomes 1 and -3 becomes -1, and it defaults to 0
        /// when unset or NaN. _getWidth uses it to shrink or widen each bar inside its cluster.
        /// </summary>
        public double _barOverlap()
        {
            if (___barOverlap != null)
            {
                return (double)___barOverlap;
            }
            var m = _plotBarOption().overlap;
            if (m == null)
                m = _globalBarOption().overlap;
            if (m == null || Functions.isNaN(m))
            {
                ___barOverlap = 0;
            }
            else
            {
                if ((double)m > 1)
                {
                    m = 1;
                }
                if ((double)m < -1)
                {
                    m = -1;
                }
                ___barOverlap = (double)m;
            }

            return (double)___barOverlap;
        }

        /// <summary>
        /// Thin entry point; clusterGroups is filled in place.
        /// </summary>
        public void _resetClusterGroups(_Map<string, _Map<string, double>> clusterGroups)
        {
            _analysisClusterGroups(clusterGroups);
        }

        /// <summary>
        /// Skips filtered series, and series that are all nulls when their value definition
        /// excludes nulls. For each remaining series it finds the cluster name from the groups
        /// option, then asks the key builders for a cluster key. The first key seen in a cluster
        /// gets index 0, the next new key 1, and so on. Series with the same key share an index:
        /// keys s1, s2, s1 give indices 0, 1, 0. A series with no key gets neither a cluster nor an
        /// index.
        /// </summary>
        public void _analysisClusterGroups(_Map<string, _Map<string, double>> clusterGroups)
        {
            //细分子分组
            var buildClusterKeyHandlers = _BuildInClusterKeyBuilderCollection._defaultBuildInClusterKeyBuilders()._clusterKeyBuilders(
                _definition._plotConfigOption.plugins,
                _definition._pluginCollection);

            // Builders are tried in list order and the first non-null key wins; null means no
            // builder produced a key.
            var _buildClusterKey = new System.Func<IBarCartesianPlotView, ICartesianSeriesDataModel, string>((plotView, dataSeries) =>
            {
                foreach (var action in buildClusterKeyHandlers)
                {
                    var clusterKey = action._buildClusterKey(plotView, dataSeries, _getAxisMode());
                    if (clusterKey != null)
                    {
                        return clusterKey;
                    }
                }

                return null;
            });

            foreach (var groupView in _getGroupViews())
            {
                foreach (var barView in groupView._getCartesianSeriesViews())
                {
                    if (!barView._isFiltered())
                    {
                        IValueEncodingDefinition valueDefinition = null;
                        var data = barView._getCartesianSeriesDataModel();
                        valueDefinition = data._valueDefinition();
                        if (valueDefinition != null)
                        {
                            if (valueDefinition._excludeNulls && data._isNulls())
                            {
                                continue;
                            }
                        }

                        var identifier = __extractFromFirstValueConfig(data);
                        // Inner maps already in clusterGroups are reused, so indices continue from
                        // whatever the map held before this call.
                        var _clusterGroup = clusterGroups._has(identifier) ? clusterGroups._get(identifier) : null;
                        if (_clusterGroup == null)
                        {
                            _clusterGroup = new _Map<string, double>();
                            clusterGroups._set(identifier, _clusterGroup);
                        }

                        var clusterKey = _buildClusterKey(this, data);
                        if (clusterKey != null)
                        {
                            double index;
                            if (_clusterGroup._has(clusterKey))
                            {
                                index = _clusterGroup._get(clusterKey);
                            }
                            else
                            {
                                // The new index equals the number of keys already in this cluster,
                                // which numbers keys in first-seen order.
                                index = _clusterGroup._size;
                                _clusterGroup._set(clusterKey, index);
                            }

                            (barView as _BarCartesianSeriesView)._setCluster(identifier);
                            (barView as _BarCartesianSeriesView)._setBarIndexInCluster(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cluster of the first groups entry that matches this series. A match needs
        /// the same value field, plus either a detail value whose key equals the entry key, or no
        /// detail value and an entry key at its default. With no match, or a matched entry whose
        /// cluster is null, it returns "", which puts every such series in one shared cluster.
        /// </summary>
        private string __extractFromFirstValueConfig(ICartesianSeriesDataModel a)
        {
            string cluster = null;
            var groups = this._plotBarOption().groups;

            if (groups != null && groups.Count > 0)
            {
                if (a._valueDefinition() != null)
                {
                    var valueField = a._valueDefinition()._getIdentifier();
                    foreach (var groupOption in groups)
                    {
                        if (valueField == groupOption.valueField
                            && a._detailValue() != null
                            && _OptionUtility._isDataEqualsConfigData(a._detailValue()._key(), groupOption.key))
                        {
                            cluster = groupOption.cluster;
                            break;
                        }

                        if (valueField == groupOption.valueField
                            && (a._detailValue() == null)
                            && groupOption.key == default(DataValueType))
                        {
                            cluster = groupOption.cluster;
                            break;
                        }
                    }
                }
            }

            if (cluster != null)
                return cluster;

            return "";
        }

        /// <summary>
        /// Uses the same matching rule as __extractFromFirstValueConfig but returns the entry's
        /// width. It returns null when groups is null, the series has no value definition, or no
        /// entry matches.
        /// </summary>
        public double? __getClusterWidth(ICartesianSeriesDataModel dataSeries)
        {
            var groups = this._plotBarOption().groups;

            if (groups == null)
            {
                return null;
            }

            if (dataSeries._valueDefinition() != null)
            {
                var valueField = dataSeries._valueDefinition()._getIdentifier();
                foreach (var groupOption in groups)
                {
                    if (valueField == groupOption.valueField
                            && dataSeries._detailValue() != null
                            && _OptionUtility._isDataEqualsConfigData(dataSeries._detailValue()._key(), groupOption.key))
                    {
                        return groupOption.width;
                    }

                    if (valueField == groupOption.valueField
                            && (dataSeries._detailValue() == null)
                            && groupOption.key == default(DataValueType))
                    {
                        return groupOption.width;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// In cartesian mode a 'none' overlap setting becomes rectangleInSeries before the base
        /// preparation runs. The change is made on the option object that _dataPointDataLabelOption
        /// returned.
        /// </summary>
        protected override void _prepareDataLabelOverlay()
        {
            var p = _dataPointDataLabelOption();
            if (_getAxisMode() == AxisMode.cartesian)
            {
                if (p.overlappingLabels == OverlappingLabels.none)
                {
                    p.overlappingLabels = OverlappingLabels.rectangleInSeries;
                }
            }

            base._prepareDataLabelOverlay();
        }

        /// <summary>
        /// True only for a funnel drawn in a non-cartesian axis mode.
        /// </summary>
        public virtual bool _isRectangleBar()
        {
            if (_getAxisMode() != AxisMode.cartesian)
            {
                if (_isFunnel())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This override only applies in polar mode without swapped axes. If the axis has no
        /// explicit scale, it expands only when every XY value definition has a string or boolean x
        /// field. With an explicit scale, a non-category data model always expands, and a category
        /// model applies the same string/boolean check. All other modes defer to the base class.
        /// </summary>
        protected override bool _isExpandAxis(IAxisView axisView)
        {
            if (_getAxisMode() == AxisMode.polar && !_isSwapedAxes())
            {
                if (axisView._getDefinition()._option.scale == null)
                {
                    var dimensionDefinitions = _definition._valueDefinitions();

                    foreach (var dimensionDefinition in dimensionDefinitions)
                    {
                        var xyValueDefinition = (dimensionDefinition is IXyValueEncodingDefinition) ? ((IXyValueEncodingDefinition)dimensionDefinition) : null;
                        if (xyValueDefinition != null)
                        {
                            var xField = xyValueDefinition._getXFieldEncodingDefinition()._getXDataFieldDefinition()._dataField;
                            if (!(xField is IStringDataField || xField is IBooleanDataField))
                            {
                                return false;
                            }
                        }

                    }
                    return true;
                }

                if (!(_dataModel is ICartesianCategoryPlotDataModel))
                {
                    return true;
                }

                var dimensionDefinitions2 = _definition._valueDefinitions();

                foreach (var dimensionDefinition in dimensionDefinitions2)
                {
                    var xyValueDefinition = (dimensionDefinition is IXyValueEncodingDefinition) ? ((IXyValueEncodingDefinition)dimensionDefinition) : null;
                    if (xyValueDefinition != null)
                    {
                        var xField = xyValueDefinition._getXFieldEncodingDefinition();
                        // {string, boolean} type data field is ok, other return false
                        if (xField._getXDataFieldDefinition()._dataField is IStringDataField
                            || xField._getXDataFieldDefinition()._dataField is IBooleanDataField)
                        {
                            continue;
                        }
                        return false;
                    }
                }
                return true;
            }

            return base._isExpandAxis(axisView);
        }

        /// <summary>
        /// In non-cartesian modes, except radial with swapped axes, an ordinal x scale returns a
        /// fixed 0.5 and any other scale uses the minimum distance between values. Cartesian mode
        /// uses the base padding.
        /// </summary>
        protected override double _xPadding()
        {
            if (_getAxisMode() != AxisMode.cartesian)
            {
                if (!_isSwapedAxes() || _getAxisMode() == AxisMode.polar)
                {
                    if (_xAxisView() != null &&
                     _xAxisView()._scaleModel._scale is IOrdinalAxisScale)
                    {
                        return 0.5;
                    }
                    else
                    {
                        return _getXPaddingByMinDistance();
                    }
                }
            }

            return base._xPadding();
        }

        //no padding
        protected override void _analysisFitRangePadding()
        {
        }
        /// <summary>
        /// The base attach runs first, so the y dimensions already exist when zero is added to
        /// them.
        /// </summary>
        protected override void _afterAttachCoordinateSystem()
        {
            base._afterAttachCoordinateSystem();
            //for percentage chart, y domain adds zero data value
            _percentageDimension();
        }

        /// <summary>
        /// For percentage plots, a group whose y domain is all positive (min &gt; 0) or all
        /// negative (max &lt; 0) gets a zero value. For example, values 20 to 80 become a domain of
        /// 0 to 80, so the bars start from zero.
        /// </summary>
        public void _percentageDimension()
        {
            if (this._isPercentage())
            {
                foreach (var group in this._dataModel._groups())
                {
                    var dimension = group._y();
                    var domain = _CalculateDimensionDomain._calculateDomain(dimension);
                    if (domain._min != null)
                    {
                        if (domain._min > 0)
                        {
                            dimension._addValue(new _DimensionValue(0, null, null));
                        }
                    }
                    if (domain._max != null)
                    {
                        if (domain._max < 0)
                        {
                            dimension._addValue(new _DimensionValue(0, null, null));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a waterfall overlay only when the plugin-aware builder returns a builder and
        /// that builder returns a view; otherwise the base overlays are returned unchanged.
        /// </summary>
        protected override List<IOverlayView> _createOverlayViews()
        {         
            var array = base._createOverlayViews();
            var plugins = this._getDefinition()._plotConfigOption.plugins;
            var pluginCollection = this._getDefinition()._pluginCollection;
            var builder = _BuildInWaterfallOverlayDefinitionBuilderCollection._builders()._waterfall(this._getDefinition(), plugins, pluginCollection);
            if (builder != null)
            {
                var view = builder._buildOverlayView(this);

                if (view != null)
                {
                    array.push(view);
                }
            }
            return array;
        }

        /// <summary>
        /// A pyramid counts as a funnel only when its bottom and top widths differ, while
        /// rectangular and "both" always count. _barWidth calls this, and this calls the bottom and
        /// top getters, whose stored values keep the calls cheap.
        /// </summary>
        public bool _isFunnel()
        {
            var mode = this._globalBarOption().funnelType;
            if (mode == FunnelType.pyramid && this._barBottom() != this._barTop())
                return true;
            if (mode == FunnelType.rectangular)
                return true;
            else if (mode == FunnelType.both)
                return true;
            return false;
        }

        /// <summary>
        /// Cartesian mode is never a pie. Otherwise any group that lacks an encoding definition on
        /// its category side, or has more than one value along that dimension, rules out a pie. A
        /// pie also needs the coordinate system to report exactly one cluster, for example a single
        /// category drawn as one cluster.
        /// </summary>
        public bool _isPie()
        {
            if (_getAxisMode() == AxisMode.cartesian)
                return false;
            bool inGroup = false;
            foreach (var group in _dataModel._groups())
            {
                var dimension = this._isSwapedAxes() ? group._y() : group._x();
                IEncodingDefinition encodingDefinition;
                if (!_isSwapedAxes())
                {
                    encodingDefinition = group._xEncodingDefinition();
                }
                else
                {
                    var c = group._yValueDefinition();
                    encodingDefinition = c;
                }

                if (encodingDefinition == null)
                {
                    inGroup = true;
                }
                else if (dimension != null)
                {
                    inGroup = (dimension._dimensionValues().Count > 1) || inGroup;
                }
            }
            if (inGroup)
                return false;
            return _BarExtension._barExtension(_cartesianCoordinateSystemView())._cluster() == 1;
        }

        private IViewRender _barPointViewRender;
        /// <summary>
        /// Built on first request under the "barPoint" key and reused afterwards.
        /// </summary>
        public IViewRender _getBarPointViewRender()
        {
            if (this._barPointViewRender == null)
            {
                this._barPointViewRender = _BuildInViewRenderBuilderCollection._defaultBuildInViewRenderBuilders()._viewRender(
                    "barPoint",
                    this,
                    this._definition._plotOption.config.plugins,
                    this._definition._pluginCollection);
            }
            return this._barPointViewRender;
        }

        /// <summary>
        /// Width = d * barWidth / (n + o - o * n). Here d is the minimum distance between dimension
        /// values (1 if there is none), n is clusterCount and o is overlap. Example: d = 1,
        /// barWidth 0.8, n = 2 gives 0.4 when o = 0, and 0.8 / 1.5 ≈ 0.533 when o = 0.5. Returns
        /// null when the series view count is zero or less.
        /// </summary>
        public double? _getWidth(double clusterCount, double barWidth)
        {
            var count = _CartesianPlotViewUtility._calculateSeriesViewCount(this);
            if (count <= 0)
                return null;
            var d = this._minDistanceInDimensionValues();
            if (d == null)
            {
                d = 1;
            }
            double? a = d * barWidth;
            double v = clusterCount + this._barOverlap() - this._barOverlap() * clusterCount;
            if (a != null)
                return (double)(a) / v;

            return null;
        }

        /// <summary>
        /// In radial or polar mode without swapped axes, y starts at 2 and can only grow. For each
        /// series on a non-log horizontal axis, it is raised to (width at the cluster width minus
        /// width at 1) / 16 when that is larger. Example: n = 1, o = 0, cluster width 0.8 gives
        /// -0.0125, so y stays 2.
        /// </summary>
        public override void _initAxis()
        {
            base._initAxis();
            double y = double.NaN;
            // data bar width
            if ((_getAxisMode() == AxisMode.radial || _getAxisMode() == AxisMode.polar)
                 && !_isSwapedAxes())
            {
                y = 2;
                var bar = _BarExtension._barExtension(_cartesianCoordinateSystemView());
                foreach (var groupView in _getGroupViews())
                {
                    foreach (var barView in groupView._getCartesianSeriesViews())
                    {
                        var c = _horizontalAxisView();
                        if (c == null || !(c._scaleModel._scale is ILogAxisScale))
                        {
                            var cluster = (barView as _BarCartesianSeriesView)._getCluster();
                            var clusterWidth = __getClusterWidth(barView._getCartesianSeriesDataModel());
                            // The width set for the series' group entry is used first; when it is
                            // missing or NaN, the plot's shared bar width is used.
                            if (Functions.isNaN(clusterWidth) || clusterWidth == null)
                            {
                                clusterWidth = _barWidth();
                            }
                            var barwidth = this._getWidth(bar._clusterCount(cluster), (double)clusterWidth);
                            var barwidth1 = this._getWidth(bar._clusterCount(cluster), 1);
                            if (barwidth != null && barwidth1 != null)
                            {
                                var d = barwidth - barwidth1;
                                var _y = d / 8 / 2;
                                if (Functions.isNaN(y))
                                {
                                    y = (double)_y;
                                }
                                else if (y < _y)
                                {
                                    y = (double)_y;
                                }
                            }
                        }
                    }
                }

                if (!Functions.isNaN(y))
                {
                    // one data bar width
                    foreach (var groupView in _getGroupViews())
                    {
                        // In this branch each group's horizontal axis must be radial, or the cast
                        // throws. The radius offset is only ever raised to y, never lowered.
                        IAxisView c = groupView._horizontalAxisView();
                        var radial = (IRadialAxisView)c;
                        var pw = (double)radial._getRadiusOffset();
                        if (!(y < pw))
                        {
                            continue;
                        }
                        radial._setRadiusOffset(y);
                    }
                }
            }
        }

        /// <summary>
        /// A non-pie plot uses the base direction. A pie returns 1 for values above the x origin
        /// and -1 for values at or below it, flipped when the axis is reversed. With origin 0 and
        /// value 5 the result is 1, or -1 on a reversed axis.
        /// </summary>
        public override double _xAxisDirection(double value)
        {
            if (!_isPie())
                return base._xAxisDirection(value);
            var reversed = this._xAxisView()._scaleModel._getReversed();

            var direction = true;
            var origin = this._xOrigin();
            if (value <= origin)
                direction = false;
            if (reversed)
            {
                direction = (direction ? 1 : 0) == 0;
            }
            return (direction) ? 1 : -1;
        }

        /// <summary>
        /// Maps bar index in cluster, then x value index, to the display values of every series
        /// sharing that slot. It is built on first use and then kept, so bar indices from
        /// _analysisClusterGroups must already be set.
        /// </summary>
        private _Map<double, _Map<double, List<double?>>> __stackedValuesCache;
        public List<double?> _getStackedValueByPoint(IBarCartesianPointView pointView)
        {
            if (__stackedValuesCache == null)
            {
                __stackedValuesCache = new _Map<double, _Map<double, List<double?>>>();

                this._traverseCartesianGroupView<ITraverseContext>(__traverseGroupView, null);
            }

            // Returns the whole list for this point's slot, including the point's own value, or
            // null when the slot or the x index is missing.
            var barIndex = (double)((IBarCartesianSeriesView)pointView._getCartesianSeriesView())._getBarIndexInCluster();
            var _barIndex = this.__stackedValuesCache._get(barIndex);
            if (_barIndex != null && pointView._getXValueIndex() != null)
            {
                return _barIndex._get((double)pointView._getXValueIndex());
            }
            return null;
        }

        /// <summary>
        /// Fills the stacked-value cache. It skips all-null series the same way
        /// _analysisClusterGroups does, skips points without an x index, and leaves out null
        /// display values, so list order follows traversal order.
        /// </summary>
        private void __traverseGroupView(ICartesianGroupView a, ITraverseContext b)
        {
            foreach (var barView in a._getCartesianSeriesViews())
            {
                var data = barView._getCartesianSeriesDataModel();
                IValueEncodingDefinition valueDefinition = data._valueDefinition();
                if (valueDefinition != null)
                {
                    if (valueDefinition._excludeNulls && data._isNulls())
                    {
                        continue;
                    }
                }

                var barIndex = ((IBarCartesianSeriesView)barView)._getBarIndexInCluster();
                var _barGroupMap = this.__stackedValuesCache._get(barIndex);

                if (_barGroupMap == null)
                {
                    _barGroupMap = new _Map<double, List<double?>>();
                    this.__stackedValuesCache._set(barIndex, _barGroupMap);
                }
                foreach (var pointView in barView._getCartesianPointViews())
                {
                    List<double?> pointValues = null;
                    var key = pointView._getXValueIndex();
                    if (key != null)
                    {
                        pointValues = _barGroupMap._get((double)key);
                        if (pointValues == null)
                        {
                            pointValues = new List<double?>();
                            _barGroupMap._set((double)key, pointValues);
                        }

                        var stackVale = pointView._getDisplayValue();
                        if (stackVale != null)
                        {
                            pointValues.push(stackVale.value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The policy is assigned before the base layout, so _getPointSpacePolicy returns this
        /// pass's policy while that layout runs.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var plugins = _definition._plotConfigOption.plugins;
            var pluginCollection = _definition._pluginCollection;
            this._pointSpacePolicy = _BuildInPointSpacePolicyBuilderCollection._buildInPointSpacePolicyBuilders()._pointSpacePolicy(this, plugins, pluginCollection);
            base._layoutContent(render, rectangle, context);
        }
    }
}
