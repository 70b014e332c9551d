/*
 * Range series drawn as 3D ribbons. CreateLineShape builds one ribbon per view from an
 * ErrorBarStyle, and DrawLineShape sets each run's points on it and draws it.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Drawing;
    using System.Linq;

    internal sealed class RangeAreaSeries : RangeSeriesBase
    {
        protected override ChartShape CreateLineShape(SeriesStyle2 style)
        {
            var lineStyle = style as ErrorBarStyle;
            // Width is the style's Width capped at the layer depth. Styles that are not an
            // ErrorBarStyle get a null shape, so nothing is drawn.
            var width = lineStyle == null ? 1 : Math.Min(lineStyle.Width, Layer.depth * Layer.depthScale);

            Ribbon3D style1 = null;
            if (lineStyle != null)
                style1 = new Ribbon3D(lineStyle.Line, lineStyle.Backdrop?.GraphicsBackdrop, width, lineStyle.Thickness, null);
            return style1;
        }

        protected override void DrawLineShape(ProjectedDeviceBase device, ChartShape lineShape, PointF[] points)
        {
            var j = lineShape as Ribbon3D;
            // Runs of a single point are skipped.
            if (j != null && points.Length > 1)
            {
                j.PointData = points;
                device.Draw(j);
            }
        }
    }
}
