/*
 * Turns a plot option of type "area" into an area plot definition, and later turns that definition
 * plus a cartesian data model into an area plot view. Each builder returns null instead of
 * throwing when its input does not match, so a caller can move on to other builders. The plugin is
 * reached through queryInterface under its builder and plugin names.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	class _AreaCartesianPlotViewBuilder : IPlotViewBuilder
	{
		public IPlotView _buildPlotView(IPlotListLayoutView parentPlotListLayoutView, IPlotDefinition plotDefinition, IPlotDataModel plotDataModel)
		{
			// Both casts must succeed; a mismatch on either yields null, not an exception.
			if (plotDefinition as IAreaCartesianPlotDefinition == null)
				return null;

			if (plotDataModel as ICartesianPlotDataModel == null)
				return null;

            return new _AreaCartesianPlotView<IPlotListLayoutView, IAreaCartesianGroupView>(parentPlotListLayoutView, plotDefinition as IAreaCartesianPlotDefinition, plotDataModel as ICartesianPlotDataModel);
		}
	}

    public class _AreaCartesianPlotDefinitionPlugin : IPlotDefinitionBuilder, IQueryInterface, IPlugin
    {
        public static readonly _AreaCartesianPlotDefinitionPlugin _defaultPlugin = new _AreaCartesianPlotDefinitionPlugin();

        public _AreaCartesianPlotDefinitionPlugin()
        {
            this.name = "__AreaCartesianDefinitionBuilderPlugin";
            this.priority = 0;
            this.type = "area";
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            // The literal string is compared case-sensitively; the plugin's own type property is
            // not consulted here.
            if (option.type != "area")
                return null;
            // The data schema is looked up on the layout from the option's data; the last three
            // arguments are left null.
            return new _AreaCartesianPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, layoutDefinition._findDataSchema(option.data), option, null, null, null);
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only these two names return the plugin; any other name, even IQueryInterface, gives
            // null.
            if (name == "IPlotDefinitionBuilder" || name == "IPlugin")
                return this;
            return null;
        }
    }
}
