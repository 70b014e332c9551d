/*
 * Serves as the common base for layout definitions. The constructor takes a parent definition and
 * copies its config option, plot area option, plugin collection and its color, image and symbol
 * providers into local properties. The plot options and the view-builder callback are passed in
 * separately. Subclasses build the view in _createView, and schema lookups go back to the parent
 * definition.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseLayoutDefinition<TDefinition> : ILayoutDefinition, IDefinition where TDefinition : ILayoutDefinition
    {
        readonly IDefinition _definition
            ;

        protected readonly ILayoutViewBuilderCallback<TDefinition> _layoutViewBuilderCallback;

        public List<IPlotOption> _plotOptions { get; private set; }
        public IConfigOption _dvConfigOption { get; private set; }
        public IPlotAreaOption _plotAreaOption { get; private set; }
        public PluginCollection _pluginCollection { get; private set; }
        public IImageProvider _imageProvider { get; private set; }
        public ISymbolDefinitionProvider _symbolDefinitionProvider { get; private set; }
        public IPaletteColorProvider _paletteColorProvider { get; private set; }
        public IValueColorProvider _valueColorProvider { get; private set; }

        /// <summary>
        /// Each subclass decides which layout view it builds under the given owner list view.
        /// </summary>
        public abstract ILayoutView _createView(ILayoutListView ownerView);
        /// <summary>
        /// Values are read from definition only once, here. If the parent later replaces one of its
        /// providers or options, this object keeps the earlier reference. The definition argument
        /// must not be null, because its members are read directly.
        /// </summary>
        public _BaseLayoutDefinition(IDefinition definition, List<IPlotOption> plotOptions, ILayoutViewBuilderCallback<TDefinition> layoutViewBuiilderCallback)
        {
            _definition = definition;
            _layoutViewBuilderCallback = layoutViewBuiilderCallback;
            _dvConfigOption = definition._dvConfigOption;
            _plotOptions = plotOptions;
            _pluginCollection = definition._pluginCollection;
            _paletteColorProvider = definition._paletteColorProvider;
            _imageProvider = definition._imageProvider;
            _valueColorProvider = definition._valueColorProvider;
            _symbolDefinitionProvider = definition._symbolDefinitionProvider;
            _plotAreaOption = definition._plotAreaOption;
        }

        /// <summary>
        /// This forwards the call instead of copying the schemas, so each lookup reaches the parent
        /// at call time rather than a snapshot.
        /// </summary>
        public IDataSchema _findDataSchema(string name)
        {
            return _definition._findDataSchema(name);
        }
    }
}
