using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>,IRankflowPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        private readonly IRankflowOption _rankflowOption;

        private IRankflowPlotConfigOption _checkRankflowOption(IPlotConfigOption option)
        {
            if(option is IRankflowPlotConfigOption)
            {
                return (IRankflowPlotConfigOption)option;
            }
            else if(option.option() != null && option.option().hasKey("rankflow"))
            {
                return new _RankflowPlotConfigOption(option.option(), option is IOptionStrictMode ? ((IOptionStrictMode)option)._strictMode : null);
            }
            
            return null;
        }

        protected override IParallelEncodingsDefinition _createEmptyEncodingsDefinition()
        {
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
