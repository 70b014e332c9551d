/*
 * Finds where a bubble label's connecting line joins the label. For donut-flipping attach info it
 * takes two candidate points, the left-middle of the box and the right-middle pushed out by the
 * pointer height. It moves both through the matrix and keeps the one farthest along the x
 * direction, and that choice also sets the bubble's pointer type. Any other attach info gets the
 * box center and an XNEGATIVE pointer.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANDonutFlippingBubbleJunctionLayouter : IJunctionLayouter
    {
        /// <summary>
        /// The layouter both reads this label's box and changes its pointer type, so it must be
        /// built with the label it serves.
        /// </summary>
        private readonly _BubbleLabel _shape;
        public _BELROVANDonutFlippingBubbleJunctionLayouter(IGCESDonutFlippingDataLabelOption option, _BubbleLabel shape)
        {
            this._shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            var box = this._shape._box();

            if (info is _BELROVANDonutFlippingPointAttachInfo)
            {
                // Only the right candidate is extended by pointerSize.height, so that junction
                // sits past the box edge by the pointer's size.
                var members = new List<IPoint>
                {
                    new _Point(box.left, box.top + box.height / 2),
                    new _Point(box.right + this._shape.pointerSize.height, box.top + box.height / 2)
                };

                var linePoints = _MatrixUtility._transformPoints(matrix, members);
                var dir = (info as _BELROVANDonutFlippingPointAttachInfo).xDir;

                if ((info as _BELROVANDonutFlippingPointAttachInfo).xDirIsInside)
                {
                    // Reversing the direction makes the opposite candidate the farthest one.
                    dir = dir.reverse();
                }

                return this.SelectFarthestPoint(linePoints, dir).point();
            }
            else
            {
                this._shape._setPointerType(BubblePointerType.XNEGATIVE);
                return _MatrixUtility._transformPoint(matrix, box.center);
            }
        }

        /// <summary>
        /// Scores each point by the dot product of its coordinates with target and keeps the strict
        /// maximum, so ties keep the earlier index; for example, target (1,0) with points (2,5) and
        /// (7,1) gives 2 and 7, so index 1 wins.
        /// </summary>
        private Vector SelectFarthestPoint(List<IPoint> points, Vector target)
        {
            var result = new Vector(0, 0);
            var number = 0;
            double max = 0;

            // Double.MinValue is the most negative double, so any finite product beats it.
            double Number_MIN_POSITIVE_VALUE = System.Double.MinValue;
            max = Number_MIN_POSITIVE_VALUE;

            for (var i = 0; i < points.Count; i++)
            {
                var p = points[i];

                var dotProduct = target.dot(new Vector(p.x, p.y));


                if (!(dotProduct > max))
                {
                    continue;
                }
                result.x = p.x;
                number = i;
                max = dotProduct;
                result.y = p.y;
            }

            // Index 0 or 1 becomes pointer index 3 or 4.
            this._shape._setPointerTypeWithIndex(number + 3);
            return result;
        }
    }
}
