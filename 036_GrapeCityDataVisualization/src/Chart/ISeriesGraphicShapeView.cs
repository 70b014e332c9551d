/*
 * Draws a series' combined shape and tests whether a point lies within it.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public interface ISeriesGraphicShapeView
  {
    void _drawSeriesShape(IRender render, IRenderContext context);
    bool _seriesShapeContains(IPoint point);
  }
}
