/*
 * Holds the geometry of an elliptical sector with a height: center, outer and inner radii, start
 * angle and sweep angle. Drawing passes the shape to the device as a one-element collection, and
 * the device reads these properties from there. Inner radii start at zero and change only through
 * InnerFactor and Depth, which derive radii from one another.
 */
using System.Collections;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Sector3d : Shape
    {
        private Line lineStyle;
        private Backdrop fillStyle;
        private PointF center;
        private float outerRx;
        private float outerRy;
        private float innerRx;
        private float innerRy;
        private float height;
        private float startAngle;
        private float sweepAngle;

        public Line LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }
        public Backdrop FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        public float InnerFactor
        {
            set
            {
                // Inner radii are set as a fraction of the outer ones; for example, 0.5 with outer
                // radii 100 and 60 gives 50 and 30.
                innerRx = outerRx * value;
                innerRy = outerRy * value;
            }
        }
        public float Depth
        {
            set
            {
                // Both vertical radii become value times the matching horizontal radius. For
                // example, 0.3 with outerRx 100 and innerRx 50 gives 30 and 15, the same result
                // whether InnerFactor is set before or after.
                outerRy = value * outerRx;
                innerRy = value * innerRx;
            }
        }
        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }

        public RectangleF OuterBounds
        {
            // These bounds are centered on the origin, not on Center.
            get { return new RectangleF(-outerRx, -outerRy, 2 * outerRx, 2 * outerRy); }
        }

        public RectangleF InnerBounds
        {
            get
            {
                // A solid sector reports empty inner bounds.
                if (innerRx == 0 && innerRy == 0)
                    return RectangleF.Empty;
                return new RectangleF(-innerRx, -innerRy, 2 * innerRx, 2 * innerRy);
            }
        }

        public float Height { get { return height; } }
        public float StartAngle { get { return startAngle; } }
        public float SweepAngle { get { return sweepAngle; } }

        public Sector3d(Line lineStyle, Backdrop fillStyle, PointF center,
          float rx, float ry, float height, float startAngle, float sweepAngle)
        {
            float innerValue = 0f;
            this.lineStyle = lineStyle;
            this.fillStyle = fillStyle;
            this.center = center;
            outerRx = rx;
            outerRy = ry;
            // innerValue is 0, so both inner radii are 0 until InnerFactor is set.
            innerRx = outerRx * innerValue;
            innerRy = outerRy * innerValue;
            this.height = height;

            this.startAngle = startAngle;
            this.sweepAngle = sweepAngle;
        }

        protected override void DrawInternal(DrawingDevice device)
        {
            // The shape hands itself to the device's collection overload as a single-item array
            // instead of drawing directly.
            device.Draw((ICollection)new Shape[] { this });
        }
    }
}
