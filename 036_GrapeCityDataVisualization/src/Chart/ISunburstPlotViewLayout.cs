/*
 * Lays out a sunburst from a root point view within a rectangle, using a start angle, a sweep, an
 * inner radius and an optional offset.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISunburstPlotViewLayout
  {
    void _layout(IRender render, IRectangle rectangle, IRenderContext context,
        IHierarchicalPointView rootPointView,
        double startAngle, double sweep, double innerRadius,
        double? offset);
  }
}
