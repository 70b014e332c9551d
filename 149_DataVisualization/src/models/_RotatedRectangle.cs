/*
 * Models a rectangle rotated about its center and tests it against points and other such
 * rectangles. Setting center, size or angle to a new value marks the corners dirty, and reading
 * any corner recomputes all four at once. Containment and general intersection go through a
 * _Polygon built from the corners in perimeter order. Two nearly unrotated rectangles use a plain
 * axis-aligned overlap test instead.
 */
using System;
using System.Drawing;
namespace DataVisualization.models
{
    internal class _RotatedRectangle : IRotatedRectangle
    {
        private double __angle;
        public double angle
        {
            get { return __angle; }
            set { if (__angle != value) { __angle = value; __dirty = true; } }
        }

        private PointF __center = new PointF(0, 0);
        public PointF center
        {
            get { return __center; }
            set { if (__center != value) { __center = value; __dirty = true; } }
        }

        private SizeF __size = new SizeF(0, 0);

        public SizeF size
        {
            get { return __size; }
            set { if (__size != value) { __size = value; __dirty = true; } }
        }

        /// <summary>
        /// Starts true so that the first corner read computes the corners.
        /// </summary>
        private bool __dirty = true;

        private PointF __leftTop;
        public PointF leftTop
        {
            get { if (__dirty) { _calculatePoints(); } return __leftTop; }
        }

        private PointF __rightTop;
        public PointF rightTop
        {
            get { if (__dirty) { _calculatePoints(); } return __rightTop; }
        }

        private PointF __leftBottom;
        public PointF leftBottom
        {
            get { if (__dirty) { _calculatePoints(); } return __leftBottom; }
        }

        private PointF __rightBottom;
        public PointF rightBottom
        {
            get { if (__dirty) { _calculatePoints(); } return __rightBottom; }
        }

        public _RotatedRectangle(double centerx, double centery, double width, double height, double angle)
        {
            center = new PointF((float)centerx, (float)centery);
            size = new SizeF((float)width, (float)height);
            this.angle = angle;
        }

        public _RotatedRectangle clone()
        {
            return new _RotatedRectangle(center.X, center.Y, size.Width, size.Height, angle);
        }

        /// <summary>
        /// Compares center, size and angle exactly, with no tolerance, so angles a full turn apart
        /// are not equal.
        /// </summary>
        public bool equals(_RotatedRectangle rectangle)
        {
            return rectangle.center == center && rectangle.size == size && rectangle.angle == angle;
        }

        public bool contains(PointF point)
        {
            _Polygon polygon = new _Polygon(new PointF[] { leftTop, rightTop, rightBottom, leftBottom });
            return polygon.contains(point);
        }

        private static double __Constant_Precision = 0.01;
        /// <summary>
        /// Angles under 0.01 radians on both rectangles are treated as zero. The axis-aligned path
        /// uses strict comparisons, so rectangles that only share an edge do not intersect there,
        /// whereas the polygon path counts touching as intersecting.
        /// </summary>
        public bool intersectsWith(_RotatedRectangle rotatedRectangle)
        {
            if (Math.Abs(angle) < __Constant_Precision && Math.Abs(rotatedRectangle.angle) < __Constant_Precision)
            {
                RectangleF rect1 = new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
                RectangleF rect2 = new RectangleF(rotatedRectangle.center.X - rotatedRectangle.size.Width / 2, rotatedRectangle.center.Y - rotatedRectangle.size.Height / 2, rotatedRectangle.size.Width, rotatedRectangle.size.Height);
                return rect1.intersectsWith(rect2);
            }
            _Polygon polygon1 = new _Polygon(new PointF[] { leftTop, rightTop, rightBottom, leftBottom });
            _Polygon polygon2 = new _Polygon(new PointF[] { rotatedRectangle.leftTop, rotatedRectangle.rightTop, rotatedRectangle.rightBottom, rotatedRectangle.leftBottom });
            return polygon1.intersectsWith(polygon2);
        }

        /// <summary>
        /// The angle is in radians. edgeCenter is the midpoint of the right edge, reached from the
        /// center along the width direction, and oppcenter is its mirror on the left side. Each
        /// corner pair sits half the height from its edge midpoint, at right angles to the width.
        /// With center (0,0), width 4, height 2 and angle 0, the corners are right top (2,-1),
        /// right bottom (2,1), left bottom (-2,1) and left top (-2,-1), so top means smaller y.
        /// </summary>
        private void _calculatePoints()
        {
            if (__dirty)
            {
                __dirty = false;
                float w = size.Width, h = size.Height, cx = center.X, cy = center.Y;
                double radians = angle;
                PointF edgeCenter = new PointF();
                edgeCenter.X = cx + (float)Math.Cos(radians) * w / 2;
                edgeCenter.Y = cy + (float)Math.Sin(radians) * w / 2;
                PointF oppcenter = new PointF();
                oppcenter.X = 2 * cx - edgeCenter.X;
                oppcenter.Y = 2 * cy - edgeCenter.Y;
                __rightTop.X = edgeCenter.X + (float)Math.Sin(radians) * h / 2;
                __rightTop.Y = edgeCenter.Y - (float)Math.Cos(radians) * h / 2;
                __rightBottom.X = 2 * edgeCenter.X - __rightTop.X;
                __rightBottom.Y = 2 * edgeCenter.Y - __rightTop.Y;
                __leftBottom.X = oppcenter.X - (float)Math.Sin(radians) * h / 2;
                __leftBottom.Y = oppcenter.Y + (float)Math.Cos(radians) * h / 2;
                __leftTop.X = 2 * oppcenter.X - __leftBottom.X;
                __leftTop.Y = 2 * oppcenter.Y - __leftBottom.Y;
            }
        }
    }
    internal static class RectangleFExtends
    {
        /// <summary>
        /// Uses open intervals, so edges that only meet do not count as overlapping.
        /// </summary>
        public static bool intersectsWith(this RectangleF the, RectangleF rect)
        {
            return the.Left < rect.Right && the.Right > rect.Left && the.Top < rect.Bottom && the.Bottom > rect.Top;
        }
    }
}
