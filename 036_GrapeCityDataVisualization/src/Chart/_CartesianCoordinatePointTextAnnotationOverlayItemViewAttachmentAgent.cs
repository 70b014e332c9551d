/*
 * Attaches a text annotation, together with its grouped text views, to a target that can lay out
 * rotated rectangles. The inner box is the host's text annotation shape; the outer box is the
 * inner box grown to enclose the vertices of the grouped views, keeping the inner box's angle.
 * rectAttachmentInfo asks the target's layouter to place the two boxes and returns the four
 * resulting corners, while _onAttached forwards grouped text views to the host.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianCoordinatePointTextAnnotationOverlayItemViewAttachmentAgent :
        _RectAttachmentAgent
    {
        private readonly ITextXyCoordinateValueCartesianAnnotationOverlayItemView _host;
        /// <summary>
        /// Grouped views are taken from the host once, in the constructor, and that list is used
        /// for every outer-box computation.
        /// </summary>
        private readonly List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView> _groupedViews;
        public override string _type() => "_CartesianCoordinatePointTextAnnotationOverlayItemViewAttachmentAgent";

        private _RectangleShape _getOutterBox()
        {
            return _calcOutterBox(_getInnerBox(), this._groupedViews);
        }

        private _RectangleShape _getInnerBox()
        {
            return this._host._positionTextAnnotation()._toShape();
        }

        /// <summary>
        /// Returns null when obj is null, when it lacks the _IInnerAndOutterRotateRectLayouter
        /// interface, or when the host's inner shape is null.
        /// </summary>
        public override _RectangleAttachInfo rectAttachmentInfo(IQueryInterface obj)
        {
            if (obj != null)
            {
                var layouter = _queryInterface(obj, "_IInnerAndOutterRotateRectLayouter") as IInnerAndOutterRotateRectLayouter;
                if (layouter != null)
                {
                    var inner = _getInnerBox();
                    if (inner != null)
                    {
                        var outterShape = layouter.layoutWithInnerAndOutterRotateRect(inner, this._getOutterBox());
                        return new _RectangleAttachInfo
                        {
                            leftTop = outterShape.leftTop,
                            leftBottom = outterShape.leftBottom,
                            rightTop = outterShape.rightTop,
                            rightBottom = outterShape.rightBottom,
                        };
                    }
                }
            }
            return null;
        }

        public _CartesianCoordinatePointTextAnnotationOverlayItemViewAttachmentAgent(

            ITextXyCoordinateValueCartesianAnnotationOverlayItemView host)
        {
            _host = host;
            _groupedViews = ArrayExtension.slice(host._getGroupedViews());
        }

        /// <summary>
        /// Views of any other type are ignored.
        /// </summary>
        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            if (overlayItemView is _GroupedTextXyCoordinatePointCartesianAnnotationOverlayItemView groupedView)
            {
                _host._attach(groupedView);
            }
        }

        /// <summary>
        /// Finds the smallest rectangle at the inner box's angle that encloses the inner corners
        /// and every grouped vertex: points are rotated by the negative angle into the box's own
        /// frame, bounded there, and the bounding box's center is rotated back. An empty group
        /// returns inner unchanged.
        /// </summary>
        public static _RectangleShape _calcOutterBox(_RectangleShape inner, List<IGroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView> group)
        {
            if (group.Count == 0)
            {
                return inner;
            }
            //  cal outter box
            var angle__ = -inner.angle;
            var matrix = new Matrix(null);
            var xs = new List<double>
            {
                inner.leftTop.x,
                inner.rightTop.x,
                inner.leftBottom.x,
                inner.rightBottom.x
            };
            var ys = new List<double>
            {
                inner.leftTop.y,
                inner.rightTop.y,
                inner.leftBottom.y,
                inner.rightBottom.y
            };
            matrix.rotate(angle__, null);
            foreach (var view in group)
            {
                // Views that do not expose _IVertexes add no points and so do not widen the box.
                var vertexes = view.queryInterface("_IVertexes") as IVertexes;
                if (vertexes != null)
                {
                    ArrayExtension.push(xs, ArrayExtension.toArray(vertexes._xs()));
                    ArrayExtension.push(ys, ArrayExtension.toArray(vertexes._ys()));
                }
            }
            var transformed = _MatrixUtility._transformCurve(matrix, xs, ys);
            xs = transformed._xs;
            ys = transformed._ys;
            // Reset so that the back-rotation starts from a fresh matrix rather than adding to the
            // first rotation.
            matrix.reset();
            var x = Math.min(ArrayExtension.toArray(xs));
            var y = Math.min(ArrayExtension.toArray(ys));
            var width = Math.max(ArrayExtension.toArray(xs)) - x;
            var height = Math.max(ArrayExtension.toArray(ys)) - y;
            // Example: with angle 0, inner corners spanning x 0..10 and y 0..4, and one grouped
            // vertex at (15, 2), this gives x = 0, y = 0, width = 15, height = 4 and center (7.5,
            // 2).
            IPoint center = new _Point(x + width / 2, y + height / 2);
            matrix.rotate(-angle__, null);
            center = _MatrixUtility._transformPoint(matrix, center, null);
            // Width and height are measured in the rotated frame, so the returned shape carries
            // inner.angle to match.
            return new _RectangleShape(center.x, center.y, width, height, inner.angle);
        }
    }
}
