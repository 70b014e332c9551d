/*
 * Plugin that turns a plot option into a text plot definition, registered with the name
 * "textCartesian" and the type "text". A shared default instance is exposed, and interface queries
 * return the plugin for the builder and plugin interface names, null for any other name.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IPlugin
    {
        public static readonly _TextCartesianPlotDefinitionPlugin _defaultPlugin = new _TextCartesianPlotDefinitionPlugin();

        public _TextCartesianPlotDefinitionPlugin()
        {
            this.name = "textCartesian";
            this.type = "text";
            this.priority = 0;
        }

        /// <summary>
        /// Only an option whose type is exactly "text" yields a definition, built from the layout,
        /// the data schema found for the option's data and the option itself; every other type gets
        /// null.
        /// </summary>
        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if (option.type == "text")
                return new _TextCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null, null, null);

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
