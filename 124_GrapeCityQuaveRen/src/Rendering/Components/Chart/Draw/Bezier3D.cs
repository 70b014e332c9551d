/*
 * Draws each series of this renderer as a 3D Bézier ribbon. drawLine trims the path the same way
 * as Area3D, dropping the first or last point when it shares X with its neighbour, and gives up
 * when fewer than two points remain. The ribbon takes LineBackdrop, or else Backdrop, as its fill,
 * with a width of ShrinkRatio times the style width and the style's Tension. An invisible line is
 * cleared, and the shape is drawn only when it has a line or a fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal sealed class Bezier3D : PlotBase
    {
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
        }

        protected override void drawLine(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
        {
            var seriesStyle = sv.Style as SeriesStyleBezier3D;
            if (seriesStyle == null)
                return;

            if (fillPath.Count < 2)
                return;

            int pointCount = fillPath.Count;
            int fieldsStartIndex = 0;

            // For example, (0,0),(0,4),(5,6) loses only the first point, leaving (0,4),(5,6).
            if (fillPath[pointCount - 1].X == fillPath[pointCount - 2].X)
            {
                pointCount--;
            }

            if (fillPath[0].X == fillPath[1].X)
            {
                pointCount--;
                fieldsStartIndex = 1;
            }

            if (pointCount < 2)
                return;

            PointF[] pointArray = new PointF[pointCount];
            for (int i = 0; i < pointCount; i++)
                pointArray[i] = fillPath[i + fieldsStartIndex];


            Backdrop backdrop = null;
            if (seriesStyle.LineBackdrop != null)
                backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
            else if (seriesStyle.Backdrop != null)
                backdrop = seriesStyle.Backdrop.GraphicsBackdrop;

            var bezier3D = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bezier3D(seriesStyle.Line, backdrop, ShrinkRatio * seriesStyle.Width,
                    seriesStyle.Tension, pointArray);

            if (GraphicUtils.LineIsNullOrInvisible(bezier3D.LineStyle))
                bezier3D.LineStyle = null;

            if (bezier3D.LineStyle != null || bezier3D.FillStyle != null)
                device.Draw(bezier3D);
        }

        /// <summary>
        /// The width comes from a SeriesStyleArea3D style when present; other styles use the base
        /// renderer's width.
        /// </summary>
        protected override float getWidth(SeriesView sv)
        {
            var seriesStyle = sv.Style as SeriesStyleArea3D;
            return seriesStyle != null ? seriesStyle.Width : base.getWidth(sv);
        }
    }
}
