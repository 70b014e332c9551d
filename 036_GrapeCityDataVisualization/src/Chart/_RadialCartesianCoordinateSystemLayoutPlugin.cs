/*
 * Layout-policy plugin for radial Cartesian coordinate-system views whose definition type is _type
 * or _typeMirror. For a matching view it reads a radius from the plugin option's arguments and
 * returns an _EChartRadialCartesianCoordinateSystemViewLayoutPolicy built from that radius.
 * Non-matching views get null, and queryInterface exposes the plugin only as a layout-policy
 * builder.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _RadialCartesianCoordinateSystemLayoutPlugin : ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        public _RadialCartesianCoordinateSystemLayoutPlugin()
        {
            name = "RadialCartesianCoordinateSystemLayout";
            this.type = "RadialCartesian";
            this.priority = 0;
        }
        public static readonly _RadialCartesianCoordinateSystemLayoutPlugin _defaultPlugin = new _RadialCartesianCoordinateSystemLayoutPlugin();

        public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, IConfigPluginOption option)
        {
            var type = view._getDefinition()._getType();
            // All three tests must hold: the view implements both the Cartesian and the radial
            // interfaces, and its definition type is _type or _typeMirror.
            if (view is ICartesianCoordinateSystemView && view is IRadialCartesianCoordinateSystemView &&
                (type == _type || type == _typeMirror))
            {
                var args = option?.arguments;
                var strictMode = (args as IOptionStrictMode)?._strictMode;
                // Arguments that already have the typed option shape are used as they are.
                // Otherwise their raw option, or null when there are no arguments, is wrapped
                // together with the strict-mode flag.
                var argsOption = (args as IRadialCartesianCoordinateSystemLayoutPluginArgumentsOption)
                   ?? new _RadialCartesianCoordinateSystemLayoutPluginArgumentsOption(args?.option(), strictMode);
                return new _EChartRadialCartesianCoordinateSystemViewLayoutPolicy(
                    (double)(argsOption.radius)
                    );
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "ICoordinateSystemViewLayoutPolicyBuilder")
                return this;

            return null;
        }
    }
}
