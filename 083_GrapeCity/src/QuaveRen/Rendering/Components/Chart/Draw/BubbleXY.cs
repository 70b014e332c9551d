/*
 * Renders bubble charts in which one series gives X, one gives Y and one gives bubble size. Draw
 * first walks the filtered series views to size the marker-position table. For each view it then
 * derives a size scale from the style and the value range, and calls drawSeriesView, which gathers
 * the complete points, sorts them largest first and draws one marker per point while recording
 * marker positions. The axes, sizeFactor, maxBubbleSize and sizeOffset are instance state set in
 * Draw and read by drawSeriesView and getPointSize, so those two only give correct results inside
 * a Draw call. Subclasses change the source of X, Y and size through prepareData, getSeriesRange
 * and SeriesIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class BubbleXY : Renderer
    {
        /// <summary>
        /// Floor for every marker size, and also the offset added to each scaled size.
        /// </summary>
        private const double MIN_BUBBLE_SIZE = 1;

        /// <summary>
        /// Set at the start of Draw and reset to null at its end, so the axes are only available
        /// during drawing.
        /// </summary>
        protected GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Axis axisX;
        protected GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Axis axisY;

        /// <summary>
        /// Points per unit of bubble value; recomputed for each series view before that view is
        /// drawn.
        /// </summary>
        double sizeFactor = 1f;
        /// <summary>
        /// Cap on the marker size for the current view, taken from the smaller axis world width
        /// times the style's factor.
        /// </summary>
        float maxBubbleSize;//in points
        /// <summary>
        /// Added to every scaled size, so the smallest values still produce a visible bubble.
        /// </summary>
        double sizeOffset;

        public override void Draw(DrawingDevice device)
        {
            axisX = Layer.AxisX;
            axisY = Layer.AxisY;
            IEnumerable seriesColl = GetFilteredSeriesColl();

            //Determine maximum number of points in all series
            int viewCount = 0;
            // itemCount ends as the widest point range of any view, so the marker table can hold
            // every view's points.
            int itemCount = 0;
            int seriesStart;
            int seriesEnd;
            foreach (SeriesView seriesView in seriesColl)
            {
                // Uses the same range method as drawSeriesView, so the table size matches the
                // slots that are written later.
                getSeriesRange(seriesView, out seriesStart, out seriesEnd);
                itemCount = System.Math.Max(itemCount, seriesEnd - seriesStart + 1);
                viewCount++;
            }

            // Must run before any drawSeriesView call, because putMarkerPosition writes into this
            // table at (seriesNo, index - startPoint).
            initMarkerPositions(viewCount, itemCount);

            int seriesNo = 0;

            foreach (SeriesView seriesView in seriesColl)
            {
                // A view whose style is not a bubble style falls back to a default circle bubble
                // style.
                SeriesStyleBubble style = seriesView.Style as SeriesStyleBubble
                    ?? new SeriesStyleBubble(null, Marker.MarkerType.Circle);

                // For example, world widths of 400 and 300 with a factor of 0.25 give a cap of 75
                // points.
                this.maxBubbleSize = System.Math.Min(this.axisX.WorldWidth, this.axisY.WorldWidth) * (float)style.MaxBubbleSizeFactor;

                //Calculate coef sizeFactor
                double maxValue = style.MaxValue;
                double minValue = style.MinValue;
                double min = double.NaN, max = double.NaN;
                // The value series is scanned only when a bound is unset (NaN); bounds set on the
                // style are kept as given.
                if (double.IsNaN(maxValue) || double.IsNaN(minValue))
                {
                    seriesView.SeriesSet[SeriesIndex(SeriesIndexes.Value)].CalcMinMaxValue(out min, out max);
                    if (double.IsNaN(maxValue))//user defined
                        maxValue = max;
                    if (double.IsNaN(minValue))//user defined
                        minValue = min;
                }

                // The minimum bubble size is added as an offset, so the smallest value is not
                // pushed to zero size.
                sizeOffset = MIN_BUBBLE_SIZE;
                // For example, a cap of 75 and a maxValue of 200 give a factor of 74/200 = 0.37,
                // so the value 200 maps to 200 * 0.37 + 1 = 75. Abs keeps the factor positive when
                // maxValue is negative. A zero maxValue, or a cap of 1 or less, gives a factor of
                // 0, so every bubble gets MIN_BUBBLE_SIZE.
                if (maxValue != 0 && maxBubbleSize > MIN_BUBBLE_SIZE)
                    sizeFactor = System.Math.Abs((maxBubbleSize - MIN_BUBBLE_SIZE) / maxValue);
                else
                    sizeFactor = 0;

                // seriesNo counts the views in drawing order and selects the row of the marker
                // table.
                drawSeriesView(device, seriesView, seriesNo++);
            }

            // Runs after all views are drawn, using the positions stored by putMarkerPosition.
            drawLayerMarkers(device, Layer);

            // Clearing the axes keeps a later call from using axes from a previous layer.
            axisX = null;
            axisY = null;
        }

        protected void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
        {
            int startPoint;
            int endPoint;

            getSeriesRange(seriesView, out startPoint, out endPoint);
            //filter no-data charts
            if (endPoint < startPoint)
                return;
            SeriesDataProxy dataSeriesX;
            SeriesDataProxy dataSeriesY;
            SeriesDataProxy dataSeriesBubbleSize;
            // An override may throw here when the view has too few series; this happens after the
            // empty-range check.
            prepareData(seriesView, out dataSeriesX, out dataSeriesY, out dataSeriesBubbleSize);
            Marker marker = new Marker();
            marker.Visible = true;
            // Markers are drawn in 3D unless the plot area projection is Identical.
            marker.Is3D = Layer.PlotArea.Projection == ProjectionType.Identical ? false : true;
            // Holds only the complete points inside startPoint..endPoint, ordered by the comparer
            // below.
            SortedBubbleCollection bubbles = SortedBubbleCollection.Create(
                dataSeriesX, dataSeriesY, dataSeriesBubbleSize, startPoint, endPoint);
            foreach (BubbleDrawData bubbleData in bubbles)
            {
                // A per-point style is used when it is a bubble style; any other style seeds a new
                // bubble style with a circle shape.
                SeriesStyle style1 = seriesView.Point[bubbleData.Index].SeriesStyle as SeriesStyle;
                SeriesStyleBubble style = style1 as SeriesStyleBubble ?? new SeriesStyleBubble(style1, Marker.MarkerType.Circle);
                var point = new PointF(axisX.ToWorldFromValue(bubbleData.X), axisY.ToWorldFromValue(bubbleData.Y));

                marker.Type = style.BubbleShape;
                marker.Line = style.BorderLine;
                // Uses the sizeFactor and the cap computed in Draw for the current view.
                marker.Size = getPointSize(bubbleData.Size);
                if (style.Backdrop != null)
                    marker.Backdrop = style.Backdrop.GraphicsBackdrop;

                // The recorded position sits half a marker size from the center in world Y, and
                // its slot is relative to startPoint, so the first point of the range uses slot 0.
                putMarkerPosition(seriesNo, bubbleData.Index - startPoint, new PointF(point.X, point.Y + marker.Size / 2f));

                // Each marker is drawn inside a helper that ties the drawing to this point's index
                // in the series view.
                using (new CoreUtil.RegisteredDrawHelper(seriesView, device, bubbleData.Index))
                {
                    marker.Draw(device, point, string.Empty, null);
                }
            }
        }

        /// <summary>
        /// A list of the drawable points in one series view, enumerated in drawing order.
        /// </summary>
        sealed class SortedBubbleCollection : IEnumerable
        {
            readonly List<BubbleDrawData> _bubbles = new List<BubbleDrawData>();

            internal static SortedBubbleCollection Create(SeriesDataProxy x, SeriesDataProxy y, SeriesDataProxy size,
                int startIndex, int endIndex)
            {
                var bubbles = new SortedBubbleCollection();
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // A point is kept only when the Y proxy exists, Y is not empty, and none of X,
                    // Y or size is null.
                    if (y != null && !y.IsEmpty(i) && !x.IsNull(i) && !y.IsNull(i) && !size.IsNull(i))
                        bubbles._bubbles.Add(new BubbleDrawData(x[i], y[i], size[i], i));
                }
                bubbles._bubbles.Sort(new BubbleComparer());
                return bubbles;
            }

			sealed class BubbleComparer : IComparer<BubbleDrawData>
            {
                /// <summary>
                /// Orders by descending size and then by ascending index, so larger bubbles are
                /// drawn first and smaller ones land on top; for example, sizes 5, 9 and 5 at
                /// indexes 0, 1 and 2 draw in the order 1, 0, 2.
                /// </summary>
                public int Compare(BubbleDrawData x, BubbleDrawData y)
                {
                    int result = y.Size.CompareTo(x.Size);
                    if (result != 0) return result;
                    return x.Index.CompareTo(y.Index);
                }
            }

            public IEnumerator GetEnumerator()
            {
                return _bubbles.GetEnumerator();
            }
        }

        /// <summary>
        /// The values of one point, kept with its original index, which is used for styles, hit
        /// registration and marker slots.
        /// </summary>
        struct BubbleDrawData
        {
            internal readonly double X;
            internal readonly double Y;
            internal readonly double Size;
            internal readonly int Index;

            internal BubbleDrawData(double x, double y, double size, int index)
            {
                X = x;
                Y = y;
                Size = size;
                Index = index;
            }
        }

        //This method is compatible with syntax of drawSeriesView
        protected float getPointSize(double value)
        {
            // Calculate the size of the marker.
            double size = (float)value * sizeFactor + sizeOffset;
            // Clamps the scaled size into [MIN_BUBBLE_SIZE, maxBubbleSize]; for example, a value
            // of 100 with a factor of 0.37 gives 38. When the cap is below 1, the second clamp
            // wins and the result is 1.
            size = System.Math.Min(maxBubbleSize, size);
            size = (float)System.Math.Max(MIN_BUBBLE_SIZE, size);

            return (float)size;
        }

        /// <summary>
        /// Series roles: X is 0, Y is 1 and size is 2, with 3 series required; any other role
        /// returns -1.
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

        public override bool IsAxisRanged
        {
            get { return false; }
        }

        protected virtual void prepareData(SeriesView seriesView,
            out SeriesDataProxy dataSeries1,
            out SeriesDataProxy dataSeries2,
            out SeriesDataProxy dataSeries3)
        {
            // Needs X, Y and size, so views with fewer than three series throw before anything is
            // drawn for that view.
            if (seriesView.SeriesSet.Count < 3)
                throw new InvalidOperationException(
                    string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        "You should specify at least {0} series in the series view for this chart type", 3));
            dataSeries1 = seriesView.SeriesSet[0];
            dataSeries2 = seriesView.SeriesSet[1];
            dataSeries3 = seriesView.SeriesSet[2];
        }

        /// <summary>
        /// By default every point of the view's main series is drawn.
        /// </summary>
        protected virtual void getSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            startPoint = 0;
            endPoint = seriesView.Series.Count - 1;
        }

        /// <summary>
        /// Legend entries use the standard bar marker.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
        }

        public override bool ClippingRequired
        {
            get { return true; }
        }
    }
}
