/*
 * Represents a funnel segment as a six-point outline: a top edge, two neck points and a bottom
 * edge. The points are kept in the fixed order leftTop, rightTop, rightNeck, rightBottom,
 * leftBottom, leftNeck. The constructor's parameters and the points list share that order, so
 * scale can rebuild a polygon from transformed points by index. Bounds, center, hit testing and
 * equality are all worked out from those six points when asked for. The setters are private, so a
 * changed shape comes from a new instance made through scale or clone.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _FunnelPolygon : ICloneable<_FunnelPolygon>
    {
        /// <summary>
        /// Parameter order follows points, not the assignment order below, so scale can rebuild
        /// from points[0] to points[5] by position.
        /// </summary>
        public _FunnelPolygon(
            IPoint leftTop,
            IPoint rightTop,
            IPoint rightNeck,
            IPoint rightBottom,
            IPoint leftBottom,
            IPoint leftNeck
        )
        {
            this.leftTop = leftTop;
            this.rightTop = rightTop;
            this.leftNeck = leftNeck;
            this.rightNeck = rightNeck;
            this.rightBottom = rightBottom;
            this.leftBottom = leftBottom;
        }

        private IPoint _leftTop;
        public IPoint leftTop
        {
            get => this._leftTop;
            private set => this._leftTop = value;
        }

        private IPoint _rightTop;
        public IPoint rightTop
        {
            get => this._rightTop;
            private set => this._rightTop = value;
        }

        private IPoint _leftNeck;
        public IPoint leftNeck
        {
            get => this._leftNeck;
            private set => this._leftNeck = value;
        }

        private IPoint _rightNeck;
        public IPoint rightNeck
        {
            get => this._rightNeck;
            private set => this._rightNeck = value;
        }

        private IPoint _leftBottom;
        public IPoint leftBottom
        {
            get => this._leftBottom;
            private set => this._leftBottom = value;
        }

        private IPoint _rightBottom;
        public IPoint rightBottom
        {
            get => this._rightBottom;
            private set => this._rightBottom = value;
        }

        /// <summary>
        /// Returns null when either factor is NaN. Otherwise scales about middle, halfway between
        /// the top and bottom edge midpoints: top (0,0)-(100,0) and bottom (30,200)-(70,200) give
        /// center (50,0), bottomCenter (50,200) and middle (50,100).
        /// </summary>
        public _FunnelPolygon scale(double sx, double sy)
        {
            if (System.Double.IsNaN(sx) || System.Double.IsNaN(sy))
            {
                return null;
            }
            var center = new _Point((this.leftTop.x + this.rightTop.x) / 2, (this.leftTop.y + this.rightTop.y) / 2);
            var bottomCenter = new _Point((this.leftBottom.x + this.rightBottom.x) / 2, (this.leftBottom.y + this.rightBottom.y) / 2);
            var middle = new _Point((center.x + bottomCenter.x) / 2, (center.y + bottomCenter.y) / 2);
            // alpha is the tilt of the top-to-bottom axis from vertical; wrapping the scale
            // between rotate(alpha) and rotate(-alpha) ties sx and sy to that axis.
            var alpha = Vector.angle(Vector.pointSub(bottomCenter, center), Vector.vertical());
            var matrix = new Matrix();
            matrix.rotate(alpha);
            matrix.scale(sx, sy);
            matrix.rotate(-alpha);
            // Translates by the gap between middle and where the matrix moved it, so middle stays
            // fixed.
            var point = _MatrixUtility._transformPoint(matrix, middle);
            matrix.translate(middle.x - point.x, middle.y - point.y);
            var points = _MatrixUtility._transformPoints(matrix, this.points);
            return new _FunnelPolygon(points[0], points[1], points[2], points[3], points[4], points[5]);
        }

        public double topWidth()
        {
            return _ShapeUtil.DisPointToPoint(this.leftTop, this.rightTop);
        }

        public double bottomWidth()
        {
            return _ShapeUtil.DisPointToPoint(this.leftBottom, this.rightBottom);
        }

        /// <summary>
        /// Builds a new list on every access, so adding or removing items never changes this
        /// polygon.
        /// </summary>
        public List<IPoint> points
        {
            get
            {
                return new List<IPoint>()
                {
                    this.leftTop,
                    this.rightTop,
                    this.rightNeck,
                    this.rightBottom,
                    this.leftBottom,
                    this.leftNeck
                };
            }
        }

        /// <summary>
        /// Bounding box of the six points: xs {0,100,80,70,30,20} and ys {0,0,100,200,200,100} give
        /// x 0, y 0, width 100 and height 200.
        /// </summary>
        public IRectangle _rectangle()
        {
            var x = TypeScript.Math.min(this.xs.toArray());
            var y = TypeScript.Math.min(this.ys.toArray());
            var width = TypeScript.Math.max(this.xs.toArray()) - x;
            var height = TypeScript.Math.max(this.ys.toArray()) - y;
            return new _Rectangle(x, y, width, height);
        }

        public List<double> xs => this.points.map(point => point.x);

        public List<double> ys => this.points.map(point => point.y);

        /// <summary>
        /// Center of that bounding box, not the area centroid.
        /// </summary>
        public IPoint center => this._rectangle().center;

        public bool contains(IPoint point)
        {
            if (_ShapeUtil.isPointInsidePolygon(point, this.xs, this.ys))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same instance is equal at once; otherwise all six corners must match by their own
        /// equalsWith.
        /// </summary>
        public bool equalsWith(_FunnelPolygon shape)
        {
            if (this != shape)
            {
                if (!this.leftTop.equalsWith(shape.leftTop) || !this.rightTop.equalsWith(shape.rightTop) || !this.leftNeck.equalsWith(shape.leftNeck) || !this.rightNeck.equalsWith(shape.rightNeck) || !this.leftBottom.equalsWith(shape.leftBottom) || !this.rightBottom.equalsWith(shape.rightBottom))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each corner is cloned, so the copy shares no point objects with this polygon.
        /// </summary>
        public _FunnelPolygon clone()
        {
            return new _FunnelPolygon(
                this.leftTop.clone(),
                this.rightTop.clone(),
                this.rightNeck.clone(),
                this.rightBottom.clone(),
                this.leftBottom.clone(),
                this.leftNeck.clone()
                );
        }
    }
}
