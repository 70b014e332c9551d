/*
 * A 3D spline shape: the base class holds the line style, fill, width and points, and drawing
 * passes them with the tension value to the device's DrawSpline3d call.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Bezier3D : Line3DBase
    {
        private float tension;

        public float Tension
        {
            get { return tension; }
            set { tension = value; }
        }

        public Bezier3D(Line lineStyle, Backdrop fillStyle, float width, float tension, PointF[] pointData)
            : base(lineStyle, fillStyle, width, pointData)
        {
            this.tension = tension;
        }

        protected override void DrawInternal(DrawingDevice device)
        {
            // Tension is read at draw time, so a change after construction affects the next draw.
            device.DrawSpline3d(this.LineStyle, this.FillStyle, this.Width, this.Tension, this.PointData);
        }
    }
}
