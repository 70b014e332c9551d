/*
 * A comparable sort rule that states whether the ordering is ascending.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISortDefinition : IEquatable<ISortDefinition>
  {
    bool _isAscending { get; }
  }
}
