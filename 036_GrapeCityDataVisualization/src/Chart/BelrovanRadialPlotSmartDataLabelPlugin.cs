/*
 * Provides a data label definition builder that returns a smart label definition under three
 * conditions: the plot is a bar cartesian plot, its axis mode is normal or radialBar, and its
 * label option scope is "radialPlot". Every other plot gets null. A shared default instance is
 * exposed, and queryInterface answers for the builder and plugin interface names so a plugin host
 * can find it by name.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanRadialPlotSmartDataLabelPlugin : IDataLabelDefinitionBuilder
    {
        public BelrovanRadialPlotSmartDataLabelPlugin() {
			#region
			this.name = "EChartsRadialPlotSmartDataLabelDefinition";
			#region
			this.type = "normal";
			this.priority = 49;
			#endregion
			#endregion
        }

        public IDataLabelDefinition _buildDataLabelDefinition(IPlotDefinition plotDefinition, Options.IPlotConfigTextOption option, Options.IConfigPluginOption pluginOption)
        {
            #region
            var axisMode = plotDefinition._plotConfigOption.axisMode;

			if (plotDefinition is IBarCartesianPlotDefinition)
			{
				if(axisMode == Options.AxisMode.normal || axisMode == Options.AxisMode.radialBar)
				{
					var argumentsOption = pluginOption != null ? pluginOption.arguments : null;
					var strictMode = argumentsOption is IOptionStrictMode ? ((IOptionStrictMode)argumentsOption)._strictMode : null;
					// Arguments that already implement the radial label option are used as they
					// are. Otherwise their raw option() value and the strict mode read above are
					// wrapped in a new smart label option, and null arguments give a null raw
					// value.
					var dataLableOption = argumentsOption as Options.IBelrovanRadialPlotSmartDataLabelOption
						?? new Options._EChartsSmartDataLabelOption(argumentsOption != null ? argumentsOption.option() : null, strictMode);
					if (dataLableOption.scope == "radialPlot")
					{
						return new _EChartsSmartDataLabelDefinition(plotDefinition, dataLableOption);
					}
				}

				return null;
			}

			return null;
			#endregion
		}

		public static readonly BelrovanRadialPlotSmartDataLabelPlugin defaultPlugin = new BelrovanRadialPlotSmartDataLabelPlugin();

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        /// <summary>
        /// Returns this instance only for these two exact names, and null for any other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "IDataLabelDefinitionBuilder" || name == "IPlugin")
                return this;
            return null;
        }
    }
}
