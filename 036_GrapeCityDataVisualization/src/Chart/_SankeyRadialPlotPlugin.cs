/*
 * Plot plugin that turns a "sankey" plot option into a radial Sankey plot definition, but only
 * when the option's config requests radial axis mode; any other option gets null. A single shared
 * instance also answers interface queries for the plugin and plot-definition-builder roles.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialPlotPlugin : IPlotDefinitionBuilder, IPlugin
    {
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        public _SankeyRadialPlotPlugin() {
            this.name = "_SankeyRadialPlotPlugin";
            // The plugin type is the plot type "sankey", whereas the coordinate system it leads to
            // is "sankey-radial".
            this.type = "sankey";
            this.priority = 0;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition,
            GrapeCity.DataVisualization.Options.IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // The option's config must be non-null here, and a sankey option in any other axis
            // mode returns null.
            if (option.type == "sankey" && option.config.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Radial)
                return new _SankeyRadialPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option);

            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "IPlugin" || name == "IPlotDefinitionBuilder")
                return this;

            return null;
        }

        public static readonly _SankeyRadialPlotPlugin _defaultPlugin = new _SankeyRadialPlotPlugin();
    }
}
