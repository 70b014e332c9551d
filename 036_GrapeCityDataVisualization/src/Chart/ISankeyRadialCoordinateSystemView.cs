/*
 * A polar coordinate system view for radial Sankey charts, which gives access to the radial Sankey
 * plot view.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISankeyRadialCoordinateSystemView : IPolarCoordinateSystemView, IIdentityView
  {
    ISankeyRadialPlotView _getSankeyPlotView();
  }
}
