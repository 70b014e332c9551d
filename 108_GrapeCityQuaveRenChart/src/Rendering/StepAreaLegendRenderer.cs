/*
 * Draws legend symbols for area series and, in the derived class, for step-area series with depth
 * faces. AreaLegendRenderer fills and outlines the polygon formed by the legend points, widening
 * its MinY/MaxY fields to size the fill. StepAreaLegendRenderer trims vertical end segments from
 * the points and builds a ShadowedLine from the rest. It then draws side and horizontal faces
 * around the base area fill in a fixed pass order, choosing faces through renderer.TryProject.
 * Each face is drawn in a temporary coordinate frame inside a StateScope.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class AreaLegendRenderer : LegendRendererBase
    {
        /// <summary>
        /// Both fields start at opposite extremes so the first point sets them. They are only ever
        /// widened, accumulating over every item this instance draws.
        /// </summary>
        protected float MinY = Single.MaxValue;
        protected float MaxY = Single.MinValue;

        public AreaLegendRenderer(SeriesLayer layer)
            : base(layer)
        { }
        protected AreaLegendRenderer(SeriesLayer layer, bool flag)
            : base(layer, flag)
        { }

        public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
        {
            return dqh(series, StdLegendMarkers.Area);
        }
        protected override void DrawLegendItem(ChartRendererBase renderer, ArrayList points, LegendItem3 series)
        {
            LineStyle3 style = series.fjb as LineStyle3;
            // Nothing is drawn when series.fjb is not a LineStyle3 or has no Fill.
            if (style != null && style.Fill != null)
            {
                PointF[] polygon = new PointF[points.Count];
                for (int index = points.Count; --index >= 0; )
                {
                    polygon[index] = (PointF)points[index];
                    MinY = Math.Min(MinY, polygon[index].Y);
                    MaxY = Math.Max(MaxY, polygon[index].Y);
                }
                // The bounds span X from the first to the last point and Y over the accumulated
                // MinY..MaxY. For example, points (0,10),(5,2),(10,6) on a fresh instance give x
                // 0, y 2, width 10, height 8.
                RectangleF bounds = new RectangleF(polygon[0].X, MinY, polygon[points.Count - 1].X - polygon[0].X, MaxY - MinY);
                style.Fill.fbv.ede = true;
                style.Fill.fbv.FitToRectangle(bounds);
                Backdrop backdrop = style.Fill.fbv;
                if (backdrop != null)
                {
                    renderer.FillPolygon(backdrop, polygon);
                }
                if (style.StrokeLine != null)
                {
                    renderer.DrawPolyline(style.StrokeLine, polygon, true);
                }
            }
        }
    }

    internal sealed class StepAreaLegendRenderer : AreaLegendRenderer
    {
        public StepAreaLegendRenderer(SeriesLayer layer)
            : base(layer, true)
        {
        }
        protected override void DrawLegendItem(ChartRendererBase renderer, ArrayList points, LegendItem3 series)
        {
            OutlineStyle style = series.fjb as OutlineStyle;
            if (style == null)
            {
                return;
            }
            // A single point or an empty list draws nothing.
            if (points.Count < 2)
            {
                return;
            }
            int count = points.Count;
            int start = 0;
            // Drops a vertical segment at either end. For example, (0,0),(0,5),(4,5),(4,0) gives
            // count 4, then 3, then 2 with start 1, so steps are (0,5),(4,5).
            if (((PointF)points[count - 1]).X == ((PointF)points[count - 2]).X)
            {
                --count;
            }
            if (((PointF)points[0]).X == ((PointF)points[1]).X)
            {
                --count;
                start = 1;
            }
            // Stops if trimming leaves fewer than two points.
            if (count < 2)
            {
                return;
            }
            PointF[] steps = new PointF[count];
            for (int index = 0; index < count; index++)
            {
                steps[index] = (PointF)points[index + start];
            }
            // Brush takes precedence over Fill for the shadow, which is the reverse of the order
            // used in the face methods.
            Backdrop shadow = null;
            if (style.Brush != null)
            {
                shadow = style.Brush.fbv;
            }
            else if (style.Fill != null)
            {
                shadow = style.Fill.fbv;
            }
            ShadowedLine line = new ShadowedLine(((LineStyle3)style).Line, shadow, flx * style.Spacing, style.Width, steps);
            line.ShadowWidth = style.Width;
            line.efx = flx * style.Spacing;
            // A zero-weight efy is cleared so that pass 1 treats it as absent.
            if (line.efy != null && line.efy.Weight == 0)
            {
                line.efy = null;
            }
            // Pass -1 and pass 3 draw a horizontal face when TryProject succeeds on OrtY or on
            // -OrtY respectively. Passes 0 and 2 draw the two side faces. Pass 1 draws the
            // ShadowedLine, then the base area fill.
            for (int pass = -1; pass < 4; pass++)
            {
                if (pass == 1)
                {
                    if (line.efy != null || line.efz != null)
                    {
                        renderer.DrawItem(line);
                    }
                    base.DrawLegendItem(renderer, points, series);
                }
                else if (pass == 0 || pass == 2)
                {
                    PointF first = (PointF)points[0];
                    bool reversed = !renderer.TryProject(Orientation2.OrtX);
                    // When TryProject(OrtX) fails, pass 0 uses the last step and pass 2 uses the
                    // first; otherwise the two are swapped. A side face is drawn only if that
                    // step's Y differs from points[0].Y.
                    PointF edge = steps[reversed ? (pass == 0 ? count - 1 : 0) : (pass == 0 ? 0 : count - 1)];
                    if (edge.Y != first.Y)
                    {
                        DrawVerticalSide(renderer, style, first, edge);
                    }
                }
                else if (pass == 3 || pass == -1)
                {
                    if ((pass == 3 && renderer.TryProject(-Orientation2.OrtY)) || (pass == -1 && renderer.TryProject(Orientation2.OrtY)))
                    {
                        PointF from = (PointF)points[0];
                        PointF to = steps[count - 1];
                        // The face runs from the untrimmed first point to the last step, and is
                        // skipped when it has zero width.
                        if (from.X != to.X)
                        {
                            DrawHorizontalSide(renderer, style, from, to);
                        }
                    }
                }
            }
        }
        protected override float GetMarkerSize(LegendItem3 series)
        {
            OutlineStyle style = series.fjb as OutlineStyle;
            if (style != null)
            {
                // For an OutlineStyle the marker size is its Spacing.
                return style.Spacing;
            }
            return base.GetMarkerSize(series);
        }
        private void DrawVerticalSide(ChartRendererBase renderer, OutlineStyle style, PointF start, PointF end)
        {
            using (new ChartRendererBase.StateScope(renderer))
            {
                // The frame origin is at (end.X, start.Y), with x along -Normal and y along YAxis.
                // The face is therefore flx*Spacing deep and end.Y - start.Y tall.
                renderer.SetCoordinates(renderer.Origin + renderer.XAxis * end.X + renderer.YAxis * start.Y, -renderer.Normal, renderer.YAxis);
                RectangleF bounds = new RectangleF(0, 0, flx * style.Spacing, MaxY - MinY);
                Backdrop backdrop = style.Fill != null ? style.Fill.fbv : style.Brush.fbv;
                // A gradient style with no gradient is replaced by a new Backdrop built from edh
                // instead of being fitted to the bounds.
                if (backdrop.edf == BackdropStyle.Gradient && backdrop.Gradient == BackdropGradient.None)
                {
                    backdrop = new Backdrop(backdrop.edh);
                }
                else
                {
                    backdrop.FitToRectangle(bounds);
                }
                RectangleShape shape = new RectangleShape(((LineStyle3)style).Line, backdrop, 0, 0, flx * style.Spacing, end.Y - start.Y);
                renderer.DrawItem(shape);
            }
        }
        private void DrawHorizontalSide(ChartRendererBase renderer, OutlineStyle style, PointF start, PointF end)
        {
            using (new ChartRendererBase.StateScope(renderer))
            {
                // The frame origin is at start, with x along XAxis and y along -Normal.
                renderer.SetCoordinates(renderer.Origin + renderer.XAxis * start.X + renderer.YAxis * start.Y, renderer.XAxis, -renderer.Normal);
                RectangleF bounds = new RectangleF(0, 0, Math.Abs(end.X - start.X), flx * style.Spacing);
                Backdrop backdrop = style.Fill != null ? style.Fill.fbv : style.Brush.fbv;
                if (backdrop.edf == BackdropStyle.Gradient && backdrop.Gradient == BackdropGradient.None)
                {
                    backdrop = new Backdrop(backdrop.edh);
                }
                else
                {
                    backdrop.FitToRectangle(bounds);
                }
                // The width is signed here, while the fit bounds use the absolute width.
                RectangleShape shape = new RectangleShape(((LineStyle3)style).Line, backdrop, 0, 0, end.X - start.X, flx * style.Spacing);
                renderer.DrawItem(shape);
            }
        }

        public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
        {
            return dqh(series, StdLegendMarkers.Area);
        }
    }
}
