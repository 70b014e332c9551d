/*
 * Turns type names into working objects, using the plugins registered in Utils. Adorner renders,
 * data content providers, date parsers, symbols and string formattings are created once per name
 * and cached until Utils calls the matching reset on register or unregister. Coordinate systems,
 * layouts and plot views are created fresh on every call. A plot view is chosen among all plugins
 * of a chart type by priority.
 */
using System;
using System.Collections.Generic;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.plugins
{
    class _Plugins
    {
        /// <summary>
        /// One adorner render per type name, built on first request.
        /// </summary>
        private static Dictionary<string, IAdornerRender> ___adornerRenders = new Dictionary<string, IAdornerRender>();
        public static void _resetAdornerRender(string type)
        {
            ___adornerRenders.Remove(type);
        }
        public static IAdornerRender _adornerRender(string type)
        {
            if (!___adornerRenders.ContainsKey(type))
            {
                IAdornerRenderPlugin plugin = Utils._adornerRenderPlugin(type);
                if (plugin != null)
                {
                    ___adornerRenders[type] = plugin.create();
                }
            }
            // If no plugin exists for the name, nothing was cached and this indexer throws
            // KeyNotFoundException.
            return ___adornerRenders[type];
        }

        /// <summary>
        /// A registered plugin wins. Otherwise a default _CoordinateSystemView is built, and a null
        /// layoutView gives null.
        /// </summary>
        public static _CoordinateSystemView _coordinateSystem(string type, _LayoutView layoutView)
        {
            ICoordinateSystemPlugin plugin = Utils._coordinateSystemPlugin(type);
            if (plugin != null)
            {
                return plugin.create(layoutView);
            }

            if (layoutView != null)
            {
                return new _CoordinateSystemView(layoutView);
            }
            return null;
        }

        private static Dictionary<string, IDataContentProvider> ___dataContentProviders = new Dictionary<string, IDataContentProvider>();
        public static void _resetDataContentProvider(string type)
        {
            ___dataContentProviders.Remove(type);
        }
        public static IDataContentProvider _dataContentProvider(string type)
        {
            if (!___dataContentProviders.ContainsKey(type))
            {
                IDataContentProviderPlugin plugin = Utils._dataContentProviderPlugin(type);
                if (plugin != null)
                {
                    ___dataContentProviders[type] = plugin.create();
                }
            }
            return ___dataContentProviders[type];
        }

        private static Dictionary<string, IDateParser> ___dateParsers = new Dictionary<string, IDateParser>();
        public static void _resetDateParser(string type)
        {
            ___dateParsers.Remove(type);
        }
        public static IDateParser _dateParser(string type)
        {
            if (!___dateParsers.ContainsKey(type))
            {
                IDateParserPlugin plugin = Utils._dateParserPlugin(type);
                if (plugin != null)
                {
                    ___dateParsers[type] = plugin.create();
                }
            }
            return ___dateParsers[type];
        }

        public static _LayoutView _layout(string type, _PlotAreaView plotAreaView, _LayoutEncodingOption option, List<_PlotOption> plotOptions)
        {
            // A null or empty type selects the layout registered under "Default".
            if (string.IsNullOrEmpty(type))
            {
                type = "Default";
            }

            ILayoutPlugin plugin = Utils._layoutPlugin(type);
            _LayoutView layoutView = plugin.create(plotAreaView, option, plotOptions);
            if (layoutView != null)
            {
                return layoutView;
            }

            return null;
        }

        /// <summary>
        /// Collects every registered plot plugin whose chartType equals plotType, sorts them by
        /// descending priority and returns the first non-null view. For "Bar", the sunburst plugin
        /// (priority 1) is tried before the bar plugin (priority 0). The sunburst plugin wins only
        /// when its create returns a view.
        /// </summary>
        public static _PlotView _plot(string plotType, _LayoutView layoutView, _PlotOption option)
        {
            List<string> allPlots = Utils._plotNames();
            if (allPlots != null)
            {             
                List<IPlotPlugin> plugins = new List<IPlotPlugin>();
                foreach(string name in allPlots)
                {
                    IPlotPlugin plugin = Utils._plotPlugin(name);
                    if (plugin.chartType == plotType)
                    {                        
                        plugins.Add(plugin);
                    }
                }

                // List.Sort is not stable, so plugins of equal priority come in no guaranteed
                // order.
                if (plugins.Count > 1)
                {
                    plugins.Sort(new PlotPluginComparer());
                }
              
                foreach (IPlotPlugin plugin in plugins)
                {
                   _PlotView plotView = plugin.create(layoutView, option);
                   // A null view means the plugin declined these options, so the next one is
                   // tried.
                   if (plotView != null)
                   {
                       return plotView;
                   }   
                }                
            }
            // Also reached when no plugin of this chart type accepts the options.
            return null;
        }

        /// <summary>
        /// One symbol per name, guarded by locking on this dictionary.
        /// </summary>
        private static Dictionary<string, models.ISymbol> ___symbols = new Dictionary<string, models.ISymbol>();
        private static List<string> ___symbolNames = new List<string>();
        /// <summary>
        /// Takes the same lock as _symbol, so a reset cannot interleave with a creation.
        /// </summary>
        public static void _resetSymbol(string type)
        {
            lock (___symbols)
            {
                ___symbols.Remove(type);
            }
        }
        public static ISymbol _symbol(string type)
        {            
            lock (___symbols)
            {
                // A symbol is created on the first request for its name and reused afterwards.
                if (!___symbols.ContainsKey(type))
                {
                    ISymbolPlugin plugin = Utils._symbolPlugin(type);
                    if (plugin != null)
                    {
                        ___symbols.Add(type, plugin.create());
                    }
                }
            }
            return ___symbols[type];
        }
        /// <summary>
        /// Symbol names in registration order, taken from Utils.
        /// </summary>
        public static List<string> _symbolNames()
        {
            return Utils._symbolNames();
        }

        /// <summary>
        /// One string formatting per name, cached the same way as the adorner renders.
        /// </summary>
        private static Dictionary<string, IStringFormatting> ___stringFormattings = new Dictionary<string, IStringFormatting>();
        public static void _resetStringFormatting(string type)
        {
            ___stringFormattings.Remove(type);
        }
        public static IStringFormatting _stringFormatting(string type)
        {
            if (!___stringFormattings.ContainsKey(type))
            {
                IStringFormattingPlugin plugin = Utils._stringFormattingPlugin(type);
                if (plugin != null)
                {
                    ___stringFormattings[type] = plugin.create();
                }
            }
            // If no plugin exists for the name, nothing was cached and this indexer throws
            // KeyNotFoundException.
            return ___stringFormattings[type];
        }
    }
}
