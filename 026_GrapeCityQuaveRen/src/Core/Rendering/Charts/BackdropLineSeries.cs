/*
 * Draws each run of non-null points handed over by ClusteredSeriesBase as a 3D ribbon styled by an
 * ErrorBarStyle. It reports that style's Width as the series' depth so the base class can space
 * the series planes.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

    internal class BackdropLineSeries : ClusteredSeriesBase
    {
        public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Line);
        }

        protected override void DrawLine(ProjectedDeviceBase device, List<PointF> fillPath, SeriesView2 sv)
        {
            var style = sv.Style as ErrorBarStyle;
            if (style == null)
                return;

            if (fillPath.Count < 2)
                return;

            // A run whose last two or first two points share an X loses that end point, and shift
            // skips the first. For example X = 1,1,2,3 keeps the points at X 1,2,3.
            int shift = 0;
            int pointCount = fillPath.Count;
            if (fillPath[pointCount - 1].X == fillPath[pointCount - 2].X)
                pointCount--;
            if (fillPath[0].X == fillPath[1].X)
            {
                pointCount--;
                shift = 1;
            }
            if (pointCount < 2)
                return;

            PointF[] aPoints = new PointF[pointCount];
            for (int i = 0; i < pointCount; i++)
                aPoints[i] = fillPath[shift + i];

            // The line-specific backdrop takes precedence over the general one; with neither set,
            // area stays null.
            Backdrop2 area = null;
            if (style.LineBackdrop != null)
                area = style.LineBackdrop.GraphicsBackdrop;
            else if (style.Backdrop != null)
                area = style.Backdrop.GraphicsBackdrop;

            // The ribbon depth is the style's Width scaled by the factor LayoutBars computed for
            // all visible views.
            var line = new Ribbon3D(style.Line, area, BarWidth * style.Width, style.Thickness, aPoints);
            // An invisible stroke is cleared, so a ribbon with neither stroke nor fill is skipped
            // entirely.
            if (GeometryUtils.LineIsNullOrInvisible(line.LineStyle))
                line.LineStyle = null;
            if (line.LineStyle != null || line.FillStyle != null)
                device.Draw(line);
        }

        protected override float GetBarWidth(SeriesView2 sv)
        {
            var style = sv.Style as ErrorBarStyle;
            if (style != null)
                return style.Width;
            return base.GetBarWidth(sv);
        }
    }
}
