/*
 * Gathers the options and shared services that one plot area needs, and builds that plot area's
 * view. The constructor copies the symbol, palette, value-color, image, plugin and config
 * providers from the owning definition. It keeps the plot-area option and the plot options it is
 * given. Schema lookups are passed on to the owner. View creation uses the optional callback when
 * one was supplied, and otherwise falls back to the default plot-area view.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotAreaDefinition : IPlotAreaDefinition, IDefinition
    {
        /// <summary>
        /// The callback defaults to null, which makes _createView build the default view.
        /// dvDefinition must not be null, because its members are read here.
        /// </summary>
        public _PlotAreaDefinition(IDvDefinition dvDefinition, IPlotAreaOption plotAreaOption, List<IPlotOption> plotOptions, IPlotAreaViewBuilderCallback<IPlotAreaDefinition> plotAreaViewBuilderCallback = default)
        {
            this.dvDefinition = dvDefinition;
            _symbolDefinitionProvider = dvDefinition._symbolDefinitionProvider;
            _plotAreaViewBuilderCallback = plotAreaViewBuilderCallback;
            _plotOptions = plotOptions;
            _dvConfigOption = dvDefinition._dvConfigOption;
            _plotAreaOption = plotAreaOption;
            _paletteColorProvider = dvDefinition._paletteColorProvider;
            _valueColorProvider = dvDefinition._valueColorProvider;
            _pluginCollection = dvDefinition._pluginCollection;
            _imageProvider = dvDefinition._imageProvider;
        }

        /// <summary>
        /// This reference is kept so that _findDataSchema can delegate to the owner. The other
        /// services are copied once, so later reassignment of the owner's properties is not
        /// reflected here.
        /// </summary>
        private IDvDefinition dvDefinition;

        protected readonly IPlotAreaViewBuilderCallback<IPlotAreaDefinition> _plotAreaViewBuilderCallback;

        private List<IPlotOption> __plotOptions;
        public List<IPlotOption> _plotOptions { get => __plotOptions; private set => __plotOptions = value; }

        public IPlotAreaView _createView(IDvView ownerView)
        {
            // The callback receives this definition, so a custom builder can read the same options
            // and providers as the default view.
            if (_plotAreaViewBuilderCallback != null)
            {
                return _plotAreaViewBuilderCallback(ownerView, this);
            }
            else
            {
                return new _PlotAreaView(ownerView, this);
            }
        }

        private IConfigOption __dvConfigOption;
        public IConfigOption _dvConfigOption { get => __dvConfigOption; private set => __dvConfigOption = value; }

        private IPlotAreaOption __plotAreaOption;
        public IPlotAreaOption _plotAreaOption { get => __plotAreaOption; private set => __plotAreaOption = value; }

        private PluginCollection __pluginCollection;
        public PluginCollection _pluginCollection { get => __pluginCollection; private set => __pluginCollection = value; }

        private IImageProvider __imageProvider;
        public IImageProvider _imageProvider { get => __imageProvider; private set => __imageProvider = value; }

        private ISymbolDefinitionProvider __symbolDefinitionProvider;
        public ISymbolDefinitionProvider _symbolDefinitionProvider { get => __symbolDefinitionProvider; private set => __symbolDefinitionProvider = value; }

        private IPaletteColorProvider __paletteColorProvider;
        public IPaletteColorProvider _paletteColorProvider { get => __paletteColorProvider; private set => __paletteColorProvider = value; }

        private IValueColorProvider __valueColorProvider;
        public IValueColorProvider _valueColorProvider { get => __valueColorProvider; private set => __valueColorProvider = value; }

        /// <summary>
        /// Lookup by name is left entirely to the owning definition, so the result for an unknown
        /// name depends on it.
        /// </summary>
        public IDataSchema _findDataSchema(string name)
        {
            return dvDefinition._findDataSchema(name);
        }
    }
}
