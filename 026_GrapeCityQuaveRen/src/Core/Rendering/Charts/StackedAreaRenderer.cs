/*
 * Draws stacked area series as 3D slabs of thickness step. RenderStackedValues turns the data into
 * a baseline plus cumulative y curves for each category, stored as virtCoordsY[point][level], and
 * builds one AreaSegment for each pair of neighboring categories. It then draws the back wall, the
 * segments and the front wall in an order chosen by which wall planes face the observer. DrawWalls
 * fills, for each series, the region between two consecutive curves on one wall. Each AreaSegment
 * draws the top and bottom strips of every series band as PlanePolygons, plus end caps on the
 * outermost segments, and orders these pieces with depth comparers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class StackedAreaRenderer : StackedChartRenderer
	{
		public override LegendItem4[] CreateLegendItems( SeriesView2 seriesView )
		{
			// One legend entry per series, with an area marker and the series' legend text.
			ChartLegendItem item = new ChartLegendItem( StdLegendMarkers.Area, seriesView, seriesView.LegendText );
			return new LegendItem4[]{ item };
		}
		protected override void RenderStackedValues( ProjectedDeviceBase device, double[ , ] data )
		{
			CategoryAxis2 axisX = Layer.AxisX as CategoryAxis2;
			ValueAxisScale axisY = Layer.AxisY as ValueAxisScale;

			int pointCount = this.pointCount;
			int pointIndex = this.startPoint;
			// X center of each visible category, indexed from 0 while the axis is queried at
			// startPoint + j.
			float[] virtCoordsX = new float[ pointCount ];
			for( int j = 0; j < pointCount; j++ )
			{
				float xLow, xHigh;
				axisX.GetPointBounds( j + pointIndex, out xLow, out xHigh );
				virtCoordsX[ j ] = ( xLow + xHigh ) / 2;
			}
			// Slab thickness is the smaller of the first series style's Width and the layer's
			// scaled depth. The first series view must exist and must use an ErrorBarStyle.
			float step = Math.Min( ( Layer.SeriesViews[ 0 ].Style as ErrorBarStyle ).Width, ( Layer.depthScale * Layer.depth ) );

			ArrayList sides = new ArrayList();

			// Number of series rows in data, which is indexed [series, category].
			int valuesCount = data.GetLength( 0 );

			float[][] virtCoordsY = new float[ pointCount ][];
			for( int j = 0; j < pointCount; j++ )
			{
				// Level 0 is the baseline, and levels 1..valuesCount are the cumulative tops of
				// each series.
				virtCoordsY[ j ] = new float[ valuesCount + 1 ];
			}

			#region Create surface geometry 

			for( int k = 0; k < pointCount; k++ )
			{
				// The baseline is the world position of value 0.
				virtCoordsY[ k ][ 0 ] = axisY.ToWorldFromValue( 0 );
				double total = 0;

				for( int j = 0; j < valuesCount; ++j )
				{
					// Each series is added to the total below it, so every curve is cumulative.
					// For example, values 2 and 3 give curves at the values 0, 2 and 5.
					total += data[ j, k ];
					virtCoordsY[ k ][ j + 1 ] = axisY.ToWorldFromValue( total );
					// Markers sit on each series' cumulative top.
					PlaceMarker( j, k, new PointF( virtCoordsX[ k ], virtCoordsY[ k ][ j + 1 ] ) );
				}

				if( k != 0 )
				{
					// Segments are built only for k ≥ 1, so n points give n - 1 segments and a
					// single point gives none. The constructor copies both curves.
					AreaSegment newSide = new AreaSegment( virtCoordsX[ k - 1 ], virtCoordsX[ k ], virtCoordsY[ k - 1 ], virtCoordsY[ k ], step );
					// Only the outermost segments get end caps. When there are exactly two points,
					// the single segment is marked left and right.
					if( k == 1 )
						newSide.IsLeft = true;
					if( k == pointCount - 1 )
						newSide.IsRight = true;

					sides.Add( newSide );
				}
			}

			#endregion

			#region Prepare to drawing

			// The front plane sits half the thickness in front of the plane origin, and the back
			// plane lies step behind it, at obs - ort * step.
			Vector3d obs = device.PlaneOrigin + new Vector3d( 0.0f, 0.0f, step / 2 );
			device.SetPlane( obs, axisX.AxisWorldVector, axisY.AxisWorldVector );

			// Sorted so the segment horizontally farthest from the observer is drawn first.
			sides.Sort( new AreaSegment.AreaSegmentDepthComparer( device ) );

			Vector3d viewPoint = device.PlaneAxisX;
			Vector3d normal = device.PlaneAxisY;
			Vector3d ort = device.PlaneNormal;
			// Tests whether the front plane and the back plane, each spanned by the X and Y
			// directions, face the observer.
			bool isFrontWall = device.IsPlaneOrientedToObserver( obs, viewPoint, normal );
			bool isBackWall = device.IsPlaneOrientedToObserver( obs + ort * ( -step ), viewPoint, normal );

			// Two passes decide the wall order. If the front faces and the back does not, pass 1
			// draws the back wall, then the segments, then the front wall. If the front does not
			// face and the back does, pass 0 draws the back wall and then the front wall, and pass
			// 1 draws the segments over them.
			int startWall = isFrontWall ? 1 : 0;
			int endWall = isBackWall ? 0 : 1;

			AreaSeriesData walls = new AreaSeriesData( virtCoordsX, virtCoordsY );

			#endregion

			for( int i = 0; i < 2; i++ )
			{
				if( i == endWall )
				{
					device.SetPlane( obs + ort * ( -step ), viewPoint, normal );
					DrawWalls( device, Layer, walls );
				}
				if( i == 1 )
				{
					device.SetPlane( obs, viewPoint, normal );
					foreach( AreaSegment side in sides )
						side.Draw( device, Layer );
				}

				if( i == startWall )
				{
					device.SetPlane( obs, viewPoint, normal );
					DrawWalls( device, Layer, walls );
				}
			}

			// Restores the plane to the axis vectors used before sorting.
			device.SetPlane( obs, axisX.AxisWorldVector, axisY.AxisWorldVector );
		}
		/// <summary>
		/// For each series, builds one closed outline: the lower curve left to right, then the
		/// upper curve right to left. With 3 points, slots 0–2 hold lower points j = 0..2, and
		/// slots 5, 4 and 3 hold upper points j = 0..2.
		/// </summary>
		private void DrawWalls( ProjectedDeviceBase device, ChartLayer2 layer, AreaSeriesData points )
		{
			float[] xPoints = points.XValues;
			float[][] yPoints = points.YValues;

			int pointCount = points.PointCount;
			int seriesCount = points.SeriesCount;
			PointF[] realPoints = new PointF[ 2 * pointCount ];

			for( int i = 0; i < seriesCount; i++ )
			{
				for( int j = 0; j < pointCount; j++ )
				{
					realPoints[ j ].X = xPoints[ j ];
					realPoints[ j ].Y = yPoints[ j ][ i ];

					realPoints[ 2 * pointCount - 1 - j ].X = xPoints[ j ];
					realPoints[ 2 * pointCount - 1 - j ].Y = yPoints[ j ][ i + 1 ];
				}

				// Series whose style is not an ErrorBarStyle are left off the walls.
				ErrorBarStyle style = layer.SeriesViews[ i ].Style as ErrorBarStyle;

				if( style != null )
				{
					float minY = realPoints.Min( p => p.Y );
					float maxY = realPoints.Max( p => p.Y );

					// The backdrop is fitted to the band's bounding box across the full x range;
					// then the outline is filled and stroked as a closed line.
					RectangleF rectangle = new RectangleF( xPoints[ 0 ], minY, xPoints[ this.pointCount - 1 ] - xPoints[ 0 ], maxY - minY );
					style.Backdrop.GraphicsBackdrop.FitToRectangle( rectangle );
					device.FillPolygonStyled( style.Backdrop.GraphicsBackdrop, realPoints );

					device.StrokePolyline( style.Line, realPoints, true );
				}
			}
		}
		/// <summary>
		/// Rectangle in 3D that starts at corner o and spans lenX along unit axis ortX and lenY
		/// along ortY. lenY may be negative.
		/// </summary>
		private sealed class PlanePolygon
		{
			public PlanePolygon( Vector3d o, Vector3d ortX, Vector3d ortY, float lenX, float lenY, ErrorBarStyle style )
			{
				this.o = o;
				this.ortX = ortX;
				this.ortY = ortY;
				// ^ combines the two axes into the plane normal used by GetPointPlaceSign.
				nor = ortX ^ ortY;

				this.lenX = lenX;
				this.lenY = lenY;

				this.style = style;

				points = new Vector3d[ 4 ];
				points[ 0 ] = this.o;
				points[ 1 ] = this.o + ortX * lenX + ortY * lenY;
				points[ 2 ] = this.o + ortX * lenX;
				points[ 3 ] = this.o + ortY * lenY;
				// Points 0 and 1 are opposite corners, so their midpoint is the rectangle's
				// center.
				center = ( points[ 0 ] + points[ 1 ] ) * 0.5f;
			}

			public Vector3d[] Points
			{
				get
				{
					return points;
				}
			}

			public Vector3d Center
			{
				get
				{
					return center;
				}
			}

			public int GetPointPlaceSign( Vector3d point )
			{
				// Sign of the normal times (point - o), which tells which side of this plane the
				// point lies on; it is 0 when the point is on the plane.
				return Math.Sign( this.nor * ( -this.o + point ) );
			}
			public void Draw( ProjectedDeviceBase device )
			{
				// Corners in plane-local coordinates; device.SetPlane maps them onto o, ortX and
				// ortY.
				PointF[] rectangle = new PointF[ 4 ] 
				{ 
					new PointF( 0, 0 ),
					new PointF( lenX, 0 ),
					new PointF( lenX, lenY ),
					new PointF( 0, lenY )
				};

				using( new ProjectedDeviceBase.StateScope( device ) )
				{
					device.SetPlane( o, ortX, ortY );
					device.FillPolygonStyled( style.Backdrop.GraphicsBackdrop, rectangle );
				}
			}

			private Vector3d o, ortX, ortY, nor;
			private float lenX, lenY;
			private ErrorBarStyle style;
			private Vector3d[] points;
			private Vector3d center;

			internal sealed class PlanePolygonDepthComparer : IComparer
			{
				public PlanePolygonDepthComparer( ProjectedDeviceBase device )
				{
					vp = device.GetObserverPoint();
				}

				/// <summary>
				/// Orders two PlanePolygons for painting, where -1 means x is drawn first. If both
				/// have identical corners but the observer sees them from different sides, the one
				/// whose normal side holds the observer goes first. Otherwise, each polygon tests
				/// the other's first corner that lies off its plane against the observer's side; a
				/// polygon that finds the other on the observer's side is behind and draws first.
				/// When the two tests are opposite, that result is returned; otherwise the centers'
				/// Y values decide.
				/// </summary>
				public int Compare( object x, object y )
				{
					if( x == y )
						return 0;

					PlanePolygon shape1 = ( PlanePolygon )x;
					PlanePolygon shape2 = ( PlanePolygon )y;

					int plane1SignObs = shape1.GetPointPlaceSign( vp );
					int plane2SignObs = shape2.GetPointPlaceSign( vp );

					// p1Points holds shape2's corners and p2Points holds shape1's, and the loops
					// below use them crosswise.
					Vector3d[] p1Points = shape2.Points;
					Vector3d[] p2Points = shape1.Points;

					bool pointsEquals = true;
					for( int i = 0; i < p2Points.Length && pointsEquals; i++ )
					{
						pointsEquals = p2Points[ i ] == p1Points[ i ];
					}

					if( pointsEquals && ( plane1SignObs != plane2SignObs ) )
					{
						if( plane1SignObs >= 0 )
							return -1;
						else
							return 1;
					}

					int plane1SignStep = 0, plane2SignStep = 0;
					for( int i = 0; i < p1Points.Length; i++ )
					{
						plane1SignStep = shape1.GetPointPlaceSign( p1Points[ i ] );
						if( plane1SignStep != 0 )
							break;
					}

					for( int i = 0; i < p1Points.Length; i++ )
					{
						plane2SignStep = shape2.GetPointPlaceSign( p2Points[ i ] );
						if( plane2SignStep != 0 )
							break;
					}

					int ret1 = ( plane1SignObs == plane1SignStep ? -1 : 1 );
					int ret2 = ( plane2SignObs == plane2SignStep ? -1 : 1 );

					if( ret1 + ret2 == 0 )
						return ret1;

					Vector3d pt1 = shape1.Center;
					Vector3d pt2 = shape2.Center;
					return Math.Sign( pt1.Y - pt2.Y );
				}

				private Vector3d vp;
			}
		}

		/// <summary>
		/// Slab piece between two neighboring categories. It holds copies of the cumulative curves
		/// at its left and right x, plus the slab thickness width.
		/// </summary>
		private sealed class AreaSegment
		{
			public AreaSegment( float leftBound, float rightBound, float[] leftValues, float[] rightValues, float width )
			{
				this.leftBound = leftBound;
				this.rightBound = rightBound;
				valuesCount = leftValues.Length;
				this.leftValues = new float[ valuesCount ];
				this.rightValues = new float[ valuesCount ];
				leftValues.CopyTo( this.leftValues, 0 );
				rightValues.CopyTo( this.rightValues, 0 );

				this.width = width;

				// The Y center lies midway between the top curve and the baseline at the left
				// bound.
				center = new PointF( ( this.leftBound + this.rightBound ) / 2, ( this.leftValues[ valuesCount - 1 ] + this.leftValues[ 0 ] ) / 2 );
			}

			public PointF Center
			{
				get
				{
					return center;
				}
			}
			public bool IsLeft
			{
				set { isLeft = value; }
			}
			public bool IsRight
			{
				set { isRight = value; }
			}

			/// <summary>
			/// For each series band, builds a bottom strip along curve i and a top strip along
			/// curve i + 1. Each strip runs from the left to the right bound and spans width in
			/// depth, and all strips are sorted by depth.
			/// </summary>
			public void Draw( ProjectedDeviceBase device, ChartLayer2 layer )
			{
				Vector3d obs = device.PlaneOrigin;
				Vector3d viewPoint = device.PlaneAxisX;
				Vector3d normal = device.PlaneAxisY;
				Vector3d ort = device.PlaneNormal;

				ArrayList shapes = new ArrayList();
				for( int i = 0; i < valuesCount - 1; i++ )
				{
					ErrorBarStyle style = layer.SeriesViews[ i ].Style as ErrorBarStyle;

					Vector3d origin = viewPoint * leftBound + normal * leftValues[ i ] + ort * obs.Z;
					Vector3d dirX = viewPoint * ( rightBound - leftBound ) + normal * ( rightValues[ i ] - leftValues[ i ] );
					float len = dirX.Length;

					// dirX becomes a unit vector, while len keeps the slanted run length.
					dirX /= len;

					shapes.Add( new PlanePolygon( origin, dirX, ort, len, -width, style ) );

					origin = viewPoint * leftBound + normal * leftValues[ i + 1 ] + ort * obs.Z;
					dirX = viewPoint * ( rightBound - leftBound ) + normal * ( rightValues[ i + 1 ] - leftValues[ i + 1 ] );
					len = dirX.Length;

					dirX /= len;

					shapes.Add( new PlanePolygon( origin, dirX, -ort, len, width, style ) );
				}
				shapes.Sort( new PlanePolygon.PlanePolygonDepthComparer( device ) );

				using( new ProjectedDeviceBase.StateScope( device ) )
				{
					// Set to 1 when the left or right end-cap plane faces the observer. A facing
					// cap is drawn in pass 1 after the strips; a hidden cap is drawn in pass 0
					// before them.
					int isFill1 = device.IsPlaneOrientedToObserver( obs + viewPoint * leftBound, ort, normal ) ? 1 : 0;
					int isFill2 = device.IsPlaneOrientedToObserver( obs + viewPoint * rightBound, -ort, normal ) ? 1 : 0;

					// Cap order goes bottom to top when the baseline plane faces the observer, and
					// top to bottom otherwise. With 3 levels (2 series) that is i = 0, 1 or i = 1,
					// 0.
					int indStart = device.IsPlaneOrientedToObserver( obs + viewPoint * leftBound + normal * leftValues[ 0 ], viewPoint, -ort ) ? 0 : valuesCount - 2;
					int indEnd = indStart == 0 ? valuesCount - 1 : -1;
					int diff = indStart == 0 ? 1 : -1;

					for( int j = 0; j < 2; j++ )
					{
						for( int i = indStart; i != indEnd; i += diff )
						{
							ErrorBarStyle style = (ErrorBarStyle)layer.SeriesViews[ i ].Style;

							// The left cap sits at leftBound, on a plane set width back from the
							// front plane with axes ort and normal. It covers band i from curve i
							// to curve i + 1.
							if( isLeft && j == isFill1 )
							{
								PointF[] poly = new PointF[]{ 
								new PointF( 0, leftValues[i] ),
								new PointF( width, leftValues[i] ),
								new PointF( width, leftValues[i+1] ),
								new PointF( 0, leftValues[i+1] ) };

								device.SetPlane( obs + viewPoint * leftBound + ort * ( -width ), ort, normal );
								device.FillPolygonStyled( style.Backdrop.GraphicsBackdrop, poly );
								device.StrokePolylineCentered( style.Line, poly, true, false );
							}

							if( isRight && j == isFill2 )
							{
								PointF[] poly = new PointF[]{ 
								new PointF( 0, rightValues[i] ),
								new PointF( width, rightValues[i] ),
								new PointF( width, rightValues[i+1] ),
								new PointF( 0, rightValues[i+1] ) };

								// The right cap lies on the plane at rightBound, with axis -ort.
								device.SetPlane( obs + viewPoint * rightBound, -ort, normal );
								device.FillPolygonStyled( style.Backdrop.GraphicsBackdrop, poly );
								device.StrokePolylineCentered( style.Line, poly, true, false );
							}
						}
						if( j == 0 )
						{
							// Strips are drawn once, at the end of pass 0, between the hidden and
							// the facing caps.
							device.SetPlane( obs, viewPoint, normal );

							foreach( PlanePolygon shape in shapes )
								shape.Draw( device );
						}
					}
				}
			}

			float leftBound, rightBound;
			int valuesCount;
			float[] leftValues;
			float[] rightValues;

			float width;

			// Center of side. Uses for temporary resolving of overlaps
			PointF center;

			// Need for drawing. Just to not check these manipulation again and again
			bool isLeft;
			bool isRight;


			internal sealed class AreaSegmentDepthComparer : IComparer
			{
				public AreaSegmentDepthComparer( ProjectedDeviceBase device )
				{
					vp = device.GetObserverPoint();

					// In a left-handed world, the observer's X and Y are swapped before use.
					if( device.LeftHandWorld )
					{
						float tempX = vp.X;
						vp.X = vp.Y;
						vp.Y = tempX;
					}
				}

				public int Compare( object x, object y )
				{
					if( x == y )
						return 0;

					AreaSegment side1 = ( AreaSegment )x;
					AreaSegment side2 = ( AreaSegment )y;

					// Compares each center's horizontal distance from the observer, and the
					// farther one sorts first. With vp.X at 10 and centers at 2 and 8, the
					// distances are 8 and 2, which gives -1, so the segment at 2 draws first.
					double dist1 = Math.Abs( this.vp.X - side1.Center.X );

					return Math.Sign( Math.Abs( this.vp.X - side2.Center.X ) - dist1 );
				}

				private readonly Vector3d vp;
			}
		}

		private sealed class AreaSeriesData
		{
			public AreaSeriesData( float[] xValues, float[][] yValues )
			{
				this.xValues = xValues;
				this.yValues = yValues;
			}

			public int PointCount
			{
				get
				{
					// Gives 0 points when no x array is set.
					return xValues == null ? 0 : xValues.Length;
				}
			}
			public int SeriesCount
			{
				get
				{
					// Levels minus the baseline, so 3 levels per point mean 2 series; no points
					// mean 0.
					return yValues.Length == 0 ? 0 : yValues[ 0 ].Length - 1;
				}
			}
			public float[] XValues
			{
				get
				{
					return xValues;
				}
			}
			public float[][] YValues
			{
				get
				{
					return yValues;
				}
			}

			private float[] xValues;
			private float[][] yValues;
		}
	}
}
