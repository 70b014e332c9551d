/*
 * Draws Renko bricks in 3D. The constructor turns on the base class's shape sorting, and
 * CreateRenkoShape returns a RenkoBox instead of a flat rectangle. A RenkoBox wraps a Bar whose
 * depth equals its width and exposes the 2D centre of its bounds through ICenter.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal sealed class Renko3D : Renko
    {
        public Renko3D()
        {
            // Renko then collects every brick and sorts the set before drawing.
            this._performShapeSort = true;
        }

        protected override Shape CreateRenkoShape(System.Drawing.RectangleF bounds, PriceChangeFinacialBase.Direction direction, SeriesStyleRenko style)
        {
            Backdrop fillStyle = direction == PriceChangeFinacialBase.Direction.Downtrend ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            if (fillStyle == null)
                fillStyle = direction == PriceChangeFinacialBase.Direction.Downtrend ? new Backdrop(System.Drawing.Color.Coral) : new Backdrop(System.Drawing.Color.Blue);
            return new RenkoBox(style.Line, fillStyle, bounds);
        }

        private class RenkoBox : Shape, PriceChangeFinacialBase.ICenter
        {
            private Shape shape;

            private System.Drawing.PointF center;

            public System.Drawing.PointF Center
            {
                get { return this.center; }
            }

            public RenkoBox(Line lineStyle, Backdrop fillStyle, System.Drawing.RectangleF bounds)
            {
                Bar bar = new Bar(lineStyle, fillStyle, bounds);
                // Depth equals the on-screen width, and the bar is shifted along Z by half that
                // depth.
                bar.Depth = bounds.Width;
                bar.OffsetZ = bounds.Width / 2;
                this.shape = bar;
                // The centre is the midpoint of the 2D bounds, exposed through ICenter.
                this.center = new System.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                device.Draw(this.shape);
            }
        }
    }
}
