/*
 * Renders filled area series and their legend entries. DrawSegment turns one run of points into a
 * PlainLine whose fill comes from the series' default style, and GetSeriesWidth reports that
 * style's spacing. ResolveRange reuses the line series' spline bounds, so the value range matches
 * the curve the area follows.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class AreaSeries : LegendRendererBase, IRangeResolver {
        public AreaSeries (SeriesLayer layer) : base (layer) { }

        public override LegendMarker[] GetLegendMarkers (LegendItem3 series) => this.BuildLegendMarkers (series, StdLegendMarkers.Area);

        /// <summary>
        /// The brush, border and line come from an OutlineStyle; any other style leaves them unset,
        /// and only the marker type, text and point marker are filled in.
        /// </summary>
        public override LegendMarker CreateLegendMarker (StdLegendMarkers marker, ChartObjectBase style, string text, DataPointMarker pointMarker) {
            var entry = new LegendEntry ();
            entry.MarkerType = marker;
            entry.Text = text;
            entry.PointMarker = pointMarker;
            var outline = style as OutlineStyle;
            if (outline != null) {
                entry.Brush = outline.Brush;
                entry.Border = new BorderElement (((LineStyle3) outline).StrokeLine, 0);
                entry.Line = ((LineStyle3) outline).Line;
            }
            return new LegendItem2 (entry);
        }

        protected override void DrawSegment (ChartRendererBase renderer, ArrayList points, LegendItem3 series) {
            var gapStyle = series.Defaults as GapSettings;
            if (gapStyle == null)
                return;
            if (points.Count < 2)
                return;
            var count = points.Count;
            var offset = 0;
            // When the first two or the last two points share an X, the extra point is dropped.
            // Example: Xs 0,0,1,2,2 give count 3 and offset 1, so the segment keeps the Xs 0,1,2.
            if (((PointF) points[count - 1]).X == ((PointF) points[count - 2]).X)
                count--;
            if (((PointF) points[0]).X == ((PointF) points[1]).X) {
                count--;
                offset = 1;
            }
            if (count < 2)
                return;
            var segment = new PointF[count];
            for (var index = 0; index < count; index++)
                segment[index] = (PointF) points[index + offset];
            // The outline brush wins over the fill; with neither, the area gets no backdrop.
            Backdrop backdrop = null;
            if (((OutlineStyle) gapStyle).Brush != null)
                backdrop = ((OutlineStyle) gapStyle).Brush.Backdrop;
            else if (gapStyle.Fill != null)
                backdrop = gapStyle.Fill.Backdrop;
            var line = new PlainLine (((LineStyle3) gapStyle).Line, backdrop, WidthScale * gapStyle.Spacing, gapStyle.Gap, segment);
            // A zero-weight line is dropped, and the item is drawn only if a line or a fill is
            // left.
            if (line.Line != null && line.Line.Weight == 0)
                line.Line = null;
            if (line.Line != null || line.Fill != null)
                renderer.DrawItem (line);
        }

        protected override float GetSeriesWidth (LegendItem3 series) {
            var outline = series.Defaults as OutlineStyle;
            if (outline != null)
                return outline.Spacing;
            return base.GetSeriesWidth (series);
        }

        public void ResolveRange (ISeriesRange range, out double min, out double max) {
            LineSeries.GetCurveBounds (range, out min, out max);
        }
    }
}
