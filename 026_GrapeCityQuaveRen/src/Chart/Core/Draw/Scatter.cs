/*
 * Point chart that inherits all drawing from PlotBase and only supplies legend items, built by the
 * standard helper with no legend marker shape.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class Scatter : PlotBase
    {
        public Scatter(ChartLayer layer)
            : base(layer)
        {
        }
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.None);
        }
    }
}
