/*
 * Caches where each marker sits and what its label says and measures, for each series and point,
 * then draws markers from that cache. MarkerLayout sizes a jagged array from the owning layer's
 * filtered series and their visible point range when it is built. Prepare fills label text and
 * label size for each cell in that range, and PutPosition records positions. DrawMarkers reads
 * back only the cells that have a marker and a recorded position. Rows follow the enumeration
 * order of the renderer's filtered series, so allocation, Prepare and drawing all depend on that
 * collection staying the same between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Cached location, label text and label size of a single marker.
	/// </summary>
	internal sealed class MarkerPoint
	{
		/// <summary>
		/// Stays PointF.Empty until PutPosition runs, and GetMarkerInfo treats that value as not
		/// placed and skips the point.
		/// </summary>
		public PointF Position;
		/// <summary>
		/// Measured label size, or SizeF.Empty when there is no marker, no label style or no text;
		/// drawing feeds it to the label font's ExternalBounds.
		/// </summary>
		public SizeF BoundRect;
		public string Text;
	}

	/// <summary>
	/// Markers for a specific series.
	/// </summary>
	internal sealed class MarkerLayout
	{
		private readonly ChartLayer2 ownerLayer;
		/// <summary>
		/// Indexed by series row, then by point offset within the visible range; cells start null.
		/// </summary>
		private MarkerPoint[][] markers;
		private ChartLayer2 Layer
		{
			get
			{
                return this.ownerLayer;
			}
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="MarkerLayout"/>.
		/// </summary>
		/// <param name="layer">Слой.</param>
		public MarkerLayout(ChartLayer2 layer)
		{
			ownerLayer = layer;
            // Allocation reads Layer.Renderer, so the layer must already have a renderer when this
            // layout is created.
            this.AllocateMarkers();
		}

		/// <summary>
		/// The count is the longest filtered series, so series of 5 and 8 points give start 0 and
		/// count 8; an axis-ranged renderer then narrows both to the X axis's visible window.
		/// </summary>
		private void GetPointRange( out int startPoint, out int pointCount )
		{
			startPoint = pointCount = 0;

			foreach (SeriesView2 view in Layer.Renderer.GetFilteredSeriesColl())
			{
				pointCount = System.Math.Max( pointCount, view.Series.Count );
			}
			if (Layer.Renderer.IsAxisRanged)
			{
				// Evaluate visible points range:
				IndexedSeriesChart.GetVisiblePointRange( ref startPoint, ref pointCount, Layer.AxisX );
			}
		}

		private void AllocateMarkers()
		{
			int seriesCnt = 0;
            foreach (var _ in Layer.Renderer.GetFilteredSeriesColl())
			{
				++seriesCnt;
			}
			int startPoint, pointCount;
			this.GetPointRange( out startPoint, out pointCount );
			// Every row gets the full range length, even for shorter series; DrawMarkers clamps to
			// that length.
			markers = new MarkerPoint[seriesCnt][];
			for (int i = 0; i < seriesCnt; ++i)
				markers[i] = new MarkerPoint[pointCount];
		}

		public void PutPosition(int seriesNo, int pointNo, PointF pos)
		{
			this[seriesNo, pointNo].Position = pos;
		}

		public void PutPosition(int seriesNo, PointF[] pos)
		{
			for (int n = 0; n < pos.Length; ++n)
			{
				this[ seriesNo, n ].Position = pos[ n ];
			}
		}

		private bool IsMarkerEmpty(int seriesNo, int pointNo)
		{
			return markers[seriesNo][pointNo] == null;
		}

		[IndexerName("Data")]
		private MarkerPoint this[int seriesNo, int pointNo]
		{
			get
			{
				// Reading through this indexer creates the cell on demand, so PutPosition and
				// Prepare leave non-null entries, and IsMarkerEmpty is true only for cells never
				// touched.
				return (markers[seriesNo][pointNo] = markers[seriesNo][pointNo] ?? new MarkerPoint());
			}
		}

		/// <summary>
		/// seriesIndex must be this series' cache row; a null label context is replaced by one
		/// built from the X axis line.
		/// </summary>
		public void DrawMarkers(ProjectedDeviceBase device, SeriesView2 sv, int seriesIndex, LabelLayout labelRenderingContext)
		{
			int startPoint = 0;
			int pointCount = sv.Series.Count;
			LabelLayout labelStyle = labelRenderingContext;
			if (labelStyle == null)
			{
				labelStyle = new LabelLayout( ownerLayer.AxisX.Line );
			}
			if (Layer.Renderer.IsAxisRanged)
			{
				// Evaluate visible points range:
				IndexedSeriesChart.GetVisiblePointRange( ref startPoint, ref pointCount, Layer.AxisX );
			}

			// If the data-point-index series sits at a position above 0 that this view has, its
			// values remap each point offset to the data index given to DrawingScope.
			var dataItemSeries = sv.ParentLayer.Renderer.SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.DataPointIndex);
			SeriesValues dataItems = ((dataItemSeries > 0) && (sv.SeriesSet.Count > dataItemSeries))
					            ? sv.SeriesSet[dataItemSeries]
			                    : null;
			// The range starts from this series' own length, is narrowed to the visible window,
			// then clamped to the allocated row.
			pointCount = System.Math.Min( markers[seriesIndex].Length, pointCount );

			bool showBeginEndMarkersOnly = sv.Point.Default.ShowBeginEndMarkersOnly;
			bool isNextFirstMarker = true;
		    // Clip bounds are replaced by the plot area bounds only when the first marker is
		    // drawn, and are restored afterwards only if they were replaced.
		    RectangleF? savedBounds = device.ClipBounds;
		    bool boundLimitsSet = false;

            for (int i = 0; i < pointCount; ++i)
			{
				LegendMarker pointMarker;
			    MarkerPoint data;
				if (!this.GetMarkerInfo(i, startPoint, seriesIndex, sv, out pointMarker, out data))
				{
					isNextFirstMarker = true;
					continue;
				}

				// Only the first and last markers of each unbroken run are drawn: if points 2 to 5
				// have markers, 2 and 5 are drawn while 3 and 4 are skipped because a next marker
				// exists; any gap resets isNextFirstMarker.
				if (showBeginEndMarkersOnly)
				{
					LegendMarker nextMarker;
				    MarkerPoint nextData;
					if ( isNextFirstMarker ? (i >= pointCount - 1 || !GetMarkerInfo( i + 1, startPoint, seriesIndex, sv, out nextMarker, out nextData )) :
						!(i >= pointCount - 1 || !GetMarkerInfo( i + 1, startPoint, seriesIndex, sv, out nextMarker, out nextData )) )
					{
						// skip the marker
						continue;
					}
				}
				isNextFirstMarker = false;
				
				// Draw the point state backdrop:
				if (pointMarker.Backdrop != null)
				{
					pointMarker.Backdrop.IsLocked = true;
				}	
				// The label gets the plot's world extent as its output area, rotation for swapped
				// axes, and the size measured in Prepare.
				if (data.Text.Length >= 0 && pointMarker.Label != null)
				{
					// The first text formatting
					// and a little shift to avoid apparent interactions between point labels and axis.
					pointMarker.Label.OutputAreaBounds = new RectangleF( 0, 0, Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth );
					pointMarker.Label.IsRotated = Layer.PlotArea.SwappedAxes;	// for pyramid and bar
					pointMarker.Label.Font.ExternalBounds = data.BoundRect;
				}
				/*
				 * Draw the marker with the predefined style:
				 * style -  selection   ->   references   ->   series   ->   cached <Marker>.
				 */
				int dataIndex = startPoint + i;
				if (dataItems != null)
					dataIndex = (int)dataItems[ dataIndex ];

			    if (!boundLimitsSet)
			    {
			        device.ClipBounds = Layer.PlotArea.BoundRectWithOffset;
                    boundLimitsSet = true;
			    }
				using(new DrawingScope((MouseHandler)sv, device, dataIndex))
					pointMarker.Draw(device, data.Position, data.Text, labelStyle);
			}
			if(boundLimitsSet)
		        device.ClipBounds = savedBounds;
		}

        /// <summary>
        /// Returns false when no marker applies (the point's override, else the series marker),
        /// when the cell was never created, or when no position was recorded; index is an offset
        /// from firstDataItem.
        /// </summary>
        public bool GetMarkerInfo(int index, int firstDataItem, int seriesIndex, SeriesView2 sv,
            out LegendMarker pointMarker, out MarkerPoint data)
        {
            pointMarker = sv.Point[firstDataItem + index].Marker;

            if (pointMarker == null)
                pointMarker = sv.Marker;

            if (pointMarker == null || this.IsMarkerEmpty(seriesIndex, index))
            {
                data = null;
                return false;
            }

            // Get the marker's `data' and `location' from the cache:
            data = this[seriesIndex, index];
            if (data.Position == PointF.Empty)
                return false;
            return true;
        }

		/// <summary>
        /// Draws all markers and text labels for all data points.
        /// </summary>
        /// <param name="device">The graphics used in the process.</param>
        public void DrawMarkers(ProjectedDeviceBase device)
		{
			int seriesIndex = 0;
            IEnumerable seriesViews = Layer.Renderer.GetFilteredSeriesColl();

			// One label layout is shared by all series, and seriesIndex follows the same order
			// used by allocation and Prepare.
			var labelStyle = new LabelLayout( ownerLayer.AxisX.Line );
			foreach (SeriesView2 sv in seriesViews)
			{
				this.DrawMarkers( device, sv, seriesIndex++, labelStyle );
			}
		}

		/// <summary>
		/// Must run before drawing, because it creates each cell in the range and fills its text
		/// and label size, leaving the positions for PutPosition.
		/// </summary>
		public void Prepare(ChartPlane device)
		{
			int startPoint, pointCount;
			this.GetPointRange( out startPoint, out pointCount );
            int seriesIndex = 0;
			foreach (SeriesView2 sv in Layer.Renderer.GetFilteredSeriesColl())
			{
                var dataItemSeries = sv.ParentLayer.Renderer.SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.DataPointIndex);
                var dataItems = ((dataItemSeries > 0) && (sv.SeriesSet.Count > dataItemSeries))
						? sv.SeriesSet[dataItemSeries]
						: null;

				for (int i = 0; i < pointCount; ++i)
				{
					// get marker from per-point parameters if specified...
					LegendMarker pointMarker = sv.Point[ startPoint + i ].Marker;
					if (pointMarker == null)
					{
						pointMarker = sv.Marker; // default/overall marker
					}

					MarkerPoint data = this[ seriesIndex, i ];
					string label = string.Empty;

					if (sv.PointLabelProvider != null)
					{
						int dataIndex = startPoint + i;
						if (dataItems != null)
							dataIndex = (int)dataItems[ dataIndex ];
						label = sv.PointLabelProvider.GetPointName( dataIndex ).ToString();
					}
					data.Text = label;

					if (pointMarker == null || pointMarker.Label == null || label.Length == 0)
					{
						data.BoundRect = SizeF.Empty;
					}
					else
					{
						var text = new TextShape( pointMarker.Label.Font, PointF.Empty, label );
						// ExternalBounds is set to the axes' world widths before MeasureText, so
						// the measurement uses the plot extent.
						pointMarker.Label.Font.ExternalBounds = new SizeF( Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth );

						data.BoundRect = device.MeasureText( text ).Bounds.Size;
					}
				}
                seriesIndex += 1;
			}
		}
	}
}
