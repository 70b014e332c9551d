/*
 * Renders line series as spline curves and finds their value range from the curve's shape.
 * DrawSegment draws one run of points with the series' ScaleStyle. GetCurveBounds, which
 * AreaSeries also uses, fits a curve through the values to find the range.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class LineSeries : LegendRendererBase, IRangeResolver {
        public LineSeries (SeriesLayer layer) : base (layer) { }

        public override LegendMarker[] GetLegendMarkers (LegendItem3 series) => this.BuildLegendMarkers (series, StdLegendMarkers.Line);

        protected override void DrawSegment (ChartRendererBase renderer, ArrayList points, LegendItem3 series) {
            var scaleStyle = series.Defaults as ScaleStyle;
            if (scaleStyle == null)
                return;
            if (((LineStyle3) scaleStyle).Line == null || points.Count < 2)
                return;
            // The style's scale becomes the curve's tension.
            var curve = new SplineCurve (((LineStyle3) scaleStyle).Line, (PointF[]) points.ToArray (typeof (PointF)));
            curve.Tension = scaleStyle.Scale;
            if (curve.Line != null)
                renderer.DrawItem (curve);
        }

        public void ResolveRange (ISeriesRange range, out double min, out double max) {
            GetCurveBounds (range, out min, out max);
        }

        /// <summary>
        /// Builds points at (index, value) for indices below LastIndex, leaving out each index for
        /// which ContainsIndex is true. It then takes the vertical bounds of a tension-0.5 curve
        /// through those points. A spline can swing past its data points, so the range covers the
        /// drawn curve and not only the raw values.
        /// </summary>
        internal static void GetCurveBounds (ISeriesRange range, out double min, out double max) {
            using (var path = new GraphicsPath ()) {
                var pb = new PointF[range.LastIndex];
                var count = 0;
                for (var index = 0; index < pb.Length; index++)
                    if (!range.ContainsIndex (index)) {
                        pb[count] = new PointF (index, (float) range[index]);
                        count++;
                    }
                Array.Resize (ref pb, count);
                if (count > 1)
                    path.AddCurve (pb, 0.5f);
                var cb = path.GetBounds ();
                min = Math.Min (cb.Top, cb.Bottom);
                max = Math.Max (cb.Top, cb.Bottom);
            }
        }

    }
}
