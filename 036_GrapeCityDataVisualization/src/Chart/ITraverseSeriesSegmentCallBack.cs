/*
 * Callback invoked for each series segment with its double index and a caller context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ITraverseSeriesSegmentCallBack<in TSeriesSegment, TContext>(TSeriesSegment seriesCurveSegment, double index, TContext context);
}
