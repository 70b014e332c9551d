using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    // Represents a rectangle object.
    internal sealed class Rectangle : Polyline
    {
        /// <summary>
        /// Gets or sets the coordinates of the bottom left corner point of the rectangle.
        /// </summary>
        public PointF BottomLeft
        {
            // Points run in this order: 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right, as
            // set by the Bounds setter.
            get { return Points[0]; }
            set { Points[0] = value; }
        }

        /// <summary>
        /// Gets or sets the bounding rectangle of the rectangle.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                // The size is taken from point 3 minus point 1, so the result is the true bounds
                // only while the corners stay axis-aligned.
                return new RectangleF(Points[1], new SizeF(
                    Points[3].X - Points[1].X, Points[3].Y - Points[1].Y));
            }
            set
            {
                Points[1] = new PointF(value.X, value.Y);
                Points[2] = new PointF(value.X + value.Width, value.Y);
                Points[3] = new PointF(value.X + value.Width, value.Y + value.Height);
                Points[0] = new PointF(value.X, value.Y + value.Height);
            }
        }


        /// <summary>
        /// Four empty points are allocated here, so the public constructors must assign Bounds
        /// before any drawing.
        /// </summary>
        private Rectangle()
            : base(new PointF[4])
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shape is closed.
        /// Should closed for the rectangle.
        /// </summary>
        /// <seealso cref="Shape.IsClosed"/>
        public override bool IsClosed
        {
            get { return true; }
            // Setting false throws; setting true is accepted but stores nothing, because the
            // getter is fixed.
            set { if (!value) throw new ArgumentException("Rectangle should be closed"); }
        }

        /// <summary>
        /// Calculates the vertical position.
        /// </summary>
        /// <returns>The vertical position as a float.</returns>
        public override float GetVerticalPosition()
        {
            return Points[0].Y;
        }

        /// <summary>
        /// Initializes a new instance of the Rectangle.
        /// </summary>
        /// <param name="lineStyle">Outline style for the shape.</param>
        /// <param name="fillStyle">Area style for the shape.</param>
        /// <param name="x">x-coordinate of the origin.</param>
        /// <param name="y">y-coordinate of the origin.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public Rectangle(Line lineStyle, Backdrop fillStyle, float x, float y, float width, float height)
            : this(lineStyle, fillStyle, new RectangleF(x, y, width, height))
        {
        }

        /// <summary>
        /// Initializes a new instance of the Rectangle.
        /// </summary>
        /// <param name="lineStyle">Outline style for the shape.</param>
        /// <param name="fillStyle">Area style for the shape.</param>
        /// <param name="bounds">The bounding rectangle of the rectangle.</param>
        public Rectangle(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
            : this()
        {
            LineStyle = lineStyle;
            FillStyle = fillStyle;
            Bounds = bounds;
        }

        /// <summary>
        /// Draws the shape on the device.
        /// </summary>
        /// <param name="d">Drawing device.</param>
        protected override void DrawInternal(DrawingDevice d)
        {
            // If the diagonal corners coincide, the rectangle has zero area and nothing is drawn.
            PointF[] points = Points;

            // do not draw if rectangle is empty
            if (points[1] == points[3] || points[0] == points[2]) return;

            // try drawing as rectangle - this will draw border more smoothly
            if (points[0].X != points[1].X ||
                points[2].X != points[3].X ||
                points[1].Y != points[2].Y ||
                points[3].Y != points[0].Y ||
                (LineStyle != null && LineStyle.Style != Graphics.LineStyle.None && LineStyle.Style != default(Graphics.LineStyle)))
            {
                // Moved corners or a visible outline style go through the general polyline path.
                // Only an axis-aligned rectangle with no outline uses the device's rectangle call.
                base.DrawInternal(d);
            }
            else
            {
                d.DrawRectangle(LineStyle, FillStyle, Bounds, LineStyle != null ? LineStyle.IsCentered : false);
            }

        }
    }
}
