/*
 * Callback invoked for each series curve segment with its double index and a caller context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ITraverseSeriesCurveSegmentCallBack<in TSeriesCurveSegment, TContext>(TSeriesCurveSegment seriesCurveSegment, double index, TContext context);
}
