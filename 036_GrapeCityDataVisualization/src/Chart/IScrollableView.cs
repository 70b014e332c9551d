/*
 * A bordered rectangle view whose horizontal and vertical scroll offsets can be read and set.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public interface IScrollableView : IBorderedRectangleView
  {
    double _getScrollX();

    double _getScrollY();

    void _scrollTo(double x, double y);
  }
}
