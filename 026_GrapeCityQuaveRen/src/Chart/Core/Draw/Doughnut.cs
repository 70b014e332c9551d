using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;
using System;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// Draws a series with the doughnut type.
	/// </summary>
	internal class Doughnut : Renderer
	{
		#region Constructor

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="layer">A <see cref="ChartLayer"/> object.</param>
		public Doughnut( ChartLayer layer ) : base( layer )
		{}

		#endregion //Constructor

		#region Protected methods

		/// <summary>
		/// Measures the room outside labels need, returned in two parts: staticSize is a fixed
		/// pixel margin (widest label, half the tallest label), and sizeRatio is a per-axis
		/// fraction of the radius that Draw adds to 1 when it solves for the pie radius.
		/// </summary>
		private void CalcLabelExtent( GrapeCity.QuaveRen.Chart.Graphics.Device device, SeriesView seriesView, out SizeF staticSize, out SizeF sizeRatio )
		{
			float width = 0;
			float height = 0;

			float outRadiusRatio = 0;
			float inRadiusRatio = 0;
			float depthRatio = 0;

			SeriesStyleDoughnut style = seriesView.Style as SeriesStyleDoughnut;

			if( style != null )
			{
				// Starts from the series-level explode factor and raises it to the largest
				// per-point one, so the layout reserves room for the farthest-exploded slice.
				float explodedMax = style.ExplodeFactor;

				for( int i = 0, count = seriesView.Series.Count; i < count; i++ )
				{
					// Get a marker.
					Marker marker = seriesView.Point[i].Marker;

					// Calculate the size of a point label.

					if( style.OutsideLabels && marker != null && marker.Label != null )
					{
						Label label = ( Label )marker.Label;

						int lineWeight = 0;
						if( label.BorderLine != null && label.BorderLine.Style != LineStyle.None )
						{
							lineWeight = label.BorderLine.Weight;
						}
						Text sizedText = new Text( new TextStyle { Font = label.Font.SysFont }, Point.Empty, Layer.GetLabelText( seriesView, i, label.Format ) );
						MeasureTextInfo textInfo = device.MeasureText( sizedText );

						// Border weight counts on both sides horizontally, but height keeps only
						// half the text plus one border, because a label is anchored at its
						// vertical middle.
						width = Math.Max( width, textInfo.Bounds.Width + lineWeight * 2 );
						height = Math.Max( height, textInfo.Bounds.Height / 2 + lineWeight );
					}

					if( seriesView.Point.IsStyleSpecified( i ) )
					{
						SeriesStyleDoughnut pointStyle = seriesView.Point[ i ].SeriesStyle as SeriesStyleDoughnut;
						if( pointStyle != null )
						{
							explodedMax = Math.Max( explodedMax, pointStyle.ExplodeFactor );
						}
					}
				}

				// The 0.2 covers the callout length, which reaches 1.2 times the radius vector
				// from the junction point. With ExplodeFactor 0.1 each axis ratio is 0.3 before
				// the 0.03 margin is added.
				outRadiusRatio += explodedMax + 0.2f;
				// Depth is reserved only horizontally, so the width ratio is larger than the
				// height ratio by 0.15.
				depthRatio += 0.15f;
				inRadiusRatio += explodedMax + 0.2f;
			}

			// A small margin is always added, even with no doughnut style, so the fitted radius
			// never touches the layer edge.
			outRadiusRatio += 0.03f;
			inRadiusRatio += 0.03f;

			sizeRatio = new SizeF( outRadiusRatio + depthRatio, inRadiusRatio );
			staticSize = new SizeF( width, height );
		}

		/// <summary>
		/// Draws a SeriesView object with the specified center, radius and index factors (a hole radius).
		/// </summary>
		/// <param name="center">The center of a pie.</param>
		/// <param name="radius">The radius of a pie.</param>
		/// <param name="sv">A series view to draw.</param>
		/// <param name="seriesNo">A series index number.</param>
		/// <param name="markerLayer">The MarkerLayer object to draw marker lables</param>
		protected virtual void DrawSeriesView( Device device, PointF center, float radius, SeriesView sv, int seriesNo, ref MarkerLayer markerLayer )
		{
			//Get a series count.
			int count = sv.Series.Count;

			// Without a series style or any per-point style there is nothing to draw from, so the
			// method returns early.
			if( sv.Style == null && !sv.Point.HasPerPointStyles )
				return;

			double y = sv.Series.CalcAggValue( AggregateFunc.PosSum );
			// No slices can be drawn when there are no points or no positive total. The check also
			// keeps yFactor from dividing by zero.
			if( count <= 0 || y <= 0 )
				return;

			// Radians per unit of value. Only positive values count, so with points 1, 3 and -2
			// the total is 4, and the 3 gets 1.5π.
			float yFactor = ( float )( Math.PI * 2 / y );

			// Get a start angle.
			SeriesStyleDoughnut seriesStyle = sv.Style as SeriesStyleDoughnut;
			float startAngle = 0;
			if( seriesStyle != null )
			{
				startAngle = seriesStyle.StartAngle;
			}

			List<Shape> shapes = new List<Shape>( count );
			DoughnutMarkersLayoutManager outsideMarkers = DoughnutMarkersLayoutManager.Create( ( Device2d )device, markerLayer, sv, seriesNo, new RectangleF( 0, 0, Layer.AxisX.WorldWidth, Layer.AxisY.WorldWidth ) );

			for( int i = 0; i < count; i++ )
			{
				// The per-point radius factor scales this slice alone; with no doughnut style it
				// is 1.
				float pointRadius = radius * GetRadiusFactor( sv, i );
				double v = sv.Series[i];
				// Empty and non-positive points are skipped, so they add no slice, no marker and
				// no angle.
				if( sv.Series.IsEmpty( i ) || v <= 0 )
					continue;

				float arcAngle = ( float )( v * yFactor );

				Sector sector = new Sector( sv.GetPointFillStyle( i, new RectangleF( 0, 0, pointRadius, pointRadius ), false ), sv.GetPointBorderStyle( i ), i, sv.ControlMouseHandler );

				bool direction = GetPointDirection( sv, i );
				float explodeFactor = GetPointExplodeFactor( sv, i );
				float holeSize = GetPointHoleSize( sv, i );

				sector.InnerRY = sector.InnerRX = pointRadius * holeSize;
				sector.OuterRY = sector.OuterRX = pointRadius;
				float appMid = startAngle + arcAngle / 2;
				// In clockwise mode the slice is mirrored to 2π − (start + sweep). The midpoint is
				// taken from that mirrored start, so the explode offset and the label both follow
				// the drawn slice.
				if( direction ) appMid = ( float )( Math.PI * 2 - ( startAngle + arcAngle ) ) + arcAngle / 2;

				sector.StartAngle = startAngle;
				if( direction ) sector.StartAngle = ( float )( Math.PI * 2 - ( startAngle + arcAngle ) );

				sector.SweepAngle = arcAngle;

				// Explosion moves the whole sector outward along its mid angle by radius × factor.
				SizeF explodeOffset = ( explodeFactor <= 0 ) ? SizeF.Empty : PolarToDec( pointRadius * explodeFactor, appMid );
				sector.Center = center + explodeOffset;

				shapes.Add( sector );
				// The marker is registered with the unexploded center; the explode factor is
				// passed separately so the callout can start at the moved slice.
				outsideMarkers.PutMarker( i, center, holeSize, explodeFactor, pointRadius, appMid );
				// The running angle stays in unmirrored terms. Wrapping above 2π keeps it in
				// range, so later mirroring gives angles within one turn.
				startAngle += arcAngle;
				if( startAngle > Math.PI * 2 ) startAngle -= ( float )Math.PI * 2;
			}

			device.Draw( shapes );
			outsideMarkers.DrawOutsideMarkers();
		}

		/// <summary>
		/// Gets the explode factor of a point of the series view from the current index.
		/// </summary>
		/// <param name="seriesView">A source series view.</param>
		/// <param name="pointIndex">An index of a point.</param>
		/// <returns>The explode factor.</returns>
		protected float GetPointExplodeFactor( SeriesView seriesView, int pointIndex )
		{
			// Get a style of the series view.
			SeriesStyleDoughnut seriesStyle = seriesView.Point[ pointIndex ].SeriesStyle as SeriesStyleDoughnut;
			if( seriesStyle == null )
				return 0;

			//Return the explode factor.
			return seriesStyle.ExplodeFactor;
		}

		/// <summary>
		/// Get a direction of drawing from the series view.
		/// </summary>
		/// <param name="seriesView">A source series view.</param>
		/// <param name="pointIndex">An index of a point.</param>
		/// <returns>True if a direction is clockwise; false else.</returns>
		protected bool GetPointDirection( SeriesView seriesView, int pointIndex )
		{
			// Get a style of the series view.
			SeriesStyleDoughnut seriesStyle = seriesView.Point[ pointIndex ].SeriesStyle as SeriesStyleDoughnut;

			return null != seriesStyle && seriesStyle.Clockwise;
		}


		/// <summary>
		/// Gets the hole size of a point of the series view from the current index.
		/// </summary>
		/// <param name="seriesView">A source series view.</param>
		/// <param name="pointIndex">An index of a point.</param>
		/// <returns>The hole size.</returns>
		protected float GetPointHoleSize( SeriesView seriesView, int pointIndex )
		{
			// Get a style of the series view.
			SeriesStyleDoughnut seriesStyle = seriesView.Point[ pointIndex ].SeriesStyle as SeriesStyleDoughnut;
			if( seriesStyle == null )
				return 0;

			//Return the hole size.
			return seriesStyle.HoleSize;
		}

		/// <summary>
		/// Gets the relative radius factor of a point of the series view from the current index.
		/// </summary>
		/// <param name="seriesView">A source series view.</param>
		/// <param name="pointIndex">An index of a point.</param>
		/// <returns>The radius factor.</returns>
		protected float GetRadiusFactor( SeriesView seriesView, int pointIndex )
		{
			// Get a style of the series view.
			SeriesStyleDoughnut seriesStyle = seriesView.Point[ pointIndex ].SeriesStyle as SeriesStyleDoughnut;
			if( seriesStyle == null )
				return 1;

			//Return the radius factor.
			return seriesStyle.Radius;
		}

		/// <summary>
		/// Converts polar coordinates to decard coordinates.
		/// </summary>
		/// <param name="r">Polar radius.</param>
		/// <param name="a">Polar angle.</param>
		/// <returns>Decard coordinates.</returns>
		private static SizeF PolarToDec( double r, double a )
		{
			double x = Math.Cos( a ) * r;
			double y = Math.Sin( a ) * r;

			return new SizeF( ( float )x, ( float )y );
		}

		#endregion //Protected methods

		#region Public methods

		/// <summary>
		/// Gets a filtered series collection.
		/// </summary>
		/// <returns>A filtered series collection.</returns>
		public override IEnumerable GetFilteredSeriesColl()
		{
			// Only the first visible series view is returned; a doughnut chart draws a single
			// series.
			ArrayList filteredSeriesViews = new ArrayList();
			foreach( SeriesView spv in Layer.SeriesViews )
			{
				if( spv.Visible )
				{
					filteredSeriesViews.Add( spv );
					break;
				}
			}
			return filteredSeriesViews;
		}

		/// <summary>
		/// Draws a series in a layer.
		/// </summary>
		/// <param name="device">Device to draw.</param>
		/// <param name="layerDrawContext">The LayerDrawContext object is used to pass the information of a layer to drawing methods.</param>
		public override void Draw( Device device, ref LayerDrawContext layerDrawContext )
		{
			float w = Layer.AxisX.WorldWidth;
			float h = Layer.AxisY.WorldWidth;

			SeriesView firstSeries = null;
			foreach( SeriesView spv in GetFilteredSeriesColl() )
			{
				firstSeries = spv;
				break;
			}

			if( firstSeries == null )
				return;

			SizeF maxLabelSize, maxSizeRatio;
			CalcLabelExtent( device, firstSeries, out maxLabelSize, out maxSizeRatio );

			MarkerLayer ml = new MarkerLayer( Layer, layerDrawContext.zPos, layerDrawContext.zScale, false );
			ml.InitMarkerPositions( 1, firstSeries.Series.Count );

			PointF pieCenter = new PointF( w / 2, h / 2 );
			// Solves w/2 = label width + r(1 + ratio) for r on each axis and keeps the smaller r.
			// For example, w = 400, label width 50 and ratio 0.5 give r = 100.
			float pieSize = Math.Min(
				( w / 2 - maxLabelSize.Width ) / ( 1 + maxSizeRatio.Width ),
				( h / 2 - maxLabelSize.Height ) / ( 1 + maxSizeRatio.Height )
			);

			// A radius of 5 or less leaves no usable ring, so the slices are skipped. The marker
			// layer is still registered below.
			if( pieSize > 5 )
			{
				DrawSeriesView( device, pieCenter, pieSize, firstSeries, 0, ref ml );
			}

			ml.AddSeriesView( firstSeries );
			layerDrawContext.MarkerLayers.Add( ml );
		}

		/// <summary>
		/// Gets the series index of the specified SeriesIndex.
		/// </summary>
		/// <param name="idx">An index.</param>
		/// <returns>The series index.</returns>
		public override int SeriesIndex( SeriesIndexes idx )
		{
			int rv = -1;
			switch( idx )
			{
				case SeriesIndexes.Count:
					// Reports a single series count and a value index of 0.
					rv = 1;
					break;

				case SeriesIndexes.Value:
					rv = 0;
					break;
			}

			return rv;
		}

		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			return CreateLegendItems( seriesView, StdLegendMarkers.Bar );
		}

		#endregion //Public methods
	}
}
