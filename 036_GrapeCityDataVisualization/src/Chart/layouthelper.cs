/*
 * Geometry helpers for chart label layout: rotating points, inclusive range and angle tests, and
 * collision tests between rotated rectangles, polylines and line segments. A line wider than 1 is
 * turned into a rotated rectangle through getLineInfo and createLinerectToPoint and tested with
 * _ShapeUtil._whetherIntersect. A line of width 1 or less is treated as a zero-width segment. It
 * is tested against a rectangle by rotating its points into the rectangle's own frame, or against
 * another thin segment by cross-product orientation tests. Small data classes carry a label
 * location, pie label details and the result of a placement attempt.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

#nullable enable

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 提供用于计算：判断位置、碰撞等的方法
    /// </summary>
    public class LayoutHelper
    {
        /// <summary>
        /// 计算指定坐标点旋转后的坐标点
        /// </summary>
        /// <param name="x">指定坐标点X</param>
        /// <param name="y">指定坐标点Y</param>
        /// <param name="cx">原点X</param>
        /// <param name="cy">原点Y</param>
        /// <param name="radians">弧度</param>
        public static IPoint rotatePoint(double x, double y, double cx, double cy, double radians)
        {
            // Shifts the point so the pivot is the origin, rotates it, then shifts it back; e.g.
            // (2,1) about (1,1) by PI/2 gives offset (1,0), rotated to (0,1), returned as (1,2).
            IPoint rotated = rotateX_Y(x - cx, y - cy, radians);

            return new _Point(rotated.x + cx, rotated.y + cy);
        }

        /// <summary>
        /// 逆时针方向上一个坐标点围绕原点旋转后的新坐标点
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="radians">旋转弧度</param>
        private static IPoint rotateX_Y(double x, double y, double radians)
        {
            // Standard 2D rotation matrix; (1,0) by PI/2 becomes (0,1). With y pointing down, as
            // on screen, the same positive turn appears clockwise.
            double sin1 = Math.sin(radians);
            double cos1 = Math.cos(radians);

            return new _Point(x * cos1 - y * sin1, x * sin1 + y * cos1);
        }

        /// <summary>
        /// 判断数值是否在指定范围(此方法包含边界线)
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="bound1">条件一</param>
        /// <param name="bound2">条件二</param>
        /// <returns>true:在某范围 false:不在某范围</returns>
        public static bool isBetween(double value, double bound1, double bound2)
        {
            // The bounds may come in either order and both ends count as inside; e.g. value 5 with
            // bounds 8 and 2 takes the else branch and returns true because 2 <= 5.
            if (bound1 <= value)
            {
                if (bound2 < value)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (bound2 <= value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取两个端点的夹角（0 ~ 2PI）
        /// </summary>
        public static double __getAngleByPoints(IPoint targetPoint, IPoint basePoint)
        {
            // atan2 yields a result in (-PI, PI]; negative results get _Utility._PI2 added so the
            // angle falls in the 0 to 2PI range the summary promises.
            double angle = Math.atan2(targetPoint.y - basePoint.y, targetPoint.x - basePoint.x);
            if (angle < 0) angle = angle + _Utility._PI2;
            return angle;
        }

        /// <summary>
        /// 判断角度是否在指定区间内,弧度（0 ~ 2PI ）
        /// </summary>
        /// <param name="angle">当前角度</param>
        /// <param name="lowBound">边界1</param>
        /// <param name="upperBound">边界2</param>
        public static bool __isFitAngle(double angle, double lowBound, double upperBound)
        {
            // Besides the raw angle, the angle shifted by _Utility._PI2 in each direction is also
            // tried, so a range that is written past the wrap point still matches.
            if (isBetween(angle, lowBound, upperBound)||
                isBetween(angle + _Utility._PI2, lowBound, upperBound)||
                isBetween(angle - _Utility._PI2, lowBound, upperBound))
                return true;
            return false;
        }

        /// <summary>
        /// 获取线段信息
        /// </summary>
        private static List<object> getLineInfo(IPoint p1, IPoint p2)
        {
            // Returns an untyped list whose order is fixed: index 0 is the segment length, 1 its
            // direction from p1 to p2, 2 its midpoint; e.g. (0,0) to (4,0) gives 4, 0 and (2,0).
            double y1 = p1.y;
            double y2 = p2.y;
            double y = 0.0;
            var x2 = p2.x;
            var angle = Math.atan2(y2 - y1, x2 - p1.x);
            var x = (p1.x + x2) / 2;
            y = (y1 + y2) / 2;

            return new List<object>() { _lineSpace(p1, p2), angle, new _Point(x, y) };
        }

        /// <summary>
        /// 创建线段
        /// </summary>
        private static _RectangleShape createLinerectToPoint(IPoint p1, IPoint p2, double lineWidth)
        {
            var lineInfo = getLineInfo(p1, p2);
            // These indices and casts must match the order built in getLineInfo; the boxed double
            // and point are unboxed here.
            double height = (double)GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<object>(lineInfo, 0);
            double angle = (double)GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<object>(lineInfo, 1);
            IPoint centerPoint = (IPoint)GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<object>(lineInfo, 2);
            // The rectangle is centred on the segment's midpoint, uses the segment length and the
            // line width as its sides, and is turned by the segment angle, so it covers the thick
            // stroke.
            return new _RectangleShape(centerPoint.x, centerPoint.y, height, lineWidth, angle);
        }

        /// <summary>
        /// 判断矩形是否和线段相交
        /// </summary>
        public static bool _isRectangleShapeIntersectsWithLines(_RectangleShape rotatedRectangle, List<IPoint> points, double lineWidth)
        {
            // A null list or a single point has no segment, so the result is false.
            if (points != null && points.Count > 1)
            {
                // Thin lines are checked as exact segments instead of as rectangles.
                if (lineWidth <= 1)
                {
                    return _isRectangleShapeIntersectsWithPoints(rotatedRectangle, points);
                }

                // Each consecutive pair of points becomes its own rectangle; the loop stops at the
                // first overlap.
                for (int i = 0; i < points.Count - 1; i = i + 1)
                {
                    var lineRect = createLinerectToPoint(points[i], points[i + 1], lineWidth);
                    if (_ShapeUtil._whetherIntersect(rotatedRectangle, lineRect))
                        return true;

                }
            }

            return false;
        }

        /// <summary>
        /// 判断矩形与线段点坐标的相交判断
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="points">线段点</param>
        private static bool _isRectangleShapeIntersectsWithPoints(_RectangleShape rect, List<IPoint> points)
        {
            // As in the caller, fewer than two points means no segment and no intersection.
            if (points != null && points.Count > 1)
            {
                var x = rect.center.x;
                var y = rect.center.y;
                var angle = rect.angle;
                var size = rect.size;
                // Axis-aligned copy of the shape with the same centre and size.
                var rectangle = new _Rectangle(x - size.width / 2, y - size.height / 2, size.width, size.height);
                // Rotating every point by the negative shape angle around the shape's centre
                // undoes the shape's rotation, so the plain axis-aligned test below gives the same
                // answer.
                var rotatePoints = ArrayExtension.map<IPoint, IPoint>(points, p => rotatePoint(p.x, p.y, x, y, -angle));
                var count = rotatePoints.Count;
                for (int i = 0; i < count - 1; i = i + 1)
                {
                    if (_isRectangleShapeIntersectsWithLine(rectangle, rotatePoints[i], rotatePoints[i + 1]))
                        return true;
                }
            }

            return false;
        }



        /// <summary>
        /// 判断矩形与线段的相交情况
        /// </summary>
        private static bool _isRectangleShapeIntersectsWithLine(IRectangle rect, IPoint linPoint1, IPoint linePoint2)
        {
            var x1 = linPoint1.x;
            var y1 = linPoint1.y;
            var x2 = linePoint2.x;
            var y2 = linePoint2.y;
            var left = rect.left;
            var right = rect.right;
            var top = rect.top;
            var bottom = rect.bottom;
            var dx = x2 - x1;
            // crossTop and crossBottom are true when that horizontal edge lies within the
            // segment's y span; crossLeft and crossRight below do the same for the x span.
            var crossTop = isBetween(top, y1, y2);
            var crossBottom = isBetween(bottom, y1, y2);
            // A vertical segment hits when its x lies between left and right and its y span
            // reaches the top or bottom edge.
            if (dx == 0)
            {
                if (isBetween(x1, left, right))
                    return crossTop | crossBottom;
                return false;
            }
            var dy = y2 - y1;
            var crossLeft = isBetween(left, x1, x2);
            var crossRight = isBetween(right, x1, x2);
            // A horizontal segment is handled the same way with the axes swapped; dx is already
            // known to be non-zero here.
            if (dy == 0)
            {
                if (isBetween(y1, top, bottom))
                    return crossLeft | crossRight;
                return false;
            }
            if (crossLeft | crossRight)
            {
                // Similar triangles give where the segment meets the chosen vertical edge; e.g.
                // (0,0) to (10,5) with left 4 gives offsetY = 5*4/10 = 2, so y = 2.
                var offsetY = dy * ((crossLeft ? left : right) - x1) / dx;
                if (isBetween(y1 + offsetY, top, bottom))
                    return true;
                // The first test used the left edge when both were crossed, so the right edge gets
                // its own test.
                if (crossLeft & crossRight)
                {
                    offsetY = dy * (right - x1) / dx;
                    if (isBetween(y1 + offsetY, top, bottom))
                        return true;
                }
            }
            if (crossTop | crossBottom)
            {
                // Same idea for the horizontal edges, solving for x; dy is non-zero here so the
                // division is defined.
                if (isBetween(((crossTop ? top : bottom) - y1) * dx / dy + x1, left, right))
                    return true;
                if (crossTop & crossBottom)
                {
                    if (isBetween((bottom - y1) * dx / dy + x1, left, right))
                        return true;
                }
            }
            // No edge crossing fell inside the rectangle's span.
            return false;
        }

        /// <summary>
        /// 判断线段是否相交
        /// </summary>
        /// <param name="linePoints">线段</param>
        /// <param name="lineWidth">线宽</param>
        /// <param name="linePoints2">线段2</param>
        /// <param name="lineWidth2">线段宽度2</param>
        public static bool __isLinesIntersect(List<IPoint> linePoints, double lineWidth, List<IPoint> linePoints2, double lineWidth2)
        {
            //目前仅支持两条线段的比较
            if (linePoints != null && linePoints2 != null)
            {
                // Every segment of the first polyline is compared with every segment of the
                // second, returning on the first hit; a null list gives false.
                var LinePointLen = linePoints.Count;
                for (int i = 0; i < LinePointLen - 1; i = i + 1)
                {
                    var linePoint1 = linePoints[i];
                    var LinePoint2 = linePoints[i + 1];

                    var LinePointLen2 = linePoints2.Count;
                    for (int j = 0; j < LinePointLen2 - 1; j = j + 1)
                    {
                        var LinePoint3 = linePoints2[j];
                        var LinePoint4 = linePoints2[j + 1];

                        if (_isLineIntersect(linePoint1, LinePoint2, lineWidth, LinePoint3, LinePoint4, lineWidth2)) return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only checks that p lies inside the inclusive bounding box of p1 and p2; it means "on the
        /// segment" because callers use it only after _vector has found the three points collinear.
        /// </summary>
        private static bool _pointIsOnline(IPoint p, IPoint p1, IPoint p2)
        {
            if (isBetween(p.x, p1.x, p2.x) && isBetween(p.y, p1.y, p2.y))
                return true;
            return false;
        }

        /// <summary>
        /// Sign of the cross product tells which side of the line p1-p2 the point p is on: 0
        /// collinear, 1 or 2 for the two sides; e.g. p1 (0,0), p2 (2,0), p (1,1) gives -2 and so 2,
        /// while p (1,-1) gives 2 and so 1.
        /// </summary>
        private static double _vector(IPoint p1, IPoint p2, IPoint p)
        {
            var num = (p2.y - p1.y) * (p.x - p2.x) - (p2.x - p1.x) * (p.y - p2.y);
            if (num == 0)
            {
                return 0;
            }
            return num > 0 ? 1 : 2;
        }

        /// <summary>
        /// 判断线段是否相交
        /// </summary>
        public static bool isTwoLineIntersect(IPoint line1Point1, IPoint line1Point2, IPoint line2Point1, IPoint line2Point2)
        {
            // The side of each endpoint relative to the other segment; the four results drive the
            // tests below.
            var vector1 = _vector(line1Point1, line1Point2, line2Point1);
            var vector2 = _vector(line1Point1, line1Point2, line2Point2);
            var vector3 = _vector(line2Point1, line2Point2, line1Point1);
            var vector4 = _vector(line2Point1, line2Point2, line1Point2);

            // Each segment's endpoints lie on different sides of the other, or one touches it, so
            // the segments cross.
            if (vector1 != vector2 && vector3 != vector4)
                return true;

            // A zero means an endpoint is collinear with the other segment; it touches only if it
            // also lies within that segment's extent.
            if (vector1 == 0)
            {
                if (_pointIsOnline(line2Point1, line1Point1, line1Point2))
                    return true;
            }
            if (vector2 == 0)
            {
                if (_pointIsOnline(line2Point2, line1Point1, line1Point2))
                    return true;
            }
            if (vector3 == 0)
            {
                if (_pointIsOnline(line1Point1, line2Point1, line2Point2))
                    return true;
            }
            if (vector4 == 0)
            {
                if (_pointIsOnline(line1Point2, line2Point1, line2Point2))
                    return true;
            }

            return false;
        }


        private static bool _isLineIntersect(IPoint line1Point1, IPoint line1Point2, double line1Width, IPoint line2Point1, IPoint line2Point2, double line2Width)
        {
            // Two thin lines use the exact segment test.
            if (line1Width <= 1 && line2Width <= 1)
            {
                return isTwoLineIntersect(line1Point1, line1Point2, line2Point1, line2Point2);
            }

            // A thick first line becomes a rectangle; the second line's own width then decides,
            // inside _isRectangleShapeIntersectsWithLines, whether it is tested as a rectangle or
            // as a segment.
            if (line1Width > 1)
            {
                var line1Rect = createLinerectToPoint(line1Point1, line1Point2, line1Width);
                return _isRectangleShapeIntersectsWithLines(line1Rect, new List<IPoint>() { line2Point1, line2Point2 }, line2Width);
            }
            else
            {
                var line2Rect = createLinerectToPoint(line2Point1, line2Point2, line2Width);
                return _isRectangleShapeIntersectsWithLines(line2Rect, new List<IPoint>() { line1Point1, line1Point2 }, line1Width);
            }
        }

        /// <summary>
        /// 计算两点之间的距离
        /// </summary>
        public static double _lineSpace(IPoint point1, IPoint point2)
        {
            var point2X = point2.x;
            var point2Y = point2.y;
            var point1Y = point1.y;
            var point1X = point1.x;
            // Euclidean distance; e.g. (0,0) and (3,4) give 5.
            return Math.sqrt((point1X - point2X) * (point1X - point2X) + ((point1Y - point2Y) * (point1Y - point2Y)));
        }

        /// <summary>
        /// 获取标签的位置是否放置成功
        /// </summary>
        /// <param name="resultCode">失败原因：-2：不在绘图区域或者选中文本 -1：不在选中区域</param>
        /// <param name="canRetry">标签放置失败时是否继续尝试放置其它位置</param>
        public static _PositionLabelResult __getPositionlabelResult(PositionLabelResultCode resultCode, bool canRetry = true)
        {
            // success is true only for PositionLabelResultCode.success; canRetry defaults to true
            // unless the caller says otherwise.
            return new _PositionLabelResult
            {
                success = resultCode == PositionLabelResultCode.success,
                resultCode = resultCode,
                canRetry = canRetry
            };
        }
    }

    /// <summary>
    /// 目标对象的位置
    /// </summary>
    public class _Location
    {
        /// <summary>
        /// 坐标
        /// </summary>
        public IPoint point { get; set; }

        /// <summary>
        /// 半径
        /// </summary>
        public double radius { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public double angle { get; set; }
    }

    /// <summary>
    /// 饼图标签信息
    /// </summary>
    public class _PieLabelInformation
    {
        /// <summary>
        /// 开始角度
        /// </summary>
        public double startAngle { get; set; }

        /// <summary>
        /// 跨度
        /// </summary>
        public double sweep { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public double angle { get; set; }

        /// <summary>
        /// 标签大小
        /// </summary>
        public ISize size { get; set; }

        /// <summary>
        /// 当前半径的距离
        /// </summary>
        public double radius { get; set; }

        /// <summary>
        /// 偏移
        /// </summary>
        public double offset { get; set; }
    }

    /// <summary>
    /// 标签放置结果
    /// </summary>
    public class _PositionLabelResult
    {
        /// <summary>
        /// 放置成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 放置失败原因：-2：不在绘图区域或者选中文本 -1：不在选中区域
        /// </summary>
        public PositionLabelResultCode resultCode { get; set; }

        /// <summary>
        /// 是否尝试其它位置
        /// </summary>
        public bool canRetry { get; set; }
    }
}
