/*
 * Finds where the connector joins a plain or bubble-less label shape. The center position uses the
 * transformed box center. Other positions take four edge points in plot space and pick one with
 * Vector.farthestPoint, using the attach direction for outside labels and its reverse for all
 * other positions. The shape's pointer state is not touched.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalJunctionLayouter : IJunctionLayouter
    {
        readonly IMultiFunctionalDataLabelOption _option;
        readonly _LabelShape _shape;

        public _MultiFunctionalJunctionLayouter(IMultiFunctionalDataLabelOption option, _LabelShape shape)
        {
            _option = option;
            _shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            var box = _shape._box();
            switch (_option.position)
            {
                case AnnotationPosition.center:
                    return _MatrixUtility._transformPoint(matrix, box.center);
                default:
                    break;
            }

            var points = _MatrixUtility._transformPoints(matrix, this._getCandidatePoints(box));

            switch (_option.position)
            {
                case AnnotationPosition.outside:
                    return Vector.farthestPoint(points, info.yDir).point();
                default:
                    return Vector.farthestPoint(points, info.yDir.reverse()).point();
            }
        }

        /// <summary>
        /// The points lie on the box edges themselves, with no pointer offset. In order they are
        /// top, left, right and bottom, each 1/16 along its edge. A box at top 0 with height 80
        /// puts the side points at y 5.
        /// </summary>
        List<IPoint> _getCandidatePoints(IRectangle rect)
        {
            return new List<IPoint>
            {
                new _Point(rect.left + rect.width / 16, rect.top),
                new _Point(rect.left, rect.top + rect.height / 16),
                new _Point(rect.right, rect.top + rect.height / 16),
                new _Point(rect.left + rect.width / 16, rect.bottom ),
            };
        }
    }
}
