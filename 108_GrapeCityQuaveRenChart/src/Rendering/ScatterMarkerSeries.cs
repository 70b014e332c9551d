using System;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    /// <summary>
    /// Markers placed by category index. Column 0 is Y and column 1 is size.
    /// </summary>
    internal sealed class ScatterMarkerSeries : MarkerSeries {
        public ScatterMarkerSeries (SeriesLayer layer) : base (layer) { }

        protected override void GetSeriesData (LegendItem3 series, out SeriesView xValues, out SeriesView yValues, out SeriesView sizes) {
            // Needs at least two columns, the Count that MapSeriesIndex returns.
            if (series.Points.Count < this.MapSeriesIndex (SeriesIndexes.Count))
                throw new InvalidOperationException (string.Format (CultureInfo.CurrentCulture, ResourceStrings.GetString (13972), 3));
            // Dummy series by X index
            xValues = new SeriesView (new RangeData (0.5, this.Context.PrimaryAxis.Maximum + 0.5));
            yValues = series.Points[0];
            sizes = series.Points[1];
        }

        /// <summary>
        /// The index range runs from the axis minimum, floored at 0, to the axis maximum minus 1,
        /// capped at the last point index. Example: min 0, max 5 and 10 points give 0..4.
        /// </summary>
        protected override void GetIndexRange (LegendItem3 series, out int first, out int last) {
            first = Math.Max ((int) this.Context.PrimaryAxis.Minimum, 0);
            last = Math.Min ((int) this.Context.PrimaryAxis.Maximum - 1, series.FirstPoint.Count - 1);
        }

        public override int MapSeriesIndex (SeriesIndexes kind) {
            var index = -1;
            switch (kind) {
            case SeriesIndexes.Count:
                index = 2;
                break;
            case SeriesIndexes.Value:
                index = 1;
                break;
            case SeriesIndexes.YValue:
                index = 0;
                break;
            }
            return index;
        }
    }
}
