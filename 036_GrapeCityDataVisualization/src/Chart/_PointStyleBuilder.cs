/*
 * Builds colors and styles for chart data points, and provides a base class for series views that
 * hold those points. The color builder picks the point's legend color or falls back to the palette
 * default. For CSS colors, it then swaps in the legend lightness when one is set. The style
 * builder starts from a default style and copies that color into fill and stroke. It then layers
 * data-point style options from the dv config, the plot config and the series' own internal style,
 * in that order. Selected, unselected and hover styles start from an empty style and layer their
 * options the same way. The series base class creates its point views, id, color and style models
 * on first use and caches them; a subclass supplies the point views through _appendPointViews.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;

    // <summary>
    //     类型: (public)_PointColorBuilder
    // </summary>
    public class _PointColorBuilder<TPointView> : IPointColorBuilder where TPointView : IPointView {
        // <summary>
        //     支持架构： IPointColorBuilder._buildColor
        // </summary>
        public IColor _buildColor(IPointView pointView) {
            // The base color is chosen first and the lightness step then works on that chosen
            // color, so the palette fallback gets the legend lightness too.
            var view = _toPointView(pointView);
            var color = _calculateColor(view);
            return _calculateLightness(view, color);
        }
        // <summary>
        //     支持架构： _PointColorBuilder_1._toPointView
        // </summary>
        protected virtual TPointView _toPointView(IPointView pointView) {
            // Casting through object lets the generic conversion compile; if the point view is not
            // a TPointView, the cast throws InvalidCastException at run time.
            return (TPointView)(object)pointView;
        }
        // <summary>
        //     支持架构： _PointColorBuilder_1._calculateLightness
        // </summary>
        protected IColor _calculateLightness(TPointView pointView, IColor color) {
            // The expression is 1 only for an ICssColor, so lightness is changed only for CSS
            // colors; any other IColor is returned as it came in.
            if ((!(color is ICssColor) ? 0 : 1) != 0) {
                if (pointView._getLegendLightness().HasValue) {
                    var cssColor = (color as ICssColor)!;
                    var lightness = (double)pointView._getLegendLightness()!.Value;
                    // The CSS string is parsed into a native color and converted to HSLA, so the
                    // hue, saturation and alpha of the chosen color can be kept while the
                    // lightness alone is replaced.
                    var hsla = _NativeColorUtility._toHsla(_NativeColorFactory._buildNativeColorFromCss(cssColor.color));
                    // A new HSLA color is built with the legend lightness in place of the original
                    // one, converted back to RGBA and then to a CSS string, and wrapped in a new
                    // _CssColor; the incoming color object is left unchanged.
                    color = new _CssColor(_NativeColorUtility._toRgbaFromHsla(new _HslaNativeColor(hsla._hue, hsla._saturation, lightness, hsla._alpha))._toCss());
                }
            }
            return color;
        }
        // <summary>
        //     支持架构： _PointColorBuilder_1._calculateColor
        // </summary>
        protected virtual IColor _calculateColor(TPointView pointView) {
            IColor? color = pointView._getLegendColor();
            // With no legend color, the point takes the default color of the palette provider on
            // its plot definition, so the result here comes from one of those two sources.
            if (color == null) {
                color = pointView._getPlotView()._getDefinition()._paletteColorProvider._defaultColor();
            }
            return color;
        }
    }
    // <summary>
    //     类型: (public)_PointStyleBuilder
    // </summary>
    public class _PointStyleBuilder<TPointView> : IPointStyleBuilder where TPointView : IPointView {
        // <summary>
        //     构造函数
        // </summary>
        public _PointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder? pointColorBuilder = null) {
            _useSymbolStyle = useSymbolStyle;
            // With no builder passed in, a _PointColorBuilder<IPointView> is used instead of one
            // for TPointView, so its cast to IPointView succeeds for any point view, whatever
            // TPointView is.
            _pointColorBuilder = pointColorBuilder != null ? pointColorBuilder : (IPointColorBuilder)new _PointColorBuilder<IPointView>();
        }
        /// <summary>
        /// Chooses both the default style built for each point and which option applier handles the
        /// plot-level and series-level layers.
        /// </summary>
        private readonly bool _useSymbolStyle;
        // <summary>
        //     契约属性： IPointStyleBuilder.pointColorBuilder
        // </summary>
        public IPointColorBuilder _pointColorBuilder {
            // The setter is private and only the constructor assigns it, so the color builder is
            // fixed for the life of this style builder.
            get; private set;
        }
        // <summary>
        //     支持架构： IPointStyleBuilder._buildPointStyle
        // </summary>
        public IStyle _buildPointStyle(IPointView pointView) {
            var view = _toPointView(pointView);
            // The steps run in this order: default style, then the color in fill and stroke, then
            // the configured style options. The option layers are therefore applied after the
            // color.
            var style = _buildDefaultStyle();
            _applyColor(style, _pointColorBuilder._buildColor(view), view);
            _applyDataPointStyle(style, view);
            return style;
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._buildSelectedPointStyle
        // </summary>
        public virtual IStyle _buildSelectedPointStyle(IPointView pointView, GrapeCity.DataVisualization.Options.ISelectionStyleOption apiSelectedStyle) {
            var view = _toPointView(pointView);
            // Starts from a style with every argument null or default, not from the default point
            // style, so only the layered options shape a selected point.
            var style = _StyleUtility._buildStyle((double?)null, default, null, default, null, default, default);
            // Layers are applied in this order: dv config, plot config, the series' internal
            // selected style and finally the selection style passed in by the caller.
            _applyDataPointStyleOption(style, view._getPlotView()._getDefinition()._dvConfigOption.selectedStyle);
            _applyDataPointStyleOption(style, view._getPlotView()._getDefinition()._plotConfigOption.selectedStyle);
            _applyDataPointStyleOption(style, view._internalSelectedStyle());
            _applyDataPointStyleOption(style, apiSelectedStyle);
            return style;
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._buildUnselectedPointStyle
        // </summary>
        public virtual IStyle _buildUnselectedPointStyle(IPointView pointView) {
            var view = _toPointView(pointView);
            // Built the same way as the selected style, from an empty style, but with no
            // caller-supplied layer at the end.
            var style = _StyleUtility._buildStyle((double?)null, default, null, default, null, default, default);
            _applyDataPointStyleOption(style, view._getPlotView()._getDefinition()._dvConfigOption.unselectedStyle);
            _applyDataPointStyleOption(style, view._getPlotView()._getDefinition()._plotConfigOption.unselectedStyle);
            _applyDataPointStyleOption(style, view._internalUnselectedStyle());
            return style;
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._buildHoverPointStyle
        // </summary>
        public virtual IStyle _buildHoverPointStyle(IPointView pointView) {
            var view = _toPointView(pointView);
            var style = _StyleUtility._buildStyle((double?)null, default, null, default, null, default, default);
            // A hover style takes only the plot config's hover option; no dv config or
            // series-level hover layer is applied.
            _applyDataPointStyleOption(style, view._getPlotView()._getDefinition()._plotConfigOption.hoverStyle);
            return style;
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._toPointView
        // </summary>
        protected virtual TPointView _toPointView(IPointView pointView) {
            return (TPointView)(object)pointView;
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._buildDefaultStyle
        // </summary>
        protected virtual IStyle _buildDefaultStyle() {
            // In symbol mode the default style is entirely empty. Otherwise it passes 1 as the
            // first and fifth numeric arguments and leaves the rest empty.
            if (_useSymbolStyle) {
                return _StyleUtility._buildStyle((double?)null, default, null, default, null, default, default);
            }
            return _StyleUtility._buildStyle((double?)1, default, null, default, (double?)1, default, default);
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._applyColor
        // </summary>
        protected virtual void _applyColor(IStyle style, IColor? color, TPointView pointView) {
            // A null color leaves the default fill and stroke untouched. A non-null color is
            // written to both, so a point's fill and outline start out the same.
            if (color != null) {
                style.fill = color!;
                style.stroke = color!;
            }
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._applyDataPointStyle
        // </summary>
        protected virtual void _applyDataPointStyle(IStyle style, TPointView pointView) {
            // The dv config layer always goes through _applyStyleOption, whatever _useSymbolStyle
            // is. The plot and series layers go through the mode switch in
            // _applyDataPointStyleOption.
            _OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
            _applyDataPointStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.style);
            _applyDataPointStyleOption(style, pointView._internalStyle());
        }
        // <summary>
        //     支持架构： _PointStyleBuilder_1._applyDataPointStyleOption
        // </summary>
        protected void _applyDataPointStyleOption(IStyle style, GrapeCity.DataVisualization.Options.IDataPointStyleOption? option) {
            // Symbol mode sends the option to the symbol applier and normal mode to the data-point
            // applier, so both mode-dependent layers and the selection layers follow the
            // constructor flag.
            if (_useSymbolStyle) {
                _OptionUtility._applyDataPointSymbolStyleOption(style, option);
            } else {
                _OptionUtility._applyDataPointStyleOption(style, option);
            }
        }
    }
    // <summary>
    //     类型: (public)_BaseSeriesView
    // </summary>
    public abstract class _BaseSeriesView<TOwnerView, TPointView, TSeriesDataModel> : _BaseView<TOwnerView>, ISeriesView, IView, IQueryInterface, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ISeriesConfig, ISeriesModel, IShapeModel where TOwnerView : IView where TPointView : IPointView where TSeriesDataModel : ISeriesDataModel {
        // <summary>
        //     构造函数
        // </summary>
        public _BaseSeriesView(TOwnerView ownerView, TSeriesDataModel data) : base(ownerView) {
            // The rectangle starts as _Rectangle.ReadOnlyRect and changes only through
            // _updateRectangle. The series color starts uncomputed and the legend filter starts
            // off.
            _rectangle_ = _Rectangle.ReadOnlyRect;
            _color_ = null;
            _dataModel = data;
            _legendFiltered = false;
        }
        /// <summary>
        /// The id is null until _id() builds it or cloneId copies it from another series.
        /// </summary>
        private string? _id_;
        private bool _hover_;
        protected readonly TSeriesDataModel _dataModel;
        private IRectangle _rectangle_;
        private _DataPointStyleOptionModel? _styleModel_;
        private _DataPointSelectionStyleOptionModel? _selectedStyleModel_;
        private _DataPointSelectionStyleOptionModel? _unselectedStyleModel_;
        /// <summary>
        /// The color cache is null both before it is computed and after the points turn out to have
        /// different colors.
        /// </summary>
        private IColor? _color_;
        /// <summary>
        /// The point views are built on the first call to _getPointViews and then reused.
        /// </summary>
        private List<TPointView>? _pointViews_;
        private bool _legendFiltered_;
        // <summary>
        //     支持架构： _BaseSeriesView_3._legendFiltered
        // </summary>
        public bool _legendFiltered {
            get {
                return _legendFiltered_;
            }
            set {
                _legendFiltered_ = value;
            }
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._createIdentityContent
        // </summary>
        protected abstract string _createIdentityContent();
        // <summary>
        //     支持架构： _BaseSeriesView_3._getPointViews
        // </summary>
        protected List<TPointView> _getPointViews() {
            // The list is filled by the subclass only once; nothing in this class resets it, so
            // the points reflect the data model as it was on first access.
            if (_pointViews_ == null) {
                _pointViews_ = new List<TPointView>();
                _appendPointViews(_pointViews_, _dataModel);
            }
            return _pointViews_!;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._rectangle
        // </summary>
        public IRectangle _rectangle() {
            return _rectangle_;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._getDefinition
        // </summary>
        protected IPlotDefinition _getDefinition() {
            return _getPlotView()._getDefinition();
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._appendPointViews
        // </summary>
        protected abstract void _appendPointViews(List<TPointView> pointViews, TSeriesDataModel dataModel);
        // <summary>
        //     支持架构： _BaseSeriesView_3._getPlotView
        // </summary>
        public abstract IPlotView _getPlotView();
        // <summary>
        //     支持架构： _BaseSeriesView_3._getSeriesStyle
        // </summary>
        public abstract GrapeCity.DataVisualization.Options.ISeriesStyleOption _getSeriesStyle();
        // <summary>
        //     支持架构： _BaseSeriesView_3._updateRectangle
        // </summary>
        protected void _updateRectangle(IRectangle value) {
            _rectangle_ = value;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3.cloneId
        // </summary>
        public void cloneId(ISeriesView source) {
            // Copying the id skips the lazy build in _id(). Calling source._id() may itself build
            // and cache the source's id.
            _id_ = source._id();
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._layout
        // </summary>
        public void _layout(IRender render, IRectangle rectangle, IRenderContext context) {
            // Layout goes straight to _layoutContent, which does nothing unless a subclass
            // overrides it.
            _layoutContent(render, rectangle, context);
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._createStyleModel
        // </summary>
        protected virtual _DataPointStyleOptionModel _createStyleModel() {
            // The series style model is created with a null argument, unlike the selection models,
            // which are seeded from the dv config.
            return new _DataPointStyleOptionModel(null);
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._internalStyle
        // </summary>
        public GrapeCity.DataVisualization.Options.IDataPointStyleOption? _internalStyle() {
            if (_styleModel_ != null) {
                // The double negation reduces to _isChanged(): a changed model gives 0, so it is
                // returned. An untouched model gives null, so it does not add a layer.
                if ((!(!_styleModel_!._isChanged()) ? 0 : 1) == 0) {
                    return _styleModel_;
                }
            }
            return null;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._createSelectedStyleModel
        // </summary>
        protected _DataPointSelectionStyleOptionModel _createSelectedStyleModel() {
            // The selected model is seeded from the dv config selected style and then has the plot
            // config selected style merged into it. Both are read once, when the model is first
            // created.
            var style = new _DataPointSelectionStyleOptionModel(_getDefinition()._dvConfigOption.selectedStyle);
            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(style, _getDefinition()._plotConfigOption.selectedStyle);
            return style;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._internalSelectedStyle
        // </summary>
        protected GrapeCity.DataVisualization.Options.ISelectionStyleOption? _internalSelectedStyle() {
            // Uses the same changed-only test as _internalStyle: an unmodified selected style
            // model counts as no series-level layer.
            if (_selectedStyleModel_ != null) {
                if ((!(!_selectedStyleModel_!._isChanged()) ? 0 : 1) == 0) {
                    return _selectedStyleModel_;
                }
            }
            return null;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._createUnselectedStyleModel
        // </summary>
        protected _DataPointSelectionStyleOptionModel _createUnselectedStyleModel() {
            // Built like the selected model, from the dv config unselected style with the plot
            // config one merged in.
            var style = new _DataPointSelectionStyleOptionModel(_getDefinition()._dvConfigOption.unselectedStyle);
            _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption(style, _getDefinition()._plotConfigOption.unselectedStyle);
            return style;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._internalUnselectedStyle
        // </summary>
        protected GrapeCity.DataVisualization.Options.ISelectionStyleOption? _internalUnselectedStyle() {
            if (_unselectedStyleModel_ != null) {
                if ((!(!_unselectedStyleModel_!._isChanged()) ? 0 : 1) == 0) {
                    return _unselectedStyleModel_;
                }
            }
            return null;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._getStyleBackgroundColor
        // </summary>
        public virtual GrapeCity.DataVisualization.Options.IColorOption? _getStyleBackgroundColor() {
            // Looks first at the series style, which counts only if it has changed, and then at
            // the plot config style. The dv config is not consulted, and the result is null when
            // neither one sets a background color.
            var style = _internalStyle();
            if (style != null) {
                if (style!.backgroundColor != null) {
                    return style!.backgroundColor;
                }
            }
            style = _getDefinition()._plotConfigOption.style;
            if (style != null) {
                if (style!.backgroundColor != null) {
                    return style!.backgroundColor;
                }
            }
            return null;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._layoutContent
        // </summary>
        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context) {
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._isFiltered
        // </summary>
        public bool _isFiltered() {
            var dataModel = _dataModel;
            // The expression reduces to the data model's _filtered flag. A filtered data model
            // returns true at once; otherwise the legend filter decides, so the series is filtered
            // if either one says so.
            if ((!(!!dataModel._filtered) ? 0 : 1) == 0) {
                return _legendFiltered;
            }
            return true;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._traversePointView
        // </summary>
        public void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context) where TContext : ITraverseContext {
            // Traversal goes through _getPointViews, so it creates the point views if they do not
            // exist yet.
            _TraverseViewUtility._traverseViewArray(callback, _getPointViews(), context);
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._isHover
        // </summary>
        public bool _isHover() {
            return _hover_;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._updateHover
        // </summary>
        public void _updateHover(bool value) {
            // The comparison only skips assigning the same value again; nothing else happens on a
            // change.
            if (_hover_ != value) {
                _hover_ = value;
            }
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._isSelected
        // </summary>
        public bool _isSelected() {
            // A series counts as selected only when every point is selected. A series with no
            // points returns true, because the loop never runs.
            foreach (var pointView in _getPointViews()) {
                if (!pointView._isSelected()) {
                    return false;
                }
            }
            return true;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._updateSelected
        // </summary>
        public void _updateSelected(bool value) {
            foreach (var pointView in _getPointViews()) {
                // Sets the same flag on every point, so reading selected straight after setting it
                // to true returns true, and to false returns false for any series that has points.
                pointView._updateSelected(value);
            }
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._afterApplyConditionFormattingRules
        // </summary>
        public void _afterApplyConditionFormattingRules() {
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._id
        // </summary>
        public string _id() {
            if (_id_ == null) {
                // The id is the plot view's id followed by the subclass's identity text. It is
                // cached on first use, so later changes to the plot id do not change it.
                _id_ = _getPlotView()._id() + _createIdentityContent();
            }
            return _id_!;
        }
        // <summary>
        //     支持架构： _BaseSeriesView_3._applyConditionFormattingRule
        // </summary>
        public void _applyConditionFormattingRule(IConditionalFormattingRule rule) {
            // The rule evaluates this series as a whole; _afterApplyConditionFormattingRules does
            // nothing here.
            rule._evaluate(this);
        }
        // <summary>
        //     契约属性： ISeriesView.type
        // </summary>
        public GrapeCity.DataVisualization.Options.ElementType type {
            get {
                return Options.ElementType.Series;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.parent
        // </summary>
        public IViewModel parent {
            get {
                return _getPlotView();
            }
        }
        // <summary>
        //     契约属性： ISeriesView.items
        // </summary>
        public List<object> items {
            get {
                // Returns the data model's slice item list directly rather than a new list.
                return _dataModel._dataSlices._items;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.selected
        // </summary>
        public bool selected {
            get {
                return _isSelected();
            }
            set {
                _updateSelected(value);
            }
        }
        // <summary>
        //     契约属性： ISeriesView.hover
        // </summary>
        public bool hover {
            get {
                return _isHover();
            }
            set {
                _updateHover(value);
            }
        }
        // <summary>
        //     契约属性： ISeriesView.style
        // </summary>
        public GrapeCity.DataVisualization.Options.IDataPointStyleOption style {
            get {
                // Reading this property creates the model. _internalStyle still ignores it until
                // it reports a change, so a read alone does not alter point styles.
                if (_styleModel_ == null) {
                    _styleModel_ = _createStyleModel();
                }
                return _styleModel_!;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.selectedStyle
        // </summary>
        public GrapeCity.DataVisualization.Options.ISelectionStyleOption selectedStyle {
            get {
                if (_selectedStyleModel_ == null) {
                    // Created from the definition on first read, so config selection styles that
                    // change afterwards are not merged in again.
                    _selectedStyleModel_ = _createSelectedStyleModel();
                }
                return _selectedStyleModel_!;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.unselectedStyle
        // </summary>
        public GrapeCity.DataVisualization.Options.ISelectionStyleOption unselectedStyle {
            get {
                if (_unselectedStyleModel_ == null) {
                    // Works like selectedStyle: created once on first read from the dv and plot
                    // unselected styles.
                    _unselectedStyleModel_ = _createUnselectedStyleModel();
                }
                return _unselectedStyleModel_!;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.points
        // </summary>
        public List<IPointModel> points {
            get {
                // Each point view is mapped to itself as an IPointModel, or to null if it is not
                // one, and the nulls are filtered out. Each read builds a new list.
                var models = GrapeCity.DataVisualization.TypeScript.ArrayExtension.map<IPointModel, TPointView>(_getPointViews(), (a) => {
                    return !(a is IPointModel) ? (IPointModel)null : (IPointModel?)((object)a as IPointModel);
                });
                return GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<IPointModel>(models, (a) => {
                    return a != null;
                })!;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.visiblePoints
        // </summary>
        public List<IPointModel> visiblePoints {
            get {
                var models = GrapeCity.DataVisualization.TypeScript.ArrayExtension.map<IPointModel, TPointView>(_getPointViews(), (a) => {
                    // Same as points, but invisible point views are also mapped to null and
                    // dropped. For example, three points with the middle one hidden give a list of
                    // two.
                    return (!a._isVisible() || !(a is IPointModel)) ? (IPointModel)null : (IPointModel?)((object)a as IPointModel);
                });
                return GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<IPointModel>(models, (a) => {
                    return a != null;
                })!;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.color
        // </summary>
        public IColor? color {
            get {
                // A null cache causes a scan of the points that are not empty models; empty points
                // are skipped. For legend colors red, red, blue, the scan holds red, keeps red,
                // then meets blue, resets to null and stops, so mixed colors give null. A null
                // result is not cached, so each read scans again. A non-null result is kept until
                // the setter replaces it.
                if (_color_ == null) {
                    foreach (var pointView in _getPointViews()) {
                        if (!pointView._isEmptyModel()) {
                            // Comparison happens only once a color is held. If the first non-empty
                            // point has a null legend color, the next point's color is taken
                            // without any check.
                            if (_color_ != null) {
                                if (!_color_!.equalsWith(pointView._getLegendColor())) {
                                    _color_ = null;
                                    break;
                                }
                            }
                            _color_ = pointView._getLegendColor();
                        }
                    }
                }
                return _color_;
            }
            set {
                // Assigning a color overrides the computed one. Assigning null makes the next read
                // scan the points again.
                _color_ = value;
            }
        }
        // <summary>
        //     契约属性： ISeriesView.shapes
        // </summary>
        public List<IShape> shapes {
            get {
                return _shapes();
            }
        }
        // <summary>
        //     契约方法： ISeriesView._getDetailValue
        // </summary>
        public abstract GrapeCity.DataVisualization.Chart.IDetailValue _getDetailValue();
        // <summary>
        //     契约方法： ISeriesView._shapes
        // </summary>
        public virtual List<IShape> _shapes() {
            // By default a series has no shapes, and each call returns a new empty list.
            return new List<IShape>();
        }
        // <summary>
        //     契约方法： IQueryInterface.queryInterface
        // </summary>
        public override IQueryInterface? queryInterface(string name) {
            // Answers with this object for ISeriesView, ISeriesModel and IShapeModel. Any other
            // name is passed on to the base view's queryInterface.
            if (name == "ISeriesView") {
                return this;
            }
            if (name == "ISeriesModel") {
                return this;
            }
            if (name == "IShapeModel") {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
