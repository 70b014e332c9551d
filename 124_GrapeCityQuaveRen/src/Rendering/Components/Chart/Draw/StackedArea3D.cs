using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Class for drawing stacked 3D areas.
	/// </summary>
	internal class StackedArea3D : StackedBase
	{
		#region IBarLikeKind members

		/// <summary>
		/// Creates a legend item for the passed series view.
		/// </summary>
		/// <param name="seriesView">SeriesView for which a legend item will be created.</param>
		/// <returns>Created legend item.</returns>
		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			StdLegendItem item = new StdLegendItem( StdLegendMarkers.Area, seriesView, seriesView.LegendText );
			return new AbstractLegendItem[] { item };
		}

		#endregion

		#region Overriden methods

		/// <summary>
		/// Draw stacked areas.
		/// </summary>
		/// <param name="device">Drawing device.</param>
		/// <param name="data">Series values.</param>
		protected override void drawStacked( DrawingDevice device, double[,] data )
		{
			CategoricalAxis axisX = Layer.AxisX as CategoricalAxis;
			NumericalAxis axisY = Layer.AxisY as NumericalAxis;

			int firstPtIndx = firstDataItem;
			int maxPtIndx = firstPtIndx + itemCount;
			float[] xValues = new float[itemCount];

			// calculate category values.
			for( int ptIndx = firstPtIndx; ptIndx < maxPtIndx; ptIndx++ )
			{
				float xMin, xMax;
				axisX.GetPointBounds( ptIndx, out xMin, out xMax );
				xValues[ptIndx - firstPtIndx] = ( xMin + xMax ) / 2;
			}

			// Depth comes from the first series' style, capped at the layer's z scale times its
			// depth. A first style that is not SeriesStyleArea3D throws here.
			float zLength = Math.Min( ( Layer.SeriesViews[0].Style as SeriesStyleArea3D ).Width, Layer._zScaleFactor * Layer._zDepth );

			ArrayList blocksList = new ArrayList();

			// fill mainSidesPoints array.
			int seriesViewCount = data.GetLength( 0 );
			// For each category, holds the stack boundaries from the zero line up: element 0 is
			// the baseline and element k+1 is the top of series k. Each array has seriesViewCount
			// + 1 entries.
			float[][] mainSidesPoints = new float[itemCount][];
			for( int i = 0; i < itemCount; i++ )
				mainSidesPoints[i] = new float[seriesViewCount + 1];

			for( int i = 0; i < itemCount; i++ )
			{
				// series stack is initially vertical, so X values = 0 for all series.
				mainSidesPoints[i][0] = axisY.ToWorldFromValue( 0 );
				double total = 0;
				for( int svIndx = 0; svIndx < seriesViewCount; svIndx++ )
				{
					// The values are added together and the running total is mapped to world Y.
					total += data[svIndx, i];
					mainSidesPoints[i][svIndx + 1] = axisY.ToWorldFromValue( total );
					putMarkerPosition( svIndx, i, new PointF( xValues[i], mainSidesPoints[i][svIndx + 1] ) );
				}

				// One block spans each pair of neighbouring categories. With n categories there
				// are n - 1 blocks, and none with fewer than two.
				if( i > 0 )
				{
					StackedBlock block = new StackedBlock( xValues[i - 1], xValues[i], mainSidesPoints[i - 1], mainSidesPoints[i], zLength );
					if( i == 1 )
						block.IsLeft = true;
					if( i == itemCount - 1 )
						block.IsRight = true;

					blocksList.Add( block );
				}
			}

			Vector3d originPoint = device.LastPlaneOrigin;
			// Moves the plane to the front face. The rear face then lies zLength behind it.
			originPoint.Z += zLength / 2;
			device.SetPlane( originPoint, axisX.AxisWorldVector, axisY.AxisWorldVector );

			blocksList.Sort( new StackedBlock.Comparer( device ) );

			Vector3d planeOx = device.LastPlaneOx;
			Vector3d planeOy = device.LastPlaneOy;
			Vector3d planeOz = device.LastPlaneOz;
			bool planeFrontOriented = device.IsPlaneOrientedToObserver( originPoint, planeOx, planeOy );
			bool planeRearOriented = device.IsPlaneOrientedToObserver( originPoint + planeOz * ( -zLength ), planeOx, planeOy );
			// For each of the two passes: the rear face goes in the first pass when it faces the
			// observer, otherwise in the second. The front face goes in the second pass when it
			// faces the observer, otherwise in the first. Blocks are always drawn in the second
			// pass, so a face that looks away is painted before the blocks and a face that looks
			// toward the observer after them.
			int ndxFront = planeFrontOriented ? 1 : 0;
			int ndxRear = planeRearOriented ? 0 : 1;

			PointsDescriptor points = new PointsDescriptor( xValues, mainSidesPoints );

			for( int time = 0; time < 2; time++ )
			{
				if( time == ndxRear )
				{
					// always draw rear projection first since it's behind block.
					device.SetPlane( originPoint + planeOz * ( -zLength ), planeOx, planeOy );
					DrawMainSides( device, Layer, points );
				}

				if( time == 1 )
				{
					device.SetPlane( originPoint, planeOx, planeOy );
					foreach( StackedBlock block in blocksList )
						block.Draw( device, Layer );
				}

				if( time == ndxFront )
				{
					device.SetPlane( originPoint, planeOx, planeOy );
					DrawMainSides( device, Layer, points );
				}
			}

			// Restores the axis plane at the shifted origin for drawing that follows.
			device.SetPlane( originPoint, axisX.AxisWorldVector, axisY.AxisWorldVector );
		}

		/// <summary>
		/// Draws stacked areas parallel to axis Ox.
		/// </summary>
		/// <param name="device">Drawing device</param>
		/// <param name="layer">ChartLayer being drawn</param>
		/// <param name="points">Descriptor containing points</param>
		private void DrawMainSides( DrawingDevice device, ChartLayer layer, PointsDescriptor points )
		{
			float[] xValues = points.XValues;
			float[][] yValues = points.YValues;
			int numPoints = points.PointCount, numSeries = points.SeriesCount;
			// Each series band is the lower boundary left to right, then the upper boundary
			// written from the end backwards. This forms a closed ring of 2 * numPoints points.
			PointF[] sidePoints = new PointF[2 * numPoints];

			for( int sd = 0; sd < numSeries; sd++ )
			{
				for( int pt = 0; pt < numPoints; pt++ )
				{
					sidePoints[pt].X = xValues[pt];
					sidePoints[pt].Y = yValues[pt][sd];
					sidePoints[2 * numPoints - 1 - pt].X = xValues[pt];
					sidePoints[2 * numPoints - 1 - pt].Y = yValues[pt][sd + 1];
				}

				// The series index sd is used directly on SeriesViews, so it assumes the data rows
				// match SeriesViews one to one.
				SeriesStyleArea3D style = layer.SeriesViews[sd].Style as SeriesStyleArea3D;
				if( style != null )
				{
					float minY = sidePoints.Min( p => p.Y );
					float maxY = sidePoints.Max( p => p.Y );
					RectangleF backdropFrame = new RectangleF( xValues[0], minY, xValues[itemCount - 1] - xValues[0], maxY - minY );
					style.Backdrop.GraphicsBackdrop.FitToRectangle( backdropFrame );
					device.DrawPolygon( style.Backdrop.GraphicsBackdrop, sidePoints );
					device.DrawPolyline( style.Line, sidePoints, true );
				}
			}
		}

		#endregion

		#region Private classes

		/// <summary>
		/// Internal class representing the vertical sides of stacked chart
		/// </summary>
		private sealed class StackedBlockSide
		{
			private Vector3d origin, ortX, ortY, normal;
			private float lenX, lenY;
			private SeriesStyleArea3D style;
			private Vector3d[] points;
			private Vector3d center;

			public Vector3d[] Points
			{
				get { return points; }
			}

			public Vector3d Center
			{
				get { return center; }
			}

			/// <summary>
			/// Constructs new instance of a class.
			/// </summary>
			/// <param name="o">Origin</param>
			/// <param name="ortX">Orthon of the side's plane</param>
			/// <param name="ortY">Orthon of the side's plane</param>
			/// <param name="lenX">Side's width</param>
			/// <param name="lenY">Side's height</param>
			public StackedBlockSide( Vector3d o, Vector3d ortX, Vector3d ortY, float lenX, float lenY, SeriesStyleArea3D style )
			{
				origin = o;
				this.ortX = ortX;
				this.ortY = ortY;
				// The normal is the cross product of the two edge vectors. Its sign decides which
				// side of the face a point is on.
				normal = ortX ^ ortY;
				this.lenX = lenX;
				this.lenY = lenY;
				this.style = style;
				points = new Vector3d[4];
				points[0] = origin;
				points[1] = origin + ortX * lenX + ortY * lenY;
				points[2] = origin + ortX * lenX;
				points[3] = origin + ortY * lenY;
				// points[1] is the corner opposite points[0], so their midpoint is the centre of
				// the rectangle.
				center = ( points[0] + points[1] ) * 0.5F;
			}

			/// <summary>
			/// Gets place of a point.
			/// </summary>
			/// <param name="point">Specified point</param>
			/// <returns>-1,0,+1</returns>
			public int GetPointPlaceSign( Vector3d point )
			{
				// Returns 1, 0 or -1 for in front of, on, or behind the face plane, measured along
				// the normal.
				return Math.Sign( normal * ( -origin + point ) );
			}

			/// <summary>
			/// Draws the shape
			/// </summary>
			/// <param name="device">Device used to draw</param>
			public void Draw( DrawingDevice device )
			{
				PointF[] pts = new PointF[] { new PointF( 0, 0 ), new PointF( lenX, 0 ), new PointF( lenX, lenY ), new PointF( 0, lenY ) };
				using( new DrawingDevice.StateKeeper( device ) )
				{
					device.SetPlane( origin, ortX, ortY );
					device.DrawPolygon( style.Backdrop.GraphicsBackdrop, pts );
				}
			}

			/// <summary>
			/// Compare method for sides of stacked chart's block
			/// </summary>
			internal sealed class Comparer : IComparer
			{
				private Vector3d observer;

				/// <summary>
				/// Constructs new instance of a class
				/// </summary>
				/// <param name="device">Device used to render objects</param>
				public Comparer( DrawingDevice device )
				{
					observer = device.GetObserverPoint();
				}

				#region IComparer Members

				/// <summary>
				/// Compares sides of stacked block
				/// </summary>
				/// <param name="x">first object to compare</param>
				/// <param name="y">second object to compare</param>
				/// <returns>Values is less then zero:  "x" is less than "y". 
				///			 Zero: "x" equal to "y". 
				///			 Value is greater than zero:  "x" is greater than "y".</returns>
				public int Compare( object x, object y )
				{
					if( x == y )
						return 0;

					StackedBlockSide s1 = (StackedBlockSide)x;
					StackedBlockSide s2 = (StackedBlockSide)y;
					int sign1 = s1.GetPointPlaceSign( observer );
					int sign2 = s2.GetPointPlaceSign( observer );

					// The names are swapped: points1 holds the points of s2 and points2 holds the
					// points of s1.
					Vector3d[] points1 = s2.Points;
					Vector3d[] points2 = s1.Points;

					bool ptsEq = true;
					for( int i = 0; i < points2.Length && ptsEq; i++ )
						ptsEq = points2[i] == points1[i];

					// The two faces coincide but the observer sees them from opposite sides. The
					// face whose normal points toward the observer sorts first.
					if( ptsEq && sign1 != sign2 )
						return sign1 >= 0 ? -1 : 1;

					int pointSign1 = 0;
					int pointSign2 = 0;
					for( int i = 0; i < points1.Length; i++ )
					{
						pointSign1 = s1.GetPointPlaceSign( points1[i] );
						if( pointSign1 != 0 )
							break;
					}

					for( int i = 0; i < points1.Length; i++ )
					{
						pointSign2 = s2.GetPointPlaceSign( points2[i] );
						if( pointSign2 != 0 )
							break;
					}

					// A result of -1 means the observer and the other face's first point that is
					// off the plane lie on the same side of this face.
					int so1 = sign1 == pointSign1 ? -1 : 1;
					int so2 = sign2 == pointSign2 ? -1 : 1;

					if( so1 + so2 == 0 )
						return so1;

					// When neither face clearly covers the other, the lower centre Y is drawn
					// first.
					return Math.Sign( s1.Center.Y - s2.Center.Y );
				}

				#endregion
			}
		}

		/// <summary>
		/// Internal class representing the stacked block
		/// </summary>
		private sealed class StackedBlock
		{
			float leftX, rightX; // x-coordinates of the vertical sides
			int seriesViewCount; // number of series
			float[] leftYs, rightYs; // y-coordinates of series
			float width;         // width of block along normal orthonal

			PointF center; // center of the block
			bool isLeft;
			public PointF Center
			{
				get { return center; }
			}

			public bool IsLeft
			{
				set { isLeft = value; }
			}

			bool isRight;
			public bool IsRight
			{
				set { isRight = value; }
			}

			/// <summary>
			/// Constructs new instance of a class
			/// </summary>
			/// <param name="leftBound">Left bound of the block</param>
			/// <param name="rightBound">Right bound of the block</param>
			/// <param name="leftValues">Series coordinates of the end of the left bound</param>
			/// <param name="rightValues">Series coordinates of the end of the right bound</param>
			/// <param name="width">"Width" of the block</param>
			public StackedBlock( float leftBound, float rightBound, float[] leftValues, float[] rightValues, float width )
			{
				leftX = leftBound;
				rightX = rightBound;
				seriesViewCount = leftValues.Length;
				leftYs = new float[seriesViewCount];
				rightYs = new float[seriesViewCount];
				leftValues.CopyTo( leftYs, 0 );
				rightValues.CopyTo( rightYs, 0 );
				this.width = width;
				// The centre Y uses the baseline and the top of the stack at the left edge only.
				center = new PointF( ( leftX + rightX ) / 2, ( leftYs[seriesViewCount - 1] + leftYs[0] ) / 2 );
			}

			/// <summary>
			/// Draws the block
			/// </summary>
			/// <param name="device">Device used to draw</param>
			/// <param name="layer">Current ChartLayer</param>
			public void Draw( DrawingDevice device, ChartLayer layer )
			{
				Vector3d origin = device.LastPlaneOrigin;
				Vector3d planeOx = device.LastPlaneOx;
				Vector3d planeOy = device.LastPlaneOy;
				Vector3d planeOz = device.LastPlaneOz;

				ArrayList sidesList = new ArrayList();
				{
					// all sides except ones that are located on the same plane as front or rear wall of the chart cube.
					for( int i = 0; i < seriesViewCount - 1; i++ )
					{
						SeriesStyleArea3D style = layer.SeriesViews[i].Style as SeriesStyleArea3D;
						// The lower and upper surfaces of series i's band run between the two
						// edges of the block. Their widths are given opposite signs so that both
						// face outward.
						Vector3d planeOrigin = planeOx * leftX + planeOy * leftYs[i] + planeOz * origin.Z;
						Vector3d ortX = planeOx * ( rightX - leftX ) + planeOy * ( rightYs[i] - leftYs[i] );
						float length = ortX.Length;
						// A zero length (edges at the same X and Y) would divide by zero here.
						ortX /= length;
						sidesList.Add( new StackedBlockSide( planeOrigin, ortX, planeOz, length, -width, style ) );

						planeOrigin = planeOx * leftX + planeOy * leftYs[i + 1] + planeOz * origin.Z;
						ortX = planeOx * ( rightX - leftX ) + planeOy * ( rightYs[i + 1] - leftYs[i + 1] );
						length = ortX.Length;
						ortX /= length;
						sidesList.Add( new StackedBlockSide( planeOrigin, ortX, -planeOz, length, width, style ) );
					}
				}
				sidesList.Sort( new StackedBlockSide.Comparer( device ) );

				using( new DrawingDevice.StateKeeper( device ) )
				{
					// 1 if left block is visible from front, otherwise 0. 
					int visibleLeftBlockIndex = device.IsPlaneOrientedToObserver( origin + planeOx * leftX, planeOz, planeOy ) ? 1 : 0;
					int visibleRightBlockIndex = device.IsPlaneOrientedToObserver( origin + planeOx * rightX, -planeOz, planeOy ) ? 1 : 0;

					int j = 0;      // loop variable
					int jTo = 0;
					int jFrom = 0;
					int jStep = 0;

					// Determines whether to draw the series side rectangles from the top or bottom.
					bool orderAscending = device.IsPlaneOrientedToObserver( origin + planeOx * leftX + planeOy * leftYs[0], planeOx, -planeOz );
					jFrom = ( orderAscending ) ? ( 0 ) : ( seriesViewCount - 2 );
					jTo = !orderAscending ? -1 : seriesViewCount - 1;
					jStep = ( orderAscending ) ? ( 1 ) : ( -1 );

					for( int time = 0; time < 2; time++ )
					{
						for( j = jFrom; j != jTo; j += jStep )
						{
							SeriesStyleArea3D style = (SeriesStyleArea3D)layer.SeriesViews[j].Style;

							// drawing lateral faces of a block.
							// Front side need not be drawn because it'll be drawn later anyway as a part of main block
							// rear side will be hidden due to planar depth sorting
							if( isLeft && time == visibleLeftBlockIndex )
							{
								// left side - offset by -width along Oz
								PointF[] sidePoints = new PointF[] { new PointF( 0, leftYs[j] ), new PointF( width, leftYs[j] ), new PointF( width, leftYs[j + 1] ), new PointF( 0, leftYs[j + 1] ) };
								device.SetPlane( origin + planeOx * leftX + planeOz * -width, planeOz, planeOy );
								device.DrawPolygon( style.Backdrop.GraphicsBackdrop, sidePoints );
								device.DrawPolyline( style.Line, sidePoints, true, false );
							}

							if( isRight && time == visibleRightBlockIndex )
							{
								// right side - not offset along with Oz
								PointF[] sidePoints = new PointF[] { new PointF( 0, rightYs[j] ), new PointF( width, rightYs[j] ), new PointF( width, rightYs[j + 1] ), new PointF( 0, rightYs[j + 1] ) };
								device.SetPlane( origin + planeOx * rightX, -planeOz, planeOy );
								device.DrawPolygon( style.Backdrop.GraphicsBackdrop, sidePoints );
								device.DrawPolyline( style.Line, sidePoints, true, false );
							}
						}

						if( time == 0 )
						{
							device.SetPlane( origin, planeOx, planeOy );
							foreach( StackedBlockSide side in sidesList )
								side.Draw( device );
						}
					}
				}
			}

			/// <summary>
			/// Compare method for stacked blocks
			/// </summary>
			internal sealed class Comparer : IComparer
			{
				private readonly Vector3d observer;

				/// <summary>
				/// Constructs new instance of a class
				/// </summary>
				/// <param name="device">Device used to render objects</param>
				public Comparer( DrawingDevice device )
				{
					observer = device.GetObserverPoint();
					// fix for left-handed Y-axis (it has Z-up which gives "observer" wrong Y coordinate)
					if( device.IsLeftHandWorld )
					{
						// Swaps X and Y of the observer so that the X distance below is measured
						// along the category direction.
						var temp = observer.X;
						observer.X = observer.Y;
						observer.Y = temp;
					}
				}

				#region IComparer Members

				/// <summary>
				/// Compares stacked blocks
				/// </summary>
				/// <param name="x">first object to compare</param>
				/// <param name="y">second object to compare</param>
				/// <returns>Values is less then zero:  "x" is less than "y". 
				///			 Zero: "x" equal to "y". 
				///			 Value is greater than zero:  "x" is greater than "y".</returns>
				public int Compare( object x, object y )
				{
					if( x == y )
						return 0;

					StackedBlock b1 = (StackedBlock)x;
					StackedBlock b2 = (StackedBlock)y;

					double distX = Math.Abs( observer.X - b1.Center.X );

					// sort by X only since all blocks have equal Y and Z.
					return Math.Sign( Math.Abs( observer.X - b2.Center.X ) - distX );
				}

				#endregion
			}
		}

		/// <summary>
		/// Class to isolate points for drawing the side planes
		/// Simplifies drawing code and searching of maximum value
		/// </summary>
		private sealed class PointsDescriptor
		{
			float[] xValues;
			float[][] yValues;

			/// <summary>
			/// Initializes instance of a class
			/// </summary>
			/// <param name="xValues">Category values</param>
			/// <param name="yValues">Series values</param>
			public PointsDescriptor( float[] xValues, float[][] yValues )
			{
				this.xValues = xValues;
				this.yValues = yValues;
			}

			/// <summary>
			/// Gets number of category points
			/// </summary>
			public int PointCount
			{
				get
				{
					if( xValues == null )
						return 0;
					return xValues.Length;
				}
			}

			/// <summary>
			/// Gets number of series
			/// </summary>
			public int SeriesCount
			{
				get
				{
					// The count is one less than the boundary count, because each category row
					// also stores the baseline.
					if( yValues.Length == 0 )
						return 0;
					return yValues[0].Length - 1;
				}
			}

			/// <summary>
			/// Gets array of category values
			/// </summary>
			public float[] XValues
			{
				get { return xValues; }
			}

			/// <summary>
			/// Gets array of series values
			/// </summary>
			public float[][] YValues
			{
				get { return yValues; }
			}
		}

		#endregion
	} // class StackedArea3d

	/// <summary>
	/// Class for drawing 100% stacked 3D areas.
	/// </summary>
	internal sealed class StackedArea3D100Pct : StackedArea3D
	{
		#region Constructors

		/// <summary>
		/// Creates instance of a class.
		/// </summary>
		public StackedArea3D100Pct()
		{
			IsStacked100Pct = true;
		}

		#endregion
	} // class StackedArea3d100Pct
} // namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
