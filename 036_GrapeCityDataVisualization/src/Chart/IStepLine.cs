/*
 * A step-style polyline that keeps its original x and y lists and a type string.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IStepLine : IPolyline
  {
    List<double> _originXs { get; }

    List<double> _originYs { get; }

    String _type { get; }
  }
}
