/*
 * Places one marker per data point and draws no bar: GetPointShape returns a null shape together
 * with a marker position computed from the point's value and its category bounds. The legend entry
 * has no marker symbol.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    class DotPlot : BarBase
    {
        public DotPlot()
        {
        }

        public DotPlot(float barGapPct) : base(barGapPct)
        {
        }

        public override bool ClippingRequired
        {
            get { return true;}
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            AbstractLegendItem li = new StdLegendItem(
                StdLegendMarkers.None, seriesView, seriesView.LegendText);
            return new AbstractLegendItem[] { li };
        }

        protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex,
            out Shape shape, out PointF markerPointOut)
        {
            // No shape is returned, so the point is shown only by its marker.
            markerPointOut = GetMarkerPlot(sv, pointIndex);
            shape = null;
        }

        PointF GetMarkerPlot(SeriesView sv, int pointIndex)
        {
            SeriesDataProxy series = sv.Series;
            // The world position of the axis hole value, used as a limit on the marker's Y.
            float zero = Layer.AxisY.ToWorldFromValue(Layer.AxisY.HoleValue);
            float a = Layer.AxisY.ToWorldFromValue(series[pointIndex]);
            // The marker's Y never goes below the hole's world coordinate; for example, a hole at
            // 200 and a value at 150 give 200.
            if (zero > a)
                a = zero;
            float b, c;
            Layer.AxisX.GetPointBounds(pointIndex, out b, out c);
            // X is the midpoint of the point's bounds; for example, bounds 40 and 60 give 50.
            return new PointF((c + b) / 2, a);
        }
    }
}
