/*
 * Finds where a connector meets a label box. It casts a ray from the box center in a direction
 * built from the radial angle and the signs of the attachment offsets. The hit on the box outline
 * is then snapped to the nearest listed corner or mid-edge point and mapped through the given
 * matrix. The direction is the radial unit vector, its perpendicular, or their sum for two
 * offsets, and it is reversed for an Outside label. Zero offsets, or attachment info of another
 * type, give the transformed center.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANRadialHorizontalLabelJunctionLayouter : IJunctionLayouter
    {
        readonly IRotatableLabelShapePrototype shape;
        public _BELROVANRadialHorizontalLabelJunctionLayouter(IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            this.shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            double xposition = 0, yposition = 0, radialAngle = 0;
            bool swapped = false;

            if (info is _BELROVANPointAttachmenInfo)
            {
                swapped = ((_BELROVANPointAttachmenInfo)info).swapped;
                radialAngle = ((_BELROVANPointAttachmenInfo)info).radialAngle;
                xposition = ((_BELROVANPointAttachmenInfo)info).xposition;
                yposition = ((_BELROVANPointAttachmenInfo)info).yposition;
            }

            var box = shape._box();
            if (xposition == 0 && yposition == 0)
            {
                return _MatrixUtility._transformPoint(matrix, box.center);
            }

            // x picks the perpendicular component and y the radial one; unswapped, yposition feeds
            // x and xposition feeds y.
            double x = swapped ? xposition : yposition;
            double y = swapped ? yposition : xposition;

            Vector direction = Vector.vertical();

            // x is zero, so the ray follows the radial angle, reversed when y is negative.
            if (x == 0)
            {
                direction = new Vector(Math.cos(radialAngle), Math.sin(radialAngle));
                if (y < 0)
                {
                    direction = direction.reverse();
                }
            }
            else
            {
                Vector nearOne = new Vector(Math.cos(radialAngle + (Math.PI / 2)), Math.sin(radialAngle + (Math.PI / 2)));
                if (x < 0)
                {
                    nearOne = nearOne.reverse();
                }

                if (y == 0)
                {
                    direction = nearOne;
                }
                else
                {
                    // For example, with radialAngle 0 and both x and y positive, nearOne is about
                    // (0, 1) and nearTwo is (1, 0), so their sum (1, 1) points diagonally.
                    Vector nearTwo = new Vector(Math.cos(radialAngle), Math.sin(radialAngle));
                    if (y < 0)
                    {
                        nearTwo = nearTwo.reverse();
                    }
                    direction = new Vector(nearTwo.x + nearOne.x, nearTwo.y + nearOne.y);
                }
            }

            // An Outside label reverses the direction; the XOR with 0 has no effect.
            direction = (((this.shape._position() == BELROVANPosition.Outside ? 0 : 1) ^ (0)) == 0) ? direction.reverse() : direction;

            // The scale factor is the sum of the squared sides, for example 25 for a 4×3 box; the
            // segment from the center to end is then intersected with the sides.
            double length = box.width * box.width + box.height * box.height;
            direction = direction.scalar(length);

            IPoint center = box.center;
            IPoint end = new _Point(center.x + direction.x, center.y + direction.y);

            IPoint juction = null;
            var edges = this._edgePoints(box);
            // Indices 0 to 3 are the corners in the order top-left, top-right, bottom-right,
            // bottom-left, so the pairs (i, (i+1)%4) walk the four sides; the first side hit wins.
            for (var i = 0; i < 4; i++)
            {
                var j = (i + 1) % 4;
                juction = _ShapeUtil.getSegmentsIntersection(edges[i], edges[j], end, center);
                if (juction != null)
                    break;
            }

            // The hit is replaced by the nearest of the nine listed points, so the junction lands
            // on one of them.
            return _MatrixUtility._transformPoint(matrix, _ShapeUtil.nearestPoint(juction, edges));
        }

        /// <summary>
        /// The first four entries must stay corners in side order for the intersection loop; the
        /// rest are extra snap targets.
        /// </summary>
        List<IPoint> _edgePoints(IRectangle rect)
        {
            return new List<IPoint>()
            {
                new _Point(rect.left,rect.top),
                new _Point(rect.right, rect.top),
                new _Point(rect.right,rect.bottom),
                new _Point(rect.left,rect.bottom),

                new _Point(rect.left+rect.width/2,rect.top),
                new _Point(rect.left,rect.top+rect.height/2),
                new _Point(rect.right,rect.top+rect.height/2),
                new _Point(rect.left,rect.bottom),
                new _Point(rect.left+rect.width/2,rect.bottom)
            };
        }
    }
}
