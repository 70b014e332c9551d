/*
 * Supplies a pie plot layout as a plot layout builder plugin, but only when the configured plugin
 * options name this plugin and the plot view is a bar view that reports itself as a pie. Otherwise
 * it returns null, so the request is declined. The plugin's name, type and priority are set once
 * in the constructor and are read when options are matched.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class PiePlotLayoutPlugin : ICartesianPlotLayoutBuilder, IPlugin
    {
        /// <summary>
        /// Shared instance that can be used instead of creating new ones.
        /// </summary>
        public static readonly PiePlotLayoutPlugin defaultPlugin = new PiePlotLayoutPlugin();
        public PiePlotLayoutPlugin()
        {
            name = "pie-plot-layout-builder";
            type = PluginType.PlotLayoutBuilder;
            priority = 50;
        }
        string _name;
        public string name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }
        string _type;
        public string type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }
        double _priority;
        public double priority
        {
            get
            {
                return _priority;
            }
            private set
            {
                _priority = value;
            }
        }
        /// <summary>
        /// Answers to either layout builder interface name by returning itself; any other name gets
        /// null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlotLayoutBuilder" || name == "ICartesianPlotLayoutBuilder")
            {
                return this;
            }
            return null;
        }
        public ICartesianPlotLayout buildPlotLayout(ICartesianPlotView plotView, List<IConfigPluginOption> pluginOptions)
        {
            // The checks short-circuit, so null or empty options return null before filtering, and
            // the cast runs only after the type test succeeds.
            if (pluginOptions != null && pluginOptions.Count > 0 && ArrayExtension.filter<IConfigPluginOption>(pluginOptions, new Func<IConfigPluginOption, bool>(isOwnOption)).Count > 0 && plotView is IBarCartesianPlotView && (plotView as IBarCartesianPlotView)._isPie())
            {
                return new PiePlotLayout();
            }
            return null;
        }
        private bool isOwnOption(IConfigPluginOption option)
        {
            // An option matches only when both its type and its name equal this plugin's.
            if (option.type == type)
            {
                return option.name == name;
            }
            return false;
        }
    }
}
