
/*
 * Series segment for areas with separate upper and lower point sequences; each side has its own
 * callback traversal over IXyLocation items and its own length, returned as a double.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAreaSeriesSegment : ISeriesSegment
    {
        void _traverseUpperPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext;

        double _getUpperPointsLength();

        void _traverseLowerPoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext;

        double _getLowerPointsLength();
    }
}
