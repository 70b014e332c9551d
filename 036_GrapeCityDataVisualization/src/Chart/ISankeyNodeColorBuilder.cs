/*
 * Chooses the color for a Sankey node from its node view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyNodeColorBuilder
  {
    IColor _buildNodeColor(ISankeyNodeView nodeView);
  }
}
