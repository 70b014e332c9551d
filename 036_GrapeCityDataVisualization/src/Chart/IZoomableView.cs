/*
 * View that can be panned, zoomed by a factor at a point, reset and hit tested, and that reports
 * its zoom factor and zoom bounds.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IZoomableView : IView
    {
        double _zoomFactor { get; }
        IRectangle _zoomBounds { get; }
        void _translate(double x, double y);
        void _zoomAt(double factor, double x, double y);
        void _reset();

        bool _isHitTested(double x, double y);
    }
}
