/*
 * The public model of a Sankey node. It holds the node's data value and its text, tooltip and
 * style options, along with hover and selected flags that can be both read and written.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyNodeModel : IViewModel
    {
        DataValueType value { get; }

        IPlotConfigTextOption text { get; }

        IPlotConfigTooltipOption tooltip { get; }

        IDataPointStyleOption style { get; }

        bool hover { get; set; }

        bool selected { get; set; }
    }
}
