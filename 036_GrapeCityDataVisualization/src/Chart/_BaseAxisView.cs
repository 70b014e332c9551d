/*
 * Provides the shared behaviour of a chart axis view; derived axes supply tick label views,
 * measuring and content drawing. The constructor merges the text encodings of every plot in the
 * owning coordinate system into one axis data model. _createAxisScale turns that model's scale
 * type into an axis scale held by the scale model, whose major ticks become the label views.
 * Layout resets label visibility before derived content is placed. Drawing is split by the
 * context's _renderLabel flag: ticks in one pass, labels, unit label and title in the other.
 * Option getters mostly fall back to fixed defaults.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract partial class _BaseAxisView<TDefinition, TOwnerView> : _BaseView<TOwnerView>, IAxisView, IView, IQueryInterface, IIdentityView, IAxisModel, IViewModel, IModel, ITickValueModelBuilder, IShapeModel where TDefinition : IAxisDefinition where TOwnerView : ICoordinateSystemView
    {
        #region fields

        /// <summary>
        /// Cached identity string, built by _id() on its first call and reused afterwards.
        /// </summary>
        private string _id1;
        /// <summary>
        /// Starts as a read-only rectangle and changes only through _updateRectangle; _drawView
        /// draws nothing while _rectangle() is null.
        /// </summary>
        private IRectangle _rectangle1 = _Rectangle.ReadOnlyRect;
        private readonly IAxisTitleView _titleView1;
        private readonly IAxisUnitLabelView _unitLabelView1;
        /// <summary>
        /// Nothing in this class adds to these four lists; it only reads them for hit testing and
        /// rendering, so they stay empty unless filled elsewhere.
        /// </summary>
        private readonly List<IGridLineView> _majorGridLineViews1 = new List<IGridLineView>();
        private readonly List<IGridLineView> _minorGridLineViews1 = new List<IGridLineView>();
        private readonly List<IAxisTickView> _majorTickViews1 = new List<IAxisTickView>();
        private readonly List<IAxisTickView> _minorTickViews1 = new List<IAxisTickView>();
        /// <summary>
        /// Read and written only through _getExpand and _setExpand.
        /// </summary>
        private bool _expand = false; // whether axis label is expanded or not
        /// <summary>
        /// Tick multiplier that _getTickHeightBelowAxis keeps for any tick mark other than Outside,
        /// Cross or Inside.
        /// </summary>
        private readonly double _deviceScale = 1;
        protected IAxisDataModel _axisDataModel;
        protected readonly IStringFormatting _stringFormatting;
        private double? _autoAngle1;
        private double? _actualOrigin;
        private TextOverflow? _autoOverflow1;
        private bool? _isForwardDirection = null;
        protected readonly TDefinition _definition;
        private IAxisScaleModel _scaleModel1;
        /// <summary>
        /// Lazy cache behind _categoryValueViews; null means stale, and it is set back to null
        /// whenever the axis scale reports a change.
        /// </summary>
        protected List<ICategoryValueView> ___categoryValueViews = null;
        protected readonly IAxisLabelLayoutPolicy _axisLabelLayoutPolicy;
        protected readonly IGridLineDisplayPolicy _gridLineDisplayPolicy;
        #endregion

        #region abstract methods
        /// <summary>
        /// Derived axes build the label view for one tick; _buildTickValue passes the formatted
        /// label, the tick position, the data value and its label keys.
        /// </summary>
        protected abstract IAxisTickLabelView _createAxisTickLabelView(string label, double tick, DataValueType value, List<DataValueType> keys);
        protected abstract void _renderContentGroup(IRender groupRender, IRenderContext context);
        protected abstract void _renderAxisLine(IRender render, IRenderContext context);
        public abstract IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize);
        #endregion

        #region constructor

        public _BaseAxisView(TOwnerView coordinateSystemView, TDefinition axisDefinition) : base(coordinateSystemView)
        {
            // The definition is assigned first because the overridable view factories and the
            // plugin lookups below all read it.
            _definition = axisDefinition;
            _titleView1 = _createTitleView();
            _unitLabelView1 = _createUnitLabelView();
            // Needs the owner view that the base constructor stored, since it reads the coordinate
            // system's plot views.
            _axisDataModel = _createMergedDimension();
            // The scale model starts without a scale; _createAxisScale fills it later.
            _scaleModel = new _AxisScaleModel();
            // Label layout, grid line display and string formatting policies are each chosen once
            // from the built-in builder collections, using the option plugins and the definition's
            // plugin collection.
            _axisLabelLayoutPolicy = _BuildInAxisLabelLayoutPolicyBuilderCollection.defaultBuildInAxisLabelLayoutPolicyBuilders()._axisLabelLayoutPolicy(this, _definition._option.plugins, _definition._pluginCollection);
            _gridLineDisplayPolicy = _BuildInGridLineDisplayPolicyBuilderCollection._defaultBuildInGridLineDisplayPolicyBuilders()._gridLineDisplayPolicy(_definition._option.plugins, _definition._pluginCollection);
            _stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(_definition._option.plugins, _definition._pluginCollection);
        }
        #endregion

        #region properties
        /// <summary>
        /// _autoAngle is the fallback that _getCorrectAngle uses when no label angle is configured.
        /// </summary>
        public double? _autoAngle { get => _autoAngle1; set => _autoAngle1 = value; }
        public TextOverflow? _autoOverflow { get => _autoOverflow1; set => _autoOverflow1 = value; }
        public IAxisScaleModel _scaleModel { get => _scaleModel1; set => _scaleModel1 = value; }
        #endregion

        #region methods
        public IRectangle _rectangle() => _rectangle1;

        protected void _updateRectangle(IRectangle value) => _rectangle1 = value;

        /// <summary>
        /// Picks the first available format: the axis format option, then a data model format for
        /// the given keys, then, for numeric values only, a pattern derived from the tick step. If
        /// none is found, strings and dates get the string formatter's default format; any other
        /// value, or a missing formatter, returns null.
        /// </summary>
        public string _getLabelFormat(DataValueType value, List<DataValueType> keys)
        {
            var format = (string)null;
            if (_getDefinition()._option.format is IFormatOption f)
            {
                format = f.value;
            }
            if (format == null)
            {
                format = _axisDataModel._getLabelFormat(keys);
            }
            if (format == null && _DataValueTypeUtil._isNumber(value))
            {
                var maximum = _scaleModel._maximum;
                var minimum = _scaleModel._minimum;
                var tickNumber = _scaleModel._getTickNumber();
                // Tick step estimate: scale range divided by tick count, with a missing bound or
                // count read as 0. For minimum 0, maximum 100 and 5 ticks the step is 20; a major
                // unit that is not NaN replaces this estimate.
                var interval = (maximum == null ? 0 : (double)maximum) - (minimum == null ? 0 : (double)minimum);
                double? unit = interval / (tickNumber == null ? 0 : (double)tickNumber);
                if (!Functions.isNaN(_scaleModel._majorUnit))
                {
                    unit = _scaleModel._majorUnit;
                }
                // A step of 20 has no fractional part, so the grouped integer pattern is returned.
                format = _simpleNumberFormat(unit);
            }
            if (format == null)
            {
                if (_stringFormatting != null)
                {
                    if (_DataValueTypeUtil._isString(value))
                    {
                        return _stringFormatting.defaultFormat(DataType.String, true);
                    }
                    if (_DataValueTypeUtil._isDate(value))
                    {
                        return _stringFormatting.defaultFormat(DataType.DateTime, true);
                    }
                }
            }
            return format;
        }

        /// <summary>
        /// Builds a number pattern from a tick step. Only a non-null step whose fractional part
        /// needs more than two decimals, per _correctDecimals, changes the result; every other
        /// input, null included, yields "#,##0".
        /// </summary>
        private string _simpleNumberFormat(double? value)
        {
            if (value != null)
            {
                double numValue = (double)value;
                int totalDecimals = _correctDecimals(numValue);
                if (totalDecimals > 0)
                {
                    return "#,##0" + totalDecimals.ToString();
                }
                return "#,##0";
            }
            var rounded = Math.round(value);
            if (rounded != 0 && !Functions.isNaN(rounded))
            {
                return "#,##0";
            }
            return "#,##0";
        }

        /// <summary>
        /// Returns the decimal places needed by the fractional part of a positive value, but only
        /// when that part is below 0.01. Zero, negative, NaN and whole values give 0, as do
        /// fractions of 0.01 or more. For 3.004 the fraction 0.004 has a base-10 logarithm near
        /// -2.4; flooring gives -3 and negating gives 3, which is returned. For 2.5 the result 1 is
        /// not above 2, so 0.
        /// </summary>
        private int _correctDecimals(double value)
        {
            if (!(value <= 0) && !Functions.isNaN(value))
            {
                value -= Math.floor(value);
                if (value == 0)
                {
                    return 0;
                }
                else
                {
                    var totalDecimals = (int)Math.floor(Math.log(value) / Math.LN10);
                    totalDecimals = -totalDecimals;
                    if (totalDecimals > 2)
                    {
                        return totalDecimals;
                    }
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Hook for derived axes to place their content inside the given rectangle; the base
        /// version does nothing. _layout calls it after every label has been made visible.
        /// </summary>
        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
        }

        /// <summary>
        /// Answers only for points on this view's own z level. Children are tried in a fixed order:
        /// major grid lines, minor grid lines, labels, unit label, then title. The first non-null
        /// hit wins, and the base view tests itself only when no child matched.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }
            HitTestResult result = null;
            foreach (var gridLIne in _majorGridLineViews())
            {
                result = gridLIne._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            foreach (var gridLIne in _minorGridLineViews())
            {
                result = gridLIne._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            foreach (_BaseAxisLabelView label in _labelViews())
            {
                result = label._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            if (_unitLabelView() != null)
            {
                result = _unitLabelView()._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            if (_titleView() != null)
            {
                result = _titleView()._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }
            return base._hitTest(point, currentZLevel, prediction);
        }

        #region methods for AxisDataModel
        /// <summary>
        /// Gathers the text encoding definitions of every plot view in the owning coordinate
        /// system, in plot order. It wraps them, with the option plugins, in a new axis data model,
        /// so all plots sharing this axis feed one merged dimension set.
        /// </summary>
        protected IAxisDataModel _createMergedDimension()
        {
            var plugins = _getDefinition()._option.plugins;
            var encodings = new List<IAggregateFieldEncodingDefinition>();
            var pluginCollection = _getDefinition()._pluginCollection;
            var plotViews = _getCoordinateSystemView()._getPlotViews();
            for (var i = 0; i < plotViews.Length; i++)
            {
                foreach (var item in plotViews[i]._getDefinition()._getEncodingsDefinition()._textEncodingDefinitions)
                {
                    encodings.push(item);
                }
            }
            return new _AxisDataModel(encodings, plugins, pluginCollection);
        }
        #endregion

        #region tick and tick text
        /// <summary>
        /// Height grows with the tick size and depends on where the mark sits: Outside uses factor
        /// 1, Cross 0.5, Inside 0, and any other mark except None the device scale. With the
        /// default major size 4.5, Outside gives 18.5 × 2 × 4.5 = 166.5, Cross 124.875 and Inside
        /// 83.25. None returns 0.
        /// </summary>
        protected double _getTickHeightBelowAxis(TickMark tick, double ticksize)
        {
            var base_ = 0D;
            var tickMutli = _deviceScale;
            if (tick == TickMark.Outside)
            {
                tickMutli = 1;
            }
            else if (tick == TickMark.Cross)
            {
                tickMutli = 0.5;
            }
            else if (tick == TickMark.Inside)
            {
                tickMutli = 0;
            }
            if (!(tick == TickMark.None))
            {
                base_ += 18.5 * (1 + tickMutli) * ticksize;
            }
            return base_;
        }

        /// <summary>
        /// A configured label angle (see _getDefinedAngle) wins, then the automatically chosen
        /// _autoAngle, then 0. The result is therefore never null, even when the configured entry
        /// itself is null.
        /// </summary>
        public double? _getCorrectAngle()
        {
            var angle = _getDefinedAngle();
            if (angle == null)
            {
                if (_autoAngle != null)
                {
                    angle = _autoAngle;
                }
                else
                {
                    angle = 0;
                }
            }
            return angle;
        }

        /// <summary>
        /// Maps each value scale type to its shared default builder; any other type gives null.
        /// </summary>
        private IAxisScaleBuilder _creatingAxisScaleBuilder(ValueScaleType type)
        {
            if (type == ValueScaleType.Ordinal)
            {
                return _OrdinalAxisScaleBuilder.defaultOrdinalAxisScaleBuilder;
            }
            if (type == ValueScaleType.Linear)
            {
                return _LinearAxisScaleBuilder.defaultLinearAxisScaleBuilder;
            }
            if (type == ValueScaleType.Logarithmic)
            {
                return _LogAxisScaleBuilder.defaultLogAxisScaleBuilder;
            }
            if (type == ValueScaleType.Time)
            {
                return _TimeAxisScaleBuilder.defaultTimeAxisScaleBuilder;
            }
            return null;
        }

        /// <summary>
        /// Uses _actualOrigin when set, otherwise the origin option.
        /// </summary>
        public double? _getAcutalOrigin() => _actualOrigin == null ? _origin() : _actualOrigin;
        #endregion
        #endregion

        #region implement IIdentityView

        /// <summary>
        /// Built lazily and cached: the coordinate system's id followed by _createIdentityContent.
        /// Two axes that both keep the default "0" under one coordinate system therefore get the
        /// same id.
        /// </summary>
        public string _id() => _id1 == null ? _id1 = _getCoordinateSystemView()._id() + _createIdentityContent() : _id1;

        protected virtual string _createIdentityContent() => "0";

        #endregion

        #region IShapeModel
        /// <summary>
        /// Each access builds a new one-item list around _shape(), the layout rectangle with no
        /// rotation.
        /// </summary>
        public List<IShape> shapes => new List<IShape>() { _shape() };

        #endregion

        #region implement IAxisModel
        /// <summary>
        /// Turns a tick position into a label view. The data model supplies the value and label
        /// keys at that tick, the default label builder formats them with this axis's string
        /// formatting, and the derived class creates the view.
        /// </summary>
        public ITickValueModel _buildTickValue(double tick)
        {
            var value = _itemValue(tick);
            var keys = _axisDataModel._getLabelKeys(tick);
            var label = _AxisLabelBuilder.defaultAxisLabelBuilder().buildLabel(this, _stringFormatting, value, keys);
            return _createAxisTickLabelView(label, tick, value, keys);
        }
        #endregion

        /// <summary>
        /// Each call runs a new conditional formatting rule runner against this axis.
        /// </summary>
        public void applyConditionalFormat()
        {
            new _AxisConditionalFormattingRuleRunner()._apply(this);
        }

        public ElementType type => ElementType.Axis;

        public IViewModel parent => _getCoordinateSystemView()._getLayoutView();

        /// <summary>
        /// These four read straight from the scale model on every access.
        /// </summary>
        public double? min => _scaleModel._minimum;

        public double? max => _scaleModel._maximum;

        public double? majorUnit => _scaleModel._majorUnit;

        public double? minorUnit => _scaleModel._minorUnit;

        public AxisPosition position => _position();

        public AxisType axisType => _definition._option.type;

        /// <summary>
        /// "axis" and "model" return this view. Title, grid lines (major followed by minor), label
        /// views and category value views are wrapped in new adapter objects. A missing title gives
        /// null, and any other name goes to the base view.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "axis" || name == "model")
            {
                return this;
            }
            if (name == "title")
            {
                var inter = _titleView();
                if (inter == null)
                {
                    return null;
                }
                return new _AxisTitle(inter);
            }
            if (name == "gridLine")
            {
                return new _GridLine(_majorGridLineViews().concat(_minorGridLineViews()));
            }
            if (name == "axisLabel")
            {
                return new _AxisLabel(_labelViews());
            }
            if (name == "category")
            {
                return new _AxisCategoryModel(_categoryValueViews());
            }
            return base.queryInterface(name);
        }

        #region methods for axis scale
        /// <summary>
        /// Rectangle shape centred on the layout rectangle, with its width and height and zero
        /// rotation.
        /// </summary>
        public virtual IShape _shape()
        {
            return new _RectangleShape(_rectangle().center.x, _rectangle().center.y, _rectangle().width, _rectangle().height, 0);
        }

        /// <summary>
        /// Copies option values onto a freshly built scale. Because _majorUnit and _minorUnit
        /// return 2 when the option is unset, those units are always applied unless the configured
        /// value is null or NaN. Reversal is always set. Date modes go only to time scales, and
        /// padding scales get the single axisPadding value for both ends of the domain.
        /// </summary>
        private void _setAxisScaleOptions(IAxisScale scale)
        {
            var majorUnit = _majorUnit();
            if (majorUnit != null && !Functions.isNaN((double)majorUnit))
            {
                scale._setMajorUnit(majorUnit);
            }
            var minorUnit = _minorUnit();
            if (minorUnit != null && !Functions.isNaN((double)minorUnit))
            {
                scale._setMinorUnit((double)minorUnit);
            }
            scale._setReversed(_getScaleReversed());
            if (scale is ITimeAxisScale)
            {
                (scale as ITimeAxisScale)._setBaseDateMode(_dateMode());
                (scale as ITimeAxisScale)._setMajorDateMode(_majorDateMode());
                (scale as ITimeAxisScale)._setMinorDateMode(_minorDateMode());
            }
            if (scale is IPaddingAxisScale)
            {
                var leftPadding = _definition._option.axisPadding;
                var rightPadding = _definition._option.axisPadding;
                ((IPaddingAxisScale)scale)._setDomainPadding(new List<double>() { leftPadding, rightPadding });
            }
        }

        /// <summary>
        /// These members forward directly to the axis data model created in the constructor.
        /// </summary>
        public void _resetAxisDataModel()
        {
            _axisDataModel._reset();
        }

        public void _applyDimension(IDimension dimension)
        {
            _axisDataModel._applyDimension(dimension);
        }

        public List<IDimension> _getDimensions()
        {
            return _axisDataModel._getDimensions().asArray<IDimension>();
        }

        public DataValueType _getTokenValue(string token, double tick)
        {
            return _axisDataModel._getTokenValue(token, tick);
        }

        public void _applyOverlayDomain(IDataDomain overlayDomain)
        {
            _axisDataModel._applyOverlayDomain(overlayDomain);
        }

        public IDataDomain _getOverlayDomain()
        {
            return _axisDataModel._getOverlayDomain();
        }

        public ValueScaleType _getScaleType()
        {
            return _axisDataModel._getValueScaleType();
        }
        public DataValueType _itemValue(double value)
        {
            return _axisDataModel._getDimensionValue(value);
        }

        /// <summary>
        /// Builds the scale for the data model's current scale type, using the policy from
        /// _getAxisScalePolicy and registering _onAxisScaleChanged, which clears the cached
        /// category value views. Edge hiding and option values are applied before the scale is
        /// stored in the scale model, so readers of _scaleModel see the configured scale.
        /// </summary>
        public IAxisScale _createAxisScale()
        {
            var axisScaleBuilder = _creatingAxisScaleBuilder(_getScaleType());
            var axisScalePolicy = _getAxisScalePolicy();
            IAxisScale axisScale = axisScaleBuilder.build(_definition._option, this, axisScalePolicy, _onAxisScaleChanged);
            var existedScale = axisScale;
            var scaleType = _getScaleType();
            var option = _definition._option;
            _hideAxisEdge(existedScale, scaleType, option);
            _setAxisScaleOptions(axisScale);
            _scaleModel._scale = axisScale;
            return axisScale;
        }

        /// <summary>
        /// Reached through _onAxisScaleChanged when the scale's data ticks change; the base version
        /// only drops the category value view cache.
        /// </summary>
        protected virtual void _onDataTicksChange(IAxisScale scale)
        {
            _onCategoryValueViewsChanged(scale);
        }

        /// <summary>
        /// Overridable; the default policy comes from the built-in builders for the current scale
        /// type and plugins.
        /// </summary>
        protected virtual IAxisScalePolicy _getAxisScalePolicy()
        {
            return _BuildInAxisScalePolicyBuilderCollection._defaultBuildInAxisScalePolicyBuilders()._axisScalePolicy(this, _getScaleType(), _definition._option.plugins, _definition._pluginCollection);
        }

        #endregion

        #region implement _IBaseAxisView
        public bool _getExpand()
        {
            return _expand;
        }

        public void _setExpand(bool value)
        {
            _expand = value;
        }

        public IAxisTitleView _titleView()
        {
            return _titleView1;
        }

        protected IAxisUnitLabelView _unitLabelView()
        {
            return _unitLabelView1;
        }

        public List<IGridLineView> _majorGridLineViews()
        {
            return _majorGridLineViews1;
        }

        public List<IGridLineView> _minorGridLineViews()
        {
            return _minorGridLineViews1;
        }

        protected List<IAxisTickView> _majorTickViews()
        {
            return _majorTickViews1;
        }

        protected List<IAxisTickView> _minorTickViews()
        {
            return _minorTickViews1;
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived class's constructor
        /// body. It can rely only on _definition and state set by the base constructor.
        /// </summary>
        protected virtual IAxisTitleView _createTitleView()
        {
            return new _BaseAxisTitleView(this);
        }

        /// <summary>
        /// Also called from the constructor; passes the unitLabel option to the view.
        /// </summary>
        protected virtual IAxisUnitLabelView _createUnitLabelView()
        {
            return new _BaseAxisUnitLabelView(this, _definition._option.unitLabel);
        }

        protected virtual IAxisTickView _createTickView(double tick, _RotatedLine rotateLine)
        {
            return new _BaseAxisTickView(this, tick, rotateLine);
        }

        /// <summary>
        /// By default, labels are the scale model's major tick value models, re-read on every call.
        /// </summary>
        public virtual List<IAxisLabelView> _labelViews()
        {
            return _majorTickLabelViews().asArray<IAxisLabelView>();
        }

        public List<IAxisTickLabelView> _majorTickLabelViews()
        {
            return _scaleModel._majorTickValueModels().asArray<IAxisTickLabelView>();
        }

        protected void _onCategoryValueViewsChanged(IAxisScale scale)
        {
            ___categoryValueViews = null;
        }

        /// <summary>
        /// Rebuilt lazily after each invalidation. An ordinal scale gets views from
        /// _createCategoryValueViews. Any other scale, including a missing one, gets an empty list,
        /// which stays cached until the next scale change.
        /// </summary>
        public List<ICategoryValueView> _categoryValueViews()
        {
            if (___categoryValueViews == null)
            {
                if (_scaleModel._scale is IOrdinalAxisScale)
                {
                    ___categoryValueViews = _createCategoryValueViews((_scaleModel._scale as IOrdinalAxisScale));
                }
                else
                {
                    ___categoryValueViews = new List<ICategoryValueView>();
                }
            }
            return ___categoryValueViews;
        }

        /// <summary>
        /// The base version returns an empty list; derived axes that show categories override it.
        /// </summary>
        protected virtual List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            return new List<ICategoryValueView>();
        }

        protected virtual void _layoutCategoryValueView()
        {
        }
        #endregion

        #region implement IAxisLayout

        /// <summary>
        /// Every label view is marked visible before the content layout runs, so visibility set by
        /// an earlier layout does not carry over. Category value views are laid out last.
        /// </summary>
        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var labels = _labelViews();

            for (int i = 0; i < labels.Count; i++)
            {
                labels[i]._visible = true;
            }
            _layoutContent(render, rectangle, context);
            _layoutCategoryValueView();
        }
        #endregion

        #region implement _IAxisView 

        /// <summary>
        /// Nothing is drawn until a rectangle exists. The whole axis is wrapped in a saved and
        /// restored transform, and axis style and text style are applied before grouping. A clip
        /// region is built only in the label pass and only when _getClipRectangle returns a
        /// rectangle, which the base class never does.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (_rectangle() == null)
            {
                return;
            }
            render.beginTransform();
            var clipRect = _getClipRectangle();
            IRegion clipRegion = null;
            _OptionUtility._applyStyleOption(render, _style());
            _OptionUtility._applyTextStyleOption(render, _textStyle());
            if (context._renderLabel && clipRect != null)
            {
                clipRegion = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(clipRect.left, clipRect.top, clipRect.width, clipRect.height);
            }
            // The group is named by _styleClassName; its content comes from the derived
            // _renderContentGroup.
            render.drawGroup(_styleClassName(), clipRegion, null, delegate (IRender groupRender)
            {
                _renderContentGroup(groupRender, context);
            });
            render.restoreTransform();
        }

        protected virtual IRectangle _getClipRectangle()
        {
            return null;
        }

        /// <summary>
        /// Draws visible major grid lines first and records their ticks. Visible minor lines whose
        /// tick exactly equals a drawn major tick are then skipped, so a shared position is drawn
        /// once. Whether any grid line is drawn is left to the display policy.
        /// </summary>
        protected void _renderGridLineViews(IRender render, IRenderContext context)
        {
            var ticks = new List<double>();
            if (_shouldDisplayGridLineViews(context))
            {
                _majorGridLineViews().forEach(delegate (IGridLineView v)
                {
                    if (v != null && v._isVisible())
                    {
                        ticks.push(v._tick);
                        v._render(render, context);
                    }
                });
                _minorGridLineViews().forEach(delegate (IGridLineView v)
                {
                    if (v != null && v._isVisible())
                    {
                        if (ticks.indexOf(v._tick) >= 0)
                        {
                            return;
                        }
                        v._render(render, context);
                    }
                });
            }
        }

        /// <summary>
        /// A minor tick matches a major one when equal or within 1.2e-07, so positions that differ
        /// only by floating-point error still match. With majors 0 and 10, a minor at 10.00000005
        /// matches; one at 10.001 does not.
        /// </summary>
        private bool _isSimilarToMajor(List<double> majorTicks, double minorTick)
        {
            var flag = false;
            foreach (var item in majorTicks)
            {
                if (item == minorTick)
                {
                    flag = true;
                    break;
                }
                else if (Math.abs(item - minorTick) <= 1.2e-07)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Ticks are drawn only outside the label pass and only when the axis has a position. Each
        /// tick kind gets its own transform. The style is cleared, then layered: default tick
        /// style, the coordinate system, plot area and axis styles, and finally the tick style
        /// option.
        /// </summary>
        protected virtual void _renderTickViews(IRender render, IRenderContext context)
        {
            if (!context._renderLabel && _position() != AxisPosition.None)
            {
                var ticks = new List<double>();
                // Major tick positions are recorded here so that the minor pass can compare
                // against them.
                if (_majorTicks() != TickMark.None)
                {
                    render.beginTransform();
                    _StyleUtility._clearStyle(render);
                    _StyleUtility._applyStyle(render, _defaultMajorTickStyle());
                    _applyStyle(render);
                    _OptionUtility._applyLineStyleFromStyleOption(render, _majorTickStyle());
                    _majorTickViews().forEach(delegate (IAxisTickView v)
                    {
                        ticks.push(v._tick);
                        render.drawGroup("majorTick", null, null, delegate (IRender groupRender)
                        {
                            v._render(groupRender, context);
                        });
                    });
                    render.restoreTransform();
                }
                if (_minorTicks() != TickMark.None)
                {
                    render.beginTransform();
                    _StyleUtility._clearStyle(render);
                    _StyleUtility._applyStyle(render, _defaultMinorTickStyle());
                    _applyStyle(render);
                    _OptionUtility._applyLineStyleFromStyleOption(render, _minorTickStyle());
                    _minorTickViews().forEach(delegate (IAxisTickView v)
                    {
                        // A minor tick at a major position is skipped unless the two marks differ
                        // and neither is Inside. With major Outside and minor Cross, both are
                        // drawn there; Outside over Outside draws only the major.
                        if (!_isSimilarToMajor(ticks, v._tick) || (_majorTicks() != _minorTicks() && _majorTicks() != TickMark.Inside && _minorTicks() != TickMark.Inside))
                        {
                            render.drawGroup("minorTick", null, null, delegate (IRender groupRender)
                            {
                                v._render(groupRender, context);
                            });
                        }
                    });
                    render.restoreTransform();
                }
            }
        }

        /// <summary>
        /// Draws each non-null label view when _shouldDisplayLabelViews allows; views are cast to
        /// _BaseAxisLabelView to reach their render method.
        /// </summary>
        protected virtual void _renderLabelViews(IRender render, IRenderContext context)
        {
            if (_shouldDisplayLabelViews(context))
            {
                _labelViews().forEach(delegate (IAxisLabelView v, int i)
                {
                    if (v != null)
                    {
                        ((_BaseAxisLabelView)v)._render(render, context);
                    }
                });
            }
        }

        /// <summary>
        /// Drawn only in the label pass and when the labels option is not None; an unset labels
        /// option also passes this check.
        /// </summary>
        protected void _renderUnitLabelView(IRender render, IRenderContext context)
        {
            var unitLabelView = _unitLabelView();
            if (unitLabelView != null && context._renderLabel)
            {
                AxisPosition check = AxisPosition.None;
                if ((_labels() != check))
                {
                    unitLabelView._render(render, context);
                }
            }
        }

        protected void _renderTitleView(IRender render, IRenderContext context)
        {
            // The title draws only in the label pass, when the axis has a position and a title
            // view exists.
            if (context._renderLabel && !((_position() == AxisPosition.None) || (_titleView() == null)))
            {
                _titleView()._render(render, context);
            }
        }
        #endregion

        /// <summary>
        /// Layers styles in order: the chart-wide style from the coordinate system definition, the
        /// plot area style, then this axis's own style.
        /// </summary>
        protected void _applyStyle(IStyle style)
        {
            var coordinateSystemDefinition = _getCoordinateSystemView()._getDefinition();
            _OptionUtility._applyStyleOption(style, coordinateSystemDefinition._dvConfigOption.style);
            _OptionUtility._applyStyleOption(style, coordinateSystemDefinition._plotAreaOption.style);
            _OptionUtility._applyStyleOption(style, _style());
        }

        #region implement label rendering status
        /// <summary>
        /// Delegates to the grid line display policy chosen at construction.
        /// </summary>
        protected virtual bool _shouldDisplayGridLineViews(IRenderContext context)
        {
            return _gridLineDisplayPolicy._shouldDisplay(_position(), context);
        }

        /// <summary>
        /// Labels show in the label pass when the axis has a position and the labels option is not
        /// None. An unset labels option counts as shown.
        /// </summary>
        protected virtual bool _shouldDisplayLabelViews(IRenderContext context)
        {
            if (context._renderLabel && (_position() != AxisPosition.None))
            {
                var labels = _labels();
                if (labels != AxisPosition.None)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region implement IAxisLayoutShapeProvider
        /// <summary>
        /// Layout shapes are the label shapes, plus the title's rotated rectangle when requested
        /// and the title is visible.
        /// </summary>
        public virtual List<_RectangleShape> _getLayoutShapes(bool containTitle)
        {
            var shapes = _getLayoutLabelShapes();
            var titleView = _titleView();
            if (containTitle && titleView != null && titleView._isVisible())
            {
                shapes.push(titleView._rotatedRectangle());
            }
            return shapes;
        }

        /// <summary>
        /// Collects an axis-aligned box for each visible label view and for the visible unit label,
        /// but only when the labels option is not None. The unit label box is the bounding box of
        /// its rotated corners. It is widened by its text padding along the axis: left and right
        /// when horizontal, top and bottom when vertical. Without padding, nothing is added.
        /// </summary>
        public virtual List<_RectangleShape> _getLayoutLabelShapes()
        {
            _RectangleShape rotateRectangle = null;
            var labelShapes = new List<_RectangleShape>();
            _labelViews().forEach(delegate (IAxisLabelView v)
            {
                if (_labels() != AxisPosition.None && v._isVisible())
                {
                    labelShapes.push(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(_getLabelViewRectangle(v)));
                }
            });
            var unitLabelView = _unitLabelView();
            if (_labels() != AxisPosition.None && unitLabelView != null)
            {
                if (unitLabelView._isVisible())
                {
                    var padding = unitLabelView._getOption().textStyle.padding;
                    rotateRectangle = unitLabelView._getRotatedRectangle();
                    var left = Math.min(rotateRectangle.leftTop.x, rotateRectangle.rightTop.x, rotateRectangle.rightBottom.x, rotateRectangle.leftBottom.x);
                    var top = Math.min(rotateRectangle.leftTop.y, rotateRectangle.rightTop.y, rotateRectangle.rightBottom.y, rotateRectangle.leftBottom.y);
                    var right = Math.max(rotateRectangle.leftTop.x, rotateRectangle.rightTop.x, rotateRectangle.rightBottom.x, rotateRectangle.leftBottom.x);
                    var bottom = Math.max(rotateRectangle.leftTop.y, rotateRectangle.rightTop.y, rotateRectangle.rightBottom.y, rotateRectangle.leftBottom.y);
                    var rect = new _Rectangle(left, top, right - left, bottom - top);
                    if (_orientation() == Orientation.Horizontal)
                    {
                        rect.left -= padding == null ? 0 : padding.left.value;
                        rect.width += padding == null ? 0 : padding.right.value + padding.left.value;
                    }
                    if (_orientation() == Orientation.Vertical)
                    {
                        rect.top -= padding == null ? 0 : padding.top.value;
                        rect.height += padding == null ? 0 : padding.bottom.value + padding.top.value;
                    }
                    labelShapes.push(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(rect));
                }
            }
            return labelShapes;
        }

        /// <summary>
        /// Bounding box of the label's rotated corners, padded along the axis. Corners at x = 10,
        /// 40, 35 and 5 give left 5 and width 35. Without a label padding option, the definition's
        /// default padding goes on each side: a default of 3 moves left by 3 and adds 6 to the
        /// width. When both padding values exist, they are used instead.
        /// </summary>
        public IRectangle _getLabelViewRectangle(IAxisLabelView labelView)
        {
            var padding = _labelStyle().padding;
            var rotateRect = labelView._getRotatedRectangle();
            var left = Math.min(rotateRect.leftTop.x, rotateRect.rightTop.x, rotateRect.rightBottom.x, rotateRect.leftBottom.x);
            var right = Math.max(rotateRect.leftTop.x, rotateRect.rightTop.x, rotateRect.rightBottom.x, rotateRect.leftBottom.x);
            var top = Math.min(rotateRect.leftTop.y, rotateRect.rightTop.y, rotateRect.rightBottom.y, rotateRect.leftBottom.y);
            var bottom = Math.max(rotateRect.leftTop.y, rotateRect.rightTop.y, rotateRect.rightBottom.y, rotateRect.leftBottom.y);
            var rect = new _Rectangle(left, top, right - left, bottom - top);
            if (_orientation() == Orientation.Horizontal)
            {
                rect.left -= padding?.left.value ?? _definition._getDefaultLabelPadding();
                rect.width += padding?.left.value + padding?.right.value ?? _definition._getDefaultLabelPadding() * 2;
            }
            if (_orientation() == Orientation.Vertical)
            {
                rect.top -= padding?.top.value ?? _definition._getDefaultLabelPadding();
                rect.height += padding?.top.value + padding?.bottom.value ?? _definition._getDefaultLabelPadding() * 2;
            }
            return rect;
        }

        #endregion

        #region _checkOverflow
        /// <summary>
        /// Tests a label shape against plain rectangles, such as the legend, header and footer
        /// label boxes. Each rectangle is converted to a centred, unrotated shape first. A null
        /// entry raises an AssertError.
        /// </summary>
        private bool _checkOverlapWithOtherLablesPermission(_RectangleShape a, List<IRectangle> b)
        {
            foreach (var v in b)
            {
                if (v == null)
                {
                    throw new AssertError(ErrorCode.AssertError, v);
                }
                if (_ShapeUtil._whetherIntersect(a, new _RectangleShape(((v.left + v.right) / 2), ((v.top + v.bottom) / 2), v.width, v.height, 0)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test against entries that are already rectangle shapes; a null entry raises an
        /// AssertError.
        /// </summary>
        private bool _checkOverlapWithOtherAxisLable(_RectangleShape a, List<_RectangleShape> b)
        {
            foreach (var v in b)
            {
                if (v == null)
                {
                    throw new AssertError(ErrorCode.AssertError, v);
                }
                if (_ShapeUtil._whetherIntersect(v, a))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when all four corners of the rotated label lie inside the plot area rectangle,
        /// edges included. _checkOverlap treats false as an overlap, so a label crossing the plot
        /// area edge counts as overlapping.
        /// </summary>
        private bool _checkOverlapWithGridAreaBound(_RectangleShape rotatedRectangle)
        {
            var gridArea = _getCoordinateSystemView()._getLayoutView()._getPlotAreaView()._getRectangle();
            var leftSide = gridArea.left;
            var rightSide = gridArea.right;
            var topSide = gridArea.top;
            var bottomSide = gridArea.bottom;
            var rect = rotatedRectangle;

            var point = rect.leftTop;
            var point2 = rect.rightTop;
            var point3 = rect.rightBottom;
            var point4 = rect.leftBottom;
            return leftSide <= point.x && point.x <= rightSide && topSide <= point.y && point.y <= bottomSide
                && leftSide <= point2.x && point2.x <= rightSide && topSide <= point2.y && point2.y <= bottomSide
                && leftSide <= point3.x && point3.x <= rightSide && topSide <= point3.y && point3.y <= bottomSide
                && leftSide <= point4.x && point4.x <= rightSide && topSide <= point4.y && point4.y <= bottomSide;
        }

        /// <summary>
        /// True when any legend content view intersects the label; legends without a content view
        /// are skipped.
        /// </summary>
        private bool _checkOverlapWithLegend(_RectangleShape rotatedRectangle)
        {

            var legends = _getCoordinateSystemView()._getLayoutView()._getPlotAreaView()._getLegendViews();
            foreach (var legend in legends)
            {
                var contentView = legend._contentView();
                if (contentView == null)
                {
                    continue;
                }
                if (contentView._intersectWith(rotatedRectangle))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collision with labels already in the context's temporary axis label list always counts.
        /// With OverlappingLabels.None nothing else is checked. Any other mode also rejects labels
        /// that leave the plot area or touch a legend. Layout mode additionally checks the
        /// context's placed labels and its legend, header and footer label rectangles.
        /// </summary>
        protected bool _checkOverlap(IRenderContext context, _RectangleShape rotatedRectangle, OverlappingLabels overlappingLabels)
        {
            if (_checkOverlapWithOtherAxisLable(rotatedRectangle, context._tmpAxisLabels))
            {
                return true;
            }
            if (overlappingLabels == OverlappingLabels.None)
            {
                return false;
            }
            if (!_checkOverlapWithGridAreaBound(rotatedRectangle) || _checkOverlapWithLegend(rotatedRectangle))
            {
                return true;
            }
            if (overlappingLabels == OverlappingLabels.Layout)
            {
                if (_checkOverlapWithOtherAxisLable(rotatedRectangle, context._labels) || _checkOverlapWithOtherLablesPermission(rotatedRectangle, context._legendsLabels) || _checkOverlapWithOtherLablesPermission(rotatedRectangle, context._headerLabels) || _checkOverlapWithOtherLablesPermission(rotatedRectangle, context._footerLabels))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region get _definition value
        /// <summary>
        /// An unset unit option gives 2; a set option returns its value, which may still be null.
        /// </summary>
        protected double? _majorUnit() => _definition._option.majorUnit == null ? 2 : _definition._option.majorUnit.value;

        protected double? _minorUnit() => _definition._option.minorUnit == null ? 2 : _definition._option.minorUnit.value;

        protected DateMode? _dateMode() => _definition._option.dateMode;

        /// <summary>
        /// Date modes come from the unit options and are null when the unit option is unset.
        /// </summary>
        protected DateMode? _majorDateMode() => _definition._option.majorUnit?.dateMode;

        protected DateMode? _minorDateMode() => _definition._option.minorUnit?.dateMode;

        /// <summary>
        /// Major ticks default to size 4.5 and minor ticks to 2 when the option is unset.
        /// </summary>
        protected double _majorTickSize()
        {
            var tickSize = _definition._option.majorTickSize;
            if (tickSize != null)
            {
                return (double)tickSize;
            }
            return 4.5;
        }

        protected double _minorTickSize()
        {
            var tickSize = _definition._option.minorTickSize;
            if (tickSize != null)
            {
                return (double)tickSize;
            }
            return 2;
        }

        /// <summary>
        /// Default marks are Outside for major ticks and None for minor ticks, so minor ticks
        /// appear only when configured.
        /// </summary>
        protected virtual TickMark _majorTicks()
        {
            var ticks = _definition._option.majorTicks;
            if (ticks != null)
            {
                return (TickMark)ticks;
            }
            return TickMark.Outside;
        }

        protected TickMark _minorTicks()
        {
            var ticks = _definition._option.minorTicks;
            if (ticks != null)
            {
                return (TickMark)ticks;
            }
            return TickMark.None;
        }

        protected IStyleOption _majorTickStyle() => _definition._option.majorTickStyle;

        protected IStyleOption _minorTickStyle() => _definition._option.minorTickStyle;

        protected TickMark _groupGrid() => _definition._option.groupGrid;

        protected IStyleOption _groupGridStyle() => _definition._option.groupGridStyle;

        protected bool _majorGrid() => _definition._option.majorGrid;

        protected bool _minorGrid() => _definition._option.minorGrid;

        protected ITextStyleOption _textStyle() => _definition._option.textStyle;

        protected ILabelStyleOption _labelStyle() => _definition._option.labelStyle;

        protected ILabelStyleOption _titleStyle() => _definition._option.titleStyle;

        protected IStyleOption _lineStyle() => _definition._option.lineStyle;

        protected IStyleOption _style() => _definition._option.style;

        /// <summary>
        /// The axis line is shown unless the option explicitly says false.
        /// </summary>
        protected virtual bool _axisLine()
        {
            var axisLine = _definition._option.axisLine;
            if (axisLine != null)
            {
                return (bool)axisLine;
            }

            return true;
        }

        public virtual AxisPosition? _labels() => _definition._option.labels;

        /// <summary>
        /// Defaults to Near when unset. A None position suppresses ticks, labels and title in the
        /// render methods above.
        /// </summary>
        public virtual AxisPosition _position()
        {
            var position = _definition._option.position;
            if (position != null)
            {
                return (AxisPosition)position;
            }
            return AxisPosition.Near;
        }

        protected virtual double? _origin() => _definition._option.origin;

        /// <summary>
        /// Defaults to None, the mode in which _checkOverlap checks least.
        /// </summary>
        protected OverlappingLabels _overlappingLabels()
        {
            var overlappingLabels = _definition._option.overlappingLabels;
            if (overlappingLabels != null)
            {
                return (OverlappingLabels)overlappingLabels;
            }
            return OverlappingLabels.None;
        }

        protected IFormatOption _format() => _definition._option.format;

        protected Orientation _orientation() => _definition._orientation;


        /// <summary>
        /// Uses the title option when set. Otherwise it joins the distinct, non-empty dimension
        /// names in order with ", ". Dimensions named Region, Region and Year give "Region, Year";
        /// no usable name gives null.
        /// </summary>
        public virtual string _title()
        {
            var option = _definition._option;
            if (option.title != null)
            {
                return option.title;
            }
            var titleNames = new List<string>();
            foreach (var dimension in _getDimensions())
            {
                var name = dimension._name;
                if (name == null)
                {
                    continue;
                }
                if (titleNames.indexOf(name) >= 0)
                {
                    continue;
                }

                if (name.Length > 0)
                {
                    titleNames.push(name);
                }
            }
            if (titleNames.Count > 0)
            {
                return titleNames.join(", ");
            }
            return null;
        }

        /// <summary>
        /// Picks from the labelAngle list using the field count of the first category dimension
        /// with fields. It takes the entry at fieldCount - 1, or the last entry if the list is
        /// shorter. With angles [0, 45], three fields give 45 and one field gives 0. Without such a
        /// dimension the first entry is used, and an empty list gives null.
        /// </summary>
        private double? _getDefinedAngle()
        {
            var angles = _definition._option.labelAngle;
            var anglesLength = angles.Count;
            foreach (var dimension in _getDimensions())
            {
                var definition = dimension._getDefinition();
                if (definition == null)
                {
                    continue;
                }
                if (!(definition._getEncodingDefinition() is ICategoryEncodingDefinition))
                {
                    continue;
                }
                var fields = definition._getDataFieldDefinitions();
                if (fields == null)
                {
                    continue;
                }
                if (fields.Length == 0)
                {
                    continue;
                }
                // Index of the dimension's last field, compared against the number of configured
                // angles.
                var i = fields.Length - 1;
                if (i < anglesLength)
                {
                    return angles[i];
                }
                if (anglesLength <= 0)
                {
                    continue;
                }
                return angles[anglesLength - 1];
            }
            if (anglesLength > 0)
            {
                return angles[0];
            }
            return null;
        }

        /// <summary>
        /// if labelAngle[i] = null, e.g {labelAngle:[null,null,90,null]}
        /// it's need to reset labelAngle to complete undefined value. 
        /// </summary>
        /// <returns></returns>
        protected List<double?> _groupLabelAngles()
        {
            // Only the first category dimension with fields is used.
            foreach (var dimension in _getDimensions())
            {
                var definition = dimension._getDefinition();
                if (definition == null)
                {
                    continue;
                }
                if (!(definition._getEncodingDefinition() is ICategoryEncodingDefinition))
                {
                    continue;
                }
                var fields = definition._getDataFieldDefinitions();
                if (fields == null)
                {
                    continue;
                }
                if (fields.Length == 0)
                {
                    continue;
                }
                var definitionLength = fields.Length;
                var angles = _definition._option.labelAngle;
                // Cut to that dimension's field count, then padded with the last entry: [30, null,
                // 90] over five fields becomes [30, null, 90, 90, 90].
                angles = angles.slice(0, definitionLength);
                // An empty angle list has no entry to pad with, so it is returned as is.
                if (angles.Count <= 0)
                {
                    return angles;
                }
                var angleLength = angles.Count;
                for (int i = angleLength; i < definitionLength; i++)
                {
                    angles.push(angles[angles.Count - 1]);
                }
                return angles;
            }
            // No category dimension with fields yields a new empty list.
            return new List<double?>();
        }

        public bool? _getIsForwardDirection()
        {
            return _isForwardDirection;
        }

        public void _setIsForwardDirection(bool? value)
        {
            _isForwardDirection = value;
        }

        /// <summary>
        /// Counts as mirrored whenever a forward direction has been set, whether true or false.
        /// </summary>
        public bool _isMirror()
        {
            return _isForwardDirection != null;
        }

        /// <summary>
        /// Group name for the drawn axis: "xAxis" or "yAxis", and null for other axis types.
        /// </summary>
        protected string _styleClassName()
        {
            var axisType = _definition._option.type;
            if (axisType == AxisType.XAxis)
            {
                return "xAxis";
            }
            else if (axisType == AxisType.YAxis)
            {
                return "yAxis";
            }
            return null;
        }
        #endregion

        #region defaut line style
        /// <summary>
        /// Each default style here, for axis line, ticks and grids, comes from the same default
        /// line style.
        /// </summary>
        protected IStyle _defaultLineStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        protected IStyle _defaultMajorTickStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        protected IStyle _defaultMinorTickStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        protected IStyle _defaultMajorGridStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        protected IStyle _defaultMinorGridStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }

        protected IStyle _defaultGroupGridStyle()
        {
            return _ViewUtility._defaultLineStyle();
        }
        #endregion

        public IAxisDefinition _getDefinition() => _definition;

        /// <summary>
        /// Casts the owner view passed to the constructor.
        /// </summary>
        public ICoordinateSystemView _getCoordinateSystemView() => (ICoordinateSystemView)_ownerView;

        /// <summary>
        /// Change callback handed to the scale builder in _createAxisScale; it forwards to the
        /// overridable _onDataTicksChange.
        /// </summary>
        private void _onAxisScaleChanged(IAxisScale scale)
        {
            _onDataTicksChange(scale);
        }
    }
}
