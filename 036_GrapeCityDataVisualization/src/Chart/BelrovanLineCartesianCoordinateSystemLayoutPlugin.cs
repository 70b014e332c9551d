/*
 * Supplies the layout policy for one kind of Cartesian coordinate system view. It returns a layout
 * only when the view is both Cartesian and XY Cartesian and its definition type equals
 * BelrovanLineCartesianCoordinateSystemDefinitionOption.TYPE. Otherwise it returns null. The
 * plugin arguments become the layout option: they are used directly when they already implement
 * ICoordinateSystemLayoutOption, and otherwise they are wrapped together with their strict-mode
 * flag.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanLineCartesianCoordinateSystemLayoutPlugin : ICoordinateSystemViewLayoutPolicyBuilder, IQueryInterface, IPlugin
    {
        /**
             * the active singleton plugin instance.
             */
        public static readonly BelrovanLineCartesianCoordinateSystemLayoutPlugin defaultPlugin =
            new BelrovanLineCartesianCoordinateSystemLayoutPlugin();

        public BelrovanLineCartesianCoordinateSystemLayoutPlugin()
        {
            name = "";
            type = "";
            // A priority of 1, while name and type stay empty strings.
            priority = 1;
        }

        public ICoordinateSystemViewLayoutPolicy _buildCoordinateSystemViewLayoutPolicy(ICoordinateSystemView view, IConfigPluginOption option)
        {
            var type = view._getDefinition()._getType();

            if (view is ICartesianCoordinateSystemView && view is IXyCartesianCoordinateSystemView &&
                type == BelrovanLineCartesianCoordinateSystemDefinitionOption.TYPE)
            {
                var opt = option?.arguments;
                var isStrictMode = (opt as IOptionStrictMode)?._strictMode;
                // When arguments are absent, opt is null, so the wrapper gets a null option and a
                // null strict mode.
                var policyOption = opt as ICoordinateSystemLayoutOption ??
                                   new _CoordinateSystemLayoutOption(opt?.option(), isStrictMode);

                return new _BelrovanLineCartesianCoordinateSystemLayout(policyOption);
            }

            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Only the builder and IQueryInterface names return this instance. Every other name,
        /// including IPlugin, returns null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name != "ICoordinateSystemViewLayoutPolicyBuilder" &&
                name != "IQueryInterface")
            {
                return null;
            }

            return this;
        }
    }

}
