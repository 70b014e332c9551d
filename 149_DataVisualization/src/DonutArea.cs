/*
 * Describes one ring segment of a donut chart for hit testing and label placement. The constructor
 * turns the start angle and sweep, given in radians, into a mid-angle and half-sweep in degrees
 * and squares both radii. That lets contains work from one squared distance and one angle
 * difference, with no square root. distance gives 0 inside and NaN outside, so the hit tester
 * picks this area only on a direct hit.
 */
using System;
using System.Drawing;

namespace DataVisualization
{
    class DonutArea : _IHitArea ,_ILabelPoint
    {
        PointF _center;
        double _angle;
        double _sweep;
        double _originAngle;
        double _originSweep;
        double _radius;
        double _radius2;
        double _iradius;
        double _iradius2;
        /// <summary>
        /// Set when the sweep covers a whole turn, so any angle inside the ring counts as a hit.
        /// </summary>
        bool _isFull;
        object _item;
        public object tag;
        public DonutArea(PointF center, double radius, double innerRadius, double angle, double sweep, object item)
        {
            this._center = center;
            this._radius = radius;
            this._iradius = innerRadius;
            this._originAngle = angle;
            this._originSweep = sweep;
            if (sweep >= 2 * Math.PI)
            {
                this._isFull = true;
            }
            // Example: angle 0 and sweep PI/2 give _sweep 45 and _angle 45, so the segment spans 0
            // to 90 degrees.
            this._sweep = 0.5 * sweep * 180 / Math.PI;
            this._angle = _Math.clampAngle(angle * 180 / Math.PI + this._sweep);
            this._radius2 = radius * radius;
            this._iradius2 = innerRadius * innerRadius;
            this._item = item;
        }
        public object item { get { return this._item; } }
        /**
         * 获取中心节点
         * @return
         */
        public PointF center
        {
            get { return this._center; }
        }
        /**
         * 获取半径
         * @return
         */
        public double radius
        {
            get { return this._radius; }
        }
        /**
         * 获取中心角度
         * @return
         */
        public double langle
        {
            get
            {
                return this._angle;
            }
        }
        /**
         * 获取开始角度
         * @return
         */
        public double angle
        {
            get
            {
                return this._originAngle;
            }
        }
        /**
         * 获取扫过角度
         * @return
         */
        public double sweep
        {
            get
            {
                return this._originSweep;
            }
        }
        /**
         * 获取内半径
         * @return
         */
        public double innerRadius
        {
            get
            {
                return this._iradius;
            }
        }
        /**
         * 判断某点是否位于区域内
         * @param pt
         * @return
         */
        public bool contains(PointF pt)
        {
            float dx = pt.X - this._center.X;
            float dy = pt.Y - this._center.Y;
            float sqr = dx * dx + dy * dy;
            // Both edges are included, so a point exactly on the inner or outer circle lies in the
            // ring.
            if (sqr >= this._iradius2 && sqr <= this._radius2)
            {//环内
                double angle = Math.Atan2(dy, dx) * 180 / Math.PI;
                // Clamping keeps wraparound correct: mid-angle 170 and point angle -170 give diff
                // -20 rather than 340.
                double diff = _Math.clampAngle(this._angle - angle);

                if (this._isFull || Math.Abs(diff) <= this._sweep)
                {
                    return (true);
                }
            }
            return (false);
        }
        public double distance(PointF pt)
        {
            if (this.contains(pt))
            {
                return 0;
            }
            return double.NaN;
        }
        /**
         * 获取标签应该显示的点
         * @return
         */
        public PointF getPoint()
        {
            return this._center;
        }
    }
}
