/*
 * Collects marker positions for each series and point while series are drawn, then draws all
 * markers of a chart layer in one pass. Series renderers call InitMarkerPositions first, then
 * PutMarkerPosition or HideMarker with their series number and point slot. Draw sets a plane at
 * the layer's depth spanned by the axis vectors. It then walks the series views forward or back to
 * front, pairing view i with position row i. LayerDrawContext carries the marker layers and the
 * device between drawing steps.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.CoreUtil;

namespace GrapeCity.QuaveRen.Chart.Markers
{
	#region Class LayerDrawContext

    internal class LayerDrawContext : IDisposable
	{
		public ArrayList MarkerLayers;
		public Device device;

		public float zPos;
		public int zScale;

		public LayerDrawContext()
		{
			MarkerLayers = new ArrayList();
		}

        /// <summary>
        /// Empties the marker layer list and drops it; the device field is left unchanged.
        /// </summary>
        public void Dispose(){
            MarkerLayers.Clear();
            MarkerLayers = null;
        }
	}
	#endregion
	
	#region Class MarkerLayer

	internal class MarkerLayer
	{
		public void FillSeriesColl(IEnumerable LayerSeriesViews)
		{
			// Replaces any earlier list, keeping the enumeration order that marker rows are
			// indexed by.
			SeriesViews = new ArrayList();
            foreach (SeriesView record in LayerSeriesViews)
				SeriesViews.Add(record);
		}

		public void AddSeriesView(SeriesView seriesView)
		{
			if ( SeriesViews == null )
				SeriesViews = new ArrayList();
			SeriesViews.Add(seriesView);
		}

		protected PointF[][] _markerPositions;

		private readonly ChartLayer _layer;

		public MarkerLayer(ChartLayer layer, float zDepth, int zScale, bool drawBackToFront)
		{
			_layer = layer;
			_zDepth = zDepth;
			_zScale = zScale;
			_drawBackToFront = drawBackToFront;
		}

		/// <summary>
		/// Rows must exist before any PutMarkerPosition call; every slot starts as PointF.Empty,
		/// which means no marker is drawn there.
		/// </summary>
		public void InitMarkerPositions(int seriesCount, int pointCount)
		{
			_markerPositions = new PointF[seriesCount][];
			for (int i = 0; i < seriesCount; ++i)
				_markerPositions[i] = new PointF[pointCount];
		}

		public void ReleaseMarkerPositions()
		{
			_markerPositions = null;
		}

		public void PutMarkerPosition(int seriesNo, int pointNo, PointF pos)
		{
			_markerPositions[seriesNo][pointNo] = pos;
		}

		public void HideMarker(int seriesNo, int pointNo)
		{
			PutMarkerPosition(seriesNo, pointNo, PointF.Empty);
		}

		protected void DrawLayerMarkers(Device device)
		{
			// Back to front runs from the last view down to index 0, and the end value -1 stops
			// the loop.
			var start = _drawBackToFront ? SeriesViews.Count - 1 : 0;
			var end = _drawBackToFront ? -1 : SeriesViews.Count;
			for (int i = start; i != end; )
			{
				var sv = (SeriesView)SeriesViews[i];
				DrawSeriesMarkers(device, sv, _markerPositions[i]);
				if (_drawBackToFront)
				{
					--i;
				}
				else
				{
					++i;
				}
			}
		}

		protected void DrawSeriesMarkers(Device device,
			SeriesView sv, PointF[] markerPoints)
		{
            // On a categorical axis, slot 0 maps to point (int)AxisX.Min clamped at 0; otherwise
            // it maps to point 0. With Min 3.7, 10 slots and 8 points, slots 0 to 4 map to points
            // 3 to 7.
            var startPt = _layer.AxisX is CategoricalAxis ? (int) _layer.AxisX.Min : 0;
		    startPt = Math.Max(0, startPt);
            var pointCount = Math.Min(markerPoints.Length, sv.Series.Count - startPt);
		    for (var i = 0; i < pointCount; ++i)
		    {
		        var pointNo = startPt + i;
		        var pointAttr = sv.Point[pointNo];
		        // A per-point marker overrides the series marker; points with neither, or with an
		        // empty position, are skipped.
		        var marker = pointAttr.Marker ?? sv.Marker;
		        if (null == marker) continue;
		        if (markerPoints[i] == PointF.Empty) continue;
                
                // Labels are bounded by the full world size of both axes.
                marker.Label.ExternalBounds = new RectangleF(0, 0, _layer.AxisX.WorldWidth, _layer.AxisY.WorldWidth);

                using (new RegisteredDrawHelper(sv.ControlMouseHandler, device, pointNo))
                { 
                    marker.Backdrop.GraphicsBackdrop.IsInvertedY = true;
                    marker.Draw(device, markerPoints[i], _layer.GetLabelText(sv, pointNo, marker.Label.Format));
                }
		    }
		}

		public void Draw(Device device)
		{
			// The marker plane sits at the layer's Z times the z scale, spanned by the X and Y
			// axis world vectors.
			device.SetPlane(new Vector3d(0, 0, _layer.Z*_zScale),
				_layer.AxisX.AxisWorldVector,
				_layer.AxisY.AxisWorldVector);

			device.PreserveColorInfo = true;
			DrawLayerMarkers(device);
		}

		#region Fields

		private float _zDepth;
		private int _zScale;
		private ArrayList SeriesViews;
		private bool _drawBackToFront;
		#endregion
	}

	#endregion
}
