/*
 * Builds the render item for one bar data point. It reads the point's bounds and style and returns
 * a rectangle shape that carries the style's stroke and a cloned fill, or a null shape and an
 * empty position when neither applies.
 */
using GrapeCity.QuaveRen.Chart.Rendering;
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class PointLocator : BarSeriesBase
    {
        public PointLocator(SeriesLayer layer) : base(layer)
        {
        }

        protected override void CreatePointItem(LegendItem3 series, int seriesIndex, int pointIndex, out RenderItem shape, out System.Drawing.PointF position, PointSink sink)
        {
            LineStyle3 poeElementStyle = series.Settings[pointIndex].Style as LineStyle3;

			System.Drawing.RectangleF rectInDoc = System.Drawing.RectangleF.Empty;
            System.Drawing.PointF posInDoc = System.Drawing.PointF.Empty;

            // The stroke is used only when GetPointBounds returned true, because isWithinRegion is
            // its negation.
            bool isWithinRegion = !this.GetPointBounds(series, seriesIndex, pointIndex, ref rectInDoc, ref posInDoc);

            // A stroke counts only when the style is a LineStyle3 with a StrokeLine of positive
            // weight.
            bool existsLine = poeElementStyle != null && poeElementStyle.StrokeLine != null && poeElementStyle.StrokeLine.Weight > 0;

            GrapeCity.QuaveRen.Chart.Graphics.Line line = !isWithinRegion && existsLine ? poeElementStyle.StrokeLine : null;

            GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop = null;
            // A zero-height rectangle gets no fill. The fill is cloned so that setting IsDirty
            // leaves the style's own backdrop untouched.
            if (poeElementStyle != null && poeElementStyle.Fill != null && rectInDoc.Height > 0)
            {
                backdrop = poeElementStyle.Fill.Backdrop.Clone() as GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
                backdrop.IsDirty = true;
            }

            if (backdrop != null || line != null)
            {
                shape = new RectangleShape(line, backdrop, rectInDoc);
                position = posInDoc;
            }
            else
            {
                shape = null;
                position = PointF.Empty;
            }
        }
    }
}
