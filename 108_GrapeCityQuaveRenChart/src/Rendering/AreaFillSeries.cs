/*
 * Draws a series as PlainLine items. CreateStyle turns a GapSettings style into a PlainLine that
 * carries its line, fill backdrop, spacing and gap, and DrawPolyline gives that item its points
 * and draws it.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class AreaFillSeries : LineSeriesRenderer {
        public AreaFillSeries (SeriesLayer layer) : base (layer) { }

        /// <summary>
        /// Any style that is not GapSettings yields null.
        /// </summary>
        protected override RenderItem CreateStyle (ChartObjectBase style) {
            var gapStyle = (style as GapSettings);
            RenderItem item = null;
            if (gapStyle != null) {
                item = new PlainLine (((LineStyle3) gapStyle).Line, gapStyle.Fill.Backdrop, gapStyle.Spacing, gapStyle.Gap, null);
            }
            return item;
        }

        protected override void DrawPolyline (ChartRendererBase renderer, RenderItem item, PointF[] points, LineJoin join) {
            var line = item as PlainLine;
            // A single point makes no polyline, so nothing is drawn.
            if (points.Length > 1) {
                line.Points = points;
                renderer.DrawItem (line);
            }
        }

    }
}
