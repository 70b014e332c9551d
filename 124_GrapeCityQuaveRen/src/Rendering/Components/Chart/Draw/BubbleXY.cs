using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Bubble XY chart.
    /// </summary>
    internal class BubbleXY : Renderer
    {
        #region Method
        /// <summary>
        /// Axes are cached only for the length of Draw and are cleared afterwards.
        /// </summary>
        protected Axis axisX;
        protected Axis axisY;
        /// <summary>
        /// sizeFactor, sizeOffset and maxBubbleSize are reset for each series view in Draw before
        /// drawSeriesView reads them.
        /// </summary>
        private double sizeFactor = 1;
        private const double MIN_BUBBLE_SIZE = 1;
        private float maxBubbleSize;
        private double sizeOffset;

        /// <summary>
        /// Draws the series view.
        /// </summary>
        /// <param name="device">The device graphics.</param>
        /// <param name="seriesView">The series view to draw.</param>
        /// <param name="seriesNo">Index of the series view.</param>
        protected void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
        {
            int startPoint;
            int endPoint;
            getSeriesRange(seriesView, out startPoint, out endPoint);
            // An empty range, e.g. a series with no points giving 0..-1, draws nothing.
            if (endPoint < startPoint)
                return;
            SeriesDataProxy dataSeries1;
            SeriesDataProxy dataSeries2;
            SeriesDataProxy dataSeries3;
            prepareData(seriesView, out dataSeries1, out dataSeries2, out dataSeries3);
            Marker marker = new Marker();
            marker.Visible = true;
            // Bubbles are drawn as 3D markers on any projection other than plain 2D.
            marker.Is3D = Layer.PlotArea.Projection != PlotAreaProjection.Projection2D;

            // Larger bubbles come first so smaller ones are painted over them and stay visible.
            foreach (BubbleDrawData pointData in SortedBubbleCollection.Create(dataSeries1, dataSeries2, dataSeries3, startPoint, endPoint))
            {
                SeriesStyle seriesStyle1 = seriesView.Point[pointData.Index].SeriesStyle as SeriesStyle;
                SeriesStyleBubble entityStyle = seriesStyle1 as SeriesStyleBubble;
                // Points without a bubble style fall back to circles built from their plain style.
                if (entityStyle == null)
                    entityStyle = new SeriesStyleBubble(seriesStyle1, Marker.MarkerType.Circle);
                PointF pos = new PointF(axisX.ToWorldFromValue(pointData.X),
                    axisY.ToWorldFromValue(pointData.Y));
                marker.Type = entityStyle.BubbleShape;
                marker.Line = entityStyle.BorderLine;
                marker.Size = getPointSize(pointData.Size);
                if (entityStyle.Backdrop != null)
                    marker.Backdrop = entityStyle.Backdrop.GraphicsBackdrop;
                // The marker position is stored relative to startPoint and lifted by half the
                // bubble size, putting it at the bubble's edge.
                putMarkerPosition(seriesNo, pointData.Index - startPoint, new PointF(pos.X, pos.Y + marker.Size / 2.0f));
                using (new RegisteredDrawHelper(seriesView, device, pointData.Index))
                    marker.Draw(device, pos, string.Empty, null);
            }
        }

        /// <summary>
        /// Collection of bubbles sorted by size in descending order.
        /// </summary>
        private sealed class SortedBubbleCollection : IEnumerable
        {
            #region Fields
            private readonly List<BubbleDrawData> _bubbles = new List<BubbleDrawData>();
            #endregion // Fields.

            #region Constructor.
            /// <summary>
            /// Points with any null coordinate or size, or an empty Y value, are left out; a null Y
            /// series yields an empty collection.
            /// </summary>
            internal static SortedBubbleCollection Create(SeriesDataProxy x, SeriesDataProxy y, SeriesDataProxy size, int startIndex, int endIndex)
            {
                SortedBubbleCollection result = new SortedBubbleCollection();
                for (int i = startIndex; i <= endIndex; ++i)
                {
                    if (y != null && !y.IsEmpty(i) && !x.IsNull(i) && !y.IsNull(i) && !size.IsNull(i))
                    {
                        result._bubbles.Add(new BubbleDrawData(x[i], y[i], size[i], i));
                    }
                }
                result._bubbles.Sort(new BubbleComparer());
                return result;
            }
            #endregion // Constructor.

            #region IEnumerable Members.
            public IEnumerator GetEnumerator()
            {
                return _bubbles.GetEnumerator();
            }
            #endregion // IEnumerable Members.

            #region Inner Classes.
            private sealed class BubbleComparer : IComparer<BubbleDrawData>
            {
                public int Compare(BubbleDrawData x, BubbleDrawData y)
                {
                    // Arguments are reversed to sort sizes in descending order; ties fall back to
                    // ascending index so the order is stable.
                    int i = y.Size.CompareTo(x.Size);
                    if (i != 0)
                        return i;
                    return x.Index.CompareTo(y.Index);
                }
            }
            #endregion // Inner Classes.
        }

        /// <summary>
        /// Returns the size of the point after applying the given factors for item rescaling.
        /// If the value exceeds the maximum bubble size, it returns the maximum bubble size.
        /// If value is below MIN_BUBBLE_SIZE, it returns the MIN_BUBBLE_SIZE.
        /// </summary>
        /// <param name="value">The point size value</param>
        /// <returns></returns>
        protected float getPointSize(double value)
        {
            // Example: value 5, factor 2, offset 1 gives 11, then clamped to the range
            // [MIN_BUBBLE_SIZE, maxBubbleSize].
            double width = ((float)value) * sizeFactor + sizeOffset;
            width = Math.Min(maxBubbleSize, width);
            width = Math.Max(MIN_BUBBLE_SIZE, width);
            return (float)width;
        }

        private struct BubbleDrawData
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
        #endregion

        #region Overrides

        /// <summary>
        /// Draws all series views in this layer.
        /// </summary>
        /// <param name="device">The device graphics.</param>
		public override void Draw(DrawingDevice device)
        {
            axisX = Layer.AxisX;
            axisY = Layer.AxisY;

            // The filtered collection is enumerated twice: once to size the marker buffer, once to
            // draw.
            IEnumerable seriesViews = GetFilteredSeriesColl();
            int seriesViewCount = 0;
            int maxRange = 0;
            foreach (SeriesView sv in seriesViews)
            {
                int startIdx, endIdx;
                getSeriesRange(sv, out startIdx, out endIdx);
                // The marker buffer must hold the longest range among all series views.
                maxRange = Math.Max(maxRange, endIdx - startIdx + 1);
                seriesViewCount++;
            }
            initMarkerPositions(seriesViewCount, maxRange);
            int idx = 0;
            foreach (SeriesView sv in seriesViews)
            {
                SeriesStyleBubble sss = sv.Style as SeriesStyleBubble;
                if (sss == null)
                {
                    sss = new SeriesStyleBubble(null, Marker.MarkerType.Circle);
                }
                // The largest bubble is a fraction of the smaller axis extent, so it fits on both
                // axes.
                maxBubbleSize = Math.Min(axisX.WorldWidth, axisY.WorldWidth) * sss.MaxBubbleSizeFactor;
                double maxVal = sss.MaxValue;
                double minVal = sss.MinValue;

                // if maximum or minimum value is not specified, find that value
                if (double.IsNaN(maxVal) || double.IsNaN(minVal))
                {
                    SeriesDataProxy sdr = sv.SeriesSet[SeriesIndex(SeriesIndexes.Value)];
                    double calcMin, calcMax;
                    sdr.CalcMinMaxValue(out calcMin, out calcMax);
                    if (double.IsNaN(maxVal))
                        maxVal = calcMax;
                    if (double.IsNaN(minVal))
                        minVal = calcMin;
                }
                // the minimum bubble size is the scaling offset for the data series
                sizeOffset = MIN_BUBBLE_SIZE;

                // calculate scaling factor
                // if the maximum is zero,
                // simply set the size factor to zero
                if (maxVal != 0.0 && maxBubbleSize > MIN_BUBBLE_SIZE)
                    sizeFactor = Math.Abs((maxBubbleSize - MIN_BUBBLE_SIZE) / maxVal);
                else
                    sizeFactor = 0.0;
                drawSeriesView(device, sv, idx++);
            }
            // Markers are drawn after all series so they sit on top of every bubble.
            drawLayerMarkers(device, Layer);
            axisX = null;
            axisY = null;
        }

        /// <summary>
        /// Returns the index of specified series.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int index = -1;

            // Layout is X at 0, Y at 1 and size at 2; three series are required.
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
                default:
                    break;
            }

            return index;
        }

        /// <summary>
        /// Returns value whether the renderer is ranged on axis.
        /// This function is used for ranging the data only on the chart with curved coordinate.
        /// </summary>
        public override bool IsAxisRanged
        {
            get
            {
                return false;
            }
        }

		/// <summary>
		/// If the chart type requires special setting of series views in the series view collection,
		/// override this method to prepare data linke we did in the Bubble.
		/// </summary>
		/// <param name="seriesView">The collection of series view.</param>
		/// <param name="dataSeries1">X series in data series collection.</param>
		/// <param name="dataSeries2">Y series in the data series collection.</param>
		/// <param name="dataSeries3">Size series in the data series collection.</param>
		protected virtual void prepareData(SeriesView seriesView, out SeriesDataProxy dataSeries1, out SeriesDataProxy dataSeries2, out SeriesDataProxy dataSeries3)
        {
            // At least X, Y and size series are required.
            if (seriesView.SeriesSet.Count < 3)
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "You should specify at least {0} series in the series view for this chart type", 3));
            dataSeries1 = seriesView.SeriesSet[0];
            dataSeries2 = seriesView.SeriesSet[1];
            dataSeries3 = seriesView.SeriesSet[2];
        }

		/// <summary>
		/// Override this function if the range of data series is not same as the series view to draw.
		/// This function is used for drawing bubble XY chart.
		/// </summary>
		/// <param name="seriesView">The series view to draw.</param>
		/// <param name="startPoint">Start point of data to draw: out.</param>
		/// <param name="endPoint">End point of data to draw: out.</param>
		protected virtual void getSeriesRange(SeriesView seriesView, out int startPoint, out int endPoint)
        {
            startPoint = 0;
            endPoint = seriesView.Series.Count - 1;
        }

		/// <summary>
		/// Create all legend items for given series view 
		/// </summary>
		/// <param name="seriesView">series view to create legend items for</param>
		/// <returns>legend items created</returns>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, GrapeCity.QuaveRen.Rendering.Components.Chart.Items.StdLegendMarkers.Bar);
		}
		/// <summary>
		/// Gets a value indicating whether the data should be clipped before rendering.
		/// </summary>
		public override bool ClippingRequired
		{
			get
			{
				return true;
			}
		}
        #endregion // Overrides
    }
}
