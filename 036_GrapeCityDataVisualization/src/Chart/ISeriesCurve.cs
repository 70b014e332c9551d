/*
 * A line series curve built from segments. It links to its line shape view, finds the symbol point
 * before or after a given one (optionally cyclically), and walks its segments, whose count it also
 * reports.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISeriesCurve
    {
         ILineSeriesGraphicShapeView _getSeriesShapeView();

         ISymbolPoint _getPrePoint(ISymbolPoint point, bool cyclic);

         ISymbolPoint _getNextPoint(ISymbolPoint point, bool cyclic);

         void _traverseCurveSegment<TContext>(ITraverseSeriesCurveSegmentCallBack<ISeriesCurveSegment, TContext> callback, TContext context) where TContext : ITraverseContext;

         double _getSeriesCurveSegmentLength();
    }
}
