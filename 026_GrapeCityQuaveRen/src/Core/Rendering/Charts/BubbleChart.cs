using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Series renderer for the Bubble charts.
    /// </summary>
    internal class BubbleChart : ChartSeriesBase2
	{
	    private const double IconMaxSize = 1d;
		
		protected ChartAxis2 xAxis;
		protected ChartAxis2 yAxis;
		/// <summary>
		/// Per-series scaling state, recomputed by CalculateMaxAndZRatio before each series is
		/// drawn.
		/// </summary>
		private float fMaxSize;
		private double fZRatio = 1.0;
		private double fZMin;
		
		/// <summary>
		/// This method is called from the chart drawing manager to do the process of drawing.
		/// </summary>
		/// <param name="device">The device to be drawn on.</param>
		public override void Draw(ProjectedDeviceBase device)
		{
			this.xAxis = this.Layer.AxisX;
			this.yAxis = this.Layer.AxisY;

			// The filtered collection is enumerated twice: once to size the marker table, once to
			// draw.
			IEnumerable seriesViews = GetFilteredSeriesColl();
			int seriesCount = 0;
			int maxPointCount = 0;
			foreach (SeriesView2 seriesView in seriesViews)
			{
				int startPoint, endPoint;
				GetPointRange(seriesView, out startPoint, out endPoint);
				// Point count is inclusive of both ends, so a range of 0..9 counts 10 points.
				maxPointCount = Math.Max(maxPointCount, endPoint - startPoint + 1);
				seriesCount++;
			}
			// Marker slots must be reserved for every series and point before any bubble places a
			// marker.
			SetPointRange(seriesCount, maxPointCount);

			int seriesNo = 0;
			foreach (SeriesView2 seriesView in seriesViews)
			{
				CalculateMaxAndZRatio(seriesView);
				this.DrawBubbles(device, seriesView, seriesNo++);
			}

			DrawMarkers(device, this.Layer);

			xAxis = null;
			yAxis = null;
		}

		private void CalculateMaxAndZRatio(SeriesView2 seriesView)
		{
			BubbleSeriesStyle style = seriesView.Style as BubbleSeriesStyle;
			if (style == null)
				style = new BubbleSeriesStyle((ShapeSeriesStyle)null, LegendMarker.MarkerType.Circle);

			// The largest bubble is a fraction of the smaller plot side; for example, sides 400
			// and 300 with factor 0.25 give 75.
			fMaxSize = (float)Math.Min(xAxis.WorldWidth, yAxis.WorldWidth) * style.MaxBubbleSizeFactor;
			double MaxZ = style.MaxValue;
			double MinZ = style.MinValue;

			// A style bound left as NaN falls back to the series' own minimum or maximum of the
			// size values.
			if (Double.IsNaN(MaxZ) || Double.IsNaN(MinZ))
			{
				double SeriesMinZ, SeriesMaxZ;
				seriesView.SeriesSet[this.SeriesIndex(SeriesIndexes.Value)].GetMinMax(out SeriesMinZ, out SeriesMaxZ);

				if (Double.IsNaN(MaxZ))
					MaxZ = SeriesMaxZ;
				if (Double.IsNaN(MinZ))
					MinZ = SeriesMinZ;
			}
			// The minimum bubble size is added as an offset to every scaled size.
			fZMin = IconMaxSize;

			// The ratio maps the largest Z to the room above the 1-unit floor; for example, max
			// size 75 and MaxZ 37 give a ratio of 2. With a zero MaxZ or no room, the ratio is 0
			// and every bubble gets the offset only.
			if (MaxZ != 0 && fMaxSize> IconMaxSize)
				fZRatio = Math.Abs((fMaxSize - IconMaxSize) / MaxZ);
		    else
		        fZRatio = 0;
		}

		/// <summary>
		/// This method is for drawing all the data point of one series view
		/// </summary>
		/// <param name="device">graphic device to draw</param>
		/// <param name="seriesView">series view which contains the series to be drawn</param>
		/// <param name="seriesNo">index of series in the chart</param>
		protected void DrawBubbles (ProjectedDeviceBase device, SeriesView2 seriesView, int seriesNo)
		{
			int i, end;
            GetPointRange(seriesView, out i, out end);
			
			if (end < i) 
				return ;

			SeriesDataAdapter seriesX, seriesY, seriesZ;
			this.GetSeriesInfo(seriesView, out seriesX, out seriesY, out seriesZ);
			
			LegendMarker marker = new LegendMarker();
			marker.Visible = true;
			// Markers are drawn as 3D shapes unless the projection is orthogonal.
			marker.Is3D = Layer.PlotArea.Projection != ProjectionType.Orthogonal;

			// Points come sorted largest first, so smaller bubbles are drawn over larger ones and
			// stay visible.
			foreach (BubblePoint pointTemp in BubblePointCollection.CollectPoints(seriesX, seriesY, seriesZ, i, end))
			{
				ShapeSeriesStyle shapeStyle = seriesView.Point[pointTemp.Index].SeriesStyle as ShapeSeriesStyle;
				BubbleSeriesStyle pointStyle = shapeStyle as BubbleSeriesStyle;
				// A point without a bubble style gets a circle style built from its shape style.
				if (pointStyle == null)
					pointStyle = new BubbleSeriesStyle(shapeStyle, LegendMarker.MarkerType.Circle);

				PointF bubblePoint = new PointF(this.xAxis.ToWorldFromValue(pointTemp.X), this.yAxis.ToWorldFromValue(pointTemp.Y));
				marker.Type = pointStyle.BubbleShape;
				marker.Line = pointStyle.BorderLine;
				marker.Size = ScaleBubbleSize(pointTemp.Size);
				if (pointStyle.Backdrop != null)
					marker.Backdrop = pointStyle.Backdrop.GraphicsBackdrop;

                // The marker anchor sits half a bubble size above the centre, so a label clears
                // the bubble.
                PlaceMarker(seriesNo, pointTemp.Index-i, new PointF(bubblePoint.X, bubblePoint.Y + marker.Size / 2.0f));
                using (new DrawingScope(seriesView, device, pointTemp.Index))
					marker.Draw(device, bubblePoint, string.Empty, null);
			}
		}
		
		/// <summary>
		/// Gets the size of the bubble from the Z value.
		/// </summary>
		/// <param name="value">Z value.</param>
		/// <returns>Size of the bubble based on the Z value.</returns>
		protected float ScaleBubbleSize(double value)
		{
			// The size is clamped between 1 and fMaxSize; for example, value 10, ratio 2 and
			// offset 5 give 25.
			double dsize = ((float)value * fZRatio + fZMin);
			dsize = Math.Min(fMaxSize,dsize);
			dsize = Math.Max(IconMaxSize, dsize);
			return (float)dsize;
		}

	    public override int SeriesIndex(SeriesIndexes idx)
	    {
	        switch(idx)
	        {
	            case SeriesIndexes.XValue:
	                return 0;
	            case SeriesIndexes.YValue:
	                return 1;
	            case SeriesIndexes.Value:
	                return 2;
	            case SeriesIndexes.Count:
		            return 3;
	            default:
	                return -1;
	        }
	    }

		public override bool IsAxisRanged
        {
            get { return false; }
        }

        /// <summary>
        /// Provides data specific for drawing particular series.
        /// </summary>
        /// <param name="seriesView">Series view that is being drawn now.</param>
        /// <param name="dataSeries1">X value data series for the chart.</param>
        /// <param name="dataSeries2">Y value data series for the chart.</param>
        /// <param name="dataSeries3">Data series for determining size of the bubble.</param>
        protected virtual void GetSeriesInfo(SeriesView2 seriesView,
            out SeriesDataAdapter dataSeries1, out SeriesDataAdapter dataSeries2, out SeriesDataAdapter dataSeries3)
	    {
            int seriesCount = seriesView.SeriesSet.Count;
            const int minSeriesCount = 3;
	        // X, Y and size series are required; fewer series fail at once instead of failing on
	        // an index.
	        if(seriesCount < minSeriesCount)
		        throw new System.InvalidOperationException(
		            string.Format(CultureInfo.CurrentCulture, "You should specify at least {0} series in the series view for this chart type", minSeriesCount) );
		
            dataSeries1 = seriesView.SeriesSet[0];
            dataSeries2 = seriesView.SeriesSet[1];
            dataSeries3 = seriesView.SeriesSet[2];
	    }

        /// <summary>
        /// This method is for getting the series points range
        /// </summary>
        /// <param name="seriesView">a series view object</param>
        /// <param name="startPoint">the start point index</param>
        /// <param name="endPoint">the end point index</param>
        protected virtual void GetPointRange(SeriesView2 seriesView, out int startPoint, out int endPoint)
		{
            startPoint = 0;
            endPoint = seriesView.Series.Count - 1;
        }

	    public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            return CreateSeriesLegendItems(seriesView, StdLegendMarkers.Bar);
        }

		public override bool ClippingRequired
		{
			get{return true;}
		}

        private sealed class BubblePointCollection : IEnumerable
        {
            internal static BubblePointCollection CollectPoints(SeriesDataAdapter x, SeriesDataAdapter y, SeriesDataAdapter size, int startIndex, int endIndex)
            {
                var result = new BubblePointCollection();

                // Enumerate over all the points we have
                for (int i = startIndex; i <= endIndex; ++i)
                {
                    // Points with a null coordinate or size, or an empty Y, are skipped and take
                    // no marker.
                    if (y == null || y.IsEmpty(i) || x.IsNull(i) || y.IsNull(i) || size.IsNull(i))
                        continue;

                    result.fSeriesPointList.Add(new BubblePoint(x[i], y[i], size[i], i));
                }

                // Sort the list in the descending order by the Z value.
                result.fSeriesPointList.Sort(new BubblePointComparer());

                return result;
            }

            public IEnumerator GetEnumerator()
            {
                return this.fSeriesPointList.GetEnumerator();
            }

            private readonly List<BubblePoint> fSeriesPointList = new List<BubblePoint>();

            internal sealed class BubblePointComparer: IComparer<BubblePoint>
            {
                public int Compare(BubblePoint x, BubblePoint y)
                {
                    // Sizes are compared in reverse for a descending order; equal sizes keep
                    // ascending index order, so the order is stable.
                    int res = y.Size.CompareTo(x.Size);
                    if (res != 0)
                        return res;
                    return x.Index.CompareTo(y.Index);
                }
            }
        }

        private struct BubblePoint
        {
            internal readonly double X;
            internal readonly double Y;
            internal readonly double Size;
            internal readonly int Index;

            internal BubblePoint(double x, double y, double size, int index)
            {
                X = x;
                Y = y;
                Size = size;
                Index = index;
            }
        }
	}
}
