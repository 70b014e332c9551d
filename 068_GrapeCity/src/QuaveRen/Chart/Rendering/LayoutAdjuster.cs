/*
 * Border that shrinks or grows a rectangle by its content's margins and draws the content inside
 * Bounds.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class LayoutAdjuster : BorderBase
    {
        /// <summary>
        /// Outside code must use the constructor that takes content.
        /// </summary>
        private LayoutAdjuster ()
        {
        }

        public LayoutAdjuster (IRenderable a)
        {
            content = a;
        }

        /// <summary>
        /// b true removes the margins and false adds them back: 100x50 with Left 2, Top 3, Right 4
        /// and Bottom 5 becomes 94x42, moved by (2,3).
        /// </summary>
        public override void AdjustBounds (ref RectangleF a, bool b)
        {
            LayoutMetrics c = content.GetContent();
            int d = b ? 1 : -1;

            a.Offset ( c.Left*d, c.Top*d );
            a.Width -= (c.Left + c.Right) * d;
            a.Height -= (c.Top + c.Bottom) * d;
        }

        protected override void DrawContent (ChartRendererBase a)
        {
            content.Render (Bounds, a);
        }

        private IRenderable content;
    }
}
