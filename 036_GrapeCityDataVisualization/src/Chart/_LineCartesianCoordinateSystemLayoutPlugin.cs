/*
 * Supplies the plain, non-mirrored XY cartesian layout policy.
 * _buildCoordinateSystemViewLayoutPolicy checks that the view is an XY cartesian view whose
 * definition type equals this plugin's type string. It then turns the plugin option's arguments
 * into a layout option and returns a new _EChartXyCartesianCoordinateSystemViewLayoutPolicy.
 * queryInterface answers with the plugin itself for its type or priority string, and a shared
 * instance is exposed as _defaultPlugin.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart

{

    public class _LineCartesianCoordinateSystemLayoutPlugin : ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin

    {

        public _LineCartesianCoordinateSystemLayoutPlugin()

        {

            this.name = $"{this.type}";

            this.type = $"{this.priority}";

            this.priority = 0;

        }



        public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, IConfigPluginOption option)

        {

            var type = view._getDefinition()._getType();

            if(view is ICartesianCoordinateSystemView&&view is IXyCartesianCoordinateSystemView xyCartesianCoordinateSystemView)

            {

                if(type==$"{this.type}")

                {
                    // If the arguments already implement ICoordinateSystemLayoutOption they are
                    // used as they are; otherwise their option() value and any strict-mode flag
                    // are wrapped in a new _CoordinateSystemLayoutOption, with both null when
                    // there are no arguments.
                    var op = option?.arguments;

                    var strict = op is IOptionStrictMode ? (op as IOptionStrictMode)._strictMode : null;

                    var layoutOption = op is ICoordinateSystemLayoutOption ? (ICoordinateSystemLayoutOption)op : new _CoordinateSystemLayoutOption(op == null ? null : op.option(), strict);

                    return new _EChartXyCartesianCoordinateSystemViewLayoutPolicy(layoutOption);
                }
            }
            // Reached for views that fail either the interface check or the type check.
            return null;

        }



        public static readonly _LineCartesianCoordinateSystemLayoutPlugin _defaultPlugin = new _LineCartesianCoordinateSystemLayoutPlugin();



        public string name { get; private set; }



        public string type { get; private set; }



        public double priority { get; private set; }



        /// <summary>
        /// Compares name with the string forms of type and priority; any other name yields null.
        /// </summary>
        public IQueryInterface queryInterface(string name)

        {

            if(name == $"{this.type}" || name == $"{this.priority}")

            {

                return this;

            }

            return null;

        }

    }

}
