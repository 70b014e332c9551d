/*
 * Renders a doughnut series as three-dimensional sectors. It reuses the base class's per-point
 * style lookups and its angle bookkeeping, but builds Sector3d shapes whose thickness scales with
 * each slice's radius. All sectors are drawn on one plane centred on the pie and pushed back by
 * the thickest slice. Outside labels are queued per slice in a DoughnutMarkersLayoutManager and
 * drawn after the sectors.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal class Doughnut3D : Doughnut
	{
		/// <summary>
		/// Ratio of slice thickness to slice diameter: with radius 100 and the default 0.2,
		/// thickness is 100 * 2 * 0.2 = 40.
		/// </summary>
		private float _depthRatio = 0.2f;

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="layer">A <see cref="ChartLayer"/> object.</param>
		public Doughnut3D( ChartLayer layer ) : base( layer )
		{ }

		public float Depth
		{
			get { return _depthRatio; }
			// Clamped to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0.
			set { _depthRatio = Math.Max( 0, Math.Min( 1, value ) ); }
		}

		protected override void DrawSeriesView( Device device, PointF center, float radius, SeriesView sv, int seriesNo, ref MarkerLayer markerLayer )
		{
			//Get a series count.
			int count = sv.Series.Count;

			if( sv.Style == null && !sv.Point.HasPerPointStyles )
				return;

			double y = sv.Series.CalcAggValue( AggregateFunc.PosSum );
			if( count <= 0 || y <= 0 )
				return;

			float yFactor = ( float )( Math.PI * 2 / y );

			// Get a start angle.
			SeriesStyleDoughnut seriesStyle = sv.Style as SeriesStyleDoughnut;
			float startAngle = 0;
			if( seriesStyle != null )
			{
				startAngle = seriesStyle.StartAngle;
			}

			// Keyed by point index; empty or non-positive points are skipped and get no entry.
			Hashtable shapeByPointIndex = new Hashtable( count );
			float biggestHeight = 0;
			DoughnutMarkersLayoutManager outsideMarkers = DoughnutMarkersLayoutManager.Create( ( Device2d )device, markerLayer, sv, seriesNo, new RectangleF( 0, 0, Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth ) );

			for( int i = 0; i < count; i++ )
			{
				float pointRadiusX = radius * GetRadiusFactor( sv, i );
				float thickness = pointRadiusX * 2 * this._depthRatio;
				// Taken before the empty check, so skipped points still count toward the plane
				// offset below.
				if( biggestHeight < thickness ) biggestHeight = thickness;
				double v = sv.Series[i];
				if( sv.Series.IsEmpty( i ) || v <= 0 )
					continue;

				float holeSize = GetPointHoleSize( sv, i );
				float explodeFactor = GetPointExplodeFactor( sv, i );
				bool direction = GetPointDirection( sv, i );

				// Each slice's share of a full turn: values 1 and 3 (sum 4) give π/2 and 3π/2.
				float arcAngle = ( float )( v * yFactor );

				float appMid = startAngle + arcAngle / 2;
				// Clockwise slices are mirrored: the start becomes 2π - (start + arc), and the mid
				// angle is that start plus half the arc.
				if( direction ) appMid = ( float )( Math.PI * 2 - ( startAngle + arcAngle ) ) + arcAngle / 2;

				// Unlike the flat version, the explode offset is passed to the shape rather than
				// added to the center, because the center is applied through the plane origin.
				PointF explodeOffset = new PointF(
					( float )Math.Cos( appMid ) * pointRadiusX * explodeFactor,
					( float )Math.Sin( appMid ) * pointRadiusX * explodeFactor
				);

				float curStart = startAngle;
				if( direction ) curStart = ( float )( Math.PI * 2 - ( startAngle + arcAngle ) );

				Sector3d sectorShape = new Sector3d( 
					sv.GetPointBorderStyle( i ), sv.GetPointFillStyle( i, new RectangleF( 0, 0, pointRadiusX, pointRadiusX ), false ), explodeOffset, 
					pointRadiusX, pointRadiusX, thickness, curStart, arcAngle
				);
				sectorShape.InnerFactor = holeSize;
				// The mouse handler and item index are set only when a handler exists.
				if( sv.ControlMouseHandler != null )
				{
					sectorShape.MouseHandler = sv.ControlMouseHandler;
					sectorShape.ItemIndex = i;
				}

				shapeByPointIndex[i] = sectorShape;

				outsideMarkers.PutMarker( i, center, holeSize, explodeFactor, pointRadiusX, appMid );
				startAngle += arcAngle;
				// Keeps the running start angle within one turn.
				if( startAngle > Math.PI * 2 ) startAngle -= ( float )Math.PI * 2;
			}

			using( new Device.StateKeeper( device ) )
			{
				Vector3d po = device.LastPlaneOrigin;
				Vector3d ox = device.LastPlaneOx;
				Vector3d oy = device.LastPlaneOy;
				Vector3d oz = device.LastPlaneOz;
				// Moves the origin to the pie center along the current plane's axes, and back
				// along its z axis by the thickest slice's height.
				po = po + ox * center.X + oy * center.Y - oz * biggestHeight;

				device.SetPlane( po, Vector3d.OrtX, Vector3d.OrtY );
				device.Draw( shapeByPointIndex.Values );
			}

			// Called after the sectors, so callouts and labels paint over them.
			outsideMarkers.DrawOutsideMarkers();
		}
	}
}
