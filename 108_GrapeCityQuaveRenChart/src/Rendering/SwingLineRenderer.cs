/*
 * Draws a swing-line series as a stepped line through the centres of the visible categories, cut
 * into separate polylines wherever a value breaks out of the band formed by the two values before
 * it. DrawSeries builds the point lists and reports each value point to the sink. CreatePath
 * styles each list by its swing direction. GetSwingLine supplies the default pens, which
 * CreateLegendMarkers also uses for the upswing and downswing legend entries.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System;

    using System.Drawing;
    using System.Collections;


    using GrapeCity.QuaveRen.Chart.Core;
    using GrapeCity.QuaveRen.Chart.Core.Objects;
    using GrapeCity.QuaveRen.Chart.Graphics;
    using System.Linq;
    internal class SwingLineRenderer : BarRendererBase
    {
        protected SwingLineRenderer(SeriesLayer layer, bool flag) : base(layer, flag)
        {
        }

        public SwingLineRenderer(SeriesLayer layer) : this(layer, false)
        {
        }

        protected override void DrawSeries(ChartRendererBase renderer, LegendItem3 series, int seriesIndex, ref PointSink sink) 
        {
            Orientation2 origin = renderer.Origin;
            origin.Depth += Layer.layoutWidth * Layer.layoutHeight / 2f;
            renderer.SetCoordinates(origin, renderer.XAxis, renderer.YAxis);
            ISeriesRange values = series.Values;
            int start, count;
            Layer.PrimaryAxis.GetVisibleRange(out start, out count);
            // A range that starts before the first value is trimmed: start -2 with count 10
            // becomes start 0 with count 8.
            if (start < 0)
            {
                count += start;
                start = 0;
            }

            count = Math.Min(count, values.LastIndex - start);
            // At least two values are needed, because the starting direction compares the first
            // value with the second.
            if (count < 2)
            {
                return;
            }

            ArrayList items = new ArrayList();
            ArrayList points = new ArrayList();
            float x, y;
            Layer.PrimaryAxis.GetCategoryBounds(start, out x, out y);
            x = (x + y) / 2f;
            double firstValue = values[start];
            System.Drawing.PointF startPoint = new PointF(x, Layer.SecondaryAxis.ValueToCoordinate(firstValue));
            points.Add(startPoint);
            sink.AddPoint(seriesIndex, 0, startPoint);
            float previous = (float)firstValue;
            float current = (float)values[start + 1];
            // Equal first and second values start the line as an upswing.
            BarRendererBase.Direction direction = Math.Sign(current - firstValue) >= 0 ? Direction.Upswing : Direction.Downswing;
            // The band is the low and high of the last two values; a later value outside it starts
            // a new swing.
            float low = Math.Min(previous, current);
            float high = Math.Max(previous, current);
            for (int i = 1; i < count; i++)
            {
                current = (float)values[start + i];
                Layer.PrimaryAxis.GetCategoryBounds(start + i, out x, out y);
                x = (x + y) / 2f;
                // The line first moves horizontally to the new category centre at the previous
                // value's level, so each change of value becomes a vertical move at that centre.
                points.Add(new PointF(x, Layer.SecondaryAxis.ValueToCoordinate(previous)));
                System.Drawing.PointF point;
                // Example: after 10 then 12 the band is 10 to 12. A value of 13 cuts the path at
                // 12, and the part above 12 becomes a new upswing path.
                if (current > high || current < low)
                {
                    System.Drawing.PointF breakPoint;
                    BarRendererBase.Direction newDirection;
                    if (current > high)
                    {
                        breakPoint = new PointF(x, Layer.SecondaryAxis.ValueToCoordinate(high));
                        newDirection = Direction.Upswing;
                    }
                    else
                    {
                        breakPoint = new PointF(x, Layer.SecondaryAxis.ValueToCoordinate(low));
                        newDirection = Direction.Downswing;
                    }

                    points.Add(breakPoint);
                    // The finished path ends at the break level, and the new path starts from that
                    // same point, so the pieces stay joined.
                    RenderItem item = CreatePath((System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF)), direction, series);
                    items.Add(item);
                    points.Clear();
                    points.Add(breakPoint);
                    direction = newDirection;
                }

                point = new PointF(x, Layer.SecondaryAxis.ValueToCoordinate(current));
                points.Add(point);
                sink.AddPoint(seriesIndex, i, point);
                // The band is reset from the last two values only, not from the extremes of the
                // whole swing.
                low = Math.Min(previous, current);
                high = Math.Max(previous, current);
                previous = current;
            }

            if (points != null) 
            {
                // Whatever points remain after the loop form the last path, drawn with the final
                // direction.
                RenderItem item = CreatePath((System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF)), direction, series);
                items.Add(item);
            }

            PrepareItems(items, renderer);
            // Items drawn inside this scope are linked to the series' event handlers for mouse
            // handling.
            using (new ChartUtilities.MouseHandlerScope(series.EventHandlers, renderer, new GrapeCity.QuaveRen.Chart.Graphics.DrawParams(-1, Layer.PrimaryAxis)))
            {
                renderer.DrawItems(items);
            }
        }

        protected virtual RenderItem CreatePath(System.Drawing.PointF[] points, BarRendererBase.Direction direction, LegendItem3 series)
        {
            SeriesFilterSettings settings = series.Settings as SeriesFilterSettings;
            // A line set in the series settings wins; otherwise the default pen for the direction
            // is used.
            var line = direction == Direction.Downswing ? settings.DownswingLine : settings.UpswingLine;
            if (line == null)
            {
                line = GetSwingLine(direction);
            }

            return new Polyline(line, points);
        }

        protected static GrapeCity.QuaveRen.Chart.Graphics.Line GetSwingLine(BarRendererBase.Direction direction)
        {
            // Downswings default to blue and upswings to coral.
            return direction == Direction.Downswing ? new GrapeCity.QuaveRen.Chart.Graphics.Line(System.Drawing.Color.Blue) : new GrapeCity.QuaveRen.Chart.Graphics.Line(System.Drawing.Color.Coral);
        }

        public override LegendMarker[] CreateLegendMarkers(LegendItem3 series)
        {
            SeriesFilterSettings settings = series.Settings as SeriesFilterSettings;
            // The legend shows one line marker for upswings and one for downswings, using the same
            // fallback pens as the drawn paths.
            return base.CreateMarkers(StdLegendMarkers.Line, settings.UpswingLine == null ? GetSwingLine(Direction.Upswing) : settings.UpswingLine, null, StdLegendMarkers.Line, settings.DownswingLine == null ? GetSwingLine(Direction.Downswing) : settings.DownswingLine, null, PlotBase.GetLegendLabel(series));
        }
    }
}
