/*
 * Circular hit and label area. contains compares the squared distance with the squared radius.
 * distance returns 0 inside, or the gap to the edge outside, which lets the hit tester rank near
 * misses. setRadius keeps the radius and its square in step, and it is the only place either one
 * changes.
 */
using System;
using System.Drawing;

namespace DataVisualization
{
    internal class _CircleArea : _IHitArea, _ILabelPoint
    {
        PointF _center;
        double _rad;
        double _rad2;
        object _item;
        public _CircleArea(PointF center, double radius, object item)
        {
            this._center = center;
            this.setRadius(radius);
            this._item = item;
        }
        /**
         * 获取半径
         * @return
         */
        public double radius
        {
            get
            {
                return this._rad;
            }
        }
        /**
         * 获取中心节点
         * @return
         */
        public PointF center
        {
            get { return this._center; }
        }
        public object item { get { return this._item; } }
        //设置半径
        public void setRadius(double radius)
        {
            this._rad = radius;
            this._rad2 = radius * radius;
        }
        //命中测试
        public bool contains(PointF pt)
        {
            float dx = this._center.X - pt.X;
            float dy = this._center.Y - pt.Y;
            return (dx * dx + dy * dy <= this._rad2);
        }
        //距离
        public double distance(PointF pt)
        {
            // A NaN coordinate adds no offset on its axis, so only the other axis is measured.
            float dx = !double.IsNaN(pt.X) ? this._center.X - pt.X : 0;
            float dy = !double.IsNaN(pt.Y) ? this._center.Y - pt.Y : 0;
            float sqr = dx * dx + dy * dy;
            if (sqr <= this._rad2)
            {//命中区域
                return (0);
            }
            else
            {
                // Example: center (0,0), radius 5 and point (8,6) give sqr 100 and a distance of
                // 10 - 5 = 5.
                return (Math.Sqrt(sqr) - this._rad);
            }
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
