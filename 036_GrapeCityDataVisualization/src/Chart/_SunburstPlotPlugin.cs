/*
 * Builds a sunburst plot definition from a plot option. _buildPlotDefinition accepts an option
 * only when its type is the sunburst type name, its axis mode is Cartesian or Radial, and the
 * definition's detail has more than one data field. In every other case it returns null.
 * queryInterface returns the plugin itself for the sunburst and hierarchical definition interface
 * names. A shared default instance with an empty name and type and zero priority is exposed.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @internal */
    public class _SunburstPlotPlugin : IPlotDefinitionBuilder, IPlugin
    {
        /// <summary>
        /// This is a single shared instance that callers can use instead of constructing their own.
        /// </summary>
        public static readonly _SunburstPlotPlugin _defaultPlugin = new _SunburstPlotPlugin();

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }
        public _SunburstPlotPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition, IPlotOption option, IPlotDefinitionBuildContext context)
        {
            if(option.type == _cTypeNameSunburstPlot)
            {
                if(option.config.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Cartesian || option.config.axisMode == global::GrapeCity.DataVisualization.Options.AxisMode.Radial)
                {
                    // The data schema for the option's data is looked up through the layout
                    // definition and passed to the new definition.
                    var xAxisFieldDefinitions = layoutDefinition._findDataSchema(option.data);
                    // The definition is built before validation, because the detail check below
                    // needs its detail definition.
                    var plotDefinition = new _SunburstPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition, xAxisFieldDefinitions, option, null);

                    {
                        var detailDefinition = plotDefinition._detailDefinition();
                        if(detailDefinition != null)
                        {
                            var dataFieldDefinitions = detailDefinition._dataFieldDefinitions;
                            // The field count must be more than one: a detail with a single data
                            // field is rejected, while one with two fields passes.
                            if(dataFieldDefinitions != null && dataFieldDefinitions.Count > 1)
                            {
                                return plotDefinition;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // The names are matched exactly, so any other interface name returns null.
            if(name == (nameof(ISunburstPlotDefinition)) || name == (nameof(IHierarchicalPlotDefinition)))
            {
                return this;
            }

            return null;
        }
    }
}
