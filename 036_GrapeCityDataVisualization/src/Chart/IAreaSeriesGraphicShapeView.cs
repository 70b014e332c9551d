/*
 * Series graphic shape view for areas that walks its area pieces through a callback, renders a
 * list of ISeriesAreaPiece as the series shape, and supplies the builder of segmented lines for
 * area shapes.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAreaSeriesGraphicShapeView : ISeriesGraphicShapeView
    {
        void _traverseAreaPiece<TContext>(ITraverseSeriesAreaPieceCallBack<ISeriesAreaPiece, TContext> callback, TContext context) where TContext : ITraverseContext;
        void _renderSeriesGraphicShape(IRender render, IRenderContext context, List<ISeriesAreaPiece> seriesShape);
        IAreaShapeSegmentedLineBuilder _getAreaShapeSegmentedLineBuilder();
    }
}
