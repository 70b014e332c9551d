/*
 * A stretch of a series whose x/y locations can be walked with a callback and a context, along
 * with a count of those locations.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISeriesSegment
    {
        void _traversePoint<TContext>(ITraverseXyLocationCallBack<IXyLocation, TContext> callback, TContext context) where TContext : ITraverseContext;

        double _getPointsLength();
    }
}
