/*
 * Builds label views only for XY Sankey nodes by wrapping the node, text and text options in a
 * _SankeyXyNodeLabelView; any other node view type gets null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    class _SankeyXyNodeLabelViewBuilder : ISankeyNodeLabelViewBuilder
    {
        public ISankeyNodeLabelView _buildNodeLabelView(ISankeyNodeView nodeView, string labelText, IPlotConfigTextOption textOptions)
        {
            if (nodeView is ISankeyXyNodeView)
                return new _SankeyXyNodeLabelView(nodeView as ISankeyXyNodeView, labelText, textOptions);

            return null;
        }
    }
}
