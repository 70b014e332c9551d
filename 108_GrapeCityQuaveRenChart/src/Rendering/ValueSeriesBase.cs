/*
 * Base class for category series. Render counts the visible series and sets firstIndex, pointCount
 * and seriesCount from the primary axis range and the longest series. It calls RenderSeries only
 * when at least one point falls in range.
 */
using GrapeCity.QuaveRen.Chart.Core.Utilities;
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal abstract class ValueSeriesBase : PlotBase {
        protected int firstIndex;
        protected int pointCount;
        protected int seriesCount;

        protected ValueSeriesBase (SeriesLayer layer) : base (layer) { }

        public override void Render (ChartRendererBase renderer, ref RenderState state) {
            var maxCount = 0;
            var visible = this.GetVisibleSeries ();

            this.seriesCount = 0;
            foreach (LegendItem3 series in visible) {
                this.seriesCount++;
                maxCount = System.Math.Max (maxCount, series.FirstPoint.Count);
            }
            if (this.seriesCount == 0)
                return;
            var axis = this.Context.PrimaryAxis;
            // The cast truncates toward zero. Example: an axis from 1.7 to 6.2 with 5 points gives
            // firstIndex 1 and pointCount min(6, 5) - 1 = 4.
            this.firstIndex = (int) axis.Minimum;
            this.pointCount = System.Math.Min ((int) axis.Maximum, maxCount) - this.firstIndex;
            if (this.pointCount <= 0 ||
                axis.Maximum <= axis.Minimum)
                return;
            this.RenderSeries (renderer, ref state);
        }

        protected abstract void RenderSeries (ChartRendererBase renderer, ref RenderState state);

        /// <summary>
        /// Value and Y map to column 0, Count reports 1, and any other kind gives -1.
        /// </summary>
        public override int MapSeriesIndex (SeriesIndexes kind) {
            var index = -1;
            switch (kind) {
            case SeriesIndexes.Count:
                index = 1;
                break;
            case SeriesIndexes.Value:
            case SeriesIndexes.YValue:
                index = 0;
                break;
            }
            return index;
        }
    }
}
