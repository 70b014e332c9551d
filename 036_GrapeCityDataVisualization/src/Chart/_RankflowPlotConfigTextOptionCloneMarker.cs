/*
 * Clones rankflow text options. It creates a new option seeded with the source's raw option,
 * copies the shared text settings through the general plot text option cloner, then copies the
 * rankflow-only width, height and null-label flag.
 */
using GrapeCity.DataVisualization.Options;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowPlotConfigTextOptionCloneMarker : ICloneMaker<IRankflowPlotConfigTextOption>
    {
        public static readonly _RankflowPlotConfigTextOptionCloneMarker _rankflowPlotConfigTextOptionCloneMarker = new _RankflowPlotConfigTextOptionCloneMarker();

        public IRankflowPlotConfigTextOption _cloneOf(IRankflowPlotConfigTextOption other)
        {
            var result = new _RankflowPlotConfigTextOption(null, null);

            result._setOption(other.option());

            _copyToInternal(other, result);

            return result;
        }

        public void _copyToInternal(IRankflowPlotConfigTextOption from, IInternalRankflowPlotConfigTextOption to)
        {
            _PlotConfigTextOptionCloneMarker._plotConfigTextOptionCloneMarker._copyToInternal(from, to);

            to._setWidth(from.width);

            to._setHeight(from.height);

            to._setShowNullRankflowLabel(from.showNullRankflowLabel);
        }
    }
}
