/*
 * One segment of a series curve. It carries its own style, draws itself, tests whether it contains
 * a point, and walks its symbol points, whose count it also reports.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISeriesCurveSegment
    {
        ISeriesCurve _getSeriesCurve();

        IStyle _getStyle();

        void _drawCurve(IRender render, IRenderContext context);

        bool _contains(IPoint point);

        void _traverseSymbolPoint<TContext>(ITraverseSymbolPointCallBack<ISymbolPoint,TContext> callback, TContext context) where TContext : ITraverseContext;

        double _getPointViewsLength();
    }
}
