/*
 * A stack of cartesian point views in a plot. It reports its visibility, its plot view, its
 * points, its top and bottom points, and their sum.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IStackClusterView
  {
    bool _visible();

    ICartesianPlotView _plotView();

    List<ICartesianPointView> _points();
    ICartesianPointView _top();
    ICartesianPointView _bottom();
    double _sum();
  }
}
