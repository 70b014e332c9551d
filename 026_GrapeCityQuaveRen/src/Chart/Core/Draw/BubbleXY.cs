using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.CoreClasses;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    /// <summary>
    /// Bubble chart with X, Y and size series; markers are registered in a MarkerLayer for labels.
    /// </summary>
    internal class BubbleXY : Renderer
    {
        public BubbleXY(ChartLayer layer)
            : base(layer)
        {
        }

        /// <summary>
        /// Bubble size may slightly decrease in this implementation (if max size is relatively small) because
        /// of max limit imposing on max bubble size relatively axes maximum values.
        /// <seealso cref="_maxBubbleSize"/>
        /// </summary>
        private float _maxBubbleSize; // max bubble size

        /// <summary>
        /// Bubble size is calculated as minV + scaleFactor * Value, where minV is set to minimum bubble size
        /// in pixs and scaleFactor can be calculated as  (maxV - minV) / maxVal, where maxV is maximum possible
        /// bubble size in pixs and maxVal is maximum possible value.
        /// </summary>
        private double _sizeOffset = 0; // minimum bubble size in pixels
        /// <summary>
        /// Recomputed for every series view in Draw before that view is drawn.
        /// </summary>
        private double _sizeFactor = 1;

        public override void Draw(Device device, ref LayerDrawContext layerDrawContext)
        {
            // 1. get total series number and the maximum point count value for all series views
            //    we need this data to create the suitably sized MarkerLayer
            IEnumerable list = GetFilteredSeriesColl();
            int seriesCount = 0;
            int itemCount = 0;

            // First pass only sizes the MarkerLayer: the series count and the largest point range.
            foreach (SeriesView sv in list)
            {
                int firstPoint, lastPoint;
                GetSeriesRange(sv, out firstPoint, out lastPoint);

                itemCount = Math.Max(itemCount, lastPoint - firstPoint + 1);
                seriesCount++;
            }

            MarkerLayer markerLayer = new MarkerLayer(Layer, layerDrawContext.zPos, layerDrawContext.zScale, false);
            markerLayer.InitMarkerPositions(seriesCount, itemCount);

            // 2. actually draw bubbles
            int seriesIndex = 0;
            foreach (SeriesView sv in list)
            {
                SeriesStyleBubble s = sv.Style as SeriesStyleBubble;
                if (s == null)
                {
                    s = new SeriesStyleBubble(null, Marker.MarkerType.Circle);
                }
                // Largest bubble is a fraction of the smaller axis extent in world units.
                _maxBubbleSize = Math.Min(Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth) * s.MaxBubbleSizeFactor;

                double sizeMax = s.MaxValue;
                double sizeMin = s.MinValue;
                // NaN limits on the style mean the size series' own range is used.
                if (double.IsNaN(sizeMax) || double.IsNaN(sizeMin))
                {
                    double minV, maxV;
                    sv.SeriesSet[SeriesIndex(SeriesIndexes.Value)].CalcMinMaxValue(out minV, out maxV);
                    if (double.IsNaN(sizeMax))
                    {
                        sizeMax = maxV;
                    }
                    if (double.IsNaN(sizeMin))
                    {
                        sizeMin = minV;
                    }
                }
                _sizeOffset = 1;
                // Zero maximum or a cap of 1 or less gives a factor of 0, so every bubble is
                // the offset clamped into [1, cap].
                if (sizeMax == 0 || _maxBubbleSize <= 1)
                {
                    _sizeFactor = 0;
                }
                else
                {
                    // Maps sizeMax to cap-1 before the offset is added; e.g. cap 41, sizeMax 20
                    // gives factor 2.
                    _sizeFactor = Math.Abs((_maxBubbleSize - 1) / sizeMax);
                }

                DrawSeriesView(device, sv, seriesIndex++, markerLayer);
            }

            markerLayer.FillSeriesColl(GetFilteredSeriesColl());
            layerDrawContext.MarkerLayers.Add(markerLayer);
        }

        protected void DrawSeriesView(Device device, SeriesView seriesView,
            int seriesNo, MarkerLayer markerLayer)
        {
            int start, end;
            GetSeriesRange(seriesView, out start, out end);
            if (end < start)
            {
                return;
            }

            SeriesDataProxy sds1, sds2, sds3;
            PrepareData(seriesView, out sds1, out sds2, out sds3);

            MarkerShape markerShape = new MarkerShape(Marker.MarkerType.None, PointF.Empty, 0);

            // Items with empty Y or a null X, Y or size are skipped and get no marker position.
            for (int i = start; i <= end; i++)
            {
                // skip null value/data
                if (sds2 == null || sds2.IsEmpty(i) || sds1.IsNull(i) || sds2.IsNull(i) || sds3.IsNull(i))
                    continue;

                using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device, i))
                {
                    SeriesStyle baseStyle = seriesView.Point[i].SeriesStyle as SeriesStyle;
                    SeriesStyleBubble s = baseStyle as SeriesStyleBubble;
                    if (s == null)
                    {
                        s = new SeriesStyleBubble(baseStyle, Marker.MarkerType.Circle);
                    }

                    PointF markerPoint = new PointF(
                        Layer.AxisX.ToWorldFromValue(sds1[i]), Layer.AxisY.ToWorldFromValue(sds2[i]));

                    markerShape.Type = s.BubbleShape;
                    markerShape.LineStyle = s.BorderLine;
                    markerShape.Position = markerPoint;
                    markerShape.Size = GetPointSize(sds3[i]);
                    // The backdrop is fitted to the bubble's bounding square so gradients span
                    // each bubble.
                    if (s.Backdrop != null)
                    {
                        s.Backdrop.GraphicsBackdrop.IsInvertedY = true;
                        RectangleF boundsRect = new RectangleF(markerPoint.X, markerPoint.Y, 0f, 0f);
                        boundsRect.Inflate(markerShape.Size / 2, markerShape.Size / 2);
                        s.Backdrop.GraphicsBackdrop.FitToRectangle(boundsRect);
                        markerShape.FillStyle = s.Backdrop.GraphicsBackdrop;
                    }
                    // The label anchor is moved to the bubble's edge by half its size.
                    markerPoint.Y += markerShape.Size / 2;
                    // Marker slots are indexed relative to the first drawn point.
                    markerLayer.PutMarkerPosition(seriesNo, i - start, markerPoint);

                    device.Draw(markerShape);
                }
            }
        }

        /// <summary>
        /// Returns bubble size for specified data value.
        /// </summary>
        protected float GetPointSize(double value)
        {
            // Size is value*factor+offset, clamped to [1, max]; e.g. value 10, factor 2, offset 5
            // gives 25.
            double size = (float)value * _sizeFactor + _sizeOffset;
            size = Math.Min(_maxBubbleSize, size);
            size = Math.Max(1, size);
            return (float)size;
        }

        /// <summary>
        /// Renderer.SeriesIndex implementation
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;
            switch (idx)
            {
                case SeriesIndexes.Count:
                    index = 3;
                    break;
                case SeriesIndexes.Value:
                    index = 2;
                    break;
                case SeriesIndexes.XValue:
                    index = 0;
                    break;
                case SeriesIndexes.YValue:
                    index = 1;
                    break;
            }
            return index;
        }

        /// <summary>
        /// Task PrepareData interface specifies three data series roles: X, Y, Z (not Z-axis, but bubble size series).
        /// </summary>
        /// <param name="seriesView"></param>
        /// <param name="dataSeries1">X series proxy</param>
        /// <param name="dataSeries2">Y series proxy</param>
        /// <param name="dataSeries3">Z (bubble size) series proxy</param>
        protected virtual void PrepareData(SeriesView seriesView, out SeriesDataProxy dataSeries1, out SeriesDataProxy dataSeries2, out SeriesDataProxy dataSeries3)
        {
            // Needs X, Y and size series in that order.
            if (seriesView.SeriesSet.Count < 3)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.CurrentCulture,
                    "You should specify at least {0} series in the series view for this chart type", 3));
            }

            dataSeries1 = seriesView.SeriesSet[0];
            dataSeries2 = seriesView.SeriesSet[1];
            dataSeries3 = seriesView.SeriesSet[2];
        }

        /// <summary>
        /// Retrieves the range of points to be plotted. Can be used to override point range definition.
        /// </summary>
        /// <param name="seriesView">Series view to get the range for.</param>
        /// <param name="startPoint">Start point to be drawn.</param>
        /// <param name="endPoint">End point to be drawn.</param>
        protected virtual void GetSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            startPoint = 0;
            endPoint = seriesView.Series.Count - 1;
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
        }
    }

    /// <summary>
    /// Bubble chart on a category axis: X comes from a generated sequence starting at 0.5, and the
    /// view supplies only Y and size.
    /// </summary>
    internal sealed class Bubble : BubbleXY
    {
        public Bubble(ChartLayer layer)
            : base(layer)
        {
        }

        protected override void PrepareData(SeriesView seriesView, out SeriesDataProxy dataSeries1,
            out SeriesDataProxy dataSeries2, out SeriesDataProxy dataSeries3)
        {
            if (seriesView.SeriesSet.Count < SeriesIndex(SeriesIndexes.Count))
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.CurrentCulture,
                    "You should specify at least {0} series in the series view for this chart type", SeriesIndex(SeriesIndexes.Count)));
            }

            dataSeries1 = new SeriesDataProxy(new SequenceDataProvider(0.5, Layer.AxisX.Max + 0.5));
            dataSeries2 = seriesView.SeriesSet[0];
            dataSeries3 = seriesView.SeriesSet[1];
        }

        /// <summary>
        /// Retrieves the range of points to be plotted. Can be used to override point range definition.
        /// </summary>
        /// <param name="seriesView">Series view to get the range for.</param>
        /// <param name="startPoint">Start point to be drawn.</param>
        /// <param name="endPoint">End point to be drawn.</param>
        protected override void GetSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            // Points come from the visible axis window, starting no lower than 0.
            startPoint = Math.Max((int)Layer.AxisX.Min, 0);
            endPoint = Math.Min((int)Layer.AxisX.Max - 1, seriesView.Series.Count - 1);
        }

        /// <summary>
        /// Renderer.SeriesIndex implementation.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;
            switch (idx)
            {
                case SeriesIndexes.Count:
                    index = 2;
                    break;
                case SeriesIndexes.Value:
                    index = 1;
                    break;
                case SeriesIndexes.YValue:
                    index = 0;
                    break;
            }
            return index;
        }
    }
}
