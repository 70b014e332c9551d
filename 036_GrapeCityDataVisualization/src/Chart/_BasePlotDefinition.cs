/*
 * Builds and holds everything one plot needs. The constructor reads options, schema, builders and
 * plugins from the layout definition and the plot option. From these it derives palette and value
 * colors, legend helpers, encodings, an optional inner point-plot area, a color iterator, an
 * ordered list of symbol providers and a hover policy. Subclasses supply the empty encodings, the
 * data-model type and the coordinate-system type. Overlay definitions, data-label definitions, the
 * default style and the data-bound symbol provider are built on first request and then cached.
 * Almost every member has a private setter, so only the coordinate-system definition can be
 * reassigned from outside.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 绘图方式定义
    /// </summary>
    public abstract class _BasePlotDefinition<TLayoutDefinition, TEncodingsDefinition>
                : IPlotDefinition
        where TLayoutDefinition : ILayoutDefinition
        where TEncodingsDefinition : IEncodingsDefinition
    {
        /// <summary>
        /// 坐标系定义，用于渲染和绑定
        /// 相同的绘图方式，可能有不同的坐标系，比如雷达和直角坐标
        /// </summary>
        private ICoordinateSystemDefinition _cs;

        private List<IOverlayDefinition> _overlayDefinitions1;
        private List<IDataLabelDefinition> _dataLabelDefinitions1;
        /// <summary>
        /// Cache for the data-bound symbol provider. It is filled on the first call to
        /// _getSymbolWithDataDefinition, which the constructor triggers, and becomes the first
        /// entry of the provider list.
        /// </summary>
        private ISymbolDefinitionProvider _symbolWithDataDefinition;
        private List<ISymbolDefinitionProvider> _symbolDefinitionProviderList;
        private IStyle _style;
        /// <summary>
        /// Plot-level palette provider. It is null when the plot option has no palette or the
        /// palette yields no colors; in that case _paletteColorProvider falls back to the layout's
        /// provider.
        /// </summary>
        private IPaletteColorProvider _pColor;
        /// <summary>
        /// Built only from _pColor, so it is null whenever _pColor is null; it does not fall back
        /// to the layout palette.
        /// </summary>
        private IColorIterator _colorController;
        protected readonly TLayoutDefinition _layoutDefinition;
        private TEncodingsDefinition _encodingsDefinition1;
        private ILegendSymbolViewBuilder _legendSymbolViewBuilder1;
        private ILegendAdopter _legendAdopter1;
        private Options.IConfigOption _dvConfigOption1;
        private Options.IPlotAreaOption _plotAreaOption1;
        private Options.IPlotConfigOption _plotConfigOption1;
        private PluginCollection _pluginCollection1;
        private IValueColorProvider _valueColorProvider1;
        private IImageProvider _imageProvider1;
        private IDataSchema _dataSchema1;
        private IPlotDataBuilder _plotDataBuilder1;
        private IPlotViewBuilder _plotViewBuilder1;
        private IHoverBehaviorPolicy _hoverBehaviorPolicy1;
        private Options.IPlotOption _plotOption1;
        private List<Options.IAxisOption> _axisOptions1;
        private IInnerPlotAreaDefinition _plotAreaDefinitionOfPoint;

        /// <summary>
        /// 创建空的编码定义
        /// </summary>
        protected abstract TEncodingsDefinition _createEmptyEncodingsDefinition();

        /// <summary>
        /// 数据类型
        /// </summary>
        public abstract string _getDataModelType();

        /// <summary>
        /// 坐标系类型
        /// cartesian,polar,...
        /// </summary>
        public abstract string _getCoordinateSystemType();


        /// <summary>
        /// Order matters here. The plugin collection, image provider and plot config are stored
        /// before the symbol providers and hover policy are built, because both read them. The
        /// palette provider is created before the color iterator that wraps it. The layout
        /// definition and the option are dereferenced directly, so both must be supplied.
        /// </summary>
        public _BasePlotDefinition(TLayoutDefinition layoutDefinition = default, IDataSchema schema = default,
                Options.IPlotOption option = default, IPlotViewBuilder plotViewBuilder = default, IPlotDataBuilder plotDataBuilder = default,
                IEncodingsDefinitionBuilder<TEncodingsDefinition> encodingsDefinitionBuilder = default,
                ILegendSymbolViewBuilder legendSymbolViewBuilder = null, ILegendAdopter legendAdopter = null)
        {
            // Starts as an empty list, so the getter never returns null.
            _axisOptions = new List<Options.IAxisOption>();

            _imageProvider = layoutDefinition._imageProvider;
            _pluginCollection = layoutDefinition._pluginCollection;

            _layoutDefinition = layoutDefinition;
            _dvConfigOption = layoutDefinition._dvConfigOption;

            _plotViewBuilder = plotViewBuilder;

            _plotAreaOption = layoutDefinition._plotAreaOption;
            _plotConfigOption = option.config;
            // The value color provider is created with the layout's provider as parent. When this
            // plot's palette has no value entries, the layout's provider is kept unchanged.
            _pColor = _createPaletteColorProvider(option.config.palette);
            _valueColorProvider = _createValueColorProvider(layoutDefinition._valueColorProvider, option.config.palette);
            _dataSchema = schema;

            _plotDataBuilder = plotDataBuilder;

            _plotOption = option;

            // Without a supplied builder, a _LegendSymbolViewBuilder is created with the fixed
            // arguments false and true.
            if (legendSymbolViewBuilder == null)
                _legendSymbolViewBuilder = new _LegendSymbolViewBuilder(false, true);   //默认
            else
                _legendSymbolViewBuilder = legendSymbolViewBuilder;

            var builder = _BuildInLegendAdopterBuilderCollection
                ._defaultBuilders()
                ._legendAdopters(this, layoutDefinition._plotAreaOption.plugins, layoutDefinition._pluginCollection);

            // An adopter found among the built-in builders and the plot area plugins takes
            // precedence. The legendAdopter argument is used only when that lookup returns null.
            _legendAdopter = builder ?? legendAdopter;

            // With no encodings in the option, the subclass supplies an empty definition.
            // Otherwise the builder receives this instance before the point-plot area, color
            // iterator, symbol providers and hover policy are assigned below, so those members are
            // still null while it runs. After this step, a non-null option.points creates an inner
            // plot area from the layout, the point plots and their axis config.
            _encodingsDefinition = option.encodings == null ? this._createEmptyEncodingsDefinition() : encodingsDefinitionBuilder._buildEncodingsDefinition(this, option.encodings);

            //point-plot 对Layout的影响
            if (option.points != null)
                plotAreaDefinitionOfPoint = new _InnerPlotAreaDefinition(layoutDefinition, option.points.plots, option.points.config.axes);

            // --- Palette Color-Iter ---
            this._colorController = _createColorIterator(this._pColor);

            // --- Palette Symbol ---
            this._symbolDefinitionProviderList = this._createSymbolDefinitionProviderList();

            // --- HoverBehaviorPolicy ---
            this._hoverBehaviorPolicy = _BuildInHoverBehaviorPolicyBuilderCollection._defaultBuildInHoverBehaviorPolicyPlugins()._hoverBehaviorPolicy(this,
                        _plotConfigOption.plugins, _pluginCollection);
        }

        /// <summary>
        /// 编码定义
        /// 可能是空的，point-plot
        /// </summary>
        public TEncodingsDefinition _encodingsDefinition
        {
            get
            {
                return _encodingsDefinition1;
            }

            private set
            {
                _encodingsDefinition1 = value;
            }
        }

        /// <summary>
        /// Legend SymbolView Builder
        /// </summary>
        public ILegendSymbolViewBuilder _legendSymbolViewBuilder {
            get {
                return _legendSymbolViewBuilder1;
            }
            private set {
                _legendSymbolViewBuilder1 = value;
            }
        }

        /// <summary>
        /// LegendAdopter
        /// </summary>
        public ILegendAdopter _legendAdopter {
            // Holds either the result of the built-in lookup or the constructor's fallback
            // argument.
            get {
                return _legendAdopter1;
            }
            private set {
                _legendAdopter1 = value;
            }
        }

        /// <summary>
        /// 当前实现是否可用
        /// </summary>
        public virtual bool _isAvailable()
        {
            // The base implementation reports every plot as available; subclasses can override it.
            return true;
        }

        /// <summary>
        /// 获取数据包对应的符号模型
        /// </summary>
        private List<ISymbolDefinitionProvider> _createSymbolDefinitionProviderList()
        {
            // Entries are added in a fixed order: the data-bound provider first, then the layout's
            // shared provider, then a provider over the built-in symbol library alone.
            List<ISymbolDefinitionProvider> result = new List<ISymbolDefinitionProvider>();

            // 1. 数据包对应的符号模型
            result.push(this._getSymbolWithDataDefinition());


            // An empty plugin option list is passed, so the built-in builders get no per-plot
            // plugin options, only the plugin collection.
            List<GrapeCity.DataVisualization.Options.IConfigPluginOption> plugins = new List<GrapeCity.DataVisualization.Options.IConfigPluginOption>();
            List<ISymbolDefinition> buildinSymbolDefinitions = _BuildinSymbolDefinitionBuilderCollection._defaultBuildinSymbolDefinitionBuilders()._symbolDefinitions(plugins, _pluginCollection);
            
            // 2. layout上的公用绘图符号 SymbolProivder
            result.push(_layoutDefinition._symbolDefinitionProvider);

            // 3. 内置符号库
            var s = new SymbolDefinitionProvider(null, buildinSymbolDefinitions, this._imageProvider);
            // Built with null shapes, so this provider holds only the built-in definitions and the
            // image provider.
            result.push(s);

            return result;
        }

        private ISymbolDefinitionProvider _getSymbolWithDataDefinition()
        {
            // Built once; later calls return the cached provider.
            if(this._symbolWithDataDefinition == null)
            {
                List<GrapeCity.DataVisualization.Options.IConfigPluginOption> plugins = new List<GrapeCity.DataVisualization.Options.IConfigPluginOption>();
                List<ISymbolDefinition> buildinSymbolDefinitions = _BuildinSymbolDefinitionBuilderCollection._defaultBuildinSymbolDefinitionBuilders()._symbolDefinitions(plugins, _pluginCollection);

                // Combines the plot's configured shapes with definitions concatenated in this
                // order: the layout's symbol definitions, the layout's data-bound symbol
                // definitions, then the built-in set. For example, with 2, 1 and 5 definitions the
                // provider receives 8 entries in that order.
                this._symbolWithDataDefinition = new SymbolDefinitionProvider(this._plotConfigOption.shapes,
                        _layoutDefinition._symbolDefinitionProvider.symbolDefinitions.concat(
                            _layoutDefinition._symbolDefinitionProvider.symbolWithDataDefinitions.asArray<ISymbolDefinition>()
                        ).concat(buildinSymbolDefinitions), this._imageProvider);
            }

            return this._symbolWithDataDefinition;
        }


        /// <summary>
        /// 获取当前绘图方式默认颜色方案的颜色迭代器
        /// </summary>
        public IColorIterator colorIterator()
        {
            // Can be null when the plot has no palette of its own that yields colors; see
            // _createColorIterator.
            return this._colorController;
        }

        /// <summary>
        /// 绘图方式内部样式
        /// </summary>
        public IStyle _defaultStyle()
        {
            // The style is built on the first call, and the same instance is returned afterwards.
            if (this._style == null)
            {
                this._style = _StyleUtility._buildStyle();
            }

            return this._style;
        }

        protected IColorIterator _createColorIterator(IPaletteColorProvider paletteColorProvider)
        {
            // Returns null rather than an iterator over a missing palette.
            if (paletteColorProvider != null)
            {
                return new _ColorIterator(paletteColorProvider);
            }
            return null;
        }

        protected IPaletteColorProvider _createPaletteColorProvider(List<Options.IPaletteItemOption> option)
        {
            if (option != null)
            {
                var p = new _PaletteColorProvider(option);
                // A palette whose entries yield zero color options counts as absent, and null is
                // returned.
                if (p._colorOptions.Count > 0)
                {
                    return p;
                }
            }
            return null;
        }

        protected IValueColorProvider _createValueColorProvider(IValueColorProvider parentValueColorProvider, List<Options.IPaletteItemOption> option)
        {
            if (option != null)
            {
                var valueColorProvider = new _ValueColorProvider(parentValueColorProvider, option);
                // The plot gets its own provider, built over the parent, only when at least one
                // value-to-color entry exists. Otherwise the parent is returned as is.
                if (valueColorProvider._colorWithValueOptions.Count > 0)
                {
                    return valueColorProvider;
                }
            }
            return parentValueColorProvider;

        }

        private List<IOverlayDefinition> _createOverlayDefinitions(List<Options.IOverlayOption> overlays, List<Options.IConfigPluginOption> plugins, PluginCollection pluginCollection)
        {
            List<IOverlayDefinition> result = new List<IOverlayDefinition>();

            foreach (var overlay in overlays)
            {
                // Each overlay option is passed to the built-in overlay builders together with the
                // plot plugins. Options for which no definition is produced are skipped, so the
                // result can be shorter than the input.
                var overlayDefinition = _BuildInOverlayDefinitionBuilderCollection._builders()._overlayDefinition(this, overlay, plugins, pluginCollection);
                if (overlayDefinition != null)
                {
                    result.push(overlayDefinition);
                }
            }
            return result;
        }

        private List<IDataLabelDefinition> _createDataLabelDefinitions(List<Options.IPlotConfigTextOption> textOptions, List<Options.IConfigPluginOption> plugins, PluginCollection pluginCollection)
        {
            List<IDataLabelDefinition> result = new List<IDataLabelDefinition>();

            // Records scopes already taken, so only the first accepted definition per scope is
            // kept.
            List<string> scopes = new List<string>();

            foreach (var textOption in textOptions)
            {
                var dataLabelDefinition = _BuildInDataLabelDefinitionBuilderCollection._builders()._dataLabelDefinition(this, textOption, plugins, pluginCollection);
                if (dataLabelDefinition != null)
                {
                    // A definition is accepted only if its resolved option keeps the requested
                    // scope and that scope is not yet used. For example, text options with scopes
                    // a, a, b give two definitions: the first one for a, and the one for b.
                    if (textOption.scope == dataLabelDefinition._getDataLabelOption().scope)
                    {
                        if (scopes.indexOf(dataLabelDefinition._getDataLabelOption().scope) == -1)
                        {
                            result.push(dataLabelDefinition);
                            scopes.push(dataLabelDefinition._getDataLabelOption().scope);
                        }
                    }
                }
            }

            // If no accepted definition has the empty-string scope, one is built from a fresh
            // _PlotConfigTextOption with null JSON data and scope set to the empty string. It is
            // added under the same checks, so scopes a and b become a, b and the empty string
            // whenever the builder returns a definition.
            if (scopes.indexOf("") == -1)
            {
                System.Text.Json.JsonElement? data = null;
                var config = new GrapeCity.DataVisualization.Options._PlotConfigTextOption(data);
                config.scope = "";
                var dataLabelDefinition = _BuildInDataLabelDefinitionBuilderCollection._builders()._dataLabelDefinition(this, config, plugins, pluginCollection);
                if (dataLabelDefinition != null)
                {
                    if (config.scope == dataLabelDefinition._getDataLabelOption().scope)
                    {
                        if (scopes.indexOf(dataLabelDefinition._getDataLabelOption().scope) == -1)
                        {
                            result.push(dataLabelDefinition);
                            scopes.push(dataLabelDefinition._getDataLabelOption().scope);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 配置
        /// </summary>
        public GrapeCity.DataVisualization.Options.IConfigOption _dvConfigOption
        {
            get
            {
                return this._dvConfigOption1;
            }

            private set
            {
                this._dvConfigOption1 = value;
            }
        }

        /// <summary>
        /// 绘图区域配置
        /// </summary>
        public GrapeCity.DataVisualization.Options.IPlotAreaOption _plotAreaOption
        {
            get
            {
                return this._plotAreaOption1;
            }

            private set
            {
                this._plotAreaOption1 = value;
            }
        }

        /// <summary>
        /// 绘图方式配置
        /// </summary>
        public GrapeCity.DataVisualization.Options.IPlotConfigOption _plotConfigOption
        {
            get
            {
                return this._plotConfigOption1;
            }

            private set
            {
                this._plotConfigOption1 = value;
            }
        }

        /// <summary>
        /// 当前绘图方式对应的plugins
        /// </summary>
        public PluginCollection _pluginCollection
        {
            get
            {
                return this._pluginCollection1;
            }

            private set
            {
                this._pluginCollection1 = value;
            }
        }

        /// <summary>
        /// 调色板颜色
        /// </summary>
        public IPaletteColorProvider _paletteColorProvider
        {
            get
            {
                // The plot's own palette wins; otherwise the layout's palette provider is
                // returned.
                if (this._pColor != null)
                    return this._pColor;
                TLayoutDefinition _layoutDefinition = this._layoutDefinition;
                return _layoutDefinition._paletteColorProvider;
            }
        }

        /// <summary>
        /// 值颜色，用于描述数值在指定区间内对应的颜色集合
        /// </summary>
        public IValueColorProvider _valueColorProvider
        {
            get
            {
                return this._valueColorProvider1;
            }

            private set
            {
                this._valueColorProvider1 = value;
            }
        }

        /// <summary>
        /// 图片库
        /// </summary>
        public IImageProvider _imageProvider
        {
            get
            {
                return this._imageProvider1;
            }

            private set
            {
                this._imageProvider1 = value;
            }
        }

        /// <summary>
        /// 数据结构
        /// </summary>
        public IDataSchema _dataSchema
        {
            get
            {
                return this._dataSchema1;
            }

            private set
            {
                this._dataSchema1 = value;
            }
        }

        /// <summary>
        /// 绘图方式对应的数据转换器
        /// </summary>
        public IPlotDataBuilder _plotDataBuilder
        {
            get
            {
                return this._plotDataBuilder1;
            }

            private set
            {
                this._plotDataBuilder1 = value;
            }
        }

        /// <summary>
        /// 绘图方式对应的视图转换器
        /// </summary>
        public IPlotViewBuilder _plotViewBuilder
        {
            get
            {
                return this._plotViewBuilder1;
            }

            private set
            {
                this._plotViewBuilder1 = value;
            }
        }

        /// <summary>
        /// Hover-Behavior
        /// </summary>
        public IHoverBehaviorPolicy _hoverBehaviorPolicy
        {
            get
            {
                return this._hoverBehaviorPolicy1;
            }

            private set
            {
                this._hoverBehaviorPolicy1 = value;
            }
        }

        /// <summary>
        /// 布局定义
        /// </summary>
        public ILayoutDefinition _getLayoutDefinition()
        {
            // The generic constraint on TLayoutDefinition guarantees that this cast succeeds.
            return (ILayoutDefinition)this._layoutDefinition;
        }

        /// <summary>
        /// 绘图方式类型
        /// </summary>
        public virtual string _getType()
        {
            // Taken directly from the plot option; subclasses can override it.
            return this._plotOption.type;
        }

        /// <summary>
        /// 编码定义
        /// </summary>
        public IEncodingsDefinition _getEncodingsDefinition()
        {
            // The constraint on TEncodingsDefinition makes this cast always valid.
            return (IEncodingsDefinition)this._encodingsDefinition;
        }

        /// <summary>
        /// Overlay 定义
        /// </summary>
        public List<IOverlayDefinition> _overlayDefinitions()
        {
            // Built on the first call from the plot config's overlays and plugins, then cached.
            // Later changes to those config lists are not reflected.
            if (this._overlayDefinitions1 == null)
            {
                this._overlayDefinitions1 = this._createOverlayDefinitions(this._plotConfigOption.overlays, this._plotConfigOption.plugins, this._pluginCollection);
            }
            return this._overlayDefinitions1;
        }

        /// <summary>
        /// DataLabel 定义
        /// </summary>
        public List<IDataLabelDefinition> _dataLabelDefinitions()
        {
            if (this._dataLabelDefinitions1 == null)
            {
                // Built on the first call from the plot config's text options and plugins, then
                // cached like the overlays.
                this._dataLabelDefinitions1 = this._createDataLabelDefinitions(this._plotConfigOption.text, this._plotConfigOption.plugins, this._pluginCollection);
            }
            return this._dataLabelDefinitions1;
        }

        /// <summary>
        /// 符号定义序列
        /// </summary>
        public List<ISymbolDefinitionProvider> _getSymbolDefinitionProviderList()
        {
            // Fixed at construction. The stored list itself is returned, so changes made by
            // callers affect this plot.
            return this._symbolDefinitionProviderList;
        }

        /// <summary>
        /// 绘图方式配置
        /// </summary>
        public GrapeCity.DataVisualization.Options.IPlotOption _plotOption
        {
            get
            {
                return this._plotOption1;
            }

            private set
            {
                this._plotOption1 = value;
            }
        }

        /// <summary>
        /// 坐标系定义，用于渲染和绑定
        /// 相同的绘图方式，可能有不同的坐标系，比如雷达和直角坐标
        /// </summary>
        public ICoordinateSystemDefinition coordinateSystemDefinition
        {
            get
            {
                return this._cs;
            }

            // Not set by the constructor; the field stays null until a caller assigns it.
            set
            {
                this._cs = value;
            }
        }

        /// <summary>
        /// 坐标轴配置
        /// </summary>
        public List<Options.IAxisOption> _axisOptions
        {
            get
            {
                // Only the constructor assigns it, to a new empty list.
                return this._axisOptions1;
            }

            private set
            {
                this._axisOptions1 = value;
            }
        }

        /// <summary>
        /// point-plot specific
        /// 返回point-plot specific 的 plot Define。
        /// </summary>
        public IInnerPlotAreaDefinition plotAreaDefinitionOfPoint
        {
            get
            {
                // Null unless the plot option had a points section at construction.
                return this._plotAreaDefinitionOfPoint;
            }

            private set
            {
                this._plotAreaDefinitionOfPoint = value;
            }
        }
    }
}
