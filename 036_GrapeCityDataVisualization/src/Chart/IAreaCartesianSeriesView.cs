/*
 * Area series view in a cartesian system that exposes its symbol point views and shapes, finds the
 * shape segment at a point, reports a segment length, and walks its area segments through a
 * callback.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAreaCartesianSeriesView : ICartesianSeriesView
    {
        List<ISymbolCartesianPointView> _getSymbolCartesianPointViews();
        List<IShape> _shapes();
        IShapeSegment _findSegment(IPoint point);
        double _getAreaSeriesSegmentLength();
        /// <summary>
        /// The callback is typed for ICrossPointSplitSeriesArea items, and TContext is limited to
        /// ITraverseContext types.
        /// </summary>
        void _traverseAreaSeriesSegment<TContext>(ITraverseSeriesSegmentCallBack<ICrossPointSplitSeriesArea, TContext> callback, TContext context) where TContext : ITraverseContext;
    }
}
