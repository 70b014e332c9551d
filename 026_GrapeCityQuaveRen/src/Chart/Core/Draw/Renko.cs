/*
 * Draws a series as Renko boxes, one per visible point after the first. Each box spans the range
 * between the running previous level and the new price, and is coloured by swing direction.
 * drawSeriesView clamps the axis range and builds shapes through the overridable CreateRenkoShape.
 * It records a marker at each box centre, then sorts the shapes and draws them in one call inside
 * a registered-draw scope tied to the series' mouse handler. The legend shows one upswing and one
 * downswing swatch.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;
using Rectangle = GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;
using Backdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal class Renko : PriceChangeFinacialBase
    {
        /// <summary>
        /// Fraction of each category slot left empty on both sides; 0.1 keeps the middle 80
        /// percent.
        /// </summary>
        const float GAP = 0.1f;

        public Renko(ChartLayer layer)
            : base(layer, false)
        {
        }

        protected Renko(ChartLayer layer, bool performShapeSort)
            : base(layer, performShapeSort)
        {
        }

        protected override void drawSeriesView(Device device, SeriesView seriesView, int seriesNo, ref MarkerLayer markerLayer)
        {
            ISeriesDataProvider series = seriesView.Series;
            int from, to;
            Layer.AxisX.GetPointsRange(out from, out to);
            // From here on, to is used as a point count starting at from. A negative from shortens
            // the count by the same amount before from moves to 0, and the count is capped so that
            // from + icnt stays inside the series.
            if (from < 0)
            {
                to += from;
                from = 0;
            }
            to = Math.Min(to, series.Count - from);
            // At least two points are needed, because each box compares a point with the one
            // before it.
            if (to < 2)
                return;

            var shapes = new ArrayList();
            float lastPrice, lastMin;
            // The running range starts from series[from], the first visible price.
            lastPrice = lastMin = (float)series[from];
            for (int icnt = 1; icnt < to; icnt++)
            {
                float itemPrice = (float)series[from + icnt];
                PriceChangeFinacialBase.Direction direction;
                // Trace starting at 10: 12 is an upswing with a box from 10 to 12. Then 11 is a
                // downswing, so lastPrice becomes 10, lastMin becomes 11, and the box spans 10 to
                // 11. Then 13 exceeds 10, giving an upswing box from 10 to 13. A price equal to
                // lastPrice counts as a downswing.
                if (itemPrice > lastPrice)
                {
                    direction = Direction.Upswing;
                    lastMin = lastPrice;
                    lastPrice = itemPrice;
                }
                else
                {
                    direction = Direction.Downswing;
                    lastPrice = lastMin;
                    lastMin = itemPrice;
                }

                // The box sits in the previous point's slot; with bounds 100 to 120 it starts at
                // 102 and is 16 wide.
                Layer.AxisX.GetPointBounds(from + icnt - 1, out var boxx0, out var boxx1);
                float left = boxx0 + (boxx1 - boxx0) * GAP;
                float top = Layer.AxisY.ToWorldFromValue(lastMin);
                float width = (boxx1 - boxx0) * (1f - GAP * 2);
                float height = Layer.AxisY.ToWorldFromValue(lastPrice) - top;
                var rect = new RectangleF(left, top, width, height);
                // Slots no wider than 1.25 give no shape, but the marker position below is still
                // recorded.
                if (width > 1)
                {
                    Shape shape = CreateRenkoShape(rect, direction, seriesView.Style);
                    if (shape != null)
                        shapes.Add(shape);
                }

                PointF markerPos = new PointF(left + width / 2f, top + height / 2f);
                // Markers are keyed by icnt, which counts from from, not by the absolute series
                // index.
                markerLayer.PutMarkerPosition(seriesNo, icnt, markerPos);

            }
            SortShapes(shapes, device);
            using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler,
                                        device,
                                        new DrawParams(-1, Layer.AxisX)))
            {
                device.Draw(shapes);
            }
        }

        /// <summary>
        /// Falls back to a fixed default fill when the style has none for this direction.
        /// Otherwise, for a positive height, it sets up the Clone result and fits it to the box.
        /// baseStyle must be a SeriesStyleRenko, since the cast result is used unchecked.
        /// </summary>
        protected virtual Shape CreateRenkoShape(RectangleF bounds, Direction direction, SeriesStyleBase baseStyle)
        {
            var style = baseStyle as SeriesStyleRenko;
            Backdrop backdrop = (direction == Direction.Downswing) ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            if (backdrop == null)
                backdrop = GetDefaultStyle(direction);
            else if (bounds.Height > 0)
            {
                backdrop = backdrop.Clone() as Backdrop;
                backdrop.IsInvertedY = true;
                backdrop.FitToRectangle(bounds);
            }
            return new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle(
                style.Line, backdrop, bounds);
        }

        protected static Backdrop GetDefaultStyle(Direction direction)
        {
            return (direction == Direction.Downswing) ?
                     new Backdrop(Color.Coral) :
                     new Backdrop(Color.Blue);
        }
        /// <summary>
        /// Builds an upswing entry and a downswing entry, each with the style's box fill or, when
        /// that is null, the same default colours used for drawing, plus the series legend text or
        /// name.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            SeriesStyleRenko style = seriesView.Style as SeriesStyleRenko;
            return CreateLegendItemsUpDown(StdLegendMarkers.Bar,
                                           style.Line,
                                           new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(
                                               style.BoxUpswingBackdrop == null ?
                                                    GetDefaultStyle(Direction.Upswing) :
                                                    style.BoxUpswingBackdrop),
                                           StdLegendMarkers.Bar,
                                           style.Line,
                                           new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(
                                               style.BoxDownswingBackdrop == null ?
                                                    GetDefaultStyle(Direction.Downswing) :
                                                    style.BoxDownswingBackdrop),
                                           GetSeriesLegendText(seriesView)
                );
        }

    }



}
