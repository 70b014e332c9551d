/*
 * A stacked cluster of ordinary rectangular bars, whose area is the union of its visible bars'
 * rectangles.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StackBarCluster : _StackClusterView, IStackBarCluster
    {
        public _StackBarCluster(ICartesianPlotView plotview, List<ICartesianPointView> cluster)
            : base(plotview, cluster)
        {
        }

        /// <summary>
        /// Starts from the first visible bar's rectangle and unions in each of the rest. Returns
        /// null when no bar is visible.
        /// </summary>
        public IRectangle _rectangle()
        {
            IRectangle rect = null;
            foreach (var pointview in this._points())
            {
                if (rect == null)
                {
                    rect = pointview._getRectangle();
                }
                else
                {
                    rect = _RectangleUtility._unionOfRectangles(rect, pointview._getRectangle());
                }
            }
            return rect;
        }
    }
}
