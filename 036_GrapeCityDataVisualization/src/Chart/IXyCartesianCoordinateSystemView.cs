/*
 * A cartesian coordinate system that reports a layout type and gives an inner minimum size. It
 * lets callers visit its horizontal and vertical line axes with a callback and a context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyCartesianCoordinateSystemView : ICartesianCoordinateSystemView
    {

        string _getLayoutType();

        /// <summary>
        /// TContext must be an ITraverseContext, so a callback can set _cancel to ask that the walk
        /// stop early.
        /// </summary>
        void _traverseHorizontalAxisView<TContext>(ITraverseViewCallBack<ILineAxisView, TContext> callback, TContext context)
            where TContext : ITraverseContext;
        void _traverseVerticalAxisView<TContext>(ITraverseViewCallBack<ILineAxisView, TContext> callback, TContext context)
            where TContext : ITraverseContext;
        GrapeCity.DataVisualization.Options.ISizeOption _innerMinSize();
    }
}
