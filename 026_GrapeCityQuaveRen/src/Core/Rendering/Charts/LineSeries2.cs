/*
 * Clustered line series that draws each run of non-null points as a polyline in the style's Line.
 * Because GetBarWidth is not overridden, the view gets no depth width of its own.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

    internal class LineSeries2 : ClusteredSeriesBase
    {
        public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Line);
        }
        protected override void DrawLine(ProjectedDeviceBase device, List<System.Drawing.PointF> linePath, SeriesView2 sv)
        {
            var style = sv.Style as ShapeSeriesStyle;
            // Drawing needs at least two points, a Line style, and a BorderLine weight other than
            // 0.
            if (style != null && style.Line != null && linePath.Count >= 2 && style.BorderLine.Weight != 0f)
            {
                device.Draw(new PolygonShape2(style.Line, linePath.ToArray()));
            }
        }
    }
}
