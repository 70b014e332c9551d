/*
 * Lays out a sunburst chart: covert measures the visible top-level points, splits the radial span
 * into equal-width rings by tree depth, and passes control to arc. arc then recursively gives each
 * point a center, ring radii, start angle and sweep. Angles are shared out by each point's layout
 * value from the plot view's layout policy, and each child ring stays within its parent's angle
 * and center.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SunburstLayout
    {
        public void covert(IHierarchicalPointView value, double cx, double cy, double startAngle, double sweep, double innerRadius, double radius, double? offset, IRender render)
        {
            var children = value._children.filter(_ => _._isVisible());
            var layoutPolicy = value._getHierarchicalPlotView()._getPointViewLayoutPolicy();
            double totalValue = total(children, layoutPolicy);
            // maxDepth counts levels below value, so _layerDepth - 1 is the ring count; e.g.
            // children that have childless children give 3 - 1 = 2 rings.
            double _layerDepth = 1 + maxDepth(children);

            if (!offset.HasValue) offset = 0;

            // Normalized padding to absolute radius padding
            var padding = offset.Value * (radius - innerRadius);

            // Padding is removed first and the rest is split evenly; e.g. radius 100, innerRadius
            // 20 and offset 0.1 give padding 8 and, with 2 rings, dr 36.
            double dr = (radius - innerRadius - padding) / (_layerDepth - 1);

            arc(new bp(children, cx, cy, startAngle, startAngle + sweep, innerRadius, innerRadius + dr, 0, totalValue), layoutPolicy, padding, dr);
        }

        double total(List<IHierarchicalPointView> value, IHierarchicalPointViewLayoutPolicy valueProvider) {
            double _total = 0;
            for (int index = 0; index < value.Count; index++)
            {
                var _value = valueProvider._getLayoutVisualValue(value.get(index));
                _total += _value;
            }
            return _total;
        }

        /// <summary>
        /// Walks _children without the visibility filter, returning 0 for a null or empty list and
        /// otherwise 1 plus the deepest child result.
        /// </summary>
        double maxDepth(List<IHierarchicalPointView> value) {
            if(value != null && value.Count > 0)
            {
                double maxLayerValue = 0;

                for (int index = 0; index < value.Count; index++)
                {
                    var childHierarchy = maxDepth(value.get(index)._children);

                    if(maxLayerValue < childHierarchy)
                    {
                        maxLayerValue = childHierarchy;
                    }
                }

                return maxLayerValue + 1;
            }

            return 0;
        }

        void arc(bp data, IHierarchicalPointViewLayoutPolicy provider, double padding, double radialWidth)
        {
            double startAngle = data.j;
            double valueFactor = data.n;
            var path = data.m;

            double valueSum = path.reduce<double, IHierarchicalPointView>((acc, e) => acc + provider._getLayoutVisualValue(e), 0);
            // Taking the larger of the child sum and the parent's value leaves a gap when children
            // fall short; e.g. a parent of 10 with children 4 and 3 fills 7/10 of the angle.
            valueSum = Math.max(valueSum, valueFactor);
            double anglePerValue = valueSum == 0 ? 0 : (data.r / valueSum);
            for (int index = 0; index < path.Count; index++)
            {
                var item = (path.get(index) as ISunburstPointView);

                var actualValue = provider._getLayoutVisualValue(item);

                var sweepAngle = actualValue * anglePerValue;

                double cx = data.o;
                // Only top-level items are pushed outward along their mid-angle; deeper items
                // inherit the shifted center, so a whole branch moves together.
                if (data.q == 0) {
                    cx += (padding * Math.cos(startAngle + sweepAngle / 2));
                }

                double cy = data.p;
                if (data.q == 0) {
                    cy += (padding * Math.sin(startAngle + sweepAngle / 2));
                }

                item.layout(new _Point(cx, cy), data.k, data.l, startAngle, sweepAngle);

                if (item._children.Count > 0)
                {
                    var childData = new bp(item._children.filter(_ => _._isVisible()), cx, cy, startAngle, startAngle + sweepAngle, data.k, data.k + radialWidth, data.q + 1, actualValue);
                    arc(childData, provider, padding, radialWidth);
                }

                // Advancing by each sweep places siblings edge to edge in list order.
                startAngle += sweepAngle;
            }
        }
    }
}
