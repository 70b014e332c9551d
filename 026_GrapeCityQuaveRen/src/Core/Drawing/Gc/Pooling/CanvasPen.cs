/*
 * Holds pen settings as plain settable properties with no checks; Clone builds a new pen with
 * every property copied.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    internal sealed class CanvasPen : GrapeCity.QuaveRen.Drawing.PenEx
    {
        public override Color Color { get; set; }
        public override float Width { get; set; }
        public override PenStyleEx DashStyle { get; set; }
        public override float[] DashPattern { get; set; }
        public override PenAlignment Alignment { get; set; }
        public override LineCap StartCap { get; set; }
        public override LineCap EndCap { get; set; }
        public override DashCap DashCap { get; set; }
        public override LineJoin LineJoin { get; set; }

        public override object Clone()
        {
            // DashPattern is an array, so the clone refers to the same array as the original:
            // changing its elements changes both pens, while assigning a new array to one pen does
            // not affect the other.
            return new CanvasPen
            {
                Color = Color,
                Width = Width,
                DashStyle = DashStyle,
                Alignment = Alignment,
                StartCap = StartCap,
                EndCap = EndCap,
                DashCap = DashCap,
                LineJoin = LineJoin,
                DashPattern = DashPattern
            };
        }
    }
}
