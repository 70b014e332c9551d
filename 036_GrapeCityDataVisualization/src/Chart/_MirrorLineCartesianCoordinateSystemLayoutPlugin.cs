/*
 * Supplies _EChartMirrorXyCartesianCoordinateSystemViewLayoutPolicy for XY cartesian views. Unlike
 * _LineCartesianCoordinateSystemLayoutPlugin, it adds a layout-type check. The view's
 * _getLayoutType must equal the priority string and its definition type must equal the type string
 * before the option is converted and the mirror policy is built; otherwise null is returned.
 * queryInterface and the shared _defaultPlugin instance work as in the plain plugin.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorLineCartesianCoordinateSystemLayoutPlugin : ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        public _MirrorLineCartesianCoordinateSystemLayoutPlugin()
        {
            this.name = $"{this.type}";
            this.type = $"{this.priority}";
            this.priority = 0;
        }

        public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, GrapeCity.DataVisualization.Options.IConfigPluginOption option)
        {
            if(view is ICartesianCoordinateSystemView&&view is IXyCartesianCoordinateSystemView xyCartesianCoordinateSystemView)
            {
                // Both string checks must pass, layout type first and then definition type, before
                // any option handling happens.
                if(xyCartesianCoordinateSystemView._getLayoutType()==$"{this.priority}")
            {
                if(xyCartesianCoordinateSystemView._getDefinition()._getType()==$"{this.type}")
                {
                    // Same option handling as the plain plugin: ready-made layout options pass
                    // through, and anything else is wrapped with its option() value and
                    // strict-mode flag.
                    var op = option?.arguments;
                    var strict = op is IOptionStrictMode ? (op as IOptionStrictMode)._strictMode : null;
                    var layoutOption = op is GrapeCity.DataVisualization.Options.ICoordinateSystemLayoutOption ? (GrapeCity.DataVisualization.Options.ICoordinateSystemLayoutOption)op : new GrapeCity.DataVisualization.Options._CoordinateSystemLayoutOption(op == null ? null : op.option(), strict);
                    return new _EChartMirrorXyCartesianCoordinateSystemViewLayoutPolicy(layoutOption);
                }

            }}
            return null;
        }
        /// <summary>
        /// Single shared instance, created when the class is first used.
        /// </summary>
        public static readonly _MirrorLineCartesianCoordinateSystemLayoutPlugin _defaultPlugin = new _MirrorLineCartesianCoordinateSystemLayoutPlugin();
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        /// <summary>
        /// Returns this plugin for a name equal to the type or priority string, otherwise null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if(name == $"{this.type}"|| name == $"{this.priority}")
            {
                return this;

            }
            return null;
        }
    }
}
