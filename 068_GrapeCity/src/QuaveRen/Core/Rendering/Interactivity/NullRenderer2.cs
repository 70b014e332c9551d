/*
 * Implements the shown GraphicsSurfaceBase overrides as no-ops, so code that draws through this
 * surface produces no output, while text measurement and the clip query still hand back values.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    sealed class NullRenderer2 : GraphicsSurfaceBase
    {
        protected override void BeginClip(RectangleF rect)
        {
        }

        protected override void EndClip()
        {
        }

        internal override void DrawPolyline(PenStyle2 pen, PointF[] polyline, bool isClosed, bool isCentered)
        {
        }

        public override void FillPolygon(BrushStyle fillStyle, PointF[] polygon)
        {
        }

        public override void FillAndDrawPath(BrushStyle fillStyle, PenStyle2 pen, PathEx path)
        {
        }

        public override void DrawRectangle(PenStyle2 pen, RectangleF bounds, bool isCentered)
        {
        }

        public override void FillRectangle(BrushStyle fillStyle, RectangleF bounds)
        {
        }

        /// <summary>
        /// No mode stack is kept here, so a push without a matching pop has no effect.
        /// </summary>
        public override void PushAAMode(AntiAliasMode mode)
        {
        }

        public override void PopAAMode()
        {
        }

        public override TextMetrics2 MeasureTextEx(string text, PointF anchorPoint, TextStyle2 textStyle)
        {
            // Gives the type's default value rather than measuring, whatever the text or style.
            return default(TextMetrics2);
        }

        public override void DrawText(string text, TextStyle2 style, PointF anchorPoint)
        {
        }

        internal override void Flush()
        {
        }

        internal override void GetClipRegion(out RegionEx region, out RectangleF bounds)
        {
            // Both out parameters must be assigned before returning, so the clip query reports a
            // newly created region and an empty rectangle.
            region = new RegionEx();
            bounds = RectangleF.Empty;
        }
    }
}
