/*
 * Loads the built-in plugins into the registries kept by Utils: adorner renderers, coordinate
 * systems, data content providers, date parsers, layouts, plots, string formatting, symbols and
 * overlays. Registrations are guarded by existence checks, so a plugin already registered under a
 * checked name is kept, and calling registry again adds nothing for those names.
 */
namespace DataVisualization.plugins
{
    class Registry
    {
        /// <summary>
        /// Walks a fixed list of name and plugin pairs in order. A plugin instance is created only
        /// when its guard finds no entry, so repeat calls construct nothing for names already
        /// present.
        /// </summary>
        static public void registry()
        {
            // Registers the adorner renderer under the lowercase key "dot".
            if (Utils.hasRegisteredAdornerRender("dot") == false)
            {
                Utils.registerAdornerRender("dot", new _DotAdornerRenderPlugin());
            }
            // Registers two coordinate systems, each keyed by the same string its guard checks.
            if (Utils.hasRegisteredCoordinateSystem("LineCartesian") == false)
            {
                Utils.registerCoordinateSystem("LineCartesian", new _LineCartesianCoordinateSystemPlugin());
            }
            if (Utils.hasRegisteredCoordinateSystem("RadialCartesian") == false)
            {
                Utils.registerCoordinateSystem("RadialCartesian", new _RadialCartesianCoordinateSystemPlugin());
            }
            // Registers the default data content provider and the default date parser, both under
            // the key "Default".
            if (Utils.hasRegisteredDataContentProvider("Default") == false)
            {
                Utils.registerDataContentProvider("Default", new _DataContentProviderPlugin());
            }
            if (Utils.hasRegisteredDateParser("Default") == false)
            {
                Utils.registerDateParser("Default", new _DateParserPlugin());
            }
            if (Utils.hasRegisteredPlot("Default") == false)
            {
                Utils.registerLayout("Default", new _DefaultLayoutPlugin());
            }
            if (Utils.hasRegisteredPlot("Trellis") == false)
            {
                Utils.registerLayout("Trellis", new _TrellisLayoutPlugin());
            }
            // Registers the plot plugins, one name per chart kind; for these entries, the string
            // checked in the guard and the registration key are the same.
            if (Utils.hasRegisteredPlot("CartesianBar") == false)
            {
                Utils.registerPlot("CartesianBar", new _BarPlotPlugin());
            }
            if (Utils.hasRegisteredPlot("CartesianLine") == false)
            {
                Utils.registerPlot("CartesianLine", new _LinePlotPlugin());
            }
            if (Utils.hasRegisteredPlot("CartesianArea") == false)
            {
                Utils.registerPlot("CartesianArea", new _AreaPlotPlugin());
            }
            if (Utils.hasRegisteredPlot("CartesianScatter") == false)
            {
                Utils.registerPlot("CartesianScatter", new _ScatterPlotPlugin());
            }
            if (Utils.hasRegisteredPlot("TreeMap") == false)
            {
                Utils.registerPlot("TreeMap", new _TreeMapPlotPlugin());
            }
            if (Utils.hasRegisteredPlot("Sunburst") == false)
            {
                Utils.registerPlot("Sunburst", new _SunburstPlotPlugin());
            }
            if (Utils.hasRegisteredPlot("ParallelLine") == false)
            {
                Utils.registerPlot("ParallelLine", new _ParallelLinePlotPlugin());
            }
            if (Utils.hasRegisteredPlot("ParallelArea") == false)
            {
                Utils.registerPlot("ParallelArea", new _ParallelAreaPlotPlugin());
            }
            // Registers the default string formatting plugin under "Default".
            if (Utils.hasRegisteredStringFormatting("Default") == false)
            {
                Utils.registerStringFormatting("Default", new _StringFormattingPlugin());
            }
            // Registers seven symbol shapes, each checked and registered under the same name.
            if (Utils.hasRegisteredSymbol("Dot") == false)
            {
                Utils.registerSymbol("Dot", new _DotSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("Box") == false)
            {
                Utils.registerSymbol("Box", new _BoxSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("Diamond") == false)
            {
                Utils.registerSymbol("Diamond", new _DiamondSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("Triangle") == false)
            {
                Utils.registerSymbol("Triangle", new _TriangleSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("X") == false)
            {
                Utils.registerSymbol("X", new _XSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("Dash") == false)
            {
                Utils.registerSymbol("Dash", new _DashSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("Plus") == false)
            {
                Utils.registerSymbol("Plus", new _PlusSymbolPlugin());
            }
            if (Utils.hasRegisteredSymbol("ReferenceLine") == false)
            {
                Utils.registerOverlay("ReferenceLine", new _ReferenceLineOverlayPlugin());
            }
        }
    }
}
