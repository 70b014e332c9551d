/*
 * Chart layers pair an X and Y axis with a renderer and draw on a plane placed by the layer's Z.
 * ChartLayer.Prepare throws away and rebuilds a MarkerDataHandler. The handler sizes one
 * MarkerData slot per filtered series and point, then fills each slot's label text and measured
 * label size. PutPosition records where each marker goes, and DrawMarkers reads those slots back
 * to paint markers clipped to the plot area. All of these walk GetFilteredSeriesColl in the same
 * order, so a series' position in that enumeration is its row index. ZOrderComparer orders layers
 * by Z.
 */
using System;
using System.Drawing;
using System.Collections;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Utility;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Маркер
	/// </summary>
	internal sealed class MarkerData
	{
		/// <summary>
		/// PointF.Empty means no position was recorded, and GetMarkerInfo then treats the point as
		/// having no marker.
		/// </summary>
		public PointF Position;
		/// <summary>
		/// Measured size of the label text; empty when there is no marker, no marker label or no
		/// text.
		/// </summary>
		public SizeF BoundRect;
		public string Text;
	}
	
	/// <summary>
	/// Помошь в реализации поведения маркеров
	/// </summary>
	internal sealed class MarkerDataHandler
	{
		private readonly ChartLayer _layer;

		private ChartLayer Layer 
		{ get { return _layer; } }

		public MarkerDataHandler(ChartLayer layer)
		{
			_layer = layer;
			// Sizing reads the layer's renderer and X axis, so both must be set before the handler
			// is built.
			initMarkerPositions();
		}

		#region Marker Positions
		/// <summary>
		/// Jagged array indexed [series][point], with points counted from the range start. Slots
		/// start null and are created on first access through the indexer.
		/// </summary>
		MarkerData[][] _markerPositions = null;

		/// <summary>
		/// The point count is the length of the longest filtered series. With an axis-ranged
		/// renderer it is narrowed to the X axis range, which may also move startPoint.
		/// </summary>
		private void GetPointsRange(out int startPoint, out int pointCount)
		{
			startPoint = pointCount = 0;
			System.Collections.IEnumerable filteredSeriesCollection = this.Layer.Renderer.GetFilteredSeriesColl();
			foreach (SeriesView sv in (System.Collections.IEnumerable)filteredSeriesCollection)
				pointCount = Math.Max(pointCount, sv.Series.Count);

			if (Layer.Renderer.IsAxisRanged)
				CategoryBasedRenderer.AdjustRangeToAxisRange(ref startPoint, ref pointCount, Layer.AxisX);
		}
		
		private void initMarkerPositions()
		{
			// Series are counted by enumeration because the filtered collection is only available
			// as an IEnumerable.
			int nSeries = 0;
			System.Collections.IEnumerable filteredSeriesCollection = this.Layer.Renderer.GetFilteredSeriesColl();
			foreach (object o in filteredSeriesCollection)
			{
				SeriesView sv = (SeriesView)o;
				nSeries++;
			}

			int startPoint, pointCount;
			this.GetPointsRange(out startPoint, out pointCount);

			_markerPositions = new MarkerData[nSeries][];
			for (int i = 0; i < nSeries; i++)
				_markerPositions[i] = new MarkerData[pointCount];
		}
	
		/// <summary>
		/// Indices are relative to the range start; an index outside the rows built at construction
		/// throws from the array.
		/// </summary>
		public void PutPosition(int seriesNo, int pointNo, PointF pos)
		{
			this[seriesNo, pointNo].Position = pos;
		}

		public void PutPosition(int seriesNo, PointF[] pos)
		{
			// Positions fill the row from point 0, so pos may hold at most as many entries as the
			// row has points.
			for (int j = 0; j < pos.Length; j ++)
				this[seriesNo, j].Position = pos[j];
		}
     
		/// <summary>
		/// True only when no slot was ever created. Prepare creates every slot in range, so after
		/// Prepare an unplaced point is detected by its empty Position instead.
		/// </summary>
		private bool IsEmpty(int seriesNo, int pointNo)
		{
			return _markerPositions[seriesNo][pointNo] == null;
		}

		private MarkerData this[int seriesNo, int pointNo]
		{
			get
			{
				if (_markerPositions[seriesNo][pointNo] == null)
					_markerPositions[seriesNo][pointNo] = new MarkerData();
				return _markerPositions[seriesNo][pointNo];
			}
		}

		public void DrawMarkers(DrawingDevice device, SeriesView sv, int seriesIndex, LabelRenderingContext labelRenderingContext)// seriesnumber, seriesView
		{
			int startPoint = 0;
			int pointCount = sv.Series.Count;

			// A fresh label context is made when the caller passes none, so a single series can be
			// drawn on its own.
			if (labelRenderingContext == null)
				labelRenderingContext = new LabelRenderingContext(_layer.AxisX.Line);

			// The same range adjustment as GetPointsRange keeps i aligned with the slot indices.
			if (Layer.Renderer.IsAxisRanged)
				CategoryBasedRenderer.AdjustRangeToAxisRange(ref startPoint, ref pointCount, Layer.AxisX);

			int dataPointrendererIndex = sv.Layer.Renderer.SeriesIndex(SeriesIndexes.DataPointIndex);
			// A data-point index series remaps point indices for drawing; an index of 0 or less,
			// or one past the set, means no remapping.
			ISeriesDataProvider dataPointSeries = dataPointrendererIndex > 0 && sv.SeriesSet.Count > dataPointrendererIndex ? 
				sv.SeriesSet[dataPointrendererIndex] : 
				null;

			// Never walks past the row built for this series, whether the series is longer or
			// shorter than that row.
			pointCount = (int)Math.Min(_markerPositions[seriesIndex].Length, pointCount);
			bool bClipped = false;
			bool bShowBeginEndMarkersOnly = sv.Point.Default.ShowBeginEndMarkersOnly;
			bool bThisMarkersPointIsBegin = true;
			// The clip is saved so it can be restored after the clipped marker drawing.
			RectangleF? saveClipBounds = device.ClipBounds;
			for (int i = 0; i < pointCount; i++)
			{
				Marker pointMarker;
				MarkerData data;
				// A gap resets the flag so the next drawn point starts a new run.
				if (!this.GetMarkerInfo(i, startPoint, seriesIndex, sv, out pointMarker, out data))
				{
					bThisMarkersPointIsBegin = true;
					continue;
				}

				// Only the first and last markers of each unbroken run are drawn. Example:
				// positions at 0, 1 and 2, a gap at 3 and a lone point at 4 draw markers 0 and 2
				// only. The lone point is skipped because it starts a run with no next neighbour.
				if (bShowBeginEndMarkersOnly)
				{
					// показываем только маркеры начала и конца линии
					Marker nextMarker;
					MarkerData nextData;
					if ( bThisMarkersPointIsBegin && (i + 1 >= _markerPositions[seriesIndex].Length || !this.GetMarkerInfo(i+1, startPoint, seriesIndex, sv, out nextMarker, out nextData)))
						continue; // следующий маркер пустой, он - конец линии тоже.

					if ( !bThisMarkersPointIsBegin && i < pointCount - 1 && this.GetMarkerInfo(i+1, startPoint, seriesIndex, sv, out nextMarker, out nextData))
						continue; // просто промежуточный маркер
				}

				bThisMarkersPointIsBegin = false;

				if (pointMarker.Backdrop != null)
					pointMarker.Backdrop.IsInvertedY = true;

				if (data.Text.Length >= 0 && pointMarker.Label != null)
				{
					// Label output is bounded by the world widths of both axes and rotated when
					// the plot swaps axes. ExternalBounds is given the size measured in Prepare.
					pointMarker.Label.OutputAreaBounds = new RectangleF(0, 0, Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth);
					pointMarker.Label.IsRotated = Layer.PlotArea.SwappedAxes;
					pointMarker.Label.Font.ExternalBounds = data.BoundRect;
				}

				int drawnPointIndex = startPoint + i;
				if(dataPointSeries != null)
					drawnPointIndex = (int) dataPointSeries[drawnPointIndex];

				// The clip is set on the first marker actually drawn, so a series with nothing to
				// draw leaves the device clip untouched.
				if (!bClipped)
				{
					device.ClipBounds = Layer.PlotArea.BoundRectWithOffset;
					bClipped = true;
				}

				using (new CoreUtil.RegisteredDrawHelper(sv, device, drawnPointIndex))
				{
					pointMarker.Draw(device, data.Position, data.Text, labelRenderingContext);
				}
			}
			if (bClipped) 
				device.ClipBounds = saveClipBounds;
		}

		/// <summary>
		/// The point's own marker overrides the series marker. The method returns false when
		/// neither exists, when the slot was never created, or when no position was recorded. The
		/// style lookup adds firstDataItem, but the slot index does not.
		/// </summary>
		public bool GetMarkerInfo(int index, int firstDataItem, int seriesIndex, SeriesView sv, out Marker pointMarker, out MarkerData data)
		{
			pointMarker = sv.Point[firstDataItem + index].Marker;
			if (pointMarker == null)
				pointMarker = sv.Marker;
			if (pointMarker == null || this.IsEmpty(seriesIndex, index))
			{
				data = null;
				return false;
			}

			data = this[seriesIndex, index];
			if (data.Position == PointF.Empty)
				return false;
			return true;
		}

		public void DrawMarkers(DrawingDevice device)
		{
			// Series rows are numbered in the same enumeration order used to build them, and one
			// label context is shared by all series.
			int seriesIndex = 0;
			LabelRenderingContext labelRenderingContext = new LabelRenderingContext(_layer.AxisX.Line);
			foreach (SeriesView sv in (System.Collections.IEnumerable)this.Layer.Renderer.GetFilteredSeriesColl())
			{
				DrawMarkers(device, sv, seriesIndex++, labelRenderingContext);
			}
		}
		#endregion

		#region Prepare points data

		/// <summary>
		/// Creates and fills every slot in range, so after this pass each slot has text and a label
		/// size. The label index goes through the same data-point remapping as drawing.
		/// </summary>
		public void Prepare(MeasuringDevice device)
		{
			int startPoint, pointCount;
			this.GetPointsRange(out startPoint, out pointCount);

			int si = 0;
			System.Collections.IEnumerable filteredSeriesCollection = this.Layer.Renderer.GetFilteredSeriesColl();

			foreach (SeriesView sv in filteredSeriesCollection)
			{
				var dataPointrendererIndex = sv.Layer.Renderer.SeriesIndex(SeriesIndexes.DataPointIndex);
				ISeriesDataProvider dataPointSeries = dataPointrendererIndex > 0 && sv.SeriesSet.Count > dataPointrendererIndex ? 
					sv.SeriesSet[dataPointrendererIndex] : 
					null;

				for (int pi = 0; pi < pointCount; pi++)
				{
					Marker pointMarker = sv.Point[startPoint + pi].Marker;
					if (pointMarker == null)
						pointMarker = sv.Marker;

					MarkerData data = this[si, pi];

					string label = string.Empty;
					if (sv.PointLabelProvider != null)
					{
						int labelIndex = startPoint + pi;
						if(dataPointSeries != null)
							labelIndex = (int) dataPointSeries[labelIndex];
						
						label = sv.PointLabelProvider.GetPointName(labelIndex).ToString();
					}
					data.Text = label;

					// No marker, no label style or empty text gives an empty label size.
					if (pointMarker == null || pointMarker.Label == null || label.Length == 0)
						data.BoundRect = SizeF.Empty;
					else
					{
						Text txt = new Text(pointMarker.Label.Font, PointF.Empty, label);
						// The font's external bounds are set to the axes' world widths before the
						// text is measured.
						pointMarker.Label.Font.ExternalBounds = new SizeF(Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth);
						data.BoundRect = device.MeasureText(txt).Bounds.Size;
					}
				}
				si++;
			}
		}
	}
	#endregion

	internal sealed class ChartLayer : ControlDrawCallback
	{

		#region ZOrderComparer nested class

		/// <summary>
		/// Non-layer objects sort first. Math.Sign turns the float difference into -1, 0 or 1
		/// before the sign is flipped for descending order. Math.Sign throws on NaN, so layers
		/// still at NaN Z need AutoLayoutZ first.
		/// </summary>
		internal class ZOrderComparer:IComparer
		{
			private int orderSign = 1;

			public ZOrderComparer(bool accending)
			{
				this.orderSign = (accending? 1: -1);
			}

			#region IComparer Members

			public int Compare(object x, object y)
			{
				ChartLayer layerX = x as ChartLayer;
				ChartLayer layerY = y as ChartLayer;

				if (layerX == null)
					return -1;
				
				if (layerY == null) 
					return 1;

				return orderSign * Math.Sign(layerX.Z - layerY.Z);
			}

			#endregion
		}

		#endregion

		private SeriesViewCollection _seriesViewColl;

		private PlotArea _parent;
		public PlotArea PlotArea
		{
			get{ return _parent; }
			set{ _parent = value; }
		}

		private Axis _axisX;
		private Axis _axisY;
		private float _z;
        private bool _visible = true;

		/// <summary>
		/// Created on first use; Prepare clears it so it is rebuilt for the current series and
		/// range.
		/// </summary>
		public MarkerDataHandler MarkerData
		{
			get
			{
				if (_markerData == null)
					_markerData = new MarkerDataHandler(this);
				return _markerData;
			}
		}

		private GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renderer _renderer;
		public GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renderer Renderer
		{
			get{ return _renderer; }
			set
			{
				_renderer = value;
				// The setter calls back into the renderer so it knows its layer, so the value must
				// not be null.
				_renderer.SetLayer(this);
			}
		}

		private MarkerDataHandler _markerData;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public Axis AxisX => _axisX;
        public Axis AxisY => _axisY;

        public float Z
        {
            get { return _z; }
            set{ _z = value; }
        }

		/// <summary>
		/// Stored by Draw for the current drawing pass.
		/// </summary>
		internal float _zDepth;
		internal float _zScaleFactor;

		public ChartLayer(Axis axisX, Axis axisY, float z)
		{
			_axisX = axisX;
			_axisY = axisY;
			_z = z;
		}

		public SeriesViewCollection SeriesViews
		{
			get
			{
				if (_seriesViewColl == null)
					_seriesViewColl = new SeriesViewCollection(this);
				return _seriesViewColl;
			}
		}

		/// <summary>
		/// Marker data is rebuilt before the renderer is prepared. The renderer must already be
		/// set, because both the handler and this call use it.
		/// </summary>
		public void Prepare(MeasuringDevice device)
		{
			_markerData = null;
			this.MarkerData.Prepare(device);
			_renderer.Prepare(device);
		}
		
		/// <summary>
		/// Places the drawing plane at z times zScaleFactor along the Z axis, spanned by the two
		/// axes' world vectors. Renderer exceptions are traced instead of rethrown, so the rest of
		/// the chart still draws.
		/// </summary>
		public void Draw(DrawingDevice device, float z, float zDepth, float zScaleFactor)
		{
			if (this.Renderer == null || !this.Visible)
				return;

			_zDepth = zDepth;
			_zScaleFactor = zScaleFactor;
			device.SetPlane(Vector3d.OrtZ * z * zScaleFactor, AxisX.AxisWorldVector, AxisY.AxisWorldVector);
			using (new DrawingDevice.StateKeeper(device))
			{
				device.PreserveColorInfo = true;
				try
				{
					this.Renderer.Draw(device);
				}
                catch(Exception ex)
                {
                    GrapeCity.QuaveRen.Diagnostics.DiagContext.Layout.TraceError(ex.ToString());
                }
            }
		}

		/// <summary>
		/// format is not used. Returns an empty string when the view has no label provider.
		/// </summary>
		public string GetLabelText(SeriesView view, int pointIndex, string format)
		{
			string label = string.Empty;
			if (view.PointLabelProvider != null)
				label = view.PointLabelProvider.GetPointName(pointIndex).ToString();
			return label;
		}
	}
}
