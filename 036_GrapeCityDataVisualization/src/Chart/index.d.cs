/*
 * Declares contracts, with no implementations, for a chart's data layer, definitions, views,
 * render calls and hierarchical plots. By their types, an IDataSourceDictionary of IDataSource
 * objects goes into IDvDefinitionBuilder. The resulting IDvDefinition creates an IDvView through
 * _createView, and that view also accepts a dictionary through _loadDataSources. Builder
 * interfaces pair with what they build: filters, date parsers, policies and definitions. Generic
 * traversal methods take a context constrained to ITraverseContext, which IHitTestTraverseContext
 * extends with a settable result. IEquatable<T>, IDisposable and IEqualityComparer<T> are declared
 * here with the same names as System types, and inside this namespace these local ones take
 * precedence.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Adds to the legend contracts a map from a data value to a list of point views, so one legend
    /// key can stand for several points.
    /// </summary>
    public interface IDataPointItemizedLegendDataModel : IItemizedLegendDataModel, ILegendDataModel, IQueryInterface
    {
        _Map<GrapeCity.DataVisualization.Options.DataValueType, List<IPointView>> _dataPointKeysMap { get; }
    }

    /// <summary>
    /// One of three path-expression kinds, alongside the index kind at 22 and the slice kind at 27;
    /// this one carries its condition as a raw string.
    /// </summary>
    public interface IDataPointPointPathConditionalExpression : IDataPointPointPathExpression
    {
        string _condition { get; }
    }

    public interface IDataPointPointPathExpressionBuilder
    {
        /// <summary>
        /// Turns one expression string into a list of path expressions, so one string can yield
        /// several steps; callers tell them apart by testing for the conditional, index and slice
        /// interfaces.
        /// </summary>
        List<IDataPointPointPathExpression> _build(string expression);
    }

    public interface IDataPointPointPathIndexExpression : IDataPointPointPathExpression
    {
        /// <summary>
        /// Typed as double, not int, so using it as a List&lt;T&gt; position needs an explicit
        /// cast, which in C# truncates toward zero (2.7 becomes 2).
        /// </summary>
        double _index { get; }
    }

    public interface IDataPointPointPathSliceExpression : IDataPointPointPathExpression
    {
        /// <summary>
        /// All three parts are nullable, so a slice can leave out its start, end or step
        /// independently of the others.
        /// </summary>
        double? _start { get; }
        double? _end { get; }
        double? _step { get; }
    }

    /// <summary>
    /// IEquatable here binds to the interface declared at 439, not System.IEquatable&lt;T&gt;,
    /// because C# searches the enclosing namespace before imported ones; equality is therefore
    /// equalsWith, not Equals.
    /// </summary>
    public interface IDataSchema : IEquatable<IDataSchema>
    {
        string _name { get; }
        /// <summary>
        /// Fields are keyed by string and Dictionary keys are unique, so a schema holds at most one
        /// field per key, and the indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        Dictionary<string, IDataField> _fields { get; }
    }



    /// <summary>
    /// Returned by IDataSource._slice at 60 and accepted by the aggregate at 52 and by
    /// _buildDataSourceWithSlices at 67; _dataSource refers back to the source the slice belongs
    /// to.
    /// </summary>
    public interface IDataSlices
    {
        IDataSource _dataSource { get; }
        double _length { get; }
        List<object> _items { get; }
        List<int> _indexes { get; }
    }

    public interface IDataSlicesAggregate
    {
        /// <summary>
        /// Reduces a slice to one DataValueType for a given field; aggregate is nullable and limit
        /// defaults to null, so a caller may omit either.
        /// </summary>
        GrapeCity.DataVisualization.Options.DataValueType _aggregate(IDataSlices dataSlices, IDataField dataField, GrapeCity.DataVisualization.Options.Aggregate? aggregate,int? limit = null);
    }

    public interface IDataSource : IEquatable<IDataSource>
    {
        IDataSchema _schema { get; }
        List<object> _items { get; }
        List<int> _indexes { get; }
        /// <summary>
        /// Both bounds default to null, so _slice() with no arguments is a valid call; when called
        /// through IDataSource, the interface's defaults apply, whatever defaults an implementation
        /// declares.
        /// </summary>
        IDataSlices _slice(int? start = null, int? end = null);
        /// <summary>
        /// Takes a replacement index list and returns nothing, so it changes this data source in
        /// place instead of returning a new one.
        /// </summary>
        void _reIndexes(List<int> indexes);
    }

    public interface IDataSourceBuilder : IQueryInterface
    {
        /// <summary>
        /// One of two ways to get an IDataSource: this one from an option plus plugins, the other
        /// at 67 from an existing slice, which lets a slice from _slice become a data source of its
        /// own.
        /// </summary>
        IDataSource _buildDataSource(GrapeCity.DataVisualization.Options.IDataOption dataOption, PluginCollection pluginCollection);
        IDataSource _buildDataSourceWithSlices(IDataSlices dataSlices);
    }

    public interface IDataSourceDictionary
    {
        /// <summary>
        /// Besides a default source, sources can be listed or looked up by name, and new ones added
        /// through _add.
        /// </summary>
        IDataSource _defaultDataSource { get; }
        List<IDataSource> _dataSources { get; }
        IDataSource _dataSource(string name);
        void _add(IDataSource dataSource);
    }

    public interface IDataSourceTransform : IQueryInterface
    {
        /// <summary>
        /// Returns void, so a transform's output can only show up as changes to the dictionary it
        /// receives or to other state; pluginCollection defaults to null.
        /// </summary>
        void transform(IDataSourceDictionary dataSourceDictionary, GrapeCity.DataVisualization.Options.ITransformOption option, PluginCollection pluginCollection = null);
    }

    public interface IDataValue : IValue, IQueryInterface
    {
        /// <summary>
        /// Unlike IDateRangeValue at 109 and IHLOCValue at 634, whose value property returns the
        /// interface's own type, this value is a plain DataValueType.
        /// </summary>
        GrapeCity.DataVisualization.Options.DataValueType value { get; }
    }

    public interface IDateDataField : IDataField, IEquatable<IDataField>
    {
        /// <summary>
        /// The parser returned here takes only the string, while IDateParser.parse at 101 also
        /// takes a format string.
        /// </summary>
        IDateStringParser _dateParser();
        string _dataSource { get; }
    }

    public interface IDateDataFieldDefinition : IDataFieldDefinition, IEquatable<IDataFieldDefinition>
    {
        IDateDataField dateDataField();
    }

    public interface IDateParser
    {
        TypeScript.Date parse(string value, string format);
    }

    public interface IDateParserBuilder : IQueryInterface
    {
        /// <summary>
        /// Builds an IDateParser from a type string; the result is then called through parse with a
        /// value and a format.
        /// </summary>
        IDateParser buildDateParser(string type);
    }

    public interface IDateRangeValue : IValue, IQueryInterface
    {
        /// <summary>
        /// value is typed as IDateRangeValue itself, so an implementer may return the same object.
        /// </summary>
        IDateRangeValue value { get; }
        TypeScript.Date lower { get; }
        TypeScript.Date upper { get; }
    }

    public interface IDateStringParser
    {
        TypeScript.Date _parseDate(string value);
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Holds shared configuration, providers, plugins and one plot-area option. IDvDefinition at
    /// 290 has the same providers but a list of plot options, an async resource pool and a view
    /// factory.
    /// </summary>
    public interface IDefinition
    {
        GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption { get; }
        GrapeCity.DataVisualization.Options.IPlotAreaOption _plotAreaOption { get; }
        PluginCollection _pluginCollection { get; }
        IImageProvider _imageProvider { get; }
        ISymbolDefinitionProvider _symbolDefinitionProvider { get; }
        IPaletteColorProvider _paletteColorProvider { get; }
        IValueColorProvider _valueColorProvider { get; }
        IDataSchema _findDataSchema(string name);
    }

    public interface IDetailEncodingDefinition : IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        /// <summary>
        /// The hierarchical form at 655 keeps this group and sort and adds field definitions plus a
        /// second sort definition for data slices.
        /// </summary>
        GrapeCity.DataVisualization.Options.Group _group { get; }
        ISortDefinition _sortDefinition { get; }
    }

    public interface IDetailEncodingDefinitionBuilder
    {
        /// <summary>
        /// Builds one detail definition from one option; the list builder at 150 maps a list of
        /// options to a list of definitions, both scoped to the given plot definition.
        /// </summary>
        IDetailEncodingDefinition _buildDetailEncodingDefinition(IPlotDefinition plotDefinition,
            GrapeCity.DataVisualization.Options.IDetailEncodingOption option);
    }

    public interface IDetailEncodingDefinitionListBuilder
    {
        List<IDetailEncodingDefinition> _buildDetailEncodingDefinitions(IPlotDefinition plotDefinition, List<GrapeCity.DataVisualization.Options.IDetailEncodingOption> option);
    }

    public interface IDetailValue
    {
        /// <summary>
        /// Pairs a single-field detail definition with the key value belonging to it.
        /// </summary>
        ISingleDataFieldDetailEncodingDefinition _definition();
        GrapeCity.DataVisualization.Options.DataValueType _key();
    }

    public interface IDiamondSymbol : ISymbol
    {
        IPolygonShape diamond { get; }
    }

    /// <summary>
    /// A named set of dimension values that can be added to and removed from after creation; the
    /// definition it came from is read through _getDefinition.
    /// </summary>
    public interface IDimension
    {
        string _name { get; }
        IDimensionDefinition _getDefinition();
        List<IDimensionValue> _dimensionValues();
        void _addValue(IDimensionValue value);
        bool _removeValue(IDimensionValue value);
    }

    public interface IDimensionDefinition
    {
        IEncodingDefinition _getEncodingDefinition();
        /// <summary>
        /// Returns an array rather than a List, unlike the other collections here, so the returned
        /// length is fixed.
        /// </summary>
        IDataFieldDefinition[] _getDataFieldDefinitions();
        GrapeCity.DataVisualization.Options.ValueScaleType _getDefaultScaleType();
    }

    public interface IDimensionMergePolicy : IQueryInterface
    {
        /// <summary>
        /// _canMerge and _merge take the same list type, so a caller can test a set of dimensions
        /// before asking for the merged list.
        /// </summary>
        bool _canMerge(List<IDimension> dimensions);
        List<IDimension> _merge(List<IDimension> dimensions);
    }

    public interface IDimensionMergePolicyBuilder : IQueryInterface
    {
        /// <summary>
        /// The builder receives the dimensions before any policy exists, so the chosen policy can
        /// depend on them.
        /// </summary>
        IDimensionMergePolicy _build(List<IDimension> dimensions);
    }

    public interface IDimensionValue : IQueryInterface
    {
        /// <summary>
        /// Exposes the raw value, its keys, per-field aggregate tokens and a nullable number;
        /// _updatevalue at 197 lets that number be replaced after creation, including with null.
        /// </summary>
        GrapeCity.DataVisualization.Options.DataValueType rawValue { get; }
        List<GrapeCity.DataVisualization.Options.DataValueType> _keys { get; }
        GrapeCity.DataVisualization.Options.DataValueType _getTokenValue(string fieldName, GrapeCity.DataVisualization.Options.Aggregate aggregate);
        double? _value();
        void _updatevalue(double? value);
    }

    /// <summary>
    /// A node in a tree of groups keyed by DataValueType through IGrouping&lt;TKey&gt; at 629; it
    /// also holds its dimension values and a string-keyed map of aggregate results.
    /// </summary>
    public interface IDimensionValueGroup : IGrouping<GrapeCity.DataVisualization.Options.DataValueType>, ITreeNode<IDimensionValueGroup>, IDataModel, IQueryInterface
    {
        List<IDimensionValue> _dimensionValues();
        List<GrapeCity.DataVisualization.Options.DataValueType> _getKeys();
        _Map<string, GrapeCity.DataVisualization.Options.DataValueType> _aggregateValues { get; }
    }

    public interface IDisplayable
    {
        /// <summary>
        /// IDisplayablePipeLine._flush at 224 takes the same IRender and IRenderContext pair, so a
        /// pipeline can hand both to each item it holds.
        /// </summary>
        void _draw(IRender render, IRenderContext context);
        bool _contains(IPoint point);
        bool _cutOff();
    }

    /// <summary>
    /// Predicate type taken by IDisplayablePipeLine._filter at 225; each displayable is passed in
    /// and a bool comes back.
    /// </summary>
    public delegate bool IDisplayableCheckCallBack(IDisplayable displayable);

    /// <summary>
    /// An ordered collection of displayables with add and remove operations named for both ends,
    /// plus removal of a given item; _indexOf returns a double rather than an int.
    /// </summary>
    public interface IDisplayablePipeLine : IQueryInterface
    {
        void _push(IDisplayable op);
        void _unshift(IDisplayable op);
        IDisplayable _shift();
        IDisplayable _pop();
        void _delete(IDisplayable op);
        double _indexOf(IDisplayable op);
        void _flush(IRender render, IRenderContext context);
        List<IDisplayable> _filter(IDisplayableCheckCallBack callback);
    }

    /// <summary>
    /// A separate IDisposable with a lowercase dispose; it is not System.IDisposable, so a C# using
    /// statement cannot dispose types that implement only this one.
    /// </summary>
    public interface IDisposable
    {
        void dispose();
    }

    /// <summary>
    /// Creates zoom buttons and scrollbars, and ends through dispose from the local IDisposable at
    /// 228.
    /// </summary>
    public interface IDomElementManager : IDisposable
    {
        IUIControl _createZoomButtons(IZoomContainer zoomContainer, GrapeCity.DataVisualization.Options.IZoomButtonOption buttonsOption);
        IUIButton _createZoomInButton(IZoomableView zoomView, GrapeCity.DataVisualization.Options.IButtonStyleOption btnStyle);
        IUIButton _createZoomOutButton(IZoomableView zoomView, GrapeCity.DataVisualization.Options.IButtonStyleOption btnStyle);
        IUIButton _createZoomResetButton(IZoomableView zoomView, GrapeCity.DataVisualization.Options.IButtonStyleOption btnStyle);
        /// <summary>
        /// Scrollbar state arrives as five numbers: the current value, the visible amount, and the
        /// minimum and maximum of the range.
        /// </summary>
        IScrollbar _createScrollbar(Orientation orientation, double value, double visibleAmount, double minimum, double maximum);
    }

    public interface IDonutShape : IShape, IQueryInterface, IEquatable<IShape>, ICloneable<IShape>
    {
        /// <summary>
        /// A ring sector given by center, outer and inner radius, start angle and sweep; drawDonut
        /// at 272 takes the same values with the center split into cx and cy.
        /// </summary>
        IPoint center { get; }
        double radius { get; }
        double innerRadius { get; }
        double startAngle { get; }
        double sweepAngle { get; }
    }

    public interface IDonutView : IView, IQueryInterface
    {
        IPoint _getCenter();
        void _setCenter(IPoint value);
        double _getRadius();
        /// <summary>
        /// Each getter returns double but each setter takes double?, so null can be written while a
        /// read always yields a number.
        /// </summary>
        void _setRadius(double? value);
        double _getInnerRadius();
        void _setInnerRadius(double? value);
        double _getStartAngle();
        void _setStartAngle(double? value);
        double _getSweep();
        void _setSweep(double? value);
    }

    public interface IDotSymbol : ISymbol
    {
        IArcShape dot { get; }
    }

    public interface IDrawDonutRenderApi : IRenderApi
    {
        /// <summary>
        /// clipping and transform default to null; as with each optional parameter in these render
        /// APIs, a call through the interface uses the interface's defaults.
        /// </summary>
        void drawDonut(IRenderEngine renderEngine, double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, IRegion clipping = null, IMatrix transform = null);
    }

    public interface IDrawMultiLineStringRenderApi : IRenderApi
    {
        /// <summary>
        /// Takes a raw string with a wrap policy, overflow mode and optional separators, whereas
        /// drawMultiLines at 282 takes lines already measured as ILineStringMetricsResult.
        /// </summary>
        void drawMultiLineString(IRenderEngine renderEngine, IStringWrapPolicy wordWrapPolicy, string s, IRectangle rectangle, GrapeCity.DataVisualization.Options.TextOverflow overflow, GrapeCity.DataVisualization.Options.HAlign alignment, IRegion clipping = null, IMatrix transform = null, List<string> separators = null);
    }

    public interface IDrawMultiLinesRenderApi : IRenderApi
    {
        void drawMultiLines(IRenderEngine renderEngine, List<ILineStringMetricsResult> lines, IRectangle rectangle, GrapeCity.DataVisualization.Options.HAlign alignment, IRegion clipping = null, IMatrix transform = null);
    }

    public interface IDrawSingleLineStringRenderApi : IRenderApi
    {
        /// <summary>
        /// Draws one line of text at an x and y position, with no rectangle or alignment.
        /// </summary>
        void drawSingleLineString(IRenderEngine renderEngine, string s, double x, double y, IRegion clipping = null, IMatrix transform = null);
    }

    public interface IDvDefinition
    {
        GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption { get; }
        /// <summary>
        /// Holds plot options as a list, where IDefinition at 127 holds a single plot-area option.
        /// </summary>
        List<GrapeCity.DataVisualization.Options.IPlotOption> _plotOptions { get; }
        PluginCollection _pluginCollection { get; }
        IImageProvider _imageProvider { get; }
        ISymbolDefinitionProvider _symbolDefinitionProvider { get; }
        IPaletteColorProvider _paletteColorProvider { get; }
        IValueColorProvider _valueColorProvider { get; }
        IAsyncResourcePool _asyncResourcePool { get; }
        /// <summary>
        /// Creates the IDvView whose _getDefinition at 319 returns an IDvDefinition.
        /// </summary>
        IDvView _createView();
        IDataSchema _findDataSchema(string name);
    }

    public interface IDvDefinitionBuilder : IQueryInterface
    {
        /// <summary>
        /// Builds a definition from a top-level option, a data source dictionary, plugins and an
        /// image info builder; the dictionary type matches the one IDvView._loadDataSources at 324
        /// accepts.
        /// </summary>
        IDvDefinition _buildDvDefinition(GrapeCity.DataVisualization.Options.IDvOption dvOption, IDataSourceDictionary dataSources, PluginCollection pluginCollection, IImageInfoBuilder imageInfoBuilder);
    }

    public interface IDvModel : IViewModel, IModel, IQueryInterface
    {
        GrapeCity.DataVisualization.Options.IConfigOption option { get; }
        IHeaderFooterModel header { get; }
        IHeaderFooterModel footer { get; }
        List<IPlotAreaModel> plotAreas { get; }
    }

    /// <summary>
    /// The top-level view, a bordered rectangle view that also serves as its own model and ends
    /// through the local dispose at 228.
    /// </summary>
    public interface IDvView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IDisposable, IViewModel, IModel
    {
        IDvDefinition _getDefinition();
        List<IPlotAreaView> _getPlotAreaViews();
        /// <summary>
        /// Returns an int position, unlike IDisplayablePipeLine._indexOf at 223, which returns a
        /// double.
        /// </summary>
        int _indexOfPlotAreaView(IPlotAreaView plotAreaView);
        /// <summary>
        /// Both traversals are generic over a context constrained to ITraverseContext, so a typed
        /// context such as IHitTestTraverseContext at 741 reaches the callback without a cast.
        /// </summary>
        void _traversePlotAreaView<TContext>(ITraverseViewCallBack<IPlotAreaView, TContext> callback, TContext context) where TContext : ITraverseContext;
        void _traversePlotView<TContext>(ITraverseViewCallBack<IPlotView, TContext> callback, TContext context) where TContext : ITraverseContext;
        void _loadDataSources(IDataSourceDictionary dataSources);
        /// <summary>
        /// Takes a condition string and returns point views, while _select at 326 takes point
        /// models and a kind string.
        /// </summary>
        List<IPointView> _query(string condition);
        void _select(List<IPointModel> points, string additionalKind);
        void _layoutData();
        _WidgetLayer _widgetLayer();
    }

    public delegate IDvView IDvViewBuilderCallback<TDefinition>(TDefinition dvDefinition);

}

namespace GrapeCity.DataVisualization.Chart
{
    public interface IEChartsDataLabelView : IDataLabelView, IOverlapLabelView, ILabelView, IView, IQueryInterface, IViewModel, IModel
    {
        /// <summary>
        /// linePoints is the only settable member; the size, rectangle and linked radial bar point
        /// view are read through methods.
        /// </summary>
        List<IPoint> linePoints { get; set; }
        IBarRadialCartesianPointView _radialBarPointView();
        void _refresh(IRender render);
        ISize _getSize();
        IRectangle _getRectangle();
    }

    public interface IElementAccessExpressionSyntaxTree : IExpressionSyntaxTree
    {
        /// <summary>
        /// Both children are themselves IExpressionSyntaxTree, so trees of this kind can nest to
        /// any depth.
        /// </summary>
        IExpressionSyntaxTree _expression { get; }
        IExpressionSyntaxTree _argumentExpression { get; }
    }

    public interface IElementEventHandlerProxy
    {
        /// <summary>
        /// Subscribes a list of event names to one callback and returns listeners keyed by string;
        /// _unsubscribeEvents takes a dictionary of that same type, so the result can be kept and
        /// handed back.
        /// </summary>
        Dictionary<string, IEventListener> _subscribeEvents(List<string> events, IMotionEventCallback callback);
        void _unsubscribeEvents(Dictionary<string, IEventListener> listeners);
    }

    public interface IElementProxy
    {
        void _setCursor(string cursor);
        IRectangle _getBoundingClientRect();
    }

    public interface IEllipseOverlayItemModel : IOverlayItemModel, IViewModel, IModel, IQueryInterface
    {
        /// <summary>
        /// width and height are plain doubles while angle is nullable, so an ellipse overlay may
        /// have no angle.
        /// </summary>
        double width { get; }
        double height { get; }
        double? angle { get; }
    }

    public interface IEllipseRegion : IRegion, IEquatable<IRegion>
    {
        /// <summary>
        /// The center and radii are read-only here and on the render element at 379.
        /// </summary>
        double cx { get; }
        double cy { get; }
        double rx { get; }
        double ry { get; }
    }

    public interface IEllipseRenderEngineElement : IRenderEngineElement
    {
        double cx { get; }
        double cy { get; }
        double rx { get; }
        double ry { get; }
        /// <summary>
        /// Unlike the geometry, the paint settings are settable and nullable, so each can be
        /// cleared back to null.
        /// </summary>
        double? fillOpacity { get; set; }
        IColor fill { get; set; }
        double? strokeOpacity { get; set; }
        IColor stroke { get; set; }
        double? strokeWidth { get; set; }
        string strokeDasharray { get; set; }
        bool? scalingStroke { get; set; }
    }

    public interface IEncodingDefinition : IEquatable<IEncodingDefinition>
    {
        IPlotDefinition _plotDefinition { get; }
    }

    public interface IEncodingsDefinition
    {
        /// <summary>
        /// The category encoding appears only here; the context at 417 has setters for the five
        /// legend encodings and the two lists, but no category slot.
        /// </summary>
        ICategoryEncodingDefinition _getCategoryEncodingDefinition();
        ILegendDefinition _getColorEncodingDefinition();
        ILegendDefinition _getShapeEncodingDefinition();
        ILegendDefinition _getSizeEncodingDefinition();
        ILegendDefinition _getBackgroundColorEncodingDefinition();
        ILegendDefinition _getLightnessEncodingDefinition();
        List<IAggregateFieldEncodingDefinition> _textEncodingDefinitions { get; }
        List<IAggregateFieldEncodingDefinition> _tooltipEncodingDefinitions { get; }
    }

    /// <summary>
    /// Generic over the definition type it returns, constrained to IEncodingsDefinition, so a
    /// builder can return a richer type such as IHierarchicalEncodingsDefinition without a cast.
    /// </summary>
    public interface IEncodingsDefinitionBuilder<TEncodingsDefinition> where TEncodingsDefinition : IEncodingsDefinition
    {
        TEncodingsDefinition _buildEncodingsDefinition(IPlotDefinition plotDefinition,
            GrapeCity.DataVisualization.Options.IPlotEncodingsOption option);
    }

    public interface IEncodingsDefinitionContext
    {
        ILegendDefinition _colorEncodingDefinition { get; set; }
        ILegendDefinition _shapeEncodingDefinition { get; set; }
        ILegendDefinition _sizeEncodingDefinition { get; set; }
        ILegendDefinition _backgroundColorEncodingDefinition { get; set; }
        ILegendDefinition _lightnessEncodingDefinition { get; set; }
        List<IAggregateFieldEncodingDefinition> _textEncodingDefinitions { get; set; }
        List<IAggregateFieldEncodingDefinition> _tooltipEncodingDefinitions { get; set; }

    }

    public interface IEnumerableOverlayModel : IOverlayModel, IViewModel, IModel, IQueryInterface
    {
        List<IOverlayItemModel> overlayItems { get; }
    }

    /// <summary>
    /// Being declared in this namespace, it takes precedence over
    /// System.Collections.Generic.IEqualityComparer&lt;T&gt; for unqualified uses here; it has only
    /// _equalsWith and no hash method.
    /// </summary>
    public interface IEqualityComparer<T>
    {
        bool _equalsWith(T a, T b);
    }

    /// <summary>
    /// Shadows System.IEquatable&lt;T&gt; inside this namespace, so each IEquatable&lt;...&gt; in
    /// the base lists here means this one-method interface.
    /// </summary>
    public interface IEquatable<T>
    {
        bool equalsWith(T other);
    }

    public interface IEquation : IFunction
    {
        /// <summary>
        /// setCoefficients returns a bool; matrixX and matrixY take nullable inputs and return a
        /// matrix as nested lists.
        /// </summary>
        bool setCoefficients(List<double> coef);
        List<List<double>> matrixX(List<double?> xs);
        List<List<double>> matrixY(List<double?> ys);
    }

    /// <summary>
    /// Ties an error-bar item to its overlay view, a cartesian point view and an IVariability;
    /// _bindPointView and _updateData change that link and data, and _filtered can be set from
    /// outside.
    /// </summary>
    public interface IErrorBarCartesianOverlayItemView : ICartesianOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
    {
        IErrorBarCartesianOverlayView _errorBarOverlayView();
        bool _filtered { get; set; }
        ICartesianPointView _pointView();
        bool _attached();
        IVariability _varibility();
        void _bindPointView();
        void _updateData(IVariability varibility);
    }

    public interface IErrorBarCartesianOverlayView : ICartesianOverlayView, IOverlayView, IView, IQueryInterface, IIdentityView, IViewModel, IModel
    {
        /// <summary>
        /// Supplies the error-bar definition, a variability calculator, its groups, orientation
        /// flags and an annotation style.
        /// </summary>
        IErrorBarOverlayDefinition _erroBarDefinition();
        IVariabilityCalculator _calculator();
        bool _isYRelated();
        List<CartesianErrorBarGroup> _groups();
        bool _isVertical();
        IStyle _annotationStyle();
        ICartesianPlotView _getCartesianPlotView();
    }

    public interface IErrorBarOverlayDefinition : IOverlayDefinition
    {
        GrapeCity.DataVisualization.Options.IErrorBarOption _option { get; }
    }

    public interface IErrorBarOverlayItemModel : IOverlayItemModel, IViewModel, IModel, IQueryInterface
    {
        /// <summary>
        /// positive and negative are settable and nullable, while orientation is read-only.
        /// </summary>
        double? positive { get; set; }
        double? negative { get; set; }
        GrapeCity.DataVisualization.Options.ErrorBarOrientation orientation { get; }
    }

    public interface IErrorBarRadialCartesianOverlayItemView : IErrorBarCartesianOverlayItemView, ICartesianOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
    {
        /// <summary>
        /// The radial form exposes plus and minus shape prototypes, while the xy form at 492
        /// instead picks an axis by a bool.
        /// </summary>
        IShapePrototype _plus();
        IShapePrototype _minus();
        ICartesianGroupView _getCartesianGroupView();
    }

    public interface IErrorBarXyCartesianOverlayItemView : IErrorBarCartesianOverlayItemView, ICartesianOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
    {
        /// <summary>
        /// Takes the same kind of flag that _isYRelated at 466 returns on the overlay view.
        /// </summary>
        IAxisView _getAxisBy(bool isYRelated);
        ICartesianGroupView _getCartesianGroupView();
    }

    public interface IExpression
    {
        string _expression { get; }
    }

    public interface IExpressionSyntaxTree
    {
        /// <summary>
        /// Each syntax tree node reports its kind through _kind, which a consumer can check before
        /// casting to a narrower interface such as the one at 346.
        /// </summary>
        SyntaxTreeKind _kind { get; }
    }

    public interface IExpressionsLabelView : ILabelView, IView, IQueryInterface
    {
        List<Expression> expressions { get; }
        /// <summary>
        /// Lays out against a line of points and separate lists of x and y values.
        /// </summary>
        void _layout(IRender render, List<IPoint> line, List<double> xs, List<double> ys);
    }

    public interface IFieldSortDefinition : ISortDefinition, IEquatable<ISortDefinition>
    {
        IDataField _dataField { get; }
        GrapeCity.DataVisualization.Options.Aggregate _aggregate { get; }
    }

    public interface IFilter : IQueryInterface
    {
        /// <summary>
        /// Returns a bool for each value and key pair it is given.
        /// </summary>
        bool filter(object value, string key);
    }

    public interface IFilterBuilder : IQueryInterface
    {
        /// <summary>
        /// build takes no arguments, so any settings must already be held by the builder.
        /// </summary>
        IFilter build();
    }

    public interface IFilterDefinition
    {
        string _name { get; }
        string _type { get; }
    }

    public interface IFlexDvModel : IDvModel, IViewModel, IModel, IQueryInterface
    {
        /// <summary>
        /// Adds a control to the top-level model declared at 309.
        /// </summary>
        IControl control { get; }
    }

    public interface IFlushable : IQueryInterface
    {
        IReferenceGroupRenderEngineElement referenceGroupElement { get; }
        void flush();
    }

    /// <summary>
    /// Footer and header builder delegates (the header one at 648) each take the owning view and
    /// their own option type.
    /// </summary>
    public delegate IFooterView IFooterViewBuilderCallback(IDvView ownerView, GrapeCity.DataVisualization.Options.IFooterOption option);

    public interface IFunction
    {
        string type();
        /// <summary>
        /// Maps a nullable x to a nullable y; IEquation at 444 extends this with coefficients and
        /// matrices.
        /// </summary>
        double? y(double? x);
        Expression expression();
    }

    public interface IFunnelCartesianPointView : IBarXyCartesianPointView, IBarCartesianPointView, ICartesianPointView, IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel, IRectangleView, IBoundingRectangle, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy
    {
        /// <summary>
        /// The funnel polygon can be read and replaced; _refresh takes no arguments.
        /// </summary>
        _FunnelPolygon _getFunnelPolygon(); 
		void _setFunnelPolygon(_FunnelPolygon value);
		void _refresh();
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    public interface IGCESLabelShapePrototype : IRotatableLabelShapePrototype, ILabelShapePrototype, IShapePrototype
    {
        void _setImageShape(IImageInfo image);
    }

    public interface IGCESLineSmartLayouter
    {
        /// <summary>
        /// Only _init receives the label frames; _layout takes a draw callback and a render context
        /// but no labels.
        /// </summary>
        void _init(List<_BELROVANDataLabelFrame> labels, IRenderContext context);
        void _layout(ICallback draw, IRenderContext context);
    }

    public interface IBelrovanDataLabelDefinition : IDataLabelDefinition, IOverlayDefinition
    {
        /// <summary>
        /// Two data-label definitions with the same shape, each exposing its own option type.
        /// </summary>
        GrapeCity.DataVisualization.Options.IGCESDataLabelOption _option { get; }
    }

    public interface IBelrovanSwappedBarFloatingDataLabelDefinition : IDataLabelDefinition, IOverlayDefinition
    {
        GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption _option { get; }
    }

    public interface IGraphicsRender : IDisposable
    {
        ISurfaceRender defaultSurfaceRender();
    }

    public interface IGridLine : IQueryInterface
    {
        List<IGridLineModel> gridLines();
    }

    public interface IGridLineDisplayPolicy
    {
        /// <summary>
        /// Decides, from an axis position and a render context, whether grid lines are shown.
        /// </summary>
        bool _shouldDisplay(GrapeCity.DataVisualization.Options.AxisPosition axisPosition, IRenderContext context);
    }

    public interface IGridLineDisplayPolicyBuilder : IQueryInterface
    {
        IGridLineDisplayPolicy _buildGridLineDisplayPolicy();
    }

    public interface IGridLineModel : IViewModel, IModel, IQueryInterface
    {
        Orientation orientation { get; }
        bool isMajor { get; }
    }

    public interface IGridLineView : IView, IQueryInterface
    {
        double _tick { get; }
        /// <summary>
        /// Receives a list of doubles named for the other axis's line positions; this line's own
        /// value is read through _tick.
        /// </summary>
        void _unvisualizeGridline(List<double> otherAxisLinePositions);
    }

    public interface IGroupRenderEngineElement : IRenderEngineElementParent, IRenderEngineElement
    {
        /// <summary>
        /// A render element that is also a parent of elements, with a read-only class name.
        /// </summary>
        string className { get; }
    }

    public interface IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView : IXyCoordinateValueCartesianAnnotationOverlayItemView, ICartesianAnnotationOverlayItemView, IAnnotationOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel, ICartesianOverlayItemView, IInnerAndOutterRotateRectLayouter
    {
        _RectangleBoxTextSymbolAnnotation _rectangleBoxTextSymbolAnnotation();
    }

    /// <summary>
    /// Holds only a key; unlike System.Linq's IGrouping it is not enumerable, and System.Linq is
    /// not imported, so the names do not clash.
    /// </summary>
    public interface IGrouping<TKey>
    {
        TKey key { get; }
    }

    public interface IHLOCValue : IValue, IQueryInterface
    {
        /// <summary>
        /// value is typed as the interface itself, and each of the four prices is nullable, so any
        /// one can be absent.
        /// </summary>
        IHLOCValue value { get; }
        double? high { get; }
        double? low { get; }
        double? open { get; }
        double? close { get; }
    }

    public interface IHeaderFooterModel : IViewModel, IModel, IQueryInterface
    {
        string title { get; }
    }

    public delegate IHeaderView IHeaderViewBuilderCallback(IDvView ownerView, GrapeCity.DataVisualization.Options.IHeaderOption option);

    public interface IHierarchicalCategoryEncodingDefinition : ICategoryEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        List<IDataFieldDefinition> _dataFieldDefinitions { get; }
    }

    public interface IHierarchicalDetailEncodingDefinition : IDetailEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        List<IDataFieldDefinition> _dataFieldDefinitions { get; }
        ISortDefinition _dataSliceSortDefinition { get; }
    }

    public interface IHierarchicalEncodingsDefinition : IEncodingsDefinition
    {
        /// <summary>
        /// The hierarchical definition adds read-only detail and value lists; the context at 667
        /// has setters for the same two lists.
        /// </summary>
        List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; }
        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; }
    }

    public interface IHierarchicalEncodingsDefinitionContext : IEncodingsDefinitionContext
    {
        List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }
        List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
    }

    public interface IHierarchicalLegendEncodingDefinition : ILegendDefinition, IEquatable<ILegendDefinition>, IQueryInterface
    {
        List<IDataFieldDefinition> _dataFieldDefinitions { get; }
    }

    public interface IHierarchicalPlotDataModel : IPlotDataModel, IDataModel, IQueryInterface
    {
        IHierarchicalPlotDefinition _hierarchicalPlotDefinition();
        IRootHierarchicalPointDataModel _root();
    }

    public interface IHierarchicalPlotDefinition : IPlotDefinition
    {
        IHierarchicalEncodingsDefinition _encodingsDefinition { get; }
        IHierarchicalDetailEncodingDefinition _detailDefinition();
        IAggregateValueEncodingDefinition _valueDefinition();
    }

    public interface IHierarchicalPlotModel : IPlotModel, IViewModel, IModel, IQueryInterface
    {
        /// <summary>
        /// The plot model's tree starts at root; each point model at 705 has an int depth, a
        /// nullable value and a list of children.
        /// </summary>
        IHierarchicalPointModel root { get; }
    }

    public interface IHierarchicalPlotView : IPlotView, IView, IQueryInterface, IIdentityView, IViewModel, IModel
    {
        IHierarchicalPlotDefinition _getHierarchicalPlotDefinition();
        IHierarchicalPlotDataModel _getHierarchicalPlotDataModel();
        IHierarchicalPointView _getRootPointView();
        IHierarchicalPointViewLayoutPolicy _getPointViewLayoutPolicy();
        IStringFormatting _stringFormatting();
    }

    public interface IHierarchicalPointModel : IPointModel, IViewModel, IModel, IQueryInterface
    {
        string valueDefinition { get; }
        GrapeCity.DataVisualization.Options.DataValueType detail { get; }
        string name { get; }
        int depth { get; }
        double? value { get; }
        List<IHierarchicalPointModel> children { get; }
    }

    public interface IHierarchicalPointView : IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel
    {
        IHierarchicalPlotView _getHierarchicalPlotView();
        string _getName();
        void _traverseHierarchicalChildView<TContext>(ITraverseViewCallBack<IHierarchicalPointView, TContext> callback, TContext context) where TContext : ITraverseContext;
        void _traverseHierarchicalPointView<TContext>(ITraverseViewCallBack<IHierarchicalPointView, TContext> callback, TContext context) where TContext : ITraverseContext;
        bool _hasSelectedPointView();
        List<IHierarchicalPointView> _children { get; }
        /// <summary>
        /// Both the data value and the summary value return plain doubles, never null.
        /// </summary>
        double _getDataValue();
        double _getDataSummaryValue();
        int _depth();
        List<string> _path();
        GrapeCity.DataVisualization.Options.DataValueType _key();
    }

    public interface IHierarchicalPointViewLayoutPolicy
    {
        /// <summary>
        /// Filtering and the visual value used for layout are decided per point view; the builder
        /// at 738 receives a plain IPlotView.
        /// </summary>
        bool _shouldFilter(IHierarchicalPointView pointView);
        double _getLayoutVisualValue(IHierarchicalPointView pointView);
    }

    public interface IHierarchicalPointViewLayoutPolicyBuilder : IQueryInterface
    {
        IHierarchicalPointViewLayoutPolicy _buildHierarchicalPointViewLayoutPolicy(IPlotView plotView);
    }

    public interface IHitTestTraverseContext : ITraverseContext
    {
        /// <summary>
        /// The result is settable, so a traversal callback can store what it finds in the context
        /// it was handed.
        /// </summary>
        HitTestResult _hitTestResult { get; set; }
    }

    public interface IHlocPointView : IStockPointView, ICartesianPointView, IPointView, IView, IQueryInterface, IHoverView, IAdornerSelectingView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, ISupportLegendColorView, ISupportLegendShapeView, ISupportLegendSizeView, ISupportLegendLightnessView, ISupportLegendBackgroundColorView, IAnimationView, IViewModel, IModel, IRectangleView, IBoundingRectangle, ITemplateProxy, ITokenProxy, IIdentifierProxy, ITextFormatProxy
    {
        /// <summary>
        /// Six points, forming start and end pairs for a high-low segment, an open segment and a
        /// close segment.
        /// </summary>
        IPoint _highLowStart();
        IPoint _highLowEnd();
        IPoint _openStart();
        IPoint _openEnd();
        IPoint _closeStart();
        IPoint _closeEnd();
    }

    public interface IHlocStockValueEncodingDefinition : IValueEncodingDefinition, IIdentifierEncodingDefinition, IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        /// <summary>
        /// Four number field definitions, matching the four nullable values of IHLOCValue at 634.
        /// </summary>
        INumberDataFieldDefinition _highFieldDefinition { get; }
        INumberDataFieldDefinition _lowFieldDefinition { get; }
        INumberDataFieldDefinition _openFieldDefinition { get; }
        INumberDataFieldDefinition _closeFieldDefinition { get; }
    }

    public interface IHoverBehaviorPolicy
    {
        /// <summary>
        /// A comparer over views and a flag named for changing visual order; the builder at 772
        /// makes this policy from a plot definition.
        /// </summary>
        IComparer<IView> _visualViewOrderComparer { get; }
        bool _changeVisualViewOrder { get; }
    }

    public interface IHoverBehaviorPolicyBuilder : IQueryInterface
    {
        IHoverBehaviorPolicy _buildHoverBehaviorPolicy(IPlotDefinition plotDefinition);
    }

    public interface IHoverView : IView, IQueryInterface
    {
        /// <summary>
        /// Hover state is read through _isHover and written through _updateHover.
        /// </summary>
        bool _isHover();
        void _updateHover(bool value);
    }
}
