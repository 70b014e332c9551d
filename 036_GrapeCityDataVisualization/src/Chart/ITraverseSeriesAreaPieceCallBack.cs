/*
 * Callback invoked for each series area piece with its double index and a caller context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ITraverseSeriesAreaPieceCallBack<in TSeriesSeriesAreaPiece, TContext>(TSeriesSeriesAreaPiece seriesAreaPiece, double index, TContext context);
}
