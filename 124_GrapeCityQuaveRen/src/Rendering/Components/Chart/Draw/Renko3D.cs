/*
 * Renders Renko bricks as 3D bars. The constructor turns on the base class's sorted drawing.
 * CreateRenkoShape wraps each brick in a bar whose depth equals its width and whose center is
 * exposed through PriceChangeFinacialBase.ICenter for ordering.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Summary description for Renko 3D.
    /// </summary>
    internal sealed class Renko3D : Renko
    {
        public Renko3D()
        {
            // Makes drawSeriesView collect the bricks and draw them only after sorting.
            _performShapeSort = true;
        }

        /// <summary>
        /// Create shape for Renko.
        /// </summary>
        /// <param name="bounds">Bounds.</param>
        /// <param name="direction">Direction of rectangle.</param>
        /// <param name="style">Series style.</param>
        /// <returns>Shape.</returns>
        protected override Shape CreateRenkoShape(RectangleF bounds, PriceChangeFinacialBase.Direction direction, SeriesStyleRenko style)
        {
            // Uses the same backdrop choice and defaults as the flat Renko brick.
            Backdrop backdrop = direction == PriceChangeFinacialBase.Direction.Downtrend ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;

            if (backdrop == null)
                backdrop = direction == PriceChangeFinacialBase.Direction.Downtrend ? new Backdrop(System.Drawing.Color.Coral) : new Backdrop(System.Drawing.Color.Blue); ;

            return new RenkoBox(style.Line, backdrop, bounds);
        }

        private class RenkoBox : Shape, PriceChangeFinacialBase.ICenter
        {
            Shape shape;
            PointF center;

            public PointF Center
            {
                get { return center; }
            }
    
            public RenkoBox(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
            {
                Graphics.Shapes.Bar bar = new Graphics.Shapes.Bar(lineStyle, fillStyle, bounds);
                // Depth equal to the width makes each box as deep as it is wide, and OffsetZ is
                // set to half of that depth.
                bar.Depth = bounds.Width;
                bar.OffsetZ = bounds.Width / 2;
                this.shape = bar;
                // The sort compares the center of the front rectangle.
                this.center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                device.Draw(shape);
            }
        }
    }
}
