/*
 * Binds an X and Y axis, a renderer, a Z position and series views into one layer, and keeps
 * per-point marker data for them. Prepare rebuilds MarkerDataHandler, which sizes a
 * series-by-point table and measures each point's label text, then prepares the renderer.
 * Positions are stored with PutPosition, and DrawMarkers draws a marker at each stored position
 * clipped to the plot area. Draw sets the device plane from Z and the axis vectors before the
 * renderer draws, and ZOrderComparer orders layers by Z.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using Gr = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region ChartLayer classes

	#region MarkerDataHandler
	/// <summary>
	/// Summary description for MarkerDataHandler.
	/// </summary>
	internal sealed class MarkerData
	{
		/// <summary>
		/// PointF.Empty marks a point with no position, and GetMarkerInfo then skips it.
		/// </summary>
		public PointF		Position;
		/// <summary>
		/// Measured size of Text, or SizeF.Empty when no label is drawn.
		/// </summary>
		public SizeF		BoundRect;
		public string		Text;
	}

	internal sealed class MarkerDataHandler 
	{
		private readonly ChartLayer		_layer;
		#region ChartLayer layer
		private ChartLayer Layer
		{
			get { return _layer; }
		}
		#endregion
		
		/// <summary>
		/// Rows follow the filtered series order and all have the same length; cells stay null
		/// until the indexer first reads them.
		/// </summary>
		MarkerData[][] _markerPositions = null;
		
		#region Construction
		public MarkerDataHandler(ChartLayer layer)
		{
			_layer = layer;
			InitMarkerPositions();
		}
		#endregion
		/// <summary>
		/// The count is the longest filtered series; on an axis-ranged renderer,
		/// CategoryBasedRenderer narrows start and count to the X axis range.
		/// </summary>
		private void GetPointsRange(out int startPoint, out int pointCount) 
		{
			startPoint = pointCount = 0;
			foreach (SeriesView sv in Layer.Renderer.GetFilteredSeriesColl())
				pointCount = Math.Max(pointCount, sv.Series.Count);
			
			if (Layer.Renderer.IsAxisRanged)
				CategoryBasedRenderer.AdjustRangeToAxisRange(ref startPoint, ref pointCount, Layer.AxisX);
		}
		private void InitMarkerPositions() 
		{
			int seriesCount = 0;
			foreach (SeriesView s in Layer.Renderer.GetFilteredSeriesColl())
				seriesCount++;

			int startPoint;
			int pointCount;
			GetPointsRange(out startPoint, out pointCount);

			_markerPositions = new MarkerData[seriesCount][];
			for (int i = 0; i < seriesCount; i++)
				_markerPositions[i] = new MarkerData[pointCount];
		}

		#region Public Methods
		public void PutPosition(int seriesNo, int pointNo, PointF pos) 
		{
			this[seriesNo, pointNo].Position = pos;
		}
		/// <summary>
		/// pos is written from point 0, so it may not be longer than the row sized by
		/// InitMarkerPositions.
		/// </summary>
		public void PutPosition(int seriesNo, PointF[] pos) 
		{
			for (int pointNo = 0; pointNo < pos.Length; pointNo ++)
				this[seriesNo, pointNo].Position = pos[pointNo];
		}
		#endregion
		
		private bool IsEmpty(int seriesNo, int pointNo) 
		{
			return _markerPositions[seriesNo][pointNo] == null;
		}
		
		/// <summary>
		/// Reading creates the cell, so IsEmpty is true only for cells never touched; Prepare
		/// touches every cell, so after it a missing point shows only as Position still being
		/// PointF.Empty.
		/// </summary>
		private MarkerData this[int seriesNo, int pointNo] 
		{
			get 
			{ 
				if (_markerPositions[seriesNo][pointNo] == null)
					_markerPositions[seriesNo][pointNo] = new MarkerData();
				return _markerPositions[seriesNo][pointNo]; 
			}
		}
		public void DrawMarkers(DrawingDevice device, SeriesView sv, int seriesIndex, LabelRenderingContext labelRenderingContext)
		{
			int firstDataItem = 0;
			int pointCount = sv.Series.Count;

			// One context is shared by all series when called from DrawMarkers(device); a
			// standalone call builds its own from the X axis line.
			if (labelRenderingContext == null)
				labelRenderingContext = new LabelRenderingContext(_layer.AxisX.Line);

			if (Layer.Renderer.IsAxisRanged)
				CategoryBasedRenderer.AdjustRangeToAxisRange(ref firstDataItem, ref pointCount, Layer.AxisX);

			int pidx = sv.Layer.Renderer.SeriesIndex( SeriesIndexes.DataPointIndex );
			ISeriesDataProvider pointIndicesProvider = 
				pidx > 0 && sv.SeriesSet.Count > pidx ? sv.SeriesSet[pidx] : null;
			
			// Clamped to the row length so a series longer than the prepared table does not index
			// past it.
			pointCount = Math.Min(_markerPositions[seriesIndex].Length, pointCount);
			bool bBeginEndMarkers = sv.Point.Default.ShowBeginEndMarkersOnly;
			bool firstPointDrawn = true;
            // Keep the old clip bounds to restore them after drawing
            var oldClip = device.ClipBounds;
            var clipSet = false;
			for(int i = 0; i < pointCount; i++)
			{
				Marker pointMarker;
				MarkerData markerData;
				if (!GetMarkerInfo(i, firstDataItem, seriesIndex, sv, out pointMarker, out markerData))
				{
					firstPointDrawn = true;
					continue;
				}

				// In begin/end mode a point is drawn only when it starts a run that has a next
				// point, or ends a run. Example: points 0 to 2 present, 3 missing, 4 present and
				// last: 0 and 2 are drawn, 1 is skipped, and the lone point 4 is skipped.
				if (bBeginEndMarkers) 
				{
					Marker m;
					MarkerData md;
					if (firstPointDrawn)
					{
						if (i >= (pointCount - 1) ||
							!GetMarkerInfo(i + 1, firstDataItem, seriesIndex, sv, out m, out md))
							continue;
					}
					else if ((i < (pointCount - 1) ) &&
						GetMarkerInfo(i + 1, firstDataItem, seriesIndex, sv, out m, out md))
						continue;
				}
				firstPointDrawn = false;

				if (pointMarker.Backdrop != null)
					pointMarker.Backdrop.IsInvertedY = true;

                if (markerData.Text.Length >= 0 && pointMarker.Label != null)
                {
                    // The label is bounded by the axes' world widths, rotated when the plot swaps
                    // axes, and given the text size measured in Prepare.
                    pointMarker.Label.OutputAreaBounds = new RectangleF(0, 0, this.Layer.AxisX.WorldWidth, this.Layer.AxisY.WorldWidth);
                    pointMarker.Label.IsRotated = this.Layer.PlotArea.SwappedAxes;
                    pointMarker.Label.Font.ExternalBounds = markerData.BoundRect;
                }

				// Stored positions use row indexes; the index passed to the draw helper is offset
				// by firstDataItem and remapped through the provider when one exists.
				int datapointIndex = firstDataItem + i;
				if (pointIndicesProvider != null)
					datapointIndex = (int)pointIndicesProvider[datapointIndex];
				// The clip changes only once a marker is actually drawn and is restored after the
				// loop, so a series with nothing to draw leaves the device clip untouched.
				if (!clipSet)
				{
					device.ClipBounds = this.Layer.PlotArea.BoundRectWithOffset;
					clipSet = true;
				}
				using (new RegisteredDrawHelper(sv, device, datapointIndex))
					pointMarker.Draw(device, markerData.Position, markerData.Text, labelRenderingContext);
			}
            if (clipSet)
                device.ClipBounds = oldClip;

		}//proc DrawMarkers(SeriesView sv, int seriesIndex)

		/// <summary>
		/// The point's own marker wins over the series marker. Returns false with no marker, a
		/// never-created cell, or a position still PointF.Empty; index is relative to the row,
		/// while the style lookup adds firstDataItem.
		/// </summary>
		public bool GetMarkerInfo(int index, int firstDataItem, int seriesIndex, SeriesView sv, out Marker pointMarker, out MarkerData data)
		{
			pointMarker = sv.Point[firstDataItem + index].Marker;

			if (pointMarker == null)
				pointMarker = sv.Marker;

			if (pointMarker == null || IsEmpty(seriesIndex, index))
			{
				data = null;
				return false;
			}

			data = this[seriesIndex, index];

			if (data.Position == PointF.Empty)
				return false;
			
			return true;
		}
		#region Public Methods
		public void DrawMarkers(DrawingDevice device) 
		{
			int seriesNo = 0;

			// Series numbers come from enumeration order, which has to match the order Prepare and
			// PutPosition used for the rows.
			IEnumerable seriesColl = Layer.Renderer.GetFilteredSeriesColl();

			LabelRenderingContext labelRenderingContext = new LabelRenderingContext(_layer.AxisX.Line);
			
			foreach(SeriesView sv in seriesColl)
				DrawMarkers(device, sv, seriesNo++, labelRenderingContext);

		}
		#endregion
		public void Prepare(MeasuringDevice device) 
		{
			int startPoint, pointCount;
			GetPointsRange(out startPoint, out pointCount);

			int seriesNo = 0;
			foreach (SeriesView sv in Layer.Renderer.GetFilteredSeriesColl())
			{
				int pidx = sv.Layer.Renderer.SeriesIndex( SeriesIndexes.DataPointIndex );
				ISeriesDataProvider pointIndicesProvider = 
					pidx > 0 && sv.SeriesSet.Count > pidx ? sv.SeriesSet[pidx] : null;

				// Every cell in range is filled, with text from PointLabelProvider at the remapped
				// index; text is measured only when the marker has a label and the text is
				// non-empty, after ExternalBounds is set to the axes' world widths.
				for (int pointNo = 0 ; pointNo < pointCount ; pointNo ++)
				{
					Marker pointMarker = sv.Point[startPoint + pointNo].Marker;
					if (pointMarker == null)
						pointMarker = sv.Marker;

					MarkerData	pMarkerData = this[seriesNo, pointNo];
					string		txt = String.Empty;

					if (sv.PointLabelProvider != null)
					{
						int datapointIndex = startPoint + pointNo;
						if (pointIndicesProvider != null)
							datapointIndex = (int)pointIndicesProvider[datapointIndex];
						txt = sv.PointLabelProvider.GetPointName(datapointIndex).ToString();
					}

					pMarkerData.Text = txt;
					if (pointMarker == null || 
						pointMarker.Label == null || 
						txt.Length == 0)
					{
						pMarkerData.BoundRect = SizeF.Empty;
					}
					else 
					{
						Gr.Shapes.Text txtVisual = new Gr.Shapes.Text( pointMarker.Label.Font, PointF.Empty, txt );
						pointMarker.Label.Font.ExternalBounds = new SizeF(this.Layer.AxisX.WorldWidth, this.Layer.AxisY.WorldWidth);
						pMarkerData.BoundRect = device.MeasureText( txtVisual ).Bounds.Size;
					}
				}
				seriesNo ++;
			}//for all series
		}//proc Prepare(MeasuringDevice device)
	}
	#endregion

	#region ChartLayer
	internal sealed class ChartLayer : ControlDrawCallback
	{
		private			SeriesViewCollection			_seriesViewColl = null;
		private			PlotArea						_parent;
		private         Axis							_axisX;
		private			Axis							_axisY;
		private			float							_z;
		private			bool							_visible = true;
		
		private			Draw.Renderer					_renderer;
		
		private			MarkerDataHandler				_markerData;
		/// <summary>
		/// Set by each Draw call from its arguments.
		/// </summary>
		internal		float							_zDepth;
		internal		float							_zScaleFactor;

		public ChartLayer(Axis axisX, Axis axisY, float z)
		{
			_axisX = axisX;
			_axisY = axisY;
			_z = z;
		}
		#region Properties
		public PlotArea PlotArea
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public MarkerDataHandler MarkerData
		{
			get
			{
				// Prepare clears this field, so the next access builds a table matching the
				// current series and point counts.
				if (_markerData == null)
					_markerData = new MarkerDataHandler(this);
				return _markerData;
			}
		}

		public Draw.Renderer Renderer
		{
			get { return _renderer; }
			set
			{
				// Assigning a renderer also hands it this layer through SetLayer.
				_renderer = value;
				_renderer.SetLayer(this);
			}
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public Axis AxisX
		{
			get { return _axisX; }
		}

		public Axis AxisY
		{
			get { return _axisY; }
		}

		public float Z
		{
			get { return _z; }
			set { _z = value; }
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
		#endregion

		/// <summary>
		/// The renderer must already be set, since MarkerDataHandler reads Layer.Renderer; marker
		/// text is measured before the renderer prepares.
		/// </summary>
		public void Prepare(MeasuringDevice device)
		{	
			_markerData = null;
			MarkerData.Prepare(device);
			_renderer.Prepare(device);
		}
		
		public void Draw(DrawingDevice device, float z, float zDepth, float zScaleFactor)
		{
			if (this.Renderer == null || !this.Visible)
				return;

			_zDepth = zDepth;
			_zScaleFactor = zScaleFactor;

			// The plane origin is OrtZ scaled by z times zScaleFactor; for example z 0.5 and scale
			// 40 put it 20 units along Z.
			device.SetPlane(Vector3d.OrtZ * z * zScaleFactor, AxisX.AxisWorldVector, AxisY.AxisWorldVector);
			
			using(new DrawingDevice.StateKeeper(device))
			{
				device.PreserveColorInfo = true;
				// Any exception from Renderer.Draw is caught and discarded, and the StateKeeper
				// still restores the device state on leaving the using block.
				try
				{
					Renderer.Draw(device);
				}
				catch (Exception)
				{
				}
			}
			
		}//proc Draw(DrawingDevice device)

		public string GetLabelText(SeriesView view, int pointIndex, string format)
		{
			// Returns an empty string when the view has no PointLabelProvider.
			string result = string.Empty;
			if( view.PointLabelProvider != null )
				result = view.PointLabelProvider.GetPointName(pointIndex).ToString();
			return result;
		}

		#region ZOrderComparer
		internal class ZOrderComparer : IComparer
		{
			int orderSign = 1;
			public ZOrderComparer( bool accending ) 
			{
				orderSign = accending ? 1 : -1;
			}
			/// <summary>
			/// Compare returns -1 whenever x is not a layer, so non-layers sort first. Example
			/// ascending: Z 0.2 against 0.5 gives -1, descending gives 1. Math.Sign throws
			/// ArithmeticException for a NaN difference, so every Z must be set before sorting.
			/// </summary>
			public int Compare(object x, object y)
			{
				ChartLayer lhs = x as ChartLayer, rhs = y as ChartLayer;
				if( lhs == null ) return -1;
				if( rhs == null ) return 1;

				return orderSign * Math.Sign( lhs.Z - rhs.Z );
			}
		}
		#endregion
		
	}
	#endregion
	#endregion
}
