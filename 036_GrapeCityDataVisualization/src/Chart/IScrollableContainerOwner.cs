/*
 * A view that creates a scrollbar for a given orientation, scrolls to a position and hit-tests a
 * point.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IScrollableContainerOwner : IView
    {
        IScrollbar _createScrollbar(Orientation orientation);

        void _scrollTo(double x, double y);

        bool _isHitTested(double x, double y);
    }
}
