/*
 * A cartesian coordinate system view laid out radially. It visits its ray axis views and circle
 * axis views through callbacks, with a context whose type the caller chooses, and reports whether
 * horizontal or vertical scrolling is possible.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialCartesianCoordinateSystemView : ICartesianCoordinateSystemView
    {
        void _traverseRayAxisView<TContext>(ITraverseViewCallBack<IRadialAxisView, TContext> callback, TContext context)
            where TContext : ITraverseContext;

        void _traverseCircleAxisView<TContext>(ITraverseViewCallBack<IRadialAxisView, TContext> callback, TContext context)
            where TContext : ITraverseContext;
        bool _horizontalCanScroll();
        bool _verticalCanScroll();
    }
}
