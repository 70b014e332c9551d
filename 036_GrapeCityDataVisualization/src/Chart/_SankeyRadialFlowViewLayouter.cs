/*
 * Lays out one flow of a radial Sankey chart between a source node and a target node, in polar
 * coordinates. A node's flows are ordered by walking its plot's node list backward from that node
 * and collecting every flow that reaches it. Each flow is then packed along the node's angular
 * span in that order, so its end point sits at the centre of its own band. Angular band widths
 * come from the flow's shown weight times a shared radians-per-weight factor. The flow lists and
 * that factor are computed on first use and cached for the layouter's lifetime.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyRadialFlowViewLayouter : ISankeyRadialFlowViewLayouter
    {
        ISankeyRadialNodeView sourceNode;
        ISankeyRadialNodeView targetNode;
        /// <summary>
        /// Radians per unit of weight; null until _getReservedWeight first computes it, then reused
        /// for every flow this layouter sizes.
        /// </summary>
        double? reservedWeight;
        /// <summary>
        /// Ordered flows of each end node, built lazily by the two getters below; null until first
        /// requested.
        /// </summary>
        List<ISankeyRadialFlowView> targetNodeAllFlows;
        List<ISankeyRadialFlowView> sourceNodeAllFlows;

        public _SankeyRadialFlowViewLayouter(ISankeyRadialNodeView sourceNode, ISankeyRadialNodeView targetNode)
        {
            this.sourceNode = sourceNode;
            this.targetNodeAllFlows = null;
            this.sourceNodeAllFlows = null;
            this.reservedWeight = null;
            this.targetNode = targetNode;
        }

        public IPolarCoordinateValue _getStartCoordinateValue(ISankeyRadialFlowView flowView)
        {
            var allFlows = this._getSourceNodeAllFlows();
            return _calcCoordinateValue(flowView, flowView._source, allFlows);
        }

        public IPolarCoordinateValue _getEndCoordinateValue(ISankeyRadialFlowView flowView)
        {
            var allFlows = this._getTargetNodeAllFlows();
            return _calcCoordinateValue(flowView, flowView._target, allFlows);
        }

        /// <summary>
        /// A flow whose source and target are the same node occupies two bands on that node, so it
        /// gets twice the width.
        /// </summary>
        public double _getCurveWidthInRadian(ISankeyRadialFlowView flowView)
        {
            var reservedWeight = this._getReservedWeight();
            if (flowView._source == flowView._target)
            {
                return flowView._getShowWeight() * 2 * reservedWeight;
            }
            return flowView._getShowWeight() * reservedWeight;
        }

        /// <summary>
        /// Starts at the node's leading edge (centre radian minus half its width) at the inner
        /// radius of the node ring. It adds the full widths of all flows listed before targetFlow,
        /// then half of targetFlow's own width, giving the centre of its band. Example: preceding
        /// widths 0.1 and 0.2, own width 0.4, so the result is edge + 0.3 + 0.2. Returns null when
        /// targetFlow is not among the node's flows.
        /// </summary>
        IPolarCoordinateValue _calcCoordinateValue(ISankeyRadialFlowView targetFlow, ISankeyRadialNodeView node, List<ISankeyRadialFlowView> allFlows)
        {
            var coordinateValue = node._getLocation().clone();
            coordinateValue._radian -= node._getWidthInRadian() / 2;

            if (GrapeCity.DataVisualization.TypeScript.ArrayExtension.indexOf(allFlows, targetFlow) >= 0)
            {
                coordinateValue._radius = node._sankeyPlotView()._sankeyCoordinateSystemView()._getRadius() - node._getHeightInRadius();

                var targetIndex = GrapeCity.DataVisualization.TypeScript.ArrayExtension.indexOf(allFlows, targetFlow);
                for (var i = 0; i <= targetIndex; i++)
                {
                    if (i == targetIndex)
                        coordinateValue._radian += _getCurveWidthInRadian(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get(allFlows, i)) / 2;
                    else
                        coordinateValue._radian += _getCurveWidthInRadian(GrapeCity.DataVisualization.TypeScript.ArrayExtension.get(allFlows, i));
                }

                return coordinateValue;
            }
            return null;
        }
        List<ISankeyRadialFlowView> _getSourceNodeAllFlows()
        {
            if (this.sourceNodeAllFlows == null)
            {
                this.sourceNodeAllFlows = this._calcNodeAllFlows(this.sourceNode);
            }
            return this.sourceNodeAllFlows;
        }
        List<ISankeyRadialFlowView> _getTargetNodeAllFlows()
        {
            if (this.targetNodeAllFlows == null)
            {
                this.targetNodeAllFlows = this._calcNodeAllFlows(this.targetNode);
            }
            return this.targetNodeAllFlows;
        }

        /// <summary>
        /// Visits nodes starting at this node and walking backward through the list, wrapping past
        /// the start. With 4 nodes and index 1, the order is n1, n0, n3, n2. From each visited node
        /// it keeps outgoing flows that end at this node and incoming flows that start from it.
        /// This visiting order decides the packing order used by _calcCoordinateValue.
        /// </summary>
        List<ISankeyRadialFlowView> _calcNodeAllFlows(ISankeyRadialNodeView node)
        {
            var allNodes = node._sankeyPlotView()._nodeViews;
            var index = allNodes.IndexOf(node);
            var result = new List<ISankeyRadialFlowView>();
            var value = node._value;
            var flows = GrapeCity.DataVisualization.TypeScript.ArrayExtension.concat(
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.reverse(GrapeCity.DataVisualization.TypeScript.ArrayExtension.slice(allNodes, 0, index + 1)),
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.reverse(GrapeCity.DataVisualization.TypeScript.ArrayExtension.slice(allNodes, index + 1)));
            foreach (var n in flows)
            {
                n._outcomes.ForEach(f =>
                {
                    // Ends are matched by _value rather than by reference, and a flow already
                    // collected is skipped, so a flow reachable from both ends is listed once.
                    if (f._target._value == value && result.IndexOf(f) < 0)
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(result, new[] { f });
                });
                n._incomes.ForEach(f =>
                {
                    if (f._source._value == value && result.IndexOf(f) < 0)
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(result, new[] { f });
                });
            }
            return result;
        }

        double _getReservedWeight()
        {
            if (!this.reservedWeight.HasValue)
            {
                var plotView = this.sourceNode._sankeyPlotView();
                // The configured sweep is in degrees; _toRadian caps it at a full circle.
                var polarSweep = this._toRadian(plotView._sankeyPlotDefinition()._plotOption.config.sweep);

                this.reservedWeight = this._calcReservedWeightWithMaxSweep(plotView, polarSweep);
            }
            return this.reservedWeight.Value;
        }
        /// <summary>
        /// Divides the angle left after the node gaps by the total node weight. If the total weight
        /// is zero, or the gaps use up the sweep, the result is 0, so every band collapses to zero
        /// width.
        /// </summary>
        double _calcReservedWeightWithMaxSweep(ISankeyRadialPlotView plotView, double? maxSweep)
        {
            var nodeViews = plotView._nodeViews;
            var nodeGap = this._getNodeGap(plotView);
            var totalWeight = GrapeCity.DataVisualization.TypeScript.ArrayExtension.reduce<double, ISankeyRadialNodeView>(nodeViews, (a, b) => a + b._weight(), 0.0);
            if (totalWeight == 0)
                return 0;

            // A full circle needs one gap per node, because the last node also borders the first.
            // A partial sweep needs one fewer. Example: 4 nodes, gap 0.1, total weight 100 on a
            // full circle gives (2π − 0.4) / 100 ≈ 0.0588 rad per unit.
            if (!maxSweep.HasValue || maxSweep >= _Utility._PI2)
            {
                var width = (_Utility._PI2 - nodeViews.Count * nodeGap) / totalWeight;
                return width <= 0 ? 0 : width;
            }

            var width2 = (maxSweep.Value - (nodeViews.Count - 1) * nodeGap) / totalWeight;
            return width2 <= 0 ? 0 : width2;
        }
        double _getNodeGap(ISankeyRadialPlotView plotView)
        {
            return plotView._sankeyPlotDefinition()._nodeGapInRadian;
        }
        /// <summary>
        /// Any value of 360 or more maps to exactly 2π, so oversized sweeps are treated as a full
        /// circle.
        /// </summary>
        double _toRadian(double value)
        {
            if (value >= 360)
                return _Utility._PI2;
            return _Utility._degreeToRadian(value);
        }
    }
}
