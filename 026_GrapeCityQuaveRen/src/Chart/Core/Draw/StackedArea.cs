/*
 * Draws stacked areas. Each visible series becomes a polygon between the running total before it
 * and the total after its own values are added, with markers at each new top. DrawStacked reads
 * data indexed by series, then category, and keeps running totals per category as it walks the
 * series in order. The 100 percent subclass reuses this drawing with a constructor flag.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal class StackedArea : StackedBase
    {
        public StackedArea(ChartLayer layer) : base(layer, false) { }
        protected StackedArea(ChartLayer layer, bool isStacked100)
            : base(layer, isStacked100)
        {
        }
        protected override void DrawStacked(Device device, double[,] data, ref Markers.MarkerLayer markerLayer)
        {
            var categAxis = (Layer.AxisX as CategoricalAxis);
            var axisY = Layer.AxisY as NumericalAxis;
            int minCatIndex, maxCatIndex;
            categAxis.GetPointsRange(out minCatIndex, out maxCatIndex);

            float zeroPointY = axisY.ToWorldFromValue(0);
            // Centres and running totals for the _itemCount categories starting at minCatIndex;
            // column cat of data maps to category minCatIndex + cat.
            var categCenters = new float[_itemCount];
            var lastSumatyivMart = new double[_itemCount];

            for (int cat = 0; cat < _itemCount; cat++)
            {
                lastSumatyivMart[cat] = 0;
                categAxis.GetPointBounds(cat + minCatIndex, out var categ0, out var categ1);
                categCenters[cat] = (categ0 + categ1) / 2f;
            }
            int seriesNumber = 0;
            SeriesView prevSeries = null;
            foreach (SeriesView seriesView in GetFilteredSeriesColl())
            {
                if (seriesView.ControlMouseHandler != null)
                    device.RegisteredDrawStart();
                // The first series closes on the zero line and needs only two extra points. Later
                // series run back along the previous top, so with 3 categories the arrays hold 5
                // and 6 points.
                var shapePts = new PointF[prevSeries == null ? _itemCount + 2 : _itemCount * 2];
                int shapeIdx = 0;
                if (prevSeries == null)
                {
                    shapePts[shapeIdx++] = new PointF(categCenters[_itemCount - 1], zeroPointY);
                    shapePts[shapeIdx++] = new PointF(categCenters[0], zeroPointY);
                }
                else
                {
                    // Previous tops are added right to left, so that, followed by the new tops
                    // left to right, the points trace one closed outline.
                    for (int cat = _itemCount; --cat >= 0;)
                        shapePts[shapeIdx++] = new PointF(categCenters[cat], axisY.ToWorldFromValue(lastSumatyivMart[cat]));
                }
                for (int cat = 0; cat < _itemCount; cat++)
                    lastSumatyivMart[cat] += data[seriesNumber, cat];
                for (int cat = 0; cat < _itemCount; cat++)
                {
                    PointF markerPt = new PointF(categCenters[cat], axisY.ToWorldFromValue(lastSumatyivMart[cat]));
                    shapePts[shapeIdx++] = markerPt;
                    markerLayer.PutMarkerPosition(seriesNumber, cat, markerPt);
                }
                var style = seriesView.Style as SeriesStyle;
                if (style != null && style.Backdrop != null)
                {
                    float ymin = float.MaxValue, ymax = float.MinValue;
                    int topIndex = -1;
                    // Finds the outline's Y range and the point with the largest Y. On ties the
                    // higher index wins, because the scan runs backward with a strict comparison.
                    for (int i = shapePts.Length; --i >= 0;)
                    {
                        ymin = System.Math.Min(ymin, shapePts[i].Y);
                        if (ymax < shapePts[i].Y)
                        {
                            ymax = shapePts[i].Y;
                            topIndex = i;
                        }
                    }
                    var backdropPts = new PointF[shapePts.Length];
                    for (int i = 0; i < shapePts.Length; i++)
                        backdropPts[i] = shapePts[(i + topIndex) % shapePts.Length];
                    // The fill rectangle spans from the first to the last category centre and
                    // covers the outline's full Y range.
                    var backdropRect = new RectangleF(categCenters[0], ymin, categCenters[_itemCount - 1] - categCenters[0], ymax - ymin);
                    var backdrop = style.Backdrop.GraphicsBackdrop;
                    if (backdrop != null)
                    {
                        backdrop.IsInvertedY = true;
                        backdrop.FitToRectangle(backdropRect);
                        device.DrawPolygon(backdrop, backdropPts);
                    }
                }
                if (style != null && style.Line != null)
                    device.DrawPolyline(style.Line, shapePts, true);
                // RegisteredDrawStart and RegisteredDrawEnd wrap the series only when a mouse
                // handler exists, so both checks must stay matched.
                if (seriesView.ControlMouseHandler != null)
                {
                    device.RegisteredDrawEnd(seriesView.ControlMouseHandler,
                                new DrawParams(-1, categAxis));
                }
                // prevSeries is only tested against null, to tell the first series from later
                // ones.
                prevSeries = seriesView;
                seriesNumber++;
            }
        }
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
        }

    }
}
