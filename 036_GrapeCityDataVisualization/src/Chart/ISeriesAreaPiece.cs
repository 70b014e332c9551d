/*
 * One piece of a series area. It draws itself, tests whether it contains a point and converts
 * itself to a polygon shape. Callers can walk its upper points and its lower points separately
 * with a callback and a context, and each group reports its own length.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISeriesAreaPiece
    {
        ISeriesArea _getSeriesArea();

        void _drawPiece(IRender render, IRenderContext context);

        bool _contains(IPoint point);

        void _traverseUpperPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext;

        double _getUpperPointsLength();

        void _traverseLowerPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext;
        
        double _getLowerPointsLength();

        IPolygonShape _toPolygonShape();
    }
}
