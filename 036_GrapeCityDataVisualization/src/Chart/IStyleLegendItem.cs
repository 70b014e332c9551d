/*
 * A color legend item that also has a settable shape name and an optional size.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IStyleLegendItem : IColorLegendItem
  {
    String _shape { get; set; }

    double? _size { get; set; }
  }
}
