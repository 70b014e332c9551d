/*
 * A polyline that keeps its original x and y lists alongside four further point lists named _a,
 * _b, _c and _d.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISplineCurve : IPolyline
  {
    List<double> _originXs { get; }

    List<double> _originYs { get; }

    List<IPoint> _a { get; }

    List<IPoint> _b { get; }

    List<IPoint> _c { get; }

    List<IPoint> _d { get; }
  }
}
