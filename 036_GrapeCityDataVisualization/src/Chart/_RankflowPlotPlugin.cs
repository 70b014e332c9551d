/*
 * A plugin that builds rankflow plot definitions. _buildPlotDefinition returns null unless four
 * things hold: the plot type is rankflow, the config has no axis mode, the config carries a
 * rankflow option, and the built definition's first value encoding is a parallel or aggregate one.
 * It answers queries for the plot builder and plot definition builder names with itself.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowPlotPlugin : IPlotDefinitionBuilder,IQueryInterface, IPlugin
    {
        public static readonly _RankflowPlotPlugin _defaultPlugin = new _RankflowPlotPlugin();

        public _RankflowPlotPlugin()
        {
            this.name = _PluginNamespace._default._rankflowPlotPlugin;
            
            this.type = _PlotTypeNamespace._default._rankflow;
            
            this.priority = 39;
        }

        public IPlotDefinition _buildPlotDefinition(IPlotListLayoutDefinition layoutDefinition,IPlotOption option,IPlotDefinitionBuildContext context)
        {
            if(option.type != _PlotTypeNamespace._default._rankflow)
            {
                return null;
            }

            if(option.config.axisMode != default)
            {
                return null;
            }

            var config = option.config;

            // A typed rankflow config must have a non-null rankflow. A raw config must have a
            // "rankflow" key whose object value is not null.
            var bIsRankflow = config is IRankflowPlotConfigOption;

            if (bIsRankflow)
            {
                if (((IRankflowPlotConfigOption)config).rankflow == null)
                {
                    return null;
                }
            }

            if (bIsRankflow == false)
            {
                var rankflowOption = config.option();

                if (rankflowOption == null || rankflowOption.Value.hasKey("rankflow") == false || rankflowOption.Value.getObjectValue("rankflow") == null)
                {
                    return null;
                }
            }

            // Wires the rankflow view builder, the parallel data builder, and a legend symbol
            // builder with both flags off; the data schema is looked up from option.data.
            var result = new _RankflowPlotDefinition<IPlotListLayoutDefinition>(layoutDefinition,layoutDefinition._findDataSchema(option.data), option,_PlotTypeNamespace._default._rankflow,
                new _RankflowPlotViewBuilder(),new _ParallelPlotDataBuilder(), new _RankflowLegendSymbolViewBuilder(false, false),null);

            var valueInfoes = result._getValueDefinitions();

            // With no value definitions, valueEncoding is null, which fails both type tests and
            // rejects the plot.
            var valueEncoding = valueInfoes.Length > 0 ? valueInfoes.get<IValueEncodingDefinition>(0) : null;

            if (!(valueEncoding is IParallelValueEncodingDefinition || valueEncoding is IAggregateValueEncodingDefinition))
            {
                return null;
            }

            return result;
        }

        public string name
        {
            get; private set;
        }

        public string type
        {
            get; private set;
        }

        public double priority
        {
            get; private set;
        }

        /// <summary>
        /// Returns itself for either interface name and null for any other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if(name == _PlotBuilderNamespace._default._name || name == _ModuleNamespace._default._plotDefinitionBuilder)
            {
                return this;
            }

            return null;
        }
    }
}
