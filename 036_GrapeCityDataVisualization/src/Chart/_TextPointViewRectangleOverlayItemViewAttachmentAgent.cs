using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
#if JS
using System;
#endif

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextPointViewRectangleOverlayItemViewAttachmentAgent : _RectAttachmentAgent
    {
        private readonly List<IOverlayItemView> _overlayItemViews;

        private readonly _TextCartesianPointView _pointView;

        public override string _type()
        {
            return "GrapeCity.DataVisualization.Chart.ITextPointViewRectangleAttachmentAgent";
        }

        private _RectangleShape _layoutShape()
        {

            var rectangle = _getTextRecShape();

            if (!(_overlayItemViews.Count > 0))
            {
                return rectangle;
            }

            double angle = -rectangle.angle;

            var matrix = new Matrix();

            matrix.rotate(angle);

            var xList = new List<double>() { rectangle.leftTop.x, rectangle.rightTop.x, rectangle.leftBottom.x, rectangle.rightBottom.x };

            var yList = new List<double>() { rectangle.leftTop.y, rectangle.rightTop.y, rectangle.leftBottom.y, rectangle.rightBottom.y };

            foreach (var overlayItemView in _overlayItemViews)
            {
                var line = overlayItemView.queryInterface("GrapeCity.DataVisualization.Chart.IVertexes") as IVertexes;
                if (null != line)
                {
                    xList.push(line._xs().toArray());

                    yList.push(line._ys().toArray());
                }
            }

            var polyLine = _MatrixUtility._transformCurve(matrix, xList, yList);

            xList = polyLine._xs;

            yList = polyLine._ys;

            matrix.reset();

            matrix.rotate(-angle);


            var minX = Math.min(xList.toArray());

            var minY = Math.min(yList.toArray());

            var maxX = Math.max(xList.toArray());

            var maxY = Math.max(yList.toArray());

            var w = maxX - minX;

            var h = maxY - minY;

            var center = _MatrixUtility._transformPoint(matrix, new _Point((minX + w / 2), minY + h / 2));

            return new _RectangleShape(center.x, center.y, w, h, rectangle.angle);
        }

        private _RectangleShape _getTextRecShape()
        {
            var rect = _pointView._getRectangle().clone();

            if (rect.width == 0)
            {
                rect.width = 4;
            }

            if (rect.height == 0)
            {
                rect.height = 4;
            }


            return _ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(rect);
        }

        public override _RectangleAttachInfo rectAttachmentInfo(IQueryInterface obj)
        {
            if (null != obj)
            {
                var shape = _queryInterface(obj, "GrapeCity.DataVisualization.Chart.IInnerAndOutterRotateRectLayouter") as IInnerAndOutterRotateRectLayouter;
                if (shape != null)
                {
                    var _newShape = shape.layoutWithInnerAndOutterRotateRect(_getTextRecShape(), _layoutShape());

                    return new _RectangleAttachInfo
                    {
                        leftTop = _newShape.leftTop,
                        leftBottom = _newShape.leftBottom,
                        rightTop = _newShape.rightTop,
                        rightBottom = _newShape.rightBottom,
                    };
                }
            }

            return null;
        }

        public _TextPointViewRectangleOverlayItemViewAttachmentAgent(_TextCartesianPointView pointView, List<IOverlayItemView> overlayItemViews)
        {
            _overlayItemViews = new List<IOverlayItemView>();

            _pointView = pointView;

            _overlayItemViews.push(overlayItemViews.toArray());
        }

        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            _pointView._overlayItemViews().push(overlayItemView);
        }
    }
}
