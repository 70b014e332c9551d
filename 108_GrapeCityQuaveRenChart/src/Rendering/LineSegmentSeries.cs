/*
 * Draws series as spline curves. CreateStyle builds a SplineCurve from a ScaleStyle, taking its
 * scale as the tension along with its line, and DrawPolyline gives the curve its points and draws
 * it.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class LineSegmentSeries : LineSeriesRenderer {
        public LineSegmentSeries (SeriesLayer layer) : base (layer) { }

        protected override RenderItem CreateStyle (ChartObjectBase style) {
            var scaleStyle = style as ScaleStyle;
            var curve = new SplineCurve ();
            if (scaleStyle != null) {
                curve.Tension = scaleStyle.Scale;
                curve.Line = ((LineStyle3) scaleStyle).Line;
            }
            return curve;
        }

        protected override void DrawPolyline (ChartRendererBase renderer, RenderItem item, System.Drawing.PointF[] points, Core.Objects.LineJoin join) {
            var curve = item as SplineCurve;
            // Nothing is drawn for a single point or for a curve without a line, as happens with
            // non-ScaleStyle styles.
            if (points.Length > 1 && curve.Line != null) {
                curve.Points = points;
                renderer.DrawItem (curve);
            }
        }

    }
}
