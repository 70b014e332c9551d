/*
 * Declares the public interfaces and one delegate that chart parts code against: colors, images,
 * identifier expressions, JSON writing, legends, line axes and series, matrices, axis scale
 * policies, text measurement and a path-based model proxy. No behaviour lives here, only
 * signatures. The legend members chain through builders: an ILegendDefinitionBuilder yields an
 * ILegendDefinition, which carries an ILegendDataModelBuilder that produces an ILegendDataModel,
 * and an ILegendViewBuilder turns that data model into an ILegendView. Layer, list, item, symbol
 * and label views then nest inside one another through their accessor methods. Most contracts also
 * extend IQueryInterface, so implementations can be asked for further interfaces.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using static System.Math;

using GrapeCity.DataVisualization.Options;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Adds hue, saturation and lightness as doubles on top of INativeColor; this contract fixes no
    /// range for them, so producers and consumers must agree on the scale.
    /// </summary>
    public interface IHslaNativeColor : INativeColor
    {
        double _hue { get; }
        double _saturation { get; }
        double _lightness { get; }
    }

    /// <summary>
    /// The single parameterless, void _loop method means any state the callback needs has to live
    /// in the implementing object itself.
    /// </summary>
    public interface IIFrameCallBack
    {
        void _loop();
    }

    /// <summary>
    /// Equality is declared against any IEncodingDefinition, not only identifier definitions, and
    /// the identifier and the display label are exposed as separate strings.
    /// </summary>
    public interface IIdentifierEncodingDefinition : IEncodingDefinition, IEquatable<IEncodingDefinition>
    {
        string _getIdentifier();
        string _getLabel();
    }

    public interface IIdentifierExpression : IExpression
    {
        string _identifier { get; }
    }

    public interface IIdentifierExpressionBuilder
    {
        /// <summary>
        /// Turns a raw expression string into an identifier expression whose _identifier property
        /// holds the resolved name.
        /// </summary>
        IIdentifierExpression build(string expression);
    }

    public interface IIdentifierExpressionSyntaxTree : IExpressionSyntaxTree
    {
        string _name { get; }
    }

    public interface IIdentifierProxy : IQueryInterface
    {
        /// <summary>
        /// Values come back as object, so callers must cast them to the type they expect.
        /// </summary>
        object getIdentifierValue(string identifier);
    }

    public interface IIdentityView : IView, IQueryInterface
    {
        string _id();
    }

    public interface IImageInfo
    {
        string src { get; }
        /// <summary>
        /// Width and height are nullable, so an image's size may be unknown; callers must not treat
        /// a missing size as zero.
        /// </summary>
        double? width { get; }
        double? height { get; }
    }

    public interface IImageInfoBuilder
    {
        /// <summary>
        /// Building takes the async resource pool alongside the source string, so the returned info
        /// can depend on resources held in that pool.
        /// </summary>
        IImageInfo buildImageInfo(string src, IAsyncResourcePool asyncResiurcePool);
    }

    public interface IImageOverlayItemModel : IOverlayItemModel, IViewModel, IModel, IQueryInterface
    {
        /// <summary>
        /// All size and angle values are nullable, so an overlay item may leave any of them unset
        /// while still giving a source.
        /// </summary>
        double? width { get; }
        double? height { get; }
        double? angle { get; }
        string source { get; }
    }

    public interface IImageProvider
    {
        IImageInfo getImageInfo(string src);
    }

    public interface IImageRenderEngineElement : IRenderEngineElement
    {
        IImageInfo image { get; }
        double left { get; }
        double top { get; }
        double width { get; }
        double height { get; }
        /// <summary>
        /// Opacity is the only settable member here; the image, position and size are read-only
        /// once the element exists.
        /// </summary>
        double? opacity { set; get; }
    }

    public interface IImageSymbol : ISymbol
    {
        IImageInfo image { get; }
    }

    public interface IInnerAndOutterRotateRectLayouter : IQueryInterface
    {
        /// <summary>
        /// Takes an inner and an outer rectangle shape and returns a single rectangle shape laid
        /// out from both.
        /// </summary>
        _RectangleShape layoutWithInnerAndOutterRotateRect(_RectangleShape inner, _RectangleShape outter);
    }

    public interface IInnerPlotAreaDefinition
    {
        List<ILayoutDefinition> _layoutDefinitions { get; }
    }

    public interface IIntersectionRegion : IRegion, IEquatable<IRegion>
    {
        /// <summary>
        /// Equality is declared against any IRegion, and the component regions are exposed as a
        /// list.
        /// </summary>
        List<IRegion> regions { get; }
    }

    public interface IIntervalHiddenAxisDefinition : IAxisDefinition, IQueryInterface
    {
        /// <summary>
        /// Major tick, minor tick and label intervals are separate doubles, so each kind of axis
        /// element can follow its own spacing.
        /// </summary>
        double _majorTickInterval { get; }
        double _minorTickInterval { get; }
        double _labelInterval { get; }
    }

	public interface IIntervalHiddenView : IView, IQueryInterface
	{
		/// <summary>
		/// Unlike most flags in these contracts, this one is settable, so outside code can switch
		/// interval hiding on a view after it is built.
		/// </summary>
		bool _intervalHidden { get; set; }
	}

	public interface IItemizedLegendContentView : ILegendContentView, IScrollableView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IRectangleViewMetrics
	{
		List<ILegendItemView> _legendItemViews();

		/// <summary>
		/// Returns the size of the content inside the view as an ISize, which is the same type
		/// _init takes.
		/// </summary>
		ISize calcInnerContentSize();

		_ItemizedLegendView _itemizedLegendView();

		void _init(ISize rect);
	}

    public interface IItemizedLegendDataModel : ILegendDataModel, IQueryInterface
    {
        List<_ItemizedLegendItemDataModel> _items();
    }

    /// <summary>
    /// The symbol and the option each have a get and set pair, while _applyOption is a separate
    /// call taking an option, so storing an option and applying one are distinct steps.
    /// </summary>
    public interface IItemizedLegendItemDataModel : IStyleLegendItem, IColorLegendItem, IQueryInterface
    {
        ILegendDataModel _legend { get; }

		/// <summary>
		/// Related plot definitions are looked up against a given plot area view rather than stored
		/// on the item.
		/// </summary>
		List<IPlotDefinition> _relatedPlotDefinition(IPlotAreaView plotAreaView);

        ILegendSymbolView _getSymbol();

        void _setSymbol(ILegendSymbolView symbol);

        string _title();

		ILegendItemOption _getOption();

        void _setOption(ILegendItemOption value);

		void _applyOption(ILegendItemOption option);

		ILegendItemLabelViewBuilder _getLegendItemLabelViewBuilder();

        /// <summary>
        /// _filtered is read-write, so a legend item's filtered state can be toggled from outside.
        /// </summary>
        bool _filtered { get;set; }
        IColor _color();
    }

    public interface IItemizedLegendModel : ILegendModel, IViewModel, IModel, IQueryInterface
    {
        List<ILegendItemModel> items { get; }
    }

    public interface IItemizedPointLegendItemDataModel : IItemizedLegendItemDataModel, IStyleLegendItem, IColorLegendItem, IQueryInterface
    {
        DataValueType _dataPointKey();

        List<IPointView> _getRelatedPointViews();
        /// <summary>
        /// Redeclares _color with the same signature as the inherited member; one implicit public
        /// implementation satisfies both, while explicit implementations could return different
        /// colors.
        /// </summary>
        IColor _color();
    }

    public interface IItemsGroupingKeyBuilder<TKey>
    {
        /// <summary>
        /// Items arrive as object, so implementations must type-test them before building a key of
        /// type TKey.
        /// </summary>
        TKey _buildGroupingKey(object item);
    }

    public interface IJsonSerializer
    {
        /// <summary>
        /// Writes a value through the given writer; the writer comes from the caller, not from the
        /// serializer.
        /// </summary>
        void _serialize(IJsonWriter jsonWriter, object value);
    }

    public interface IJsonSerializerContext
    {
        IJsonSerializerSettings _getJsonSerializerSettings();
        IJsonSerializer _getJsonSerializer();
    }

    public interface IJsonSerializerConverter
    {
        /// <summary>
        /// Pairs a test of whether a value is handled with the method that writes it; _writeJson
        /// gets a context that exposes both the settings and a serializer.
        /// </summary>
        bool _canConvert(object value);
        void _writeJson(IJsonWriter jsonWriter, object value, IJsonSerializerContext context);
    }

    public interface IJsonSerializerSettings
    {
        /// <summary>
        /// Four boolean switches, read through methods, that control null values, read-only fields,
        /// read-only properties and whether fields are included.
        /// </summary>
        bool _getIgnoreNullValues();
        bool _getIgnoreReadOnlyFields();
        bool _getIgnoreReadOnlyProperties();
        bool _getIncludeFields();
    }

    /// <summary>
    /// The writer is IDisposable, so its owner must dispose it; start and end calls for objects and
    /// arrays must be balanced, and a name must be written before each value inside an object, as
    /// JSON requires.
    /// </summary>
    public interface IJsonWriter : IDisposable
    {
        void _writeName(string name);
        void _writeValue(object value);
        void _writeStartObject();
        void _writeEndObject();
        void _writeStartArray();
        void _writeEndArray();
    }

    public interface IJunctionLayouter
    {
        /// <summary>
        /// Computes a junction point from a transform matrix and a PointAttachInfo.
        /// </summary>
        IPoint _getJunction(IMatrix matrix, PointAttachInfo info);
    }

    public interface ILabelAdjustmentPolicy
    {
        /// <summary>
        /// Returns nothing, so any adjustment has to be applied to the label itself, using its
        /// current rectangle and the limit rectangle.
        /// </summary>
        void adjustLabel(ILabelView label, IRectangle labelRectangle, IRectangle limitRectangle);
    }

    public interface ILabelShapePrototype : IShapePrototype
    {
        string _getText();
        void _setText(string value);
    }

    public interface ILabelView : IView, IQueryInterface
	{
		void _translate(double dx, double dy);
        IShape _shape();
    }

    public interface ILayer
    {
        void render(IRender render);
        /// <summary>
        /// A layer can both draw itself through an IRender and report hits for a point.
        /// </summary>
        HitTestResult hitTest(IPoint point);
    }

    public interface ILayoutDefinition : IDefinition
    {
        List<IPlotOption> _plotOptions { get; }

        /// <summary>
        /// A layout definition creates its own view and is handed the owning list view when doing
        /// so.
        /// </summary>
        ILayoutView _createView(ILayoutListView ownerView);
    }

    public interface ILayoutDefinitionBuilder : IQueryInterface
    {
        ILayoutDefinition _buildLayoutDefinition(IDefinition definition, ILayoutEncodingOption option, List<IPlotOption> plotOptions, List<IAxisOption> axisOptions);
    }

    public interface ILayoutListView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IIdentityView, IDisposable
    {
        IPlotAreaView _getPlotAreaView();
        List<ILayoutView> _getLayoutViews();
    }

    /// <summary>
    /// A generic factory that a definition of type TDefinition can use to build a layout view under
    /// a given owner list view.
    /// </summary>
    public delegate ILayoutView ILayoutViewBuilderCallback<TDefinition>(ILayoutListView ownerView, TDefinition definition);

    public interface ILayoutView : IView, IQueryInterface, IIdentityView, IDisposable, IViewModel, IModel
    {
        ILayoutDefinition _getDefinition();
        IPlotAreaView _getPlotAreaView();
        bool _hasSelection();
        /// <summary>
        /// Traversal takes a callback and a context whose type must implement ITraverseContext, so
        /// shared state travels in the context instead of in closures.
        /// </summary>
        void _traversePlotView<TContext>(ITraverseViewCallBack<IPlotView, TContext> callback, TContext context) where TContext : ITraverseContext;
        List<IPlotsPaneModel> _plotsPaneViews();
        void _loadDataSource(IDataSource dataSource);
        List<IPlotView> _findAllPlotViews();
        /// <summary>
        /// _layout places views within a rectangle using the render and render context, while
        /// _layoutData takes no arguments.
        /// </summary>
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        void _layoutData();
    }

    public interface ILegendAdopter
    {
        /// <summary>
        /// Applies a legend data model to a plot area view and returns nothing, so its effect shows
        /// only through those two objects.
        /// </summary>
        void _apply(IPlotAreaView plotAreaView, ILegendDataModel legend);
    }

    public interface ILegendAdopterBuilder : IQueryInterface
    {
        ILegendAdopter _buildLegendAdopter(IPlotDefinition plotDefinition);
    }

    public interface ILegendContentView : IScrollableView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IRectangleViewMetrics
    {
        ILegendView _legendView();
        ISize _enlarge();
        void _restore();
        bool _intersectWith(_RectangleShape rotatedRectangle);
        Orientation _orientation();
    }

    public interface ILegendDataModel : IQueryInterface
    {
        ILegendAdopter _adopter { get; }
        ILegendOption _option { get; }
        List<string> _labels { get; }

        string _visualType();
        int _kind();
        bool _getAvailable();
        ILegendDefinition _getDefinition();

		/// <summary>
		/// Related plot views are found against a supplied plot area view, and _refresh takes the
		/// same kind of argument.
		/// </summary>
		List<IPlotView> _findRelatedPlotViews(IPlotAreaView plotAreaView);
        void _refresh(IPlotAreaView plotAreaView);
    }

    public interface ILegendDataModelBuilder
    {
        ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy);
    }

    public interface ILegendDataPointsPolicy : IQueryInterface
    {
        /// <summary>
        /// The policy picks point views from a plot area for a given legend data model; its builder
        /// creates the policy from that same data model.
        /// </summary>
        List<IPointView> _getPointViews(IPlotAreaView plotArea, ILegendDataModel legendDataModel);
    }

    public interface ILegendDataPointsPolicyBuilder : IQueryInterface
    {
        ILegendDataPointsPolicy _buildDataPointsPolicy(ILegendDataModel legendDataModel);
    }

    public interface ILegendDefinition : IEquatable<ILegendDefinition>, IQueryInterface
    {
        /// <summary>
        /// Each definition carries the builder that produces its data model, which links a
        /// definition to its data model.
        /// </summary>
        IPlotDefinition _plotDefinition { get; }
        LegendType _legendType { get; }
        string _legendVisualType { get; }
        string _label { get; }
        string _format { get; }
        ILegendDataModelBuilder _legendDataModelBuilder { get; }
        ISortDefinition _sortDefinition { get; }
    }

    public interface ILegendDefinitionBuilder : IQueryInterface
    {
        /// <summary>
        /// Building a definition needs the plot definition, encoding option, adopter, encodings
        /// context and plugin option together.
        /// </summary>
        ILegendDefinition _buildLegendDefinition(IPlotDefinition plotDefinition, IEncodingOption option, ILegendAdopter adopter, IEncodingsDefinitionContext context, IConfigPluginOption pluginOption);
    }

    public interface ILegendDefinitionsMerger
    {
        /// <summary>
        /// Collapses a list of definitions into a single definition.
        /// </summary>
        ILegendDefinition _merge(List<ILegendDefinition> definitions);
    }

    public interface ILegendInitializer
    {
        void _init();
    }

    public interface ILegendInitializerBuilder : IQueryInterface
    {
        /// <summary>
        /// The initializer is built with the plot area view and legend, so its parameterless _init
        /// works on objects it already holds.
        /// </summary>
        ILegendInitializer _buildLegendInitializer(IPlotAreaView plotAreaView, ILegendDataModel legend);
    }

    public interface ILegendItemLabelView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IHoverView, IRectangleViewMetrics, ILegendItemLabelModel, IViewModel, IModel, IShapeModel
    {
        TextOverflow _textOverflow();
    }

	public interface ILegendItemLabelModel : IViewModel, IModel, IQueryInterface
	{
		string text { get; }
	}

	public interface ILegendItemLabelViewBuilder
    {
        ILegendItemLabelView _buildLegendItemLabelView(ILegendItemView ownerView);
    }

	public interface ILegendItemModel : IViewModel, IModel, IQueryInterface
	{
		string title { get; }

		/// <summary>
		/// Size is nullable, while visible, selected and hover are settable flags that let outside
		/// code change an item's state.
		/// </summary>
		double? size { get; }

		IColor color { get; }

		string shape { get; }

		ILegendItemLabelModel label { get; }

		ILegendItemSymbolModel symbol { get; }

		bool visible { get; set; }

		bool selected { get; set; }

		bool hover { get; set; }

		List<IViewModel> relatedModels();
	}

	public interface ILegendItemSortValuePolicy
    {
        /// <summary>
        /// Builds a DataValueType sort key for one item according to the sort definition; the
        /// sorting policy below returns a list of the item views.
        /// </summary>
        DataValueType _buildSortValue(IItemizedLegendItemDataModel item, ISortDefinition sortDefinition);
    }

    public interface ILegendItemSortValuePolicyBuilder : IQueryInterface
    {
        ILegendItemSortValuePolicy _buildSortValuePolicy();
    }

    public interface ILegendItemSortingPolicy : IQueryInterface
    {
        List<ILegendItemView> sort(IPlotAreaView plotAreaView, List<ILegendItemView> itemViews, ILegendOption option);
    }

    public interface ILegendItemSortingPolicyBuilder : IQueryInterface
    {
        ILegendItemSortingPolicy build(ILegendDataModel legend);
    }

    public interface ILegendItemView : IView, IQueryInterface, IHoverView, ISelectingView, IRectangleViewMetrics, ILegendItemModel, IViewModel, IModel, IShapeModel
    {
        /// <summary>
        /// Item and symbol sizes are settable ISize values, so layout code can write measured sizes
        /// back onto the item.
        /// </summary>
        ISize itemSize { get; set; }
        ISize symbolSize { get; set; }
        IItemizedLegendItemDataModel _data { get; }

        ILegendView _getLegendView();
		IRectangle _rectangle();
        IRectangle _symbolRectangle();
        TextOverflow _textOverflow();
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
        void _initWithOption(ILegendItemOption option);
        IMargin _itemMargin();
        ITextStyleOption _textStyle();
        void _setFilteredOutLabelStyleByOption(ITextStyleOption option);
        IStyle _getFilteredOutLabelStyle();
        /// <summary>
        /// The filtered-out symbol style is a settable property, while the filtered-out label style
        /// is set from a text style option and read back as an IStyle.
        /// </summary>
        IStyle _filteredOutSymbolStyle { get; set; }
    }

    public interface ILegendLayerDefinition
    {
        /// <summary>
        /// Separate builders are provided for the front and back legend layer views, next to the
        /// builder for the legends themselves.
        /// </summary>
        ILegendLayerViewBuilder _frontLegendLayerViewBuilder { get; }
        ILegendLayerViewBuilder _backLegendLayerViewBuilder { get; }
        ILegendViewBuilder _getLegendViewBuilder();
    }

    public interface ILegendLayerDefinitionBuilder : IQueryInterface
    {
        ILegendLayerDefinition _buildLegendLayerDefinition(IConfigPluginOption pluginOption);
    }

    public interface ILegendLayerView : IView, IQueryInterface, IDisposable
    {
        IPlotAreaView _getPlotAreaView();
        List<ILegendView> _getLegendViews();
        /// <summary>
        /// Unlike the void _layout methods elsewhere, this one returns a rectangle to its caller.
        /// </summary>
        IRectangle _layout(IRender render, IRectangle rectangle, IRenderContext context);
    }

    public interface ILegendLayerViewBuilder
    {
        ILegendLayerView _buildLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews);
    }

    public interface ILegendListView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IDisposable
    {
        ILegendLayerView _getLegendLayerView();
        List<ILegendView> _legendViews();

        /// <summary>
        /// Group width and maximum group width are nullable, so a list may have neither limit.
        /// </summary>
        double? _groupWidth();
        double? _groupMaxWidth();
    }

    public interface ILegendListViewBuilder
    {
        ILegendListView _buildLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews);
    }

    public interface ILegendListViewLayouter
    {
        /// <summary>
        /// push takes a view and its rectangle, while layout takes nothing, so layout can only work
        /// on what earlier push calls gave it; push must come first.
        /// </summary>
        void push(ILegendView view, IRectangle legendRect);
        void layout();
    }

    public interface ILegendMergePolicy : IQueryInterface
    {
        /// <summary>
        /// Merging takes the concrete _LegendOptionPickPolicy, whereas ILegendModelBuilder._build
        /// takes the ILegendOptionPickPolicy interface.
        /// </summary>
        List<ILegendDataModel> _merge(List<ILegendDataModel> legends, _LegendOptionPickPolicy optionDispatcher);
    }

    public interface ILegendMergePolicyBuilder : IQueryInterface
    {
        ILegendMergePolicy _buildLegendMergePolicy(List<ILegendDataModel> legends);
    }

    public interface ILegendModel : IViewModel, IModel, IQueryInterface
    {
        string title { get; }

        double kind { get; }
    }

    public interface ILegendModelBuilder : IQueryInterface
    {
        List<ILegendDataModel> _build(ILegendOptionPickPolicy optionDispatcher);
    }

    public interface ILegendOptionPickPolicy
    {
        /// <summary>
        /// An option is chosen by plot name together with legend type.
        /// </summary>
        ILegendOption _getOption(string plotName, LegendType type);
    }

    public interface ILegendOverlayDefinition
    {
        ILegendDefinition _legendOverlayDefinition { get; }
    }

    public interface ILegendSymbolColorBuilder
    {
        IColor _buildLegendSymbolColor(ILegendSymbolView legendSymbolView);
    }

    public interface ILegendSymbolStyleBuilder
    {
        /// <summary>
        /// isSymbol defaults to false when omitted.
        /// </summary>
        IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol = default);
    }

    public interface ILegendSymbolView
    {
        ILegendSymbolColorBuilder _colorBuilder { get; }

        bool _showSymbol();
        ILegendItemView _legendItemView();
        IPlotDefinition _getPlotDefinition();
        void _setPlotDefinition(IPlotDefinition value);

        IDataPointStyleOption _getDataPointStyleOption();
        ISelectionStyleOption _getSelectedStyle();
        ISelectionStyleOption _getUnselectedStyle();

        ITextStyleOption _getTextStyle();

        void _bindLegendItem(ILegendItemView item);

        /// <summary>
        /// The symbol's size is measured from a render and a single size value, and the result is
        /// an ISize.
        /// </summary>
        ISize _measureSymbolSize(IRender render, double size);

        void render(IRender render, IRectangle rectangle, IRenderContext context);
    }

    public interface ILegendSymbolViewBuilder
    {
        ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition);

        /// <summary>
        /// Supplies an equality comparer for IPlotConfigOption values, so callers can compare plot
        /// config options by the rule the builder defines.
        /// </summary>
        IEqualityComparer<IPlotConfigOption> _plotConfigOptionUsageEqualityComparer { get; }
    }

    public interface ILegendTitleView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IRectangleViewMetrics, ILabelView, ILegendTitleModel, IViewModel, IModel, IShapeModel
    {
        TextOverflow _textOverflow();
    }

    public interface ILegendTitleModel : IViewModel, IModel, IQueryInterface
    {
        string title { get; }
    }

    public interface ILegendView : IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IRectangleViewMetrics, IScrollableContainerOwner, IDisposable, ILegendModel, IViewModel, IModel, IShapeModel
    {
        ILegendOption _option { get; }

        LegendPosition _position();
        Position _labelPosition();
        IMarginOption _margin();

        Orientation _orientation();

        IColor _iconColor();

        ILegendContentView _contentView();
        ILegendListView _legendListView();
        IPlotAreaView _getPlotAreaView();
        void _internalParentView(ILegendListView parent);
        ILegendsOption _legendsOption();
        bool _isVertical();
        bool _canScroll();

        /// <summary>
        /// Reports the size of the scrollable content, alongside _canScroll.
        /// </summary>
        ISize _getScrollContentSize();

        void _refresh();

        ILegendDefinition _getDefinition();
    }

    public interface ILegendViewBuilder : IQueryInterface
	{
		ILegendView _buildLegendView(IPlotAreaView plotAreaView, ILegendDataModel legend);
	}

    public interface ILegendViewLayouter
    {
        /// <summary>
        /// Horizontal and vertical layout each take the whole list of legend rectangles at once.
        /// </summary>
        void layoutHorizontal(List<_LegendRect> legends);
        void layoutVertical(List<_LegendRect> legends);
    }

    public interface ILexer
    {
        /// <summary>
        /// _token reads the current token, and the void _nextToken advances, so the lexer keeps its
        /// position as internal state.
        /// </summary>
        IToken _token();
        void _nextToken();
    }

    public interface ILineAnnotationDefinition : IAnnotationOverlayDefinition, IOverlayDefinition, ILegendOverlayDefinition
    {
        ILineOverlayOption _getLineOverlayOption();
    }

    public interface ILineAreaSeriesConfig : ISeriesConfig
    {
        /// <summary>
        /// lineAspect can be both read and set on the config.
        /// </summary>
        LineAspect lineAspect { get; set; }
    }

    public interface ILineAttachInfo
    {
        IPoint start { get; set; }

        IPoint end { get; set; }
    }

    public interface ILineAxisLabelView : IAxisTickLabelView, IAxisLabelView, ILabelView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IAxisLabelModel, IViewModel, IModel, ITickValueModel
    {
        void _setClipping(IRegion clipping);
    }

    public interface ILineAxisView : IAxisView, IView, IQueryInterface, IIdentityView, IAxisModel, IViewModel, IModel, ITickValueModelBuilder
    {
        double _getSuggestHeight(double height);
        /// <summary>
        /// The force variants return nullable doubles, so a null result means no forced size and
        /// must not be read as zero; the suggest variants always return a number.
        /// </summary>
        double? _getForceMaxHeight(double height);
        double? _getForceHeight(double height);

        double _getSuggestWidth(double width);
        double? _getForceMaxWidth(double width);
        double? _getForceWidth(double width);

        /// <summary>
        /// suggestedSize defaults to null when omitted.
        /// </summary>
        double _getTitleHeight(IRender render, ISize suggestedSize = null);

        ISize _measureLabelSize(IRender render, ISize suggestedSize, IAxisTickLabelView label);
        ISize _measureMaxLabelSize(IRender render, ISize suggestedSize);

        Position getViewPosition();
        Position getLabelPosition();

        bool _isLabelViewsOverlapped();
        double _getLayoutCount();
        double _autoChangeAngle();
        /// <summary>
        /// The automatic overflow result is nullable, while the automatic angle always returns a
        /// number.
        /// </summary>
        TextOverflow? _autoChangeOverflow();
        double? _getAxisLinePosition(IRender render);

        double _getLeftMargin();
        /// <summary>
        /// Each margin setter takes a nullable double but its getter returns a plain double, so the
        /// getter always yields a number even after null was set.
        /// </summary>
        void _setLeftMargin(double? value);
        double _getRightMargin();
        void _setRightMargin(double? value);
        double _getTopMargin();
        void _setTopMargin(double? value);
        double _getBottomMargin();
        void _setBottomMargin(double? value);

        IRectangle _plotRect();
        bool _hasOtherSide();

        List<_RectangleShape> _getLayoutLineShapes();
    }

    public interface ILineCartesianSeriesView : ICartesianSeriesView, ISeriesView, IView, IQueryInterface, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
    {
        List<ISymbolCartesianPointView> _getSymbolCartesianPointViews();

        LineAspect lineAspect { get; set; }

        List<IShape> _shapes();

        /// <summary>
        /// Finds the shape segment for a point.
        /// </summary>
        IShapeSegment _findSegment(IPoint point);

        double _getSeriesSegmentLength();

        void _traverseSeriesSegment<TContext>(ITraverseSeriesSegmentCallBack<IStyleSplitSeriesCurve, TContext> callback, TContext context) where TContext : ITraverseContext;
    }

    public interface ILineCoordinateValues : IQueryInterface
    {
        ICoordinateValue _start();

        ICoordinateValue _end();
    }

    public interface ILineOverlayItemModel : IOverlayItemModel, IViewModel, IModel, IQueryInterface
    {
        string start { get; }
        string end { get; }
    }

    public interface ILineParalleSeriesView : IParallelSeriesView, ISeriesView, IView, IQueryInterface, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
	{
		/// <summary>
		/// Connecting lines are drawn from a list of style-split series curves passed in by the
		/// caller.
		/// </summary>
		void _renderConnectingLines(IRender render, IRenderContext context, List<IStyleSplitSeriesCurve> seriesCurves);

        double _getSeriesSegmentLength();

        void _traverseSeriesSegment<TContext>(ITraverseSeriesSegmentCallBack<IStyleSplitSeriesCurve, TContext> callback, TContext context) where TContext : ITraverseContext;
    }

    public interface ILineParallelAxisView : ILineAxisView, IAxisView, IView, IQueryInterface, IIdentityView, IAxisModel, IViewModel, IModel, ITickValueModelBuilder, IParallelAxisView
    {
        IRectangle _getAxisLineRectangle();
    }

    public interface ILineRenderEngineElement : IRenderEngineElement
    {
        /// <summary>
        /// The two endpoints are read-only; only the stroke settings can change after the element
        /// is created.
        /// </summary>
        double x1 { get; }
        double y1 { get; }
        double x2 { get; }
        double y2 { get; }

        double? strokeOpacity { get; set; }
        IColor stroke { get; set; }
        double? strokeWidth { get; set; }
        string strokeDasharray { get; set; }
        bool? scalingStroke { get; set; }
    }

    public interface ILineSeriesGraphicShapeView : ISeriesGraphicShapeView
    {
        void _traverseCurveSegment<TContext>(ITraverseSeriesCurveSegmentCallBack<ISeriesCurveSegment, TContext> callback, TContext context) where TContext : ITraverseContext;

        void _renderSeriesGraphicShape(IRender render, IRenderContext context, List<ISeriesCurveSegment> seriesShape);
    }

    public interface ILineStringMetricsResult : ICloneable<ILineStringMetricsResult>
    {
        string text { get; }
        ISize size { get; }
    }

    public interface ILineToPathCommand : IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        double x { get; }
        double y { get; }
    }

    public interface ILineTransformInfo : ITransformInfo, IEquatable<ITransformInfo>, ICloneable<ITransformInfo>
    {
        IPoint _getStart();
        IPoint _getEnd();

        void _updateLocation(IPoint start, IPoint end);
    }

    public interface ILinearAxisScalePolicy : IAxisScalePolicy, IQueryInterface
    {
        /// <summary>
        /// calculateCustomMinMax takes both the data range and custom bounds, and its two flags
        /// choose whether the actual minimum or maximum is used.
        /// </summary>
        IDataDomain calculateMinMax(double? min, double? max);
        IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax, bool useActualMin, bool useActualMax);
        IDataDomain adjustMinMaxByOrigin(double min, double max, double origin);
        /// <summary>
        /// The nice bounds and the tick list take the major unit as input, and calculateMajorUnit
        /// derives that unit from a range and a tick number.
        /// </summary>
        double calculateNiceMax(double max, double majorUnit);
        double calculateNiceMin(double min, double majorUnit);
        double calculateMajorUnit(double range, double tickNumber);
        /// <summary>
        /// Tick generation accepts nullable bounds together with a unit and a precision.
        /// </summary>
        List<double> calculateTicks(double? min, double? max, double unit, double precision);
        IDataDomain calculateValueRange(double min, double max);
    }

    public interface ILinearGradientColor : IColor, IEquatable<IColor>
    {
        GradientUnits gradientUnits{ get; }

        double x1 { get; }
        double y1 { get; }
        double x2 { get; }
        double y2 { get; }

        List<IColorStop> colorStops { get; }

        /// <summary>
        /// Besides the two end points, a degree is exposed for the gradient direction.
        /// </summary>
        double degree { get; }
    }

    public interface ILinearGradientColorScale
    {
        double _getMinimum();

        double _getMaximum();

        List<IColorStop> _getRange();

        /// <summary>
        /// The domain is updated with nullable bounds while the range is replaced by a list of
        /// color stops.
        /// </summary>
        void _updateDomain(double? minimum, double? maximum);

        void _updateRange(List<IColorStop> value);

        IColorStop _scaleValue(double value);

        List<IColorStop> _calculateColorStopsOfRange(double start, double end);

		/// <summary>
		/// _reversed is settable, so the scale's direction can be flipped after it is built.
		/// </summary>
		bool _reversed { get; set; }
    }

    public interface ILinearLegendDataModel : ILegendDataModel, IQueryInterface
    {
        ILinearGradientColorScale _linearScale();

		IValueColorProvider _getColorProvider();

        IColor _getColorByPoint(IPointView pointView);

        List<double> _ticks();

        /// <summary>
        /// A linear color is produced for a given degree.
        /// </summary>
        ILinearGradientColor _linearColor(double degree);

        string _format();
    }

    public interface ILinearLightnessLegendDataModel: ILegendDataModel, IQueryInterface
    {
        double? _getLightnessByPoint(IPointView pointView);
    }

    /// <summary>
    /// T is constrained to IEquation, and the regression returns both the equation and its
    /// R-squared value.
    /// </summary>
    public interface ILinearRegression<T> where T : IEquation
    {
        T equation();

        _RSquare rSquare();
    }

    public interface ILinearSizeLegendDataModel : ILegendDataModel, IQueryInterface
    {
        double? _getSizeByPoint(IPointView pointView);
    }

    public interface ILinesRenderEngineElement : IRenderEngineElement
    {
        /// <summary>
        /// Coordinates are held as two parallel lists, xs and ys.
        /// </summary>
        List<double> xs { get; }
        List<double> ys { get; }

        double? strokeOpacity { get; set; }
        IColor stroke { get; set; }
        double? strokeWidth { get; set; }
        string strokeDasharray { get; set; }
        bool? scalingStroke { get; set; }
    }

    public interface ILiteralExpressionSyntaxTree : IExpressionSyntaxTree
    {
        Object _value { get; }
    }

    public interface ILoadDataSource : IQueryInterface
    {
        void _loadDataSources(IDataSourceDictionary dataSources);
    }

    public interface ILogAxisScalePolicy : IAxisScalePolicy, IQueryInterface
    {
        IDataDomain calculateMinMax(double? min, double? max);
        /// <summary>
        /// Unlike the linear policy, the nice bounds here take a log base and return nullable
        /// doubles, and the major and minor ticks come from separate generators.
        /// </summary>
        IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax);
        IDataDomain adjustMinMaxByOrigin(double min, double max, double origin);
        double? calculateNiceMax(double max, double logBase);
        double? calculateNiceMin(double min, double logBase);
        List<double> generateMajorTicks(double min, double max, double logBase, double majorUnit);
        List<double> generateMinorTicks(double min, double max, double logBase, double minorUnit);
        IDataDomain calculateValueRange(double min, double max);
    }

    public interface IMargin
    {
        double left { get; set; }
        double top { get; set; }
        double right { get; set; }
        double bottom { get; set; }
    }

    public interface IMatrix : ICloneable<IMatrix>
    {
        /// <summary>
        /// The matrix keeps its coefficients in a list of doubles and is cloneable.
        /// </summary>
        List<double> values { get; }

        void reset();

        IMatrix invert();

        /// <summary>
        /// Most transform methods return nothing, so they change the matrix itself, while invert
        /// returns a matrix.
        /// </summary>
        void transform(IMatrix matrix);

        /// <summary>
        /// offsetY, scaleY, rotate's center and transformPoint's output are optional parameters
        /// that default to null.
        /// </summary>
        void translate(double offsetX, double? offsetY = null);

        void rotate(double angle, IPoint center = null);

        void scale(double scaleX, double? scaleY = null);

        void skew(double skewX, double skewY);

        void skewX(double angle);

        void skewY(double angle);

        void shear(double shearX, double shearY);

        IPoint transformPoint(double x, double y, IPoint output = null);
    }

    public interface IMatrixTransformInfo : ITransformInfo, IEquatable<ITransformInfo>, ICloneable<ITransformInfo>
    {
        /// <summary>
        /// Rotation and the two scale factors have setters, while skew can only be read; init is a
        /// separate parameterless call.
        /// </summary>
        double _getRotation();
        void _setRotation(double value);
        double _getScaleX();
        void _setScaleX(double value);
        double _getScaleY();
        void _setScaleY(double value);
        double _getSkewX();
        double _getSkewY();

        void init();
    }

    public interface IMeasureMultiLineStringRenderApi : IRenderApi
    {
        IStringWrapPolicy wordWrapPolicy { get; }

        /// <summary>
        /// Multi-line measurement takes a width limit, an overflow mode and a list of separator
        /// strings, alongside the word wrap policy exposed by the API.
        /// </summary>
        IMultiLineStringMetricsResult measureMultiLineString(IRenderEngine renderEngine, string s, double limit, TextOverflow overflow, List<string> separators);
    }

    public interface IMeasureSingleLineStringRenderApi : IRenderApi
    {
        /// <summary>
        /// Single-line measurement returns only a size, with no wrapping inputs.
        /// </summary>
        ISize measureSingleLineString(IRenderEngine renderEngine, string s);
    }

    public interface IMergedLegendDataModel : ILegendDataModel, IQueryInterface
    {
        List<ILegendDefinition> _definitions { get; }
    }

    public interface IModelProxy : IQueryInterface
    {
        /// <summary>
        /// Values are read and written by string path; onlyCheckProxy defaults to false, and reads
        /// return a PropertyValueResult rather than the raw value.
        /// </summary>
        PropertyValueResult get(string path, bool onlyCheckProxy = false);
        void set(string path, object value);
    }
}
