/*
 * Places the nodes of a radial Sankey plot around a circle and then lays out its flows. Each node
 * gets an arc width in proportion to its weight, a fixed radial height and a polar location. Nodes
 * are placed one after another from the start angle, separated by the configured gap. Layout stops
 * early when the coordinate system has no center.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _SankeyRadialPlotViewLayouter {
        public static readonly _SankeyRadialPlotViewLayouter _defaultLayouter = new _SankeyRadialPlotViewLayouter();

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context,
            ISankeyRadialPlotView plotView) {
            if (plotView._sankeyCoordinateSystemView()._getCenter() == null) {
                return;
            }

            // Flow views were built holding their source and target node views, so the nodes are
            // placed before the flows are laid out.
            _calculateRadialNodes(plotView);

            _layoutFlowViews(render, rectangle, context, plotView);
        }

        /// <summary>
        /// Returns radians per unit of weight. A full circle reserves one gap per node, because the
        /// last gap wraps around to the first node. A partial sweep reserves one gap fewer.
        /// Example: 4 nodes, gap 0.1 and full circle gives 2π − 0.4 ≈ 5.883, and with a total
        /// weight of 10 that is ≈ 0.588.
        /// </summary>
        private double _calucateUnitRadianByNodeGap(List<ISankeyRadialNodeView> nodeViews, double nodeGapRadian, double? sweep) {
            var totalWeight = nodeViews.reduce((previous, nodeView) => previous + nodeView._weight(), 0d);

            // With zero total weight every node would get zero width, so 0 is returned instead of
            // dividing by zero.
            if (totalWeight == 0) {
                return 0;
            }

            double totalRadian;

            if (sweep == null || sweep >= _Utility._PI2) {
                totalRadian = (_Utility._PI2 - nodeViews.Count * nodeGapRadian);
            } else {
                totalRadian = (sweep.Value - (nodeViews.Count - 1) * nodeGapRadian);
            }

            return totalRadian / totalWeight;
        }

        private double _radialNodeHeightInPercentageOfRadius(ISankeyRadialPlotDefinition plotDefinition) {
            return plotDefinition._nodeHeightInPercentageOfRadius;
        }

        private double _nodeGapInRadian(ISankeyRadialPlotDefinition plotDefinition) {
            return plotDefinition._nodeGapInRadian;
        }

        private void _calculateRadialNodes(ISankeyRadialPlotView plotView) {
            var radius = plotView._sankeyCoordinateSystemView()._getRadius();

            var plotDefinition = plotView._sankeyPlotDefinition();

            var nodeGapRadian = _nodeGapInRadian(plotDefinition);

            //计算每个节点高度
            var nodeHeight = radius * _radialNodeHeightInPercentageOfRadius(plotDefinition);

            // The start angle is converted from degrees to radians. The sweep is converted by
            // `_calculateRadian`, which caps it at a full circle.
            var startRadianInDegree = _Utility._degreeToRadian(plotDefinition._plotOption.config.startAngle);

            var sweepRadianInDegree = _calculateRadian(plotDefinition._plotOption.config.sweep);

            var unitRadian = _calucateUnitRadianByNodeGap(plotView._nodeViews, nodeGapRadian, sweepRadianInDegree);

            var nodeViews = plotView._nodeViews;

            // The unit is negative when the gaps alone exceed the available angle. Nodes then get
            // zero width and the sweep is shared out evenly as gaps.
            if (unitRadian < 0) {
                unitRadian = 0;
                nodeGapRadian = sweepRadianInDegree / nodeViews.Count;
            }

            var location = new _PolarCoordinateValue(radius, startRadianInDegree);

            foreach (var nodeView in nodeViews) {
                //计算每个节点的宽度，单位是弧度
                nodeView._setWidthInRadian(unitRadian * nodeView._weight());

                //计算每个节点起点的位置，
                nodeView._getLocation()._radian += nodeView._getWidthInRadian() / 2;

                //设置每个节点的极坐标系位置
                nodeView._setLocation(location.clone());

                //设置每个节点的高度
                nodeView._setHeightInRadius(nodeHeight);

                // Example: with a unit of 0.5, a node of weight 2 and a gap of 0.1, the next node
                // starts 1.1 radians further on.
                location._radian += (nodeView._getWidthInRadian() + nodeGapRadian);
            }
        }

        private double _calculateRadian(double sweep) {
            // Any sweep of 360 degrees or more becomes exactly 2π, which makes the unit
            // calculation treat the plot as a full circle.
            if (sweep >= 360) {
                return _Utility._PI2;
            }

            return _Utility._degreeToRadian(sweep);
        }

        private void _layoutFlowViews(IRender render, IRectangle rectangle, IRenderContext context,
            ISankeyRadialPlotView plotView) {
            foreach (var flowView in plotView._flowViews) {
                flowView._layout(render, context);
            }
        }
    }
}
