/*
 * Replaces Renko's flat rectangles with 3D bars and tells the base class to sort shapes. The inner
 * RenkoBox wraps each bar and exposes the box centre through ICenter. Unlike the 2D version, the
 * fill is not fitted to each box.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using Backdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Line = GrapeCity.QuaveRen.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class Renko3D : Renko
    {
        public Renko3D(ChartLayer layer)
            : base(layer, true)
        {
        }

        sealed class RenkoBox : Shape, PriceChangeFinacialBase.ICenter
        {
            private readonly Shape _shape;
            private readonly PointF _center;

            public PointF Center => _center;

            public RenkoBox(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
            {
                // Depth equals the box width and OffsetZ is half of it; a box 16 wide gets depth
                // 16 and offset 8.
                var bar = new Bar(lineStyle, fillStyle, bounds) {Depth = bounds.Width, OffsetZ = bounds.Width/2};
                _shape = bar;
                _center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }
            protected override void DrawInternal(Device device)
            {
                device.Draw(_shape);
            }
        }

        protected override Shape CreateRenkoShape(RectangleF bounds, Direction direction, SeriesStyleBase baseStyle)
        {
            var style = baseStyle as SeriesStyleRenko;
            Backdrop backdrop = (direction == Direction.Downswing) ?
                    style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            if (backdrop == null)
                backdrop = (direction == Direction.Downswing) ?
                     new Backdrop(Color.Coral) :
                     new Backdrop(Color.Blue);
            return new RenkoBox(style.Line, backdrop, bounds);
        }
    }



}
