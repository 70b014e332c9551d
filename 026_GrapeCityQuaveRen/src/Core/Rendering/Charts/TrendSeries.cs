/*
 * Draws a price series as a stepped line split into up- and down-trend pieces. DrawSeries walks
 * the values, and when a value breaks out of the range of the previous two it closes the current
 * piece at the breakout level and starts a new piece in the new direction. The virtual
 * CreateTrendShape turns each piece into a shape, by default a polyline colored from a
 * CandlestickStyle2. Shapes go through SortShapes and are drawn together on a plane moved to the
 * middle of the layer depth.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    internal class TrendSeries : ShapeSeriesBase
    {
        protected TrendSeries(bool sortShapes)
            : base(sortShapes)
        {
        }
        
        public TrendSeries()
            : this(false)
        {
        }

        protected override void DrawSeries(ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo)
        {
            var savedPlane = device.PlaneOrigin;

            {
                // The plane moves to half the layer depth, e.g. 20 past the origin for depth 40
                // and scale 1.
                float midDepth = savedPlane.Z + Layer.depth * Layer.depthScale / 2;
                savedPlane.Z = midDepth;
                device.SetPlane(savedPlane, device.PlaneAxisX, device.PlaneAxisY);
                SeriesValues earchSeries = seriesView.Series;
                ArrayList shapes = new ArrayList();
                List<PointF> lineStroke = new List<PointF>();
                // Indexes 0 and 1 are read unconditionally, so the series needs at least two
                // values.
                double beginningPrice = earchSeries[0];
                PointF pt = new PointF(Layer.AxisX.ToWorldFromValue(this.startPoint), Layer.AxisY.ToWorldFromValue(beginningPrice));
                lineStroke.Add(pt);
                PlaceMarker(seriesNo, 0, pt);
                float previousPrice = (float)beginningPrice;
                float nextPrice = (float)earchSeries[1];
                // The first piece is Uptrend unless the second value is lower than the first.
                Direction currentLineType = Math.Sign(nextPrice - beginningPrice) >= 0 ? Direction.Uptrend : Direction.Downtrend;
                float min = Math.Min(previousPrice, nextPrice);
                float max = Math.Max(previousPrice, nextPrice);
                for (int i = 1; i < earchSeries.Count; i++)
                {
                    nextPrice = (float)earchSeries[i];
                    float x = Layer.AxisX.ToWorldFromValue(this.startPoint + i);
                    // Step point at the new X but the previous price, so the line moves across
                    // before it moves up or down.
                    lineStroke.Add(new PointF(x, Layer.AxisY.ToWorldFromValue(previousPrice)));
                    Direction newLineType;
                    // Example with prices 10, 12, 15: at index 2 the range is 10..12 and 15 > 12,
                    // so the piece ends at (x2, 12) and a new Uptrend piece starts there.
                    if (nextPrice > max || nextPrice < min)
                    {
                        PointF shift;
                        if (nextPrice > max)
                        {
                            shift = new PointF(x, Layer.AxisY.ToWorldFromValue(max));
                            newLineType = Direction.Uptrend;
                        }
                        else
                        {
                            shift = new PointF(x, Layer.AxisY.ToWorldFromValue(min));
                            newLineType = Direction.Downtrend;
                        }
                        lineStroke.Add(shift);
                        var line = CreateTrendShape(lineStroke.ToArray(), currentLineType, seriesView);
                        shapes.Add(line);
                        lineStroke.Clear();
                        lineStroke.Add(shift);
                        currentLineType = newLineType;
                    }
                    PointF point = new PointF(x, Layer.AxisY.ToWorldFromValue(nextPrice));
                    lineStroke.Add(point);
                    PlaceMarker(seriesNo, i, point);
                    // The range for the next index comes from the previous and current values
                    // only.
                    min = Math.Min(previousPrice, nextPrice);
                    max = Math.Max(previousPrice, nextPrice);

                    previousPrice = nextPrice;
                }
                // The final piece, with the current direction, is always added after the loop.
                if (lineStroke != null)
                    shapes.Add(CreateTrendShape(lineStroke.ToArray(), currentLineType, seriesView));
                SortShapes(shapes, device);
                device.Draw((ICollection)shapes);
            }
        }

        /// <summary>
        /// Downtrend uses the downswing line and every other direction the upswing line; unset
        /// lines fall back to blue and coral.
        /// </summary>
        protected virtual ChartShape CreateTrendShape(PointF[] points, Direction direction, SeriesView2 sv)
        {
            StrokeStyle lineStyle;
            var style = sv.Style as CandlestickStyle2;

            switch (direction)
            {
                case Direction.Downtrend:
                    lineStyle = style.DownswingLine;
                    break;
                default:
                    lineStyle = style.UpswingLine;
                    break;
            }

            return new PolygonShape2(lineStyle ?? (direction == Direction.Downtrend ? new StrokeStyle(Color.Blue) : new StrokeStyle(Color.Coral)), points);
        }
    }
}
