/*
 * Creates a Sankey node label view from a node view, its label text and a text option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyNodeLabelViewBuilder
    {
        ISankeyNodeLabelView _buildNodeLabelView(ISankeyNodeView nodeView, string text,
            IPlotConfigTextOption option);
    }
}
