/*
 * An area series made of pieces. It links to its area shape view, finds the location before or
 * after a given one (optionally treating the points as cyclic), and visits each piece with a
 * callback.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISeriesArea
    {
        IAreaSeriesGraphicShapeView _getSeriesView();

        IXyLocation _getPrePoint(IXyLocation point, bool cyclic);

        IXyLocation _getNextPoint(IXyLocation point, bool cyclic);

        void _traverseAreaPiece<TContext>(ITraverseSeriesAreaPieceCallBack<ISeriesAreaPiece, TContext> callback, TContext context) where TContext : ITraverseContext;
    }
}
