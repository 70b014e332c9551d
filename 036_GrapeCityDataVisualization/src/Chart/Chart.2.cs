namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// Carries the options-level action of a pointer or touch event together with its x and y
    /// position; contains takes a rectangle and answers with a bool, so a handler can test the
    /// event against a region without reading the coordinates itself.
    /// </summary>
    public interface IMotionEvent {
        GrapeCity.DataVisualization.Options.MotionEventAction action { get; }
        double x { get; }
        double y { get; }
        bool contains(IRectangle rectangle);
    }
    /// <summary>
    /// A handler of this type receives one IMotionEvent and returns nothing, so it can read action,
    /// x and y or call contains, but it cannot hand a result back to whoever raised the event.
    /// </summary>
    public delegate void IMotionEventCallback(IMotionEvent evt);
    /// <summary>
    /// Adds an x and y position to the base path command. The clone and equality contracts are
    /// typed against IPathCommand rather than this interface, so equality compares against any
    /// command kind. IPathCommandBuilder._buildMoveToPathCommand returns this type, and besides x
    /// and y it takes a relative flag and a current position.
    /// </summary>
    public interface IMoveToPathCommand : IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand> {
        double x { get; }
        double y { get; }
    }
    /// <summary>
    /// The grouping fields are exposed as a List through a get-only property: the property itself
    /// can't be replaced through this interface, but the List type allows items to be added or
    /// removed.
    /// </summary>
    public interface IMultiDataFieldQueryGroupingDefinition : IQueryGroupingDefinition {
        System.Collections.Generic.List<IDataFieldDefinition> _groupingFieldDefinitions { get; }
    }
    /// <summary>
    /// Pairs one overall size with a list of per-line metrics results, so callers can read either
    /// the whole block's extent or each line's own measurements.
    /// </summary>
    public interface IMultiLineStringMetricsResult {
        ISize size { get; }
        System.Collections.Generic.List<ILineStringMetricsResult> lineMetricsResults { get; }
    }
    /// <summary>
    /// _alpha is read-write while the colour as a whole is only read out through _toCss as a
    /// string; nothing in this declaration fixes a range for _alpha.
    /// </summary>
    public interface INativeColor {
        double _alpha { get; set; }
        string _toCss();
    }
    /// <summary>
    /// Merges the data-label and overlay definition contracts into one object and adds the text
    /// option that configures the label content.
    /// </summary>
    public interface INativeDataLabelDefinition : IDataLabelDefinition, IOverlayDefinition {
        GrapeCity.DataVisualization.Options.IPlotConfigTextOption _option { get; }
    }
    /// <summary>
    /// Given a plot view, returns the policy declared below whose single method lays out a whole
    /// list of data label views with a render and a render context.
    /// </summary>
    public interface INativeDataLabelLayoutBuilder : IQueryInterface {
        IPlotDataLabelViewListLayoutPolicy _buildDataLabelLayout(IPlotView plotView);
    }
    /// <summary>
    /// This is the library's own interface in this namespace, not the framework type of the same
    /// name; it has no event, only one method that is called with the changed property's name.
    /// </summary>
    public interface INotifyPropertyChanged {
        void _onPropertyChanged(string propertyName);
    }
    public interface INumberDataFieldDefinition : IDataFieldDefinition, IEquatable<IDataFieldDefinition> {
        INumberDataField numberDataField();
    }
    /// <summary>
    /// lower and upper are both nullable, so either end of the range can be absent, while distance
    /// is a plain double. The value property returns the same interface type, so a range value can
    /// hand back another range value.
    /// </summary>
    public interface INumberRangeValue : IValue, IQueryInterface {
        INumberRangeValue value { get; }
        double distance { get; }
        System.Nullable<double> lower { get; }
        System.Nullable<double> upper { get; }
    }
    /// <summary>
    /// Extends the single number value with a nullable previous value; both the base value and
    /// previous can be null independently.
    /// </summary>
    public interface INumberStackValue : INumberValue, IValue, IQueryInterface {
        System.Nullable<double> previous { get; }
    }
    public interface INumberValue : IValue, IQueryInterface {
        System.Nullable<double> value { get; }
    }
    /// <summary>
    /// A nullable bool gives three states: true, false, or unset (null), so callers must handle the
    /// null case separately from false.
    /// </summary>
    public interface IOptionStrictMode : GrapeCity.DataVisualization.Options.IOption {
        System.Nullable<bool> _strictMode { get; }
    }
    /// <summary>
    /// Returns the ticks as a list of doubles rather than as category objects.
    /// </summary>
    public interface IOrdinalAxisScale : IAxisScale {
        System.Collections.Generic.List<double> _dataTicks();
    }
    /// <summary>
    /// The first two methods accept nullable bounds, and calculateCustomMinMax adds nullable custom
    /// bounds next to them; the unit, tick, label and range methods take plain doubles, so any null
    /// bound has to become a number before those can be called. calculateMajorUnit returns a double
    /// of the type that the tick generators take as majorUnit.
    /// </summary>
    public interface IOrdinalAxisScalePolicy : IAxisScalePolicy, IQueryInterface {
        IDataDomain calculateMinMax(System.Nullable<double> min, System.Nullable<double> max);
        IDataDomain calculateCustomMinMax(System.Nullable<double> min, System.Nullable<double> max, System.Nullable<double> customMin, System.Nullable<double> customMax);
        IDataDomain adjustMinMaxByOrigin(double min, double max, double origin);
        double calculateMajorUnit(double min, double max);
        System.Collections.Generic.List<double> generateMajorTicks(double min, double max, double majorUnit);
        System.Collections.Generic.List<double> generateMinorTicks(double min, double max, double majorUnit, double minorUnit);
        System.Collections.Generic.List<double> generateLabels(double min, double max, double labelUnit);
        IDataDomain calculateValueRange(double min, double max);
    }
    /// <summary>
    /// The overlap flag is kept behind a get and set method pair instead of a property, so it is
    /// changed only through _setOverlap.
    /// </summary>
    public interface IOverlapLabelView : ILabelView, IView, IQueryInterface {
        bool _getOverlap();
        void _setOverlap(bool value);
    }
    /// <summary>
    /// Bundles the option sources, plugins, image provider and display mode an overlay needs.
    /// _buildOverlayView turns the definition into a view for a given plot view, and that view's
    /// _getDefinition returns an IOverlayDefinition, so definition and view can be reached from
    /// each other. _getLegendItemsBuilder supplies the builder that produces legend items for the
    /// overlay.
    /// </summary>
    public interface IOverlayDefinition {
        GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption { get; }
        GrapeCity.DataVisualization.Options.IPlotConfigOption _plotConfigOption { get; }
        PluginCollection _pluginCollection { get; }
        IImageProvider _imageProvider { get; }
        GrapeCity.DataVisualization.Options.OverlayDisplay _display { get; }
        GrapeCity.DataVisualization.Options.IOption _getOption();
        IOverlayView _buildOverlayView(IPlotView plotView);
        IOverlayLegendItemsBuilder _getLegendItemsBuilder();
    }
    /// <summary>
    /// Creates an overlay definition from the owning plot definition, the overlay's own option and
    /// a plugin option; all three are inputs, and the result is the definition type declared above.
    /// </summary>
    public interface IOverlayDefinitionBuilder : IQueryInterface {
        IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IOption option, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption);
    }
    /// <summary>
    /// Answers whether a detail value is matched by a list of DataValueType keys; only a bool comes
    /// back, not the matching key.
    /// </summary>
    public interface IOverlayDetailKeyPolicy : IQueryInterface {
        bool _containsDetailKey(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> detailKeyCollection, IDetailValue detailValue);
    }
    public interface IOverlayDetailKeyPolicyBuilder : IQueryInterface {
        IOverlayDetailKeyPolicy _buildOverlayDetailKeyPolicy();
    }
    /// <summary>
    /// style and overlay are read-only, while hover can be set, so hover state is the one thing
    /// callers change on this model.
    /// </summary>
    public interface IOverlayItemModel : IViewModel, IModel, IQueryInterface {
        IStyle style { get; }
        IOverlayModel overlay { get; }
        bool hover { get; set; }
    }
    /// <summary>
    /// An item view reaches its owning overlay view through _getOverlayView and is laid out with a
    /// render and a render context. It declares initialize and _initializeStyle as separate
    /// methods, and _toOverlayItemModel produces the model-side view of the same item.
    /// </summary>
    public interface IOverlayItemView : IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel {
        IOverlayView _getOverlayView();
        void _layout(IRender render, IRenderContext context);
        void _initializeStyle();
        void initialize();
        void _runConditionalFormatRules();
        bool _hasLegend();
        IOverlayItemModel _toOverlayItemModel();
    }
    /// <summary>
    /// Builds the legend data model for overlays from a plot definition and the policy that picks
    /// legend options.
    /// </summary>
    public interface IOverlayLegendDataModelBuilder : IQueryInterface {
        ILegendDataModel _buildOverlayLegendDataModel(IPlotDefinition plotDefinition, ILegendOptionPickPolicy legendOptionPickPolicy);
    }
    /// <summary>
    /// Given the overlay legend data model and one overlay view, returns the list of itemized
    /// legend item data models for that overlay.
    /// </summary>
    public interface IOverlayLegendItemsBuilder {
        System.Collections.Generic.List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView);
    }
    public interface IOverlayLegendSymbolView : ILegendSymbolView {
        IStyle _annotationStyle { get; }
    }
    public interface IOverlayModel : IViewModel, IModel, IQueryInterface {
        GrapeCity.DataVisualization.Options.IOption option { get; }
    }
    /// <summary>
    /// All four bounds are nullable, so a range can leave any side open.
    /// </summary>
    public interface IOverlayRange {
        System.Nullable<double> minX { get; }
        System.Nullable<double> maxX { get; }
        System.Nullable<double> minY { get; }
        System.Nullable<double> maxY { get; }
    }
    /// <summary>
    /// Produces the range policy declared below; the builder takes no arguments, so anything it
    /// needs must come from the implementing object.
    /// </summary>
    public interface IOverlayRangeBuilder : IQueryInterface {
        IOverlayRangePolicy buildRangePolicy();
    }
    public interface IOverlayRangePolicy {
        /// <summary>
        /// Every argument defaults to default(double?), which is null, so calling getOverlayRange()
        /// with no arguments passes four null bounds.
        /// </summary>
        IOverlayRange getOverlayRange(System.Nullable<double> startX = default, System.Nullable<double> endX = default, System.Nullable<double> startY = default, System.Nullable<double> endY = default);
    }
    public interface IOverlayTrendlineExpressionPlugin : IQueryInterface {
        /// <summary>
        /// Builds the label view that shows trendline expressions, from the owning trendline item
        /// view, the list of expressions and the trendline text option.
        /// </summary>
        IExpressionsLabelView buildTrendlineExpression(ITrendlineCartesianOverlayItemView ownerView, System.Collections.Generic.List<Expression> expressions, GrapeCity.DataVisualization.Options.ITrendlineTextOption option);
    }
    /// <summary>
    /// An overlay view links back to its definition and its plot view, builds its own item views
    /// through _buildOverlayItemViews and lays itself out with a render and context. useData,
    /// _getColor and _initializeStyle are declared here with no parameters.
    /// </summary>
    public interface IOverlayView : IView, IQueryInterface, IIdentityView, IViewModel, IModel {
        IOverlayDefinition _getDefinition();
        IPlotView _getPlotView();
        void _layout(IRender render, IRenderContext context);
        void _buildOverlayItemViews();
        void useData();
        IColor _getColor();
        void _initializeStyle();
    }
    /// <summary>
    /// Exposes the four sides only through getter methods, so padding can't be changed through this
    /// interface.
    /// </summary>
    public interface IPadding {
        double _getLeft();
        double _getTop();
        double _getRight();
        double _getBottom();
    }
    /// <summary>
    /// Domain and range padding are lists of doubles that can be read and replaced; the list type
    /// does not fix how many entries there are.
    /// </summary>
    public interface IPaddingAxisScale : IAxisScale {
        System.Collections.Generic.List<double> _getDomainPadding();
        void _setDomainPadding(System.Collections.Generic.List<double> value);
        System.Collections.Generic.List<double> _getRangePadding();
        void _setRangePadding(System.Collections.Generic.List<double> value);
    }
    /// <summary>
    /// _colorWithIndex takes the index as a double rather than an int, and _defaultColor is a
    /// separate call that is not tied to any index.
    /// </summary>
    public interface IPaletteColorProvider {
        System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IColorOption> _colorOptions { get; }
        IColor _defaultColor();
        IColor _colorWithIndex(double index);
    }
    /// <summary>
    /// A label view for a parallel axis that reports a title string and a single tick value as a
    /// double.
    /// </summary>
    public interface IParallelAxisLabelView : IView, IQueryInterface {
        string _title();
        double _tick();
    }
    /// <summary>
    /// This axis view also carries IAxisModel and ITickValueModelBuilder, and its category value
    /// can be both read and replaced.
    /// </summary>
    public interface IParallelAxisView : IAxisView, IView, IQueryInterface, IIdentityView, IAxisModel, IViewModel, IModel, ITickValueModelBuilder {
        IParallelCategoryValueModel _getCategoryValue();
        void _setCategoryValue(IParallelCategoryValueModel dimensionValue);
    }
    /// <summary>
    /// Separate from IParallelAxisView, with no inheritance between them: this one maps a
    /// DataValueType to a point with _toLocation, needs _initScale and lays out within a given
    /// rectangle. IParallelPlotView._getAxisViews returns this type.
    /// </summary>
    public interface IParallelAxisView1 : IView, IQueryInterface {
        IParallelCategoryValueModel _getCategoryValue();
        IDimension _getDimension();
        IPoint _toLocation(GrapeCity.DataVisualization.Options.DataValueType value);
        void _initScale();
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
    }
    public interface IParallelCategoryEncodingDefinition : ICategoryEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition> {
        IDataFieldDefinition _getDataFieldDefinition();
    }
    /// <summary>
    /// The index is read with _getIndex and changed only through _updateIndex, so one category
    /// value can move position after it is created.
    /// </summary>
    public interface IParallelCategoryValueModel {
        GrapeCity.DataVisualization.Options.DataValueType _getValue();
        string _getLabel();
        IDataFieldDefinition _getDataFieldDefinition();
        int _getIndex();
        void _updateIndex(int index);
    }
    public interface IParallelCoordinateSystemDefinition : ICoordinateSystemDefinition {
        GrapeCity.DataVisualization.Options.IParallelAxisOption _getParallelAxisOption();
    }
    public interface IParallelCoordinateSystemView : ICoordinateSystemView, IView, IQueryInterface, IIdentityView, IDisposable, IModel {
        /// <summary>
        /// Visits the axis views with a callback, passing the caller's context through; TContext
        /// must implement ITraverseContext.
        /// </summary>
        void _traverseAxisView<TContext>(ITraverseViewCallBack<IParallelAxisView, TContext> callback, TContext context) where TContext : ITraverseContext;
        /// <summary>
        /// Attaches an axis view for a given axis option, plot definition and category value, and
        /// returns the attached IParallelAxisView.
        /// </summary>
        IParallelAxisView _attachAxisView(GrapeCity.DataVisualization.Options.IAxisOption axisOption, IPlotDefinition plotDefinition, IParallelCategoryValueModel categoryValue);
    }
    /// <summary>
    /// The definition exposes detail and value encodings as arrays, while the context type below
    /// holds the same kinds as settable lists.
    /// </summary>
    public interface IParallelEncodingsDefinition : IEncodingsDefinition {
        IDetailEncodingDefinition[] _detailEncodingDefinitions { get; }
        IValueEncodingDefinition[] _valueEncodingDefinitions { get; }
    }
    /// <summary>
    /// Every member is read-write, so the context can be filled in step by step before a definition
    /// is formed from it.
    /// </summary>
    public interface IParallelEncodingsDefinitionContext : IEncodingsDefinitionContext {
        System.Collections.Generic.List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }
        System.Collections.Generic.List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
        IParallelCategoryEncodingDefinition _categoryEncodingDefinition { get; set; }
    }
    public interface IParallelPlotDataModel : IPlotDataModel, IDataModel, IQueryInterface {
        IParallelSeriesDataModel[] _getSeriesList();
        IParallelCategoryValueModel[] _getCategoryValues();
    }
    public interface IParallelPlotDefinition : IPlotDefinition {
        /// <summary>
        /// A comparer over IView, the element type of IParallelPlotView._visualViews, so it matches
        /// the views in that list.
        /// </summary>
        IComparer<IView> _visualViewOrderComparer { get; }
        IValueEncodingDefinition[] _getValueDefinitions();
        ISingleDataFieldDetailEncodingDefinition[] _getDetailDefinitions();
        IParallelCategoryEncodingDefinition _getCategoryEncodingDefinition();
        GrapeCity.DataVisualization.Options.IParallelPlotConfigOption _getParallelPlotConfigOption();
    }
    public interface IParallelPlotModel : IPlotModel, IViewModel, IModel, IQueryInterface {
        System.Collections.Generic.List<IParallelSeriesModel> seriesList { get; }
    }
    public interface IParallelPlotView : IPlotView, IView, IQueryInterface, IIdentityView, IViewModel, IModel {
        System.Collections.Generic.List<IView> _visualViews { get; }
        IParallelPlotDataModel _getParallelPlotDataModel();
        IParallelSeriesView[] _getParallelSeriesViews();
        System.Collections.Generic.List<IParallelAxisView1> _getAxisViews();
    }
    /// <summary>
    /// The data-side point links its category value, its dimension value and its owning series data
    /// model.
    /// </summary>
    public interface IParallelPointDataModel : IPointDataModel, IDataModel, IQueryInterface {
        IParallelCategoryValueModel _getCategoryValue();
        IDimensionValue _getValue();
        IParallelSeriesDataModel _getSeries();
    }
    /// <summary>
    /// The model exposed to callers: dimension and detail are DataValueType, and value is a
    /// nullable double, so a point can lack a value.
    /// </summary>
    public interface IParallelPointModel : IPointModel, IViewModel, IModel, IQueryInterface {
        GrapeCity.DataVisualization.Options.DataValueType dimension { get; }
        System.Nullable<double> value { get; }
        GrapeCity.DataVisualization.Options.DataValueType detail { get; }
    }
    /// <summary>
    /// The view-side point adds a computed location and links to its series view; its many base
    /// interfaces let the same point take part in hover, selection, conditional formatting, legend
    /// mapping and animation.
    /// </summary>
    public interface IParallelPointView : IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel {
        IPoint _getLocation();
        IParallelSeriesView _getParallelSeriesView();
        IParallelCategoryValueModel _getCategoryValue();
        IDimensionValue _getValue();
    }
    /// <summary>
    /// A series data model is also a grouping keyed by DataValueType. _isNulls reports a bool about
    /// the series, and the gradient color scale is the only member here with both a getter and a
    /// setter.
    /// </summary>
    public interface IParallelSeriesDataModel : ISeriesDataModel, IDataModel, IQueryInterface, IGrouping<GrapeCity.DataVisualization.Options.DataValueType> {
        IValueEncodingDefinition _getValueDefinition();
        System.Collections.Generic.List<IParallelPointDataModel> _getParallelPoints();
        bool _isNulls();
        IParallelPlotDataModel _getParallelPlot();
        IDetailValue _getDetailValue();
        ILinearGradientColorScale _getGradientColorScale();
        void _setGradientColorScale(ILinearGradientColorScale value);
        GrapeCity.DataVisualization.Options.ISeriesStyleOption _getSeriesStyle();
    }
    public interface IParallelSeriesModel : ISeriesModel, IViewModel, IModel, IQueryInterface {
        GrapeCity.DataVisualization.Options.DataValueType detail { get; }
    }
    /// <summary>
    /// A series view reaches its data model, its owning plot view and its point views, and
    /// _hasSelectedPointView reports whether any of those points is selected.
    /// </summary>
    public interface IParallelSeriesView : ISeriesView, IView, IQueryInterface, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel {
        IParallelSeriesDataModel _getParallelSeriesDataModel();
        IParallelPlotView _getParallelPlotView();
        IParallelPointView[] _getParallelPointViews();
        bool _hasSelectedPointView();
        GrapeCity.DataVisualization.Options.IDataPointStyleOption _internalStyle();
    }
    public interface IParallelValueEncodingDefinition : IValueEncodingDefinition, IIdentifierEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition> {
        IDataFieldDefinition[] _getFieldDefinitions();
    }
    public interface IParenthesizedExpressionSyntaxTree : IExpressionSyntaxTree {
        IExpressionSyntaxTree _expression { get; }
    }
    /// <summary>
    /// A path carries both a string expression and a list of commands; IPathBuilder below can
    /// create one from either form.
    /// </summary>
    public interface IPath : IEquatable<IPath> {
        string expression { get; }
        System.Collections.Generic.List<IPathCommand> commands { get; }
    }
    public interface IPathBoundRectangleBuilder {
        /// <summary>
        /// Computes a bounding rectangle for a path, either directly or after applying a list of
        /// matrices.
        /// </summary>
        IRectangle _buildPathBoundRectangle(IPath path);
        IRectangle _buildPathBoundRectangleByMatrix(IPath path, System.Collections.Generic.List<IMatrix> matrixList);
    }
    public interface IPathBuilder {
        IPath _buildPathFromExpression(string expression);
        /// <summary>
        /// commands defaults to null, so _buildPath() can be called with no arguments.
        /// </summary>
        IPath _buildPath(System.Collections.Generic.List<IPathCommand> commands = null);
        IPath _buildRectangle(IPoint leftTop, IPoint rightTop, IPoint rightBottom, IPoint leftBottom);
        /// <summary>
        /// Arc and donut segment builders take a centre, radii and start and sweep angles; the
        /// units of the angles are not fixed by these signatures.
        /// </summary>
        IPath _buildArc(double cx, double cy, double radius, double startAngle, double sweepAngle);
        IPath _buildDonutSegment(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle);
    }
    public delegate IPath IPathCalculateCallback();
    public interface IPathCommand : ICloneable<IPathCommand>, IEquatable<IPathCommand> {
        PathCommandType type { get; }
    }
    public interface IPathCommandBuilder {
        System.Collections.Generic.List<IPathCommand> _buildPathCommands(string expression);
        /// <summary>
        /// In the move, line, curve, quadratic and SVG arc builders, isRelative defaults to false
        /// and the current position to 0, 0, so a call with only the target coordinates uses that
        /// starting point.
        /// </summary>
        IMoveToPathCommand _buildMoveToPathCommand(double x, double y, bool isRelative = false, double currentX = 0, double currentY = 0);
        ILineToPathCommand _buildLineToPathCommand(double x, double y, bool isRelative = false, double currentX = 0, double currentY = 0);
        /// <summary>
        /// A horizontal line takes only the target x, so the y it needs comes from currentY, which
        /// has no default; the vertical builder mirrors this with y and currentX.
        /// </summary>
        ILineToPathCommand _buildHorizontalLineToPathCommand(double x, double currentY, bool isRelative = false, double currentX = 0);
        ILineToPathCommand _buildVerticalLineToPathCommand(double y, double currentX, bool isRelative = false, double currentY = 0);
        ICurveToPathCommand _buildCurveToPathCommand(double cx1, double cy1, double cx2, double cy2, double ex, double ey, bool isRelative = false, double currentX = 0, double currentY = 0);
        /// <summary>
        /// The smooth variants need the previous command and the current position with no defaults,
        /// so the caller must keep track of the last command.
        /// </summary>
        ICurveToPathCommand _buildSmoothCurveToPathCommand(double cx2, double cy2, double ex, double ey, IPathCommand lastCommand, double currentX, double currentY, bool isRelative = false);
        IQuadraticCurveToPathCommand _buildQuadraticCurveToPathCommand(double cx, double cy, double ex, double ey, bool isRelative = false, double currentX = 0, double currentY = 0);
        IQuadraticCurveToPathCommand _buildSmoothQuadraticCurveToPathCommand(double ex, double ey, IPathCommand lastCommand, double currentX, double currentY, bool isRelative = false);
        /// <summary>
        /// largeArc and sweep are ints rather than bools here, and the canvas arc builder below
        /// likewise passes counterclockwise as an int and has no relative form.
        /// </summary>
        ISvgArcPathCommand _buildSvgArcToPathCommand(double rx, double ry, double rotation, int largeArc, int sweep, double ex, double ey, bool isRelative = false, double currentX = 0, double currentY = 0);
        ICanvasArcPathCommand _buildCanvasArcToPathCommand(double rx, double ry, double rotation, double cx, double cy, double startAngle, double sweepAngle, int counterclockwise);
        IClosePathCommand _buildClosePathCommand();
    }
    public interface IPathRegion : IRegion, IEquatable<IRegion> {
        IPath path { get; }
    }
    /// <summary>
    /// Geometry and line shape (path, fill type, cap, join) are read-only, while fill, stroke and
    /// their opacities and widths are settable and nullable, so an unset paint value is null rather
    /// than zero.
    /// </summary>
    public interface IPathRenderEngineElement : IRenderEngineElement {
        IPath path { get; }
        GrapeCity.DataVisualization.Options.PathFillType fillType { get; }
        GrapeCity.DataVisualization.Options.LineCap lineCap { get; }
        GrapeCity.DataVisualization.Options.LineJoin lineJoin { get; }
        System.Nullable<double> fillOpacity { get; set; }
        IColor fill { get; set; }
        System.Nullable<double> strokeOpacity { get; set; }
        IColor stroke { get; set; }
        System.Nullable<double> strokeWidth { get; set; }
        string strokeDasharray { get; set; }
        System.Nullable<bool> scalingStroke { get; set; }
    }
    public interface IPathSymbol : ISymbol {
        IPath path { get; }
    }
    public interface IPathWithStyle : IEquatable<IPathWithStyle> {
        IStyle style { get; set; }
        string content { get; set; }
    }
    /// <summary>
    /// A pattern colour is a background colour plus a list of paths, each with its own style and
    /// content string.
    /// </summary>
    public interface IPatternColor : IColor, IEquatable<IColor> {
        IColor backgroundColor { get; }
        System.Collections.Generic.List<IPathWithStyle> pattern { get; }
    }
    public interface IPlotAreaDefinition : IDefinition {
        System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IPlotOption> _plotOptions { get; }
        /// <summary>
        /// Creates the plot area view for an owning DV view; that view's _getDefinition and
        /// _getDvView lead back to this definition and to the owner.
        /// </summary>
        IPlotAreaView _createView(IDvView ownerView);
    }
    public interface IPlotAreaDefinitionBuilder : IQueryInterface {
        IPlotAreaDefinition _buildPlotAreaDefinition(IDvDefinition dvDefinition, GrapeCity.DataVisualization.Options.IPlotAreaOption plotAreaOption, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IPlotOption> plotOptions);
    }
    public interface IPlotAreaModel : IViewModel, IModel, IQueryInterface {
        int row { get; }
        int column { get; }
        System.Collections.Generic.List<ILegendModel> legends { get; }
        System.Collections.Generic.List<IPlotsPaneModel> plotsPanes { get; }
    }
    /// <summary>
    /// A plot area view loads data sources, lays out data and lists its plot and legend views;
    /// _isDataDirty is a settable flag read and written through this interface.
    /// </summary>
    public interface IPlotAreaView : ILayoutListView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IIdentityView, IDisposable, IQueryShowTrackerViewModel, IQueryShowViewModel<IShowTrackerViewModel>, IViewModel, IModel {
        IColorIterator _colorIterator { get; }
        IPlotAreaDefinition _getDefinition();
        IDvView _getDvView();
        System.Collections.Generic.List<IPlotView> _getPlotViews();
        System.Collections.Generic.List<ILegendView> _getLegendViews();
        void _loadDataSources(IDataSourceDictionary dataSources);
        void _layoutData();
        bool _isDataDirty { get; set; }
    }
    /// <summary>
    /// A generic factory for plot area views, typed by the definition it receives together with the
    /// owning view.
    /// </summary>
    public delegate IPlotAreaView IPlotAreaViewBuilderCallback<TDefinition>(IDvView ownerView, TDefinition definition);
    public interface IPlotColorPolicy {
        IColor _buildColor(IView view);
    }
    public interface IPlotColorPolicyBuilder : IQueryInterface {
        IPlotColorPolicy _buildPlotColorPolicy(IPlotView plotView, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption);
    }
    public interface IPlotDataBuilder {
        /// <summary>
        /// Builds the plot data model from a plot definition and a data source; its result is the
        /// data input of IPlotViewBuilder._buildPlotView below.
        /// </summary>
        IPlotDataModel _buildPlotData(IPlotDefinition plotDefinition, IDataSource dataSource);
    }
    public interface IPlotDataLabelViewListLayoutPolicy {
        void _layoutDataLabelViewList(IRender render, System.Collections.Generic.List<IDataLabelView> labels, IRenderContext context);
    }
    public interface IPlotDataModel : IDataModel, IQueryInterface {
        IPlotDefinition _definition();
        System.Collections.Generic.List<IPointDataModel> _points();
        void _initialize();
    }
    /// <summary>
    /// The plot definition holds both the data builder and the view builder, so building data and
    /// then a view can start from this one object. coordinateSystemDefinition is its only settable
    /// member.
    /// </summary>
    public interface IPlotDefinition {
        GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption { get; }
        GrapeCity.DataVisualization.Options.IPlotAreaOption _plotAreaOption { get; }
        GrapeCity.DataVisualization.Options.IPlotConfigOption _plotConfigOption { get; }
        PluginCollection _pluginCollection { get; }
        IPaletteColorProvider _paletteColorProvider { get; }
        IValueColorProvider _valueColorProvider { get; }
        IImageProvider _imageProvider { get; }
        IDataSchema _dataSchema { get; }
        IPlotDataBuilder _plotDataBuilder { get; }
        IPlotViewBuilder _plotViewBuilder { get; }
        IHoverBehaviorPolicy _hoverBehaviorPolicy { get; }
        ILayoutDefinition _getLayoutDefinition();
        string _getDataModelType();
        string _getType();
        string _getCoordinateSystemType();
        IEncodingsDefinition _getEncodingsDefinition();
        System.Collections.Generic.List<IOverlayDefinition> _overlayDefinitions();
        System.Collections.Generic.List<IDataLabelDefinition> _dataLabelDefinitions();
        System.Collections.Generic.List<ISymbolDefinitionProvider> _getSymbolDefinitionProviderList();
        GrapeCity.DataVisualization.Options.IPlotOption _plotOption { get; }
        ICoordinateSystemDefinition coordinateSystemDefinition { get; set; }
        System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IAxisOption> _axisOptions { get; }
        IInnerPlotAreaDefinition plotAreaDefinitionOfPoint { get; }
        ILegendSymbolViewBuilder _legendSymbolViewBuilder { get; }
        ILegendAdopter _legendAdopter { get; }
        IColorIterator colorIterator();
    }
    public interface IPlotDefinitionBuildContext {
        /// <summary>
        /// Collects the coordinate system definitions available while plot definitions are being
        /// built.
        /// </summary>
        System.Collections.Generic.List<ICoordinateSystemDefinition> _coordinateSystemDefinitions { get; }
    }
    public interface IPlotDefinitionBuilder : IQueryInterface {
        IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context);
    }
    public interface IPlotListLayoutDefinition : ILayoutDefinition, IDefinition {
        System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IAxisOption> _axisOptions { get; }
        System.Collections.Generic.List<ICoordinateSystemDefinition> _coordinateSystemDefinitions { get; }
    }
    public interface IPlotListLayoutView : ILayoutView, IView, IQueryInterface, IIdentityView, IDisposable, IViewModel, IModel {
        IRectangle _rectangle();
        System.Collections.Generic.List<ICoordinateSystemView> _coordinateSystemViews();
        IRectangle _dataLabelsRectangle();
        ICoordinateSystemView _coordinateSystemView(ICoordinateSystemDefinition coordinateSystemDefinition);
    }
    public interface IPlotListView : IScrollableView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface {
        ICoordinateSystemView _getCoordinateSystemView();
        IPlotView[] _getPlotViews();
        void _addPlotView(IPlotView plotView);
    }
    public interface IPlotModel : IViewModel, IModel, IQueryInterface {
        /// <summary>
        /// items is a list of object, so its elements carry no static type and callers must cast
        /// them.
        /// </summary>
        System.Collections.Generic.List<object> items { get; }
        System.Collections.Generic.List<IPointModel> points { get; }
        string name { get; }
        GrapeCity.DataVisualization.Options.IPlotOption option { get; }
        System.Collections.Generic.List<IOverlayModel> overlays { get; }
    }
    public interface IPlotOptionWithAxisOptions {
        GrapeCity.DataVisualization.Options.IPlotOption _plotOption { get; }
        System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IAxisOption> _axisOptions { get; }
    }
    public interface IPlotView : IView, IQueryInterface, IIdentityView, IViewModel, IModel {
        IColorIterator _colorIterator { get; }
        IPlotDefinition _getDefinition();
        IPlotListLayoutView _getLayoutView();
        System.Collections.Generic.List<IPointView> _getPointViews();
        System.Collections.Generic.List<IOverlayView> _getOverlayViews();
        /// <summary>
        /// Visits each point view with a callback, passing the caller's context through; TContext
        /// must implement ITraverseContext.
        /// </summary>
        void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context) where TContext : ITraverseContext;
        void _applyConditionFormattingRules();
        bool _hasSelectedPointView();
        System.Collections.Generic.List<IAdornerSelectingView> _getAdornerSelectingViews();
        ICoordinateSystemView _coordinateSystemView();
        IRectangle _rectangle();
        System.Collections.Generic.List<IPointView> _filterPointViews();
        GrapeCity.DataVisualization.Options.IDataLabelOption _dataPointDataLabelOption();
        GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption _dataPointTooltipOption();
        IDataLabelDefinition _textDefinition();
        void _layoutData();
        void _generateOverlays();
        /// <summary>
        /// Returns the point views that match a condition given as a string.
        /// </summary>
        System.Collections.Generic.List<IPointView> _query(string condition);
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        IPlotListView _plotListView();
        IDataLabelsRender _getDataLabelsRender();
    }
    public interface IPlotViewBuilder {
        IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData);
    }
    public interface IPlotsPaneModel : ILayoutModel, IViewModel, IModel, IQueryInterface {
        System.Collections.Generic.List<IPlotModel> plots { get; }
    }
    public interface IPlugin : IQueryInterface {
        string name { get; }
        string type { get; }
        /// <summary>
        /// priority is a double rather than an int.
        /// </summary>
        double priority { get; }
    }
    public interface IPluginModel {
        IPlugin _plugin { get; }
        bool _withoutOption { get; }
    }
    public interface IPlusSymbol : ISymbol {
        IPolylineShape plusLine1 { get; }
        IPolylineShape plusLine2 { get; }
    }
    public interface IPoint : ICloneable<IPoint>, IEquatable<IPoint> {
        /// <summary>
        /// Both coordinates are settable, so any holder of the same point object sees changes made
        /// through it.
        /// </summary>
        double x { get; set; }
        double y { get; set; }
    }
    public interface IPointColorBuilder {
        IColor _buildColor(IPointView pointView);
    }
    public interface IPointDataLabelFrame : IDataLabelFrame, IDataLabelView, IOverlapLabelView, ILabelView, IView, IQueryInterface, IViewModel, IModel, IIdentityView {
        IPointView _pointView();
    }
    public interface IPointDataLabelView : IDataLabelView, IOverlapLabelView, ILabelView, IView, IQueryInterface, IViewModel, IModel {
        IPointView _getPointView();
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
    }
    public interface IPointDataModel : IDataModel, IQueryInterface {
        string additionalKind { get; set; }
        bool _filtered { get; set; }
        System.Collections.Generic.Dictionary<string, GrapeCity.DataVisualization.Options.DataValueType> _item();
        /// <summary>
        /// _dataIndex is a double, and _filtered is a flag that can be set from outside.
        /// </summary>
        double _dataIndex { get; }
        /// <summary>
        /// Computes a value for one data field under an aggregate kind and returns it as a
        /// DataValueType.
        /// </summary>
        GrapeCity.DataVisualization.Options.DataValueType _getAggregateValue(IDataField dataField, GrapeCity.DataVisualization.Options.Aggregate aggregate);
    }
    public interface IPointInterpolator {
        /// <summary>
        /// Takes x and y as two separate lists; the signature does not require them to be the same
        /// length.
        /// </summary>
        IPolyline interpolate(System.Collections.Generic.List<double> xs, System.Collections.Generic.List<double> ys);
    }
    public interface IPointLayoutListView : ILayoutListView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IIdentityView, IDisposable {
        IInnerPlotAreaDefinition _definition { get; }
        void _layoutData();
    }
    public interface IPointModel : IViewModel, IModel, IQueryInterface {
        System.Collections.Generic.Dictionary<string, GrapeCity.DataVisualization.Options.DataValueType> item { get; }
        System.Collections.Generic.List<object> items { get; }
        GrapeCity.DataVisualization.Options.IDataPointStyleOption style { get; }
        GrapeCity.DataVisualization.Options.ISelectionStyleOption selectedStyle { get; }
        GrapeCity.DataVisualization.Options.ISelectionStyleOption unselectedStyle { get; }
        GrapeCity.DataVisualization.Options.IDataLabelOption text { get; }
        GrapeCity.DataVisualization.Options.IPlotConfigTooltipOption tooltip { get; }
        IPlotModel plot { get; }
        System.Collections.Generic.List<IPlotModel> plots { get; }
        IPlotAreaModel plotArea { get; }
        IDataLabelModel dataLabel { get; }
        /// <summary>
        /// additionalKind, selected and hover are the settable members; visibility is answered by
        /// the isVisible method.
        /// </summary>
        string additionalKind { get; set; }
        bool selected { get; set; }
        bool hover { get; set; }
        bool isVisible();
    }
    public interface IPointPathExpression {
        /// <summary>
        /// Evaluates the expression through an adapter and returns an untyped object.
        /// </summary>
        object _evaluate(IPointPathExpressionAdapter adapter);
    }
    public interface IPointPathExpressionAdapter : IQueryInterface {
        /// <summary>
        /// Resolves a point path property name to its value.
        /// </summary>
        GrapeCity.DataVisualization.Options.DataValueType _getPointPathPropertyValue(string pointPathPropertyName);
    }
}
