/*
 * A Sankey node placed in polar coordinates, which keeps lists of incoming and outgoing radial
 * flows. Its location, width in radians and height along the radius each have a getter and a
 * setter. It also links to its radial plot view and provides a rectangle shape for layout.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyRadialNodeView : ISankeyNodeView
  {
    List<ISankeyRadialFlowView> _incomes { get; }

    List<ISankeyRadialFlowView> _outcomes { get; }

    IPolarCoordinateValue _getLocation();

    void _setLocation(IPolarCoordinateValue value);

    double _getWidthInRadian();

    void _setWidthInRadian(double value);

    double _getHeightInRadius();

    void _setHeightInRadius(double value);

    ISankeyRadialPlotView _sankeyPlotView();

    _RectangleShape _getLayoutShape();
  }
}
