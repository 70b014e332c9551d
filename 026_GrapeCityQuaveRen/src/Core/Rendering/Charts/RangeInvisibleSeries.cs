/*
 * Range series that places markers for every point but draws no connecting shape, with a legend
 * entry that shows no marker symbol.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System.Drawing;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

    internal sealed class RangeInvisibleSeries : RangeSeriesBase
    {
        protected override void DrawLineShape(ProjectedDeviceBase device, ChartShape lineShape, PointF[] points)
        {
        }

        public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            var li = new ChartLegendItem(StdLegendMarkers.None, seriesView, seriesView.LegendText);
            return new LegendItem4[] { li };
        }

    }
}
