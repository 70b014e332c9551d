/*
 * Plugin that turns a plot option into a scatter plot definition, registered with the name
 * "scatterCartesian" and the type "xy". A shared default instance is exposed, its name, type and
 * priority are fixed in the constructor and are read-only from outside, and interface queries
 * return the plugin for the builder and plugin interface names, null otherwise.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ScatterCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IPlugin
    {
        public static readonly _ScatterCartesianPlotDefinitionPlugin _defaultPlugin = new _ScatterCartesianPlotDefinitionPlugin();

        public _ScatterCartesianPlotDefinitionPlugin()
        {
            this.name = "scatterCartesian";
            this.type = "xy";
            this.priority = 0;
        }

        /// <summary>
        /// Only an option whose type is exactly "scatter" yields a definition, built from the
        /// layout, the data schema found for the option's data and the option itself; any other
        /// type gets null.
        /// </summary>
        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if (option.type == "scatter")
                return new _ScatterCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null, null, null);

            return null;
        }
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlotDefinitionBuilder" || name == "IPlugin")
                return this;

            return null;
        }
    }
}
