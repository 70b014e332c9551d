/*
 * Plugin that builds the fixed-fraction sunburst layout, reading the radius fraction from the
 * plugin option's arguments. It reports a constant name, the builder interface name as its type
 * and priority 100, all set once in the constructor, and a shared static instance is exposed.
 */
using System.Text.Json;

using GrapeCity.DataVisualization.Chart;

using GrapeCity.DataVisualization.Options;

using GrapeCity.DataVisualization.TypeScript;

 

namespace GrapeCity.DataVisualization.Chart

{
    public class _SunburstPlotViewLayoutPlugin : ISunburstPlotViewLayoutBuilder, IQueryInterface, IPlugin

    {

        public _SunburstPlotViewLayoutPlugin()

        {

            name = "_DefaultSunburstLayoutBuilder";

 

            type = nameof(ISunburstPlotViewLayoutBuilder);

 

            priority = 100;

        }

 

        public ISunburstPlotViewLayout _buildPlotViewLayout(ISunburstPlotView plotView, IConfigPluginOption option)

        {

            if (plotView != null)

            {

                var arguments = option != null ? option.arguments : null;

 

                // Strict mode is read only when the arguments carry it; otherwise null is passed
                // on.
                var strictMode = (arguments is IOptionStrictMode) ? (arguments as IOptionStrictMode)._strictMode : (bool?)null;

 

                // Arguments already of the layout-arguments type are used as they are; other
                // arguments, or none, are wrapped from their JSON option, which is null when there
                // are no arguments.
                var argumentsOption = (arguments is ISunburstPlotViewLayoutPluginArgumentsOption) ? arguments as ISunburstPlotViewLayoutPluginArgumentsOption : new _SunburstPlotViewLayoutPluginArgumentsOption(arguments != null ? arguments.option() : (JsonElement?)null, strictMode);

 

                var radius = argumentsOption.radius;

 

                return new _SunburstPlotViewLayout(radius);

            }

 

            return null;

        }

 

        public static readonly _SunburstPlotViewLayoutPlugin _defaultPlugin = new _SunburstPlotViewLayoutPlugin();

 

        private string _name;

 

        public string name { get { return this._name; } private set { this._name = value; } }

 

        private string _type;

 

        public string type { get { return this._type; } private set { this._type = value; } }

 

        private double _priority;

 

        public double priority { get { return this._priority; } private set { this._priority = value; } }

 

        /// <summary>
        /// Returns itself for the IConfigPluginOption and IPlugin names and null for any other
        /// name.
        /// </summary>
        public IQueryInterface queryInterface(string name)

        {

            if (name == nameof(IConfigPluginOption) || name == nameof(IPlugin))

            {

                return this;

            }

 

            return null;

        }

    }

}
