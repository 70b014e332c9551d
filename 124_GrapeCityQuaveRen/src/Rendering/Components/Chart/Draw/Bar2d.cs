/*
 * Produces the flat rectangle for one bar of a 2D bar series and marks the renderer as needing
 * clipping. The rectangle and its marker point come from the base CalcBarRect. The border is kept
 * only when that rectangle is large enough and the line is visible, and the fill only when the
 * rectangle has positive height. With neither, no shape is returned and the marker point is empty.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class Bar2D : BarBase
    {
        public Bar2D() { }

        public Bar2D(float barGapPct) : base(barGapPct) { }

        public override bool ClippingRequired => true;

        protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPoint)
        {
            var seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
            RectangleF rect = RectangleF.Empty;
            PointF topCenter = PointF.Empty;
            bool isValidRect = CalcBarRect(sv, seriesNo, pointIndex, ref rect, ref topCenter);
            bool hasBorder = seriesStyle != null && !GraphicUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
            Line line = isValidRect && hasBorder ? seriesStyle.BorderLine : null;

            Backdrop backdrop = null;
            // The backdrop is flagged as Y-inverted and fitted to this bar's rectangle before the
            // Rectangle shape is built.
            if (seriesStyle != null && seriesStyle.Backdrop != null && rect.Height > 0)
            {
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
                backdrop.IsInvertedY = true;
                backdrop.FitToRectangle(rect);
            }

            if (backdrop != null || line != null)
            {
                shape = new Rectangle(line, backdrop, rect);
                markerPoint = topCenter;
            }
            else
            {
                shape = null;
                markerPoint = PointF.Empty;
            }
        }
    }
}
