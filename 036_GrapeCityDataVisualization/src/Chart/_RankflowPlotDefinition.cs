/*
 * A plot definition for rankflow charts, built on the parallel plot definition with parallel
 * encodings. At construction it resolves the rankflow option from the plot's config and keeps it
 * for _getRankflowOption; it accepts either a typed rankflow config or a raw option that has a
 * rankflow key. It reports the rankflow data model type and starts from empty parallel encodings.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>,IRankflowPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        private readonly IRankflowOption _rankflowOption;

        /// <summary>
        /// A rankflow plot; its rankflow option is taken from the plot's config option.
        /// </summary>
        public _RankflowPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, string coordinateSystemType, IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, ILegendSymbolViewBuilder legendSymbolViewBuilder, ILegendAdopter legendAdopter = null)
            : base(layoutDefinition, schema, option, coordinateSystemType, plotViewBuilder, plotDataBuilder, new _ParallelEncodingsDefinitionBuilder(), legendSymbolViewBuilder, legendAdopter)
        {
            _rankflowOption = _checkRankflowOption(option.config)?.rankflow;
        }

        /// <summary>
        /// A typed config is used as it is. Otherwise, a raw option with a "rankflow" key is
        /// wrapped in a new _RankflowPlotConfigOption, keeping the source's strict mode when it has
        /// one. Anything else yields null, which leaves the stored rankflow option null.
        /// </summary>
        private IRankflowPlotConfigOption _checkRankflowOption(IPlotConfigOption option)
        {
            if(option is IRankflowPlotConfigOption)
            {
                return (IRankflowPlotConfigOption)option;
            }
            else if(option.option() != null && option.option().Value.hasKey("rankflow"))
            {
                return new _RankflowPlotConfigOption(option.option(), option is IOptionStrictMode ? ((IOptionStrictMode)option)._strictMode : null);
            }
            
            return null;
        }

        protected override IParallelEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            // Details, values and both aggregate lists start as empty lists rather than null.
            return new _ParallelEncodingsDefinition(null, new List<IDetailEncodingDefinition>(),new List<IValueEncodingDefinition>(), null,null,null,null, null, new List<IAggregateFieldEncodingDefinition>(), new List<IAggregateFieldEncodingDefinition>());
        }

        public override string _getDataModelType()
        {
            return _PlotTypeNamespace._default._rankflow;
        }

        public IRankflowOption _getRankflowOption()
        {
            return _rankflowOption;
        }
    }
}
