/*
 * Clones a tooltip option. The raw option, scope and template are assigned directly, while style
 * and text style are cloned through their own clone makers, and a null in either stays null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotConfigTooltipOptionCloneMarker : ICloneMaker<IPlotConfigTooltipOption>
    {
        public static readonly _PlotConfigTooltipOptionCloneMarker _plotConfigTooltipOptionCloneMarker = new _PlotConfigTooltipOptionCloneMarker();

        public IPlotConfigTooltipOption _cloneOf(IPlotConfigTooltipOption other)
        {
            var res = new _PlotConfigTooltipOption();
            res._setOption(other.option());
            res.scope = other.scope;
            res.template = other.template;
            res.style = other.style == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(other.style);
            res.textStyle = other.textStyle == null ? null : _TextStyleOptionCloneMarker._textStyleOptionCloneMarker._cloneOf(other.textStyle);
            return res;
        }
    }
}
