/*
 * Holds the setup shared by chart definitions. The constructor takes the config and plot options
 * from the given option object and keeps the data sources, plugins and view callback. From these
 * it builds the image, symbol, palette colour and value colour providers. Subclasses supply
 * _createView, and schemas are looked up by data source name through _findDataSchema.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseDvDefinition<TDefinition> : IDvDefinition
        where TDefinition : IDvDefinition
    {
        public abstract IDvView _createView();

        /// <summary>
        /// dvOption and its config must be non-null, because both are dereferenced while the
        /// providers are built.
        /// </summary>
        public _BaseDvDefinition(IDvOption dvOption, IDataSourceDictionary dataSources, PluginCollection pluginCollection, IImageInfoBuilder imageInfoBuilder, IDvViewBuilderCallback<TDefinition> dvViewBuilderCallback)
        {
            _dvConfigOption = dvOption.config;

            _plotOptions = dvOption.plots;

            this._dataSources = dataSources;

            _pluginCollection = pluginCollection;

            _dvViewBuilderCallback = dvViewBuilderCallback;

            // A null builder falls back to the shared _ImageInfoBuilder._imageInfoBuilder
            // instance.
            IImageInfoBuilder imageInfoBuilder2 = imageInfoBuilder != null ? imageInfoBuilder : _ImageInfoBuilder._imageInfoBuilder;
            // The pool is created before the image provider because the provider is built on top
            // of it.
            _asyncResourcePool = _createAsyncResourcePool();
            _imageProvider = _createImageProvider(imageInfoBuilder2, _asyncResourcePool);
            // This must run after _imageProvider and _dvConfigOption are set, since the symbol
            // provider reads both. Moving it earlier would pass it a null image provider.
            _symbolDefinitionProvider = _createSymbolDefinitionProvider(pluginCollection);

            // Both colour providers are built from the same palette list in the config.
            _paletteColorProvider = this._createPaletteColorProvider(_dvConfigOption.palette);
            _valueColorProvider = _createValueColorProvider(_dvConfigOption.palette);
        }

        private IImageProvider _createImageProvider(IImageInfoBuilder imageInfoBuilder, IAsyncResourcePool pool)
        {
            return(new _ImageProvider(imageInfoBuilder, pool));
        }

        private IAsyncResourcePool _createAsyncResourcePool()
        {
            return (new _BuildInAsyncResourcePool());
        }

        private ISymbolDefinitionProvider _createSymbolDefinitionProvider(PluginCollection pluginCollection)
        {
            var symbolDefinitionPluginOptions = new List<IConfigPluginOption>();
            // The built-in symbol builders get a new, empty option list together with the plugin
            // collection.
            var symbolDefinitions = _BuildinSymbolDefinitionBuilderCollection._defaultBuildinSymbolDefinitionBuilders()._symbolDefinitions(symbolDefinitionPluginOptions, pluginCollection);
            // Shapes from the config are combined with the collected symbol definitions, and
            // images are resolved through the shared image provider.
            return new SymbolDefinitionProvider(_dvConfigOption.shapes, symbolDefinitions, _imageProvider);
        }

        private IPaletteColorProvider _createPaletteColorProvider(List<IPaletteItemOption> paletteOptions)
        {
            return new _PaletteColorProvider(paletteOptions);
        }

        private IValueColorProvider _createValueColorProvider(List<IPaletteItemOption> paletteOptions)
        {
            return new _ValueColorProvider(null, paletteOptions);
        }

        public IConfigOption _dvConfigOption { get; private set; }

        public List<IPlotOption> _plotOptions { get; private set; }

        public PluginCollection _pluginCollection { get; private set; }

        /// <summary>
        /// Set once in the constructor, substituted by subclasses when needed, and invoked to
        /// produce the view.
        /// </summary>
        protected readonly IDvViewBuilderCallback<TDefinition> _dvViewBuilderCallback;

        public IImageProvider _imageProvider { get; private set; }
        public ISymbolDefinitionProvider _symbolDefinitionProvider { get; private set; }
        public IPaletteColorProvider _paletteColorProvider { get; private set; }
        public IValueColorProvider _valueColorProvider { get; private set; }
        public IAsyncResourcePool _asyncResourcePool { get; private set; }

        /// <summary>
        /// Looks the name up in the data sources passed to the constructor and returns that
        /// source's schema.
        /// </summary>
        public IDataSchema _findDataSchema(string name)
        {
            return this._dataSources._dataSource(name)._schema;
        }

        private readonly IDataSourceDictionary _dataSources;
    }
}
