/*
 * Holds one category's point views from a stacked plot and answers questions about the visible
 * ones: which is highest, which is lowest, and what their values add up to. Visibility is checked
 * again on each call, so the results follow points being hidden or shown.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StackClusterView : IStackClusterView
    {
        public bool _visible()
        {
            return this.cluster.some(a => a._isVisible());
        }

        private ICartesianPlotView plotview;
        public ICartesianPlotView _plotView()
        {
            return plotview;
        }

        private List<ICartesianPointView> cluster;
        public List<ICartesianPointView> _points()
        {
            return this.cluster.filter(a => a._isVisible());
        }

        /// <summary>
        /// Picks the point with the largest stacked display value. Because the test is &gt;=, ties
        /// go to the later point. Example: values 3, 5, 5 pick the third.
        /// </summary>
        public ICartesianPointView _top()
        {
            var firstValue = _getStackChartYValue(_points()[0]);
            var topItem = _points()[0];
            foreach (var point in _points())
            {
                var value = _getStackChartYValue(point);
                if (value >= firstValue)
                {
                    topItem = point;
                    firstValue = value;
                }
            }
            return topItem;
        }

        /// <summary>
        /// Picks the point with the smallest display value. The strict &lt; test keeps the earliest
        /// point on ties. Example: values 2, 1, 1 pick the second.
        /// </summary>
        public ICartesianPointView _bottom()
        {
            var firstValue = _getStackChartYValue(_points()[0]);
            var bottomItem = _points()[0];
            foreach (var point in _points())
            {
                var value = _getStackChartYValue(point);
                if (value < firstValue)
                {
                    bottomItem = point;
                    firstValue = value;
                }
            }
            return bottomItem;
        }

        /// <summary>
        /// Adds each visible point's own value, not its stacked display value, and treats a null
        /// value as 0.
        /// </summary>
        public double _sum()
        {
            double sum = 0;
            foreach (var pointview in _points())
            {
                var item = pointview._value();
                sum += item != null ? item.Value : 0;
            }
            return sum;
        }

        public _StackClusterView(ICartesianPlotView plotview, List<ICartesianPointView> cluster)
        {
            this.plotview = plotview;
            this.cluster = cluster;
        }

        /// <summary>
        /// A point without a display value counts as 0 when points are ranked.
        /// </summary>
        public static double _getStackChartYValue(ICartesianPointView pointView)
        {
            var displayValue = pointView._getDisplayValue();
            if (displayValue != null)
            {
                return displayValue.value.Value;
            }
            return 0;
        }
    }
}
