/*
 * Counts a Cartesian plot view's series views by having the plot view traverse its group views
 * with a callback that adds each visited group's series view count to a shared context.
 */
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPlotViewUtility
    {
        public static int _calculateSeriesViewCount(ICartesianPlotView plotView)
        {
            var traverseContext = new SeriesViewCountTraverseContext();
            plotView._traverseCartesianGroupView(
                delegate (ICartesianGroupView groupView, SeriesViewCountTraverseContext parentContext)
                {
                    parentContext.count += groupView._getCartesianSeriesViewCount();
                },
                traverseContext);
            // The count starts at 0, so if no group is visited the result is 0.
            return traverseContext.count;
        }
    }

    /// <summary>
    /// Holds the running total that the traversal callback adds to.
    /// </summary>
    class SeriesViewCountTraverseContext : _TraverseContext, ITraverseContext
    {
        public int count { get; set; } = 0;
    }
}
