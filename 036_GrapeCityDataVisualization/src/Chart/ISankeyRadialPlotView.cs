/*
 * The radial Sankey plot view. It holds its radial flow and node views and gives access to its
 * radial definition, its coordinate system view and its layout rectangle shapes.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyRadialPlotView : ISankeyPlotView, IIdentityView
  {
    List<ISankeyRadialFlowView> _flowViews { get; }

    List<ISankeyRadialNodeView> _nodeViews { get; }

    ISankeyRadialPlotDefinition _sankeyPlotDefinition();

    ISankeyRadialCoordinateSystemView _sankeyCoordinateSystemView();

    List<_RectangleShape> _getLayoutShapes();
  }
}
