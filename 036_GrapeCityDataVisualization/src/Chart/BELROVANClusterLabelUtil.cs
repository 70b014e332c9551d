/*
 * Turns the point views of a stacked bar plot into per-category cluster views and works out where,
 * and in which direction, a cluster's data label sits. extractStackClusterView groups the plot's
 * points by x value index. It then wraps each group as a radial or a rectangular cluster,
 * depending on the axis mode. The position and direction helpers read a cluster's visible-point
 * sum and the y axis reversed flag, or pass the cluster's top point to BELROVANLabelUtil for the x
 * axis.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class BELROVANClusterLabelUtil
    {
        /// <summary>
        /// The anchor for the x axis calculation is the cluster's top point, the one with the
        /// greatest stacked display value.
        /// </summary>
        public static double xAxisPositionValue(IStackClusterView view, DataLabelAxisPlacement placement)
        {
            return BELROVANLabelUtil.xAxisPositionValue(view._top(), placement);
        }

        /// <summary>
        /// Returns 0 for Center and otherwise -1 or 1, and a sum of exactly 0 counts as
        /// non-negative. For the same sum, the two branches pass opposite first arguments to xor,
        /// so reversing the y axis changes what xor is given.
        /// </summary>
        public static double yAxisPositionValue(IStackClusterView view, DataLabelAxisPlacement placement)
        {
            if (placement == DataLabelAxisPlacement.Center)
            {
                return 0;
            }
            bool value = view._sum() >= 0 == true;
            if (view._plotView()._yAxisView()._scaleModel._getReversed() == false)
            {
                return BELROVANLabelUtil.xor(value == false, placement == DataLabelAxisPlacement.Near) == true ? -1 : 1;
            }
            else
            {
                return BELROVANLabelUtil.xor(value, placement == DataLabelAxisPlacement.Near) == true ? -1 : 1;
            }
        }

        /// <summary>
        /// A sum of 0 counts as non-negative. Example: a sum of 5 on a normal axis gives true,
        /// which is negated to false, so the result is -1. On a reversed axis it stays true and
        /// gives 1. A sum of -3 on a normal axis gives 1.
        /// </summary>
        public static double yAxisFarDirection(IStackClusterView view)
        {
            bool value = view._sum() >= 0 == true;
            if (view._plotView()._yAxisView()._scaleModel._getReversed() == false)
            {
                value = value == false;
            }
            return value == true ? 1 : -1;
        }

        public static double xAxisFarDirection(IStackClusterView view)
        {
            return BELROVANLabelUtil.xAxisFarDirection(view._top());
        }

        /// <summary>
        /// Returns null when the plot is not stacked, is not a bar plot, or has no point views, so
        /// callers must handle null rather than an empty list.
        /// </summary>
        public static List<IStackClusterView> extractStackClusterView(ICartesianPlotView plotView)
        {
            if (plotView._isStack() == false || !(plotView is IBarCartesianPlotView))
            {
                return null;
            }
            var _plotView = plotView as IBarCartesianPlotView;
            var clusters = _extractStackClusterCartesianPointView(_plotView);
            if (clusters == null)
            {
                return null;
            }

            // Vertical and PolarVertical modes get the radial cluster type, whose geometry is read
            // from radial point views. Every other mode gets the rectangle-based cluster.
            var axisMode = _plotView._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode == AxisMode.Vertical || axisMode == AxisMode.PolarVertical)
            {
                return clusters.map<IStackClusterView, List<ICartesianPointView>>(a => new _StackRadialBarCluster(_plotView, a));
            }
            else
            {
                return clusters.map<IStackClusterView, List<ICartesianPointView>>(a => new _StackBarCluster(_plotView, a));
            }
        }

        /// <summary>
        /// Groups point views by x value index, keeping groups in the order each index first
        /// appears, and keyArray records that order. Example: indexes 0, 1, 0, 2 give [[p0, p2],
        /// [p1], [p3]]. Returns null when there are no points.
        /// </summary>
        private static List<List<ICartesianPointView>> _extractStackClusterCartesianPointView(ICartesianPlotView plotView)
        {
            var dict = new _Map<double?, List<ICartesianPointView>>();
            var keyArray = new List<double?>();
            foreach (var _view in plotView._getCartesianPointViews())
            {
                var st = _view._getXValueIndex();
                var _points = dict._get(st);
                if (_points == null)
                {
                    _points = new List<ICartesianPointView>();
                    dict._set(st, _points);
                    keyArray.push(st);
                }
                _points.push(_view);
            }

            if (keyArray.Count > 0)
            {
                return keyArray.map(a => dict._get(a));
            }
            else
            {
                return null;
            }
        }
    }
}
