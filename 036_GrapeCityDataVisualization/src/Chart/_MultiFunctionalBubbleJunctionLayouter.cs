/*
 * Finds where the connector joins a bubble label and sets the bubble's pointer type to match. A
 * center position uses the transformed box center. Any other position transforms four candidate
 * points into plot space and scores them against the attach direction. Outside labels use that
 * direction as given, and all other positions use it reversed. The winning candidate's index then
 * picks the pointer type, so the order of the candidate list matters.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalBubbleJunctionLayouter : IJunctionLayouter
    {
        readonly IMultiFunctionalDataLabelOption _option;
        readonly _BubbleLabel _shape;

        public _MultiFunctionalBubbleJunctionLayouter(IMultiFunctionalDataLabelOption option, _BubbleLabel shape)
        {
            _option = option;
            _shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            // The box is taken in the shape's own space; the matrix maps it into plot space before
            // anything is returned or compared.
            var box = _shape._box();
            switch (_option.position)
            {
                case AnnotationPosition.center:
                    _shape._setPointerType(BubblePointerType.center);
                    return _MatrixUtility._transformPoint(matrix, box.center);
                default:
                    break;
            }

            var points = _MatrixUtility._transformPoints(matrix, this._getCandidatePoints(box));
            switch (_option.position)
            {
                case AnnotationPosition.outside:
                    return this._findBestPoint(points, info.yDir).point();
                default:
                    return this._findBestPoint(points, info.yDir.reverse()).point();
            }

        }

        /// <summary>
        /// Index order is significant because _findBestPoint passes the winner's index to
        /// _setPointerTypeWithIndex. The order is below the bottom, top edge, left edge, then right
        /// of the right edge. Candidates sit 1/16 along an edge. For a box at left 0, width 160,
        /// the top point's x is 10.
        /// </summary>
        List<IPoint> _getCandidatePoints(IRectangle rect)
        {
            // The pointer height pushes the bottom and right candidates out past the box so the
            // junction lands at the pointer tip.
            var yLength = _shape.pointerSize.height;
            return new List<IPoint>
            {
                new _Point(rect.left + rect.width / 16, rect.bottom + yLength),
                new _Point(rect.left + rect.width / 16, rect.top),
                new _Point(rect.left, rect.top + rect.height / 16),
                new _Point(rect.right + yLength, rect.top + rect.height / 16),
            };
        }

        /// <summary>
        /// Each candidate is scored by the dot product of its position vector with yDir. For yDir
        /// (0,1), points with y 10 and 30 score 10 and 30, and the second wins. The comparison is
        /// strict, so on a tie the earlier point is kept.
        /// </summary>
        Vector _findBestPoint(List<IPoint> points, Vector yDir)
        {
            Vector ret = new Vector(0, 0);
            int bestIndex = 0;
            int curIndex = 0;
            double maxDDir = -1;
            foreach (var point in points)
            {
                var dDir = yDir.dot(new Vector(point.x, point.y));
                if (dDir > maxDDir)
                {
                    bestIndex = curIndex;
                    maxDDir = dDir;
                    ret = new Vector(point.x, point.y);
                }

                curIndex++;
            }

            _shape._setPointerTypeWithIndex(bestIndex);
            return ret;
        }
    }
}
