/*
 * Keeps an axis-aligned rectangle as a closed four-point FilledPolyline. The Rectangle setter
 * writes the corners in a fixed order starting with the corner at (X, Y + Height), and GetBottom
 * and FirstPoint both rely on that order. The polygon can never be switched to open, and Render
 * skips drawing when any two corners coincide.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class RectanglePolygon : FilledPolyline
    {
        public System.Drawing.PointF FirstPoint
        {
            get { return Points[0]; }
            set { Points[0] = value; }
        }

        /// <summary>
        /// Example: (10, 20, 30, 40) stores (10, 60), (10, 20), (40, 20), (40, 60) at indexes 0 to
        /// 3.
        /// </summary>
        public System.Drawing.RectangleF Rectangle
        {
            set
            {
                Points[1] = new PointF(value.X, value.Y);
                Points[2] = new PointF(value.X + value.Width, value.Y);
                Points[3] = new PointF(value.X + value.Width, value.Y + value.Height);
                Points[0] = new PointF(value.X, value.Y + value.Height);
            }
        }

        private RectanglePolygon() : base(new System.Drawing.PointF[4])
        {
        }

        /// <summary>
        /// Always reports closed. Assigning false throws ArgumentException; assigning true does
        /// nothing.
        /// </summary>
        public override bool IsClosed
        {
            get { return true; }
            set
            {
                if (!value)
                    throw new ArgumentException(StringTable.GetString(39362), StringTable.GetString(39391));
            }
        }

        public override float GetBottom()
        {
            return Points[0].Y;
        }

        public RectanglePolygon(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop,
            float x, float y, float width, float height)
            : this(line, backdrop, new System.Drawing.RectangleF(x, y, width, height))
        {
        }

        public RectanglePolygon(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop,
            System.Drawing.RectangleF rectangle) : this()
        {
            this.Edge = line;
            this.Fill = backdrop;
            this.Rectangle = rectangle;
        }

        /// <summary>
        /// Any repeated corner, such as a zero width or height produces, ends Render without
        /// drawing. Contains compares the boxed PointF values by value.
        /// </summary>
        protected override void Render(ChartRendererBase renderer)
        {
            var distinctPoints = new ArrayList(4);
            foreach (System.Drawing.PointF point in Points)
            {
                System.Drawing.PointF current = point;
                if (distinctPoints.Contains(current))
                    return;
                distinctPoints.Add(current);
            }

            base.Render(renderer);
        }
    }
}
