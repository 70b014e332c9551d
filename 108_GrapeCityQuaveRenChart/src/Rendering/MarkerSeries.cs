/*
 * Draws each data point as a marker whose size scales with a value column. Render sizes a
 * PointSink for all visible series. For each series it then sets maxMarkerSize, sizeOffset and
 * sizeScale before DrawMarkers reads them through ComputeMarkerSize, so those fields hold only the
 * current series. GetSeriesData and GetIndexRange are the hooks that ScatterMarkerSeries overrides
 * to take X from the point index.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal class MarkerSeries : PlotBase {
        /// <summary>
        /// Largest marker size in pixels: the shorter axis extent times the style's size factor.
        /// </summary>
        private float maxMarkerSize;
        /// <summary>
        /// Added to every scaled size; it is set from the series' baseline or minimum value.
        /// </summary>
        private double sizeOffset;
        private double sizeScale = 1;

        public MarkerSeries (SeriesLayer layer) : base (layer) { }

        public override void Render (ChartRendererBase renderer, ref RenderState state) {
            var visible = this.GetVisibleSeries ();
            var seriesCount = 0;

            var maxPoints = 0;
            // This pass only finds the series count and the longest index range, to size the sink.
            foreach (LegendItem3 series in visible) {
                this.GetIndexRange (series, out var first, out var last);
                maxPoints = Math.Max (maxPoints, last - first + 1);
                seriesCount++;
            }
            var sink = new PointSink (this.Context, state.Surface, state.Options, false);
            sink.Initialize (seriesCount, maxPoints);

            var seriesIndex = 0;
            foreach (LegendItem3 series in visible) {
                var markerSettings = series.Defaults as MarkerSettings;
                if (markerSettings == null)
                    markerSettings = new MarkerSettings ((LineStyle3) null, DataPointMarker.MarkerType.Circle);
                this.maxMarkerSize = Math.Min (this.Context.PrimaryAxis.Extent, this.Context.SecondaryAxis.Extent) * markerSettings.Size;
                var maxValue = markerSettings.Value;
                var minValue = markerSettings.Baseline;
                // A NaN Value or Baseline takes the max or the min of the size column instead.
                if (double.IsNaN (maxValue) || double.IsNaN (minValue)) {
                    var values = series.Points[this.MapSeriesIndex (SeriesIndexes.Value)];
                    values.GetMinMax (out var min, out var max);
                    if (double.IsNaN (maxValue))
                        maxValue = max;
                    if (double.IsNaN (minValue))
                        minValue = min;
                }
                this.sizeOffset = minValue;
                // The scale maps the max value to maxMarkerSize minus 1. Example: extents 400 and
                // 300 with size factor 0.25 give 75 pixels, and a max value of 37 gives a scale of
                // 74 / 37 = 2. A zero max, or a max size of 1 or less, sets the scale to 0.
                if (maxValue != 0 && this.maxMarkerSize > 1)
                    this.sizeScale = Math.Abs ((this.maxMarkerSize - 1) / maxValue);
                else
                    this.sizeScale = 0;

                this.DrawMarkers (renderer, series, seriesIndex, sink);
                seriesIndex++;
            }

            sink.SetSeries (this.GetVisibleSeries ());
            state.PostRenderers.Add (sink);
        }

        protected void DrawMarkers (ChartRendererBase renderer, LegendItem3 series, int seriesIndex, PointSink sink) {
            this.GetIndexRange (series, out var first, out var last);
            if (last < first)
                return; // don't show bubbles if there are no data
            this.GetSeriesData (series, out var xValues, out var yValues, out var sizes);
            // One marker element is reused for every point of the series.
            var marker = new MarkerElement (DataPointMarker.MarkerType.None, PointF.Empty, 0);
            for (var index = first; index <= last; index++) {
                // A null Y column skips every point. A point is also skipped when Y ContainsIndex
                // it, or when the X, Y or size column flags it through IsIndexVisible.
                if (yValues == null)
                    continue;
                if (yValues.ContainsIndex (index))
                    continue;
                if (xValues.IsIndexVisible (index))
                    continue;
                if (yValues.IsIndexVisible (index))
                    continue;
                if (sizes.IsIndexVisible (index))
                    continue;
                using (new ChartUtilities.MouseHandlerScope (series.MouseHandler, renderer, index)) {
                    var style = series.Settings[index].Appearance as LineStyle3;
                    var markerSettings = style as MarkerSettings;
                    if (markerSettings == null)
                        markerSettings = new MarkerSettings (style, DataPointMarker.MarkerType.Circle);
                    var center = new PointF (this.Context.PrimaryAxis.ValueToPosition (xValues[index]), this.Context.SecondaryAxis.ValueToPosition (yValues[index]));
                    marker.Shape = markerSettings.Marker;
                    marker.Outline = ((LineStyle3) markerSettings).StrokeLine;
                    marker.Center = center;
                    marker.Size = this.ComputeMarkerSize (sizes[index]);
                    if (markerSettings.Fill != null) {
                        // The fill backdrop is fitted to the square around the marker, one marker
                        // size on each side.
                        markerSettings.Fill.Backdrop.AutoFit = true;
                        var area = new RectangleF (center.X, center.Y, 0, 0);
                        area.Inflate (marker.Size / 2, marker.Size / 2);
                        markerSettings.Fill.Backdrop.FitToRectangle (area);
                        marker.Fill = markerSettings.Fill.Backdrop;
                    }

                    // The sink point moves half the marker size along Y, while marker.Center keeps
                    // the unshifted copy because PointF is a struct.
                    center.Y += marker.Size / 2;
                    sink.SetPoint (seriesIndex, index - first, center);
                    renderer.DrawItem (marker);
                }
            }
        }

        protected float ComputeMarkerSize (double value) {
            // Example with scale 2 and offset 0: a value of 20 gives 40. Results are clamped to
            // the range 1..maxMarkerSize.
            var size = ((float) value) * this.sizeScale + this.sizeOffset;
            size = Math.Min (this.maxMarkerSize, size);
            size = Math.Max (1, size);
            return (float) size;
        }

        /// <summary>
        /// Columns are X 0, Y 1 and size 2, and Count reports 3, which matches the three columns
        /// GetSeriesData requires.
        /// </summary>
        public override int MapSeriesIndex (SeriesIndexes kind) {
            var index = -1;
            switch (kind) {
            case SeriesIndexes.Count:
                index = 3;
                break;
            case SeriesIndexes.Value:
                index = 2;
                break;
            case SeriesIndexes.XValue:
                index = 0;
                break;
            case SeriesIndexes.YValue:
                index = 1;
                break;
            }
            return index;
        }

        protected virtual void GetSeriesData (LegendItem3 series, out SeriesView xValues, out SeriesView yValues, out SeriesView sizes) {
            // Fewer than three columns throws an InvalidOperationException with a resource
            // message.
            if (series.Points.Count < 3)
                throw new InvalidOperationException (string.Format (CultureInfo.CurrentCulture, ResourceStrings.GetString (13835), 3));
            xValues = series.Points[0];
            yValues = series.Points[1];
            sizes = series.Points[2];
        }

        protected virtual void GetIndexRange (LegendItem3 series, out int first, out int last) {
            first = 0;
            // An empty series gives last -1, so DrawMarkers returns without drawing.
            last = series.FirstPoint.Count - 1;
        }

        public override LegendMarker[] GetLegendMarkers (LegendItem3 series) => this.BuildLegendMarkers (series, StdLegendMarkers.Bar);
    }
}
