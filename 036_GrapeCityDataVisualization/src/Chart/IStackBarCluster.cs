/*
 * A stacked bar cluster that also reports its rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface IStackBarCluster : IStackClusterView
  {
    IRectangle _rectangle();
  }
}
