/*
 * Draws one candlestick per point from four value columns. BeginSeries stores the series, its
 * value columns and a fresh ErrorBarShape in fields that ComputePointLocation reuses for each
 * point. EndSeries clears those fields, so point calls are valid only between the two.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Utilities;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class CandlestickSeries : PointSeriesBase {
        private SeriesCollection2 values;
        private ErrorBarShape errorBar;
        private LegendItem3 series;

        public CandlestickSeries (SeriesLayer layer) : base (layer) { }

        protected override void BeginSeries (ChartRendererBase renderer, LegendItem3 series) {
            this.values = series.Points;
            this.errorBar = new ErrorBarShape ();
            this.series = series;
        }

        protected override void EndSeries (ChartRendererBase renderer, LegendItem3 series) {
            this.values = null;
            this.errorBar = null;
            this.series = null;
        }

        protected override void ComputePointLocation (ChartRendererBase renderer, float x, int index, out PointF location) {
            // If the values are missing, don't draw the candle
            if (this.values[0].IsIndexVisible (index) || this.values[1].IsIndexVisible (index)
                || this.values[2].IsIndexVisible (index) || this.values[3].IsIndexVisible (index)) {
                location = PointF.Empty;
                return;
            }

            var axis = this.Context.SecondaryAxis;
            var value0 = axis.ValueToPosition (this.values[0][index]);
            var value1 = axis.ValueToPosition (this.values[1][index]);
            var value2 = axis.ValueToPosition (this.values[2][index]);
            var value3 = axis.ValueToPosition (this.values[3][index]);

            // The four mapped positions set the shape's geometry, while the per-point style is
            // read at firstIndex plus the point index.
            this.errorBar.SetGeometry (x, value0, value1, value2, value3);
            this.errorBar.ErrorBarStyle = this.series.Settings[this.firstIndex + index].Appearance as ConnectorStyle;
            this.errorBar.Render (renderer);
            // The returned location sits at the first column's position.
            location = new PointF (x, (float) value0);
        }

        public override int MapSeriesIndex (SeriesIndexes kind) {
            // The default kind reports 4 columns; other kinds defer to the base class.
            if (kind == default (SeriesIndexes))
                return 4;
            return base.MapSeriesIndex (kind);
        }

        public override LegendMarker[] GetLegendMarkers (LegendItem3 series) {
            LegendMarker marker = new CandlestickLegendItem (series, PlotBase.GetLegendLabel (series));
            return new LegendMarker[] { marker };
        }
    }
}
