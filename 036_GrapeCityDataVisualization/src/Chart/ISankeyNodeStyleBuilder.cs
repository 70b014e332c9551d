/*
 * Builds a node's style for each visual state (normal, hover, selected and unselected) from its
 * node view, and exposes a node color builder.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyNodeStyleBuilder
  {
    ISankeyNodeColorBuilder _nodeColorBuilder { get; }

    IStyle _buildNodeStyle(ISankeyNodeView nodeView);

    IStyle _buildNodeHoverStyle(ISankeyNodeView nodeView);

    IStyle _buildNodeSelectedStyle(ISankeyNodeView nodeView);

    IStyle _buildNodeUnselectedStyle(ISankeyNodeView nodeView);
  }
}
