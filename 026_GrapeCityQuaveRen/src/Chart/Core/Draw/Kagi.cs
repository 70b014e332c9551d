/*
 * Draws Kagi charts, in which each series becomes a stepped line. The line runs horizontally at
 * the previous value, then vertically to the new one, and is cut into a new shape whenever a value
 * breaks out of the previous step's range. drawSeriesView builds the points and calls the
 * overridable CreateKagiShape for each finished piece with its direction. It then passes the
 * shapes to SortShapes and draws them in one call. Missing up or down line styles fall back to
 * GetDefaultStyle, both when drawing and in the legend.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Api;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal class Kagi : PriceChangeFinacialBase
    {
        /// <summary>
        /// sortShapes goes to the base; the public constructor passes false and Kagi3D passes true.
        /// </summary>
        protected Kagi(ChartLayer layer, bool sortShapes)
            : base(layer, sortShapes)
        {
        }
        public Kagi(ChartLayer layer)
            : this(layer, false)
        {
        }

        protected override void drawSeriesView(GrapeCity.QuaveRen.Chart.Graphics.Device device, SeriesView seriesView, int seriesNo, ref GrapeCity.QuaveRen.Chart.Markers.MarkerLayer markerLayer)
        {
            GrapeCity.QuaveRen.Chart.Graphics.Vector3d pointOriginOuter;
            pointOriginOuter = device.LastPlaneOrigin;
            // Moves the drawing plane forward in Z by half the scaled layer depth.
            pointOriginOuter.Z += Layer._zDepth * Layer._zScaleFactor / 2.0f;
            device.SetPlane(pointOriginOuter, device.LastPlaneOx, device.LastPlaneOy);

            SeriesDataProxy seriesData = seriesView.Series;

            int firstPointIndex, pointCount;
            Layer.AxisX.GetPointsRange(out firstPointIndex, out pointCount);
            // A negative first index is clamped to 0, shortening the count, and the count is then
            // limited to the data available; fewer than two points draw nothing.
            if (firstPointIndex < 0)
            {
                pointCount += firstPointIndex;
                firstPointIndex = 0;
            }
            pointCount = Math.Min(pointCount, seriesData.Count - firstPointIndex);

            if (pointCount < 2)
                return;

            ArrayList shapes = new ArrayList();

            ArrayList linePath = new ArrayList();
            float pointX, nextPointX;
            Layer.AxisX.GetPointBounds(firstPointIndex, out pointX, out nextPointX);
            pointX = (pointX + nextPointX) / 2.0f;

            double prevValue = seriesData[firstPointIndex];
            PointF point = new PointF(pointX, Layer.AxisY.ToWorldFromValue(prevValue));
            linePath.Add(point);

            // store the first marker
            markerLayer.PutMarkerPosition(seriesNo, 0, point);

            float value = (float)prevValue;
            float nextValue = (float)seriesData[firstPointIndex + 1];
            // The initial direction compares the first two values, and a tie counts as upswing.
            // min and max start as their range, so the second point never breaks it.
            Direction dir = Math.Sign(nextValue - prevValue) >= 0 ? Direction.Upswing : Direction.Downswing;
            float minValue = Math.Min(value, nextValue);
            float maxValue = Math.Max(value, nextValue);
            for (int i = 1; i < pointCount; ++i)
            {
                nextValue = (float)seriesData[firstPointIndex + i];
                Layer.AxisX.GetPointBounds(firstPointIndex + i, out pointX, out nextPointX);
                pointX = (pointX + nextPointX) / 2.0f;

                // Each step first runs horizontally at the previous value to the new X.
                linePath.Add(new PointF(pointX, Layer.AxisY.ToWorldFromValue(value)));
                // A value above the previous step's max or below its min ends the current shape at
                // that level and starts a new one there. For 10, 12, 11, 14, the value 14 ends one
                // shape at 12 and the next shape starts at 12 as upswing.
                if (nextValue > maxValue || nextValue < minValue)
                {
                    PointF p;
                    Direction newDir;
                    if (nextValue > maxValue)
                    {
                        p = new PointF(pointX, Layer.AxisY.ToWorldFromValue(maxValue));
                        newDir = Direction.Upswing;
                    }
                    else
                    {
                        p = new PointF(pointX, Layer.AxisY.ToWorldFromValue(minValue));
                        newDir = Direction.Downswing;
                    }
                    linePath.Add(p);
                    GrapeCity.QuaveRen.Chart.Graphics.Shape shape = CreateKagiShape((PointF[])linePath.ToArray(typeof(PointF)), dir, seriesView);
                    shapes.Add(shape);

                    linePath.Clear();
                    linePath.Add(p);
                    dir = newDir;
                }
                point = new PointF(pointX, Layer.AxisY.ToWorldFromValue(nextValue));
                linePath.Add(point);
                markerLayer.PutMarkerPosition(seriesNo, i, point);
                // The range covers only the last step's two values, not the whole run.
                minValue = Math.Min(value, nextValue);
                maxValue = Math.Max(value, nextValue);
                value = nextValue;
            }
            // The remaining path always becomes the last shape.
            if (linePath != null)
            {
                GrapeCity.QuaveRen.Chart.Graphics.Shape shape = CreateKagiShape((PointF[])linePath.ToArray(typeof(PointF)), dir, seriesView);
                shapes.Add(shape);
            }

            SortShapes(shapes, device);
            using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device, new GrapeCity.QuaveRen.Chart.Graphics.DrawParams(-1, Layer.AxisX)))
            {
                device.Draw(shapes);
            }
        }

        /// <summary>
        /// Reads a SeriesStyleKagi style; a missing line for the direction falls back to
        /// GetDefaultStyle.
        /// </summary>
        protected virtual GrapeCity.QuaveRen.Chart.Graphics.Shape CreateKagiShape(PointF[] points, Direction direction, SeriesView sv)
        {
            SeriesStyleKagi style = sv.Style as SeriesStyleKagi;

            GrapeCity.QuaveRen.Chart.Graphics.Line lineStyle = (direction == Direction.Downswing) ?
                style.DownswingLine : style.UpswingLine;

            if (lineStyle == null)
            {
                lineStyle = GetDefaultStyle(direction);
            }
            return new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline(lineStyle, points);
        }

        protected static GrapeCity.QuaveRen.Chart.Graphics.Line GetDefaultStyle(Direction direction)
        {
            return (direction == Direction.Downswing) ?
                new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Blue) :
                new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Coral);
        }

        /// <summary>
        /// Returns two legend entries, upswing first and then downswing, each using its default
        /// style when unset.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            SeriesStyleKagi style = seriesView.Style as SeriesStyleKagi;
            return CreateLegendItemsUpDown
            (
                StdLegendMarkers.Line,
                (style.UpswingLine == null ? GetDefaultStyle(Direction.Upswing) : style.UpswingLine),
                null,
                StdLegendMarkers.Line,
                (style.DownswingLine == null ? GetDefaultStyle(Direction.Downswing) : style.DownswingLine),
                null,
                Renderer.GetSeriesLegendText(seriesView)
            );
        }
    }
}
