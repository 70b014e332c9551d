/*
 * A line segment through a centre point at an angle, with its start and end points computed once
 * in the constructor.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RotatedLine
    {
        public _RotatedLine(double cx, double cy, double leftwidth, double rightwidth, double angle)
        {
            this._cx = cx;
            this._cy = cy;
            this.angle = angle;
            // The angle is in radians. The start lies leftwidth along (-sin, cos) and the end lies
            // rightwidth along (sin, -cos); for example, angle 0, widths 2 and 3 at (0,0) give
            // (0,2) and (0,-3).
            this.startPoint.x = cx - System.Math.Sin(this.angle)*leftwidth;
            this.startPoint.y = cy + System.Math.Cos(this.angle)*leftwidth;
            this.endPoint.x = cx + System.Math.Sin(this.angle)*rightwidth;
            this.endPoint.y = cy - System.Math.Cos(this.angle)*rightwidth;
        }

        /// <summary>
        /// Field initializers run before the constructor body, which writes x and y into these
        /// instances.
        /// </summary>
        private IPoint _startPoint = new _Point(0, 0);
        private IPoint _endPoint = new _Point(0, 0);
        private double _angle = 0;

        public IPoint startPoint
        {
            get { return this._startPoint;}
            set { this._startPoint = value; }
        }

        public IPoint endPoint
        {
            get { return this._endPoint; }
            set { this._endPoint = value; }
        }

        /// <summary>
        /// Setting the angle later does not recompute the points.
        /// </summary>
        public double angle { get { return this._angle; } set { this._angle = value; } }
        private readonly double _cx ;
        public double cx { get { return this._cx; }}
        private readonly double _cy ;
        public double cy { get { return this._cy; } }
    }
}
