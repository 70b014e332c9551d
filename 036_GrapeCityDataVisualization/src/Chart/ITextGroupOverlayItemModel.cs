/*
 * A text overlay item model that adds a settable text symbol option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextGroupOverlayItemModel : ITextOverlayItemModel
    {
        //只有基础图表才支持设置symbol
        ITextPlotTextSymbolOption symbol { get; set; }
    }
}
