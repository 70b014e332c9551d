/*
 * A Sankey flow placed in polar coordinates. It links radial source and target node views, holds
 * polar start and end positions and a curve width in radians, and provides a rectangle shape for
 * layout.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyRadialFlowView : ISankeyFlowView, IPointView
  {
    ISankeyRadialNodeView _source { get; }

    ISankeyRadialNodeView _target { get; }

    IPolarCoordinateValue _start { get; }

    IPolarCoordinateValue _end { get; }

    double _curveWidthInRadian { get; }

    ISankeyRadialPlotView _sankeyPlotView();

    _RectangleShape _getLayoutShape();
  }
}
