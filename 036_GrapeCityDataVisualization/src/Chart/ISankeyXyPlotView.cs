/*
 * The x/y Sankey plot view, which holds its flow views, its node views and its x/y definition,
 * along with separate lists of source node views and target node views.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyXyPlotView : ISankeyPlotView, IIdentityView
  {
    List<ISankeyXyFlowView> _flowViews { get; }

    List<ISankeyXyNodeView> _nodeViews { get; }

    ISankeyXyPlotDefinition _sankeyPlotDefinition();

    List<ISankeyXyNodeView> _getSourceNodeViews();
    List<ISankeyXyNodeView> _getTargetNodeViews();
  }
}
