/*
 * Renders stacked area charts in 3D as slabs of a fixed depth. DrawStacked turns the per-category
 * data into rows of cumulative world Y values. It splits the span between each pair of adjacent
 * categories into a StackedBlock and sorts the blocks by their X distance from the observer. It
 * then draws the flat outline face of every series twice, once on each side of the slab, through
 * DrawMainSides. Between those two faces it draws each block, which builds the top and bottom
 * faces of every series layer as StackedBlockSide objects, depth-sorts them and adds end caps on
 * the first and last block. Most steps read or replace the device's current plane, so each step
 * sets the plane it needs before drawing.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    /// <summary>
    /// Summary description for StackedArea3D.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class StackedArea3D : StackedArea
    {
        /// <summary>
        /// Public constructor for the plain stacked form; it passes false for the percentage flag.
        /// </summary>
        public StackedArea3D( ChartLayer layer )
            : base( layer, false )
        {

        }

        /// <summary>
        /// Lets StackedArea3D100Pct turn on percentage scaling; the drawing code below is the same
        /// for both forms.
        /// </summary>
        protected StackedArea3D( ChartLayer layer, bool isStacked100 )
            : base( layer, isStacked100 )
        {

        }

        /// <summary>
        /// One flat rectangular face of a series layer inside a block, spanned by two axes from an
        /// origin. It keeps enough geometry to tell which side of its plane a point lies on, which
        /// the depth sort needs.
        /// </summary>
        private sealed class StackedBlockSide
        {
            private Vector3d origin;
            private Vector3d ortX, ortY;
            private Vector3d normal;
            private float lenX, lenY;
            private SeriesStyleArea3D style;

            private Vector3d[] points;
            private Vector3d center;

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

            /// <summary>
            /// Initiilize StackedBlockSide
            /// </summary>
            /// <param name="o">Origin</param>
            /// <param name="ortX">X - ort</param>
            /// <param name="ortY">Y - ort</param>
            /// <param name="lenX">X length</param>
            /// <param name="lenY">Y length</param>
            /// <param name="style">series style</param>
            public StackedBlockSide( Vector3d o, Vector3d ortX, Vector3d ortY, float lenX, float lenY, SeriesStyleArea3D style )
            {
                this.origin = o;
                this.ortX = ortX;
                this.ortY = ortY;
                // ortX ^ ortY is used as the face normal by GetPointPlaceSign; swapping the two
                // axes or negating one of them flips which side counts as positive.
                this.normal = ortX ^ ortY;
                this.lenX = lenX;
                this.lenY = lenY;
                this.style = style;

                // Corners are stored as origin, opposite corner, X corner, Y corner, not in
                // perimeter order; the comparer matches them index by index. Example: origin
                // (0,0,0), ortX (1,0,0), ortY (0,0,1), lenX 2 and lenY -3 give (0,0,0), (2,0,-3),
                // (2,0,0) and (0,0,-3).
                this.points = new Vector3d[ 4 ];
                points[ 0 ] = origin;
                points[ 1 ] = origin + ortX * lenX + ortY * lenY;
                points[ 2 ] = origin + ortX * lenX;
                points[ 3 ] = origin + ortY * lenY;

                // The midpoint of the diagonal from points[0] to points[1] is the rectangle's
                // center; in the example above it is (1,0,-1.5).
                this.center = ( points[ 0 ] + points[ 1 ] ) * 0.5f;
            }

            /// <summary>
            /// Calculate point position relative plane sign
            /// </summary>
            /// <param name="point">Point to check</param>
            /// <returns>integer sign value: -1   positive point;  +1  negative point;  0 on plane</returns>
            public int GetPointPlaceSign( Vector3d point )
            {
                // Takes the sign of normal * (point - origin). It is zero for a point on the
                // face's plane and has opposite values for points on opposite sides.
                return Math.Sign( normal * ( -origin + point ) );
            }

            /// <summary>
            /// Draw block side 
            /// </summary>
            /// <param name="device">Device to use</param>
            public void Draw( Device device )
            {
                // Corners are given in the face's own plane coordinates, so once SetPlane maps X
                // to ortX and Y to ortY the polygon covers lenX by lenY. A negative lenY, as the
                // lower faces use, extends toward -ortY.
                PointF[] points =
                    new PointF[] { new PointF( 0, 0 ), new PointF( lenX, 0 ), new PointF( lenX, lenY ), new PointF( 0, lenY ) };
                using( new Device.StateKeeper( device ) )
                {
                    device.SetPlane( origin, ortX, ortY );
                    device.DrawPolygon( style.Backdrop.GraphicsBackdrop, points );
                }
            }

            /// <summary>
            /// Compares two instances of <see cref="StackedBlockSide"/>
            /// </summary>
            internal sealed class Comparer : IComparer
            {
                /// <summary>
                /// The comparer orders faces for painting: a negative result draws x first, so
                /// faces sorted later cover earlier ones. The observer point is read once per
                /// comparer, so the comparer must be built after the device's view is set.
                /// </summary>
                private Vector3d observer;

                /// <summary>
                /// Initiilize Comparer
                /// </summary>
                /// <param name="device">Device to use</param>
                public Comparer( Device device )
                {
                    this.observer = device.GetObserverPoint();
                }

                #region IComparer Members

                /// <summary>
                /// See <see cref="IComparer.Compare"/> for details
                /// </summary>
                public int Compare( object x, object y )
                {
                    // The same reference compares equal without any geometry.
                    if( x == y )
                    {
                        return 0;
                    }

                    StackedBlockSide s1 = (StackedBlockSide)x;
                    StackedBlockSide s2 = (StackedBlockSide)y;
                    int observerSign1 = s1.GetPointPlaceSign( observer );
                    int observerSign2 = s2.GetPointPlaceSign( observer );

                    // Each face's corners are tested later against the other face's plane. points1
                    // holds the second face's corners and points2 holds the first face's.
                    Vector3d[] points1 = s2.Points;
                    Vector3d[] points2 = s1.Points;

                    // Detects two faces that occupy the same rectangle. The upper face of one
                    // series and the lower face of the next series do this in StackedBlock.Draw,
                    // and their normals point opposite ways.
                    bool edgeEqual = true;
                    for( int i = 0; i < points2.Length && edgeEqual; i++ )
                    {
                        edgeEqual = ( points2[ i ] == points1[ i ] );
                    }

                    // For coincident faces the observer lies on opposite sides of the two. The
                    // face whose side test gives zero or positive for the observer goes first, and
                    // the other face is drawn over it.
                    if( edgeEqual && ( observerSign1 != observerSign2 ) )
                    {
                        if( observerSign1 >= 0 )
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }
                    }


                    // place1 is the side of s1's plane on which the first off-plane corner of s2
                    // lies, and place2 is the side of s2's plane for s1's corners. A value stays 0
                    // only when every tested corner lies in that plane.
                    int place1 = 0, place2 = 0;
                    int i11;


                    for( i11 = 0; i11 < points1.Length; i11++ )
                    {
                        place1 = s1.GetPointPlaceSign( points1[ i11 ] );
                        if( place1 != 0 )
                        {
                            break;
                        }
                    }
                    for( i11 = 0; i11 < points1.Length; i11++ )
                    {
                        place2 = s2.GetPointPlaceSign( points2[ i11 ] );
                        if( place2 != 0 )
                        {
                            break;
                        }
                    }


                    // d1 is -1 when s2 lies on the observer's side of s1, which puts s1 behind s2.
                    // d2 is -1 when s1 lies on the observer's side of s2.
                    float d1 = ( observerSign1 == place1 ) ? -1 : 1;
                    float d2 = ( observerSign2 == place2 ) ? -1 : 1;
                    // When the two tests agree, for example d1 = -1 and d2 = +1, the result
                    // follows d1 and s1 goes first. When both give the same value, the face with
                    // the smaller center Y is drawn first.
                    if( d1 + d2 == 0 )
                    {
                        return (int)d1;
                    }
                    else
                    {
                        return Math.Sign( s1.Center.Y - s2.Center.Y );
                    }

                }

                #endregion
            }


        }
        /// <summary>
        /// Class for draw 3d stacked bloc
        /// </summary>
        private sealed class StackedBlock
        {
            /// <summary>
            /// The slab between two adjacent categories holds the cumulative world Y boundaries at
            /// its left and right X. It draws its own layer faces and, when marked as an edge
            /// block, its end caps.
            /// </summary>
            private float leftX, rightX;
            /// <summary>
            /// The number of boundaries on each edge, one more than the number of series because
            /// index 0 is the baseline.
            /// </summary>
            private int seriesViewCount;
            private float[] leftYs;
            private float[] rightYs;
            private float width;
            private PointF center;

            /// <summary>
            /// End caps are drawn only when these flags are set; DrawStacked sets them on the first
            /// and last block.
            /// </summary>
            private bool isLeft = false;
            private bool isRight = false;

            /// <summary>
            /// Calculates block center
            /// </summary>
            public PointF Center
            {
                get
                {
                    return center;
                }
            }
            /// <summary>
            /// Set if block is left marginal
            /// </summary>
            public bool IsLeft
            {
                set
                {
                    this.isLeft = value;
                }
            }
            /// <summary>
            /// Set if block is right marginal
            /// </summary>
            public bool IsRight
            {
                set
                {
                    this.isRight = value;
                }
            }

            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="leftBound">Left block border</param>
            /// <param name="rightBound">Right block border</param>
            /// <param name="leftValues">Block points on left border</param>
            /// <param name="rightValues">Block points on right border</param>
            /// <param name="width">Block width</param>
            public StackedBlock( float leftBound, float rightBound, float[] leftValues, float[] rightValues, float width )
            {
                this.leftX = leftBound;
                this.rightX = rightBound;
                this.seriesViewCount = leftValues.Length;
                // Copies are kept, so later changes to the caller's row arrays do not reach the
                // block.
                this.leftYs = new float[ seriesViewCount ];
                this.rightYs = new float[ seriesViewCount ];
                leftValues.CopyTo( leftYs, 0 );
                rightValues.CopyTo( rightYs, 0 );
                this.width = width;

                // X is the midpoint of the two borders and is the only part the block comparer
                // reads. Y averages the baseline and the top boundary on the left edge.
                center = new PointF( ( leftX + rightX ) / 2, ( leftYs[ seriesViewCount - 1 ] + leftYs[ 0 ] ) / 2 );
            }

            /// <summary>
            /// Draws block
            /// </summary>
            /// <param name="device">Device to use</param>
            /// <param name="layer">Layer to use</param>
            public void Draw( Device device, ChartLayer layer )
            {
                // The plane that DrawStacked sets before calling supplies the axes and the Z of
                // the slab's front. The block must therefore be drawn while that plane is current.
                Vector3d origin = device.LastPlaneOrigin;
                Vector3d ox = device.LastPlaneOx;
                Vector3d oy = device.LastPlaneOy;
                Vector3d oz = device.LastPlaneOz;

                ArrayList sideColl = new ArrayList();

                // For each series i, this adds one face along its lower boundary (index i) and one
                // along its upper boundary (i + 1), both running back by width from origin.Z. The
                // upper face of series i and the lower face of series i + 1 cover the same
                // rectangle, and the side comparer resolves the pair.
                for( int i = 0; i < seriesViewCount - 1; i++ )
                {
                    SeriesStyleArea3D style = layer.SeriesViews[ i ].Style as SeriesStyleArea3D;

                    Vector3d o1 = ox * leftX + oy * leftYs[ i ] + oz * origin.Z;
                    Vector3d vX = ox * ( rightX - leftX ) + oy * ( rightYs[ i ] - leftYs[ i ] );
                    float lenX = vX.Length;
                    vX /= lenX;
                    // oz with length -width here and -oz with width in the second face cover the
                    // same depth range but give opposite normals.
                    sideColl.Add( new StackedBlockSide( o1, vX, oz, lenX, -width, style ) );

                    Vector3d o2 = ox * leftX + oy * leftYs[ i + 1 ] + oz * origin.Z;
                    Vector3d vX2 = ox * ( rightX - leftX ) + oy * ( rightYs[ i + 1 ] - leftYs[ i + 1 ] );
                    float lenX2 = vX2.Length;
                    vX2 /= lenX2;
                    sideColl.Add( new StackedBlockSide( o2, vX2, -oz, lenX2, width, style ) );
                }

                // Sorting puts the faces in painting order, so later faces cover earlier ones.
                sideColl.Sort( new StackedBlockSide.Comparer( device ) );

                using( new Device.StateKeeper( device ) )
                {

                    // Each flag is 1 when the cap plane faces the observer and 0 otherwise, and it
                    // is compared with the pass index j. A cap facing away is drawn in pass 0,
                    // before the layer faces; a cap facing the observer is drawn in pass 1, after
                    // them.
                    int isLeftFront = device.IsPlaneOrientedToObserver( origin + ox * leftX, oz, oy ) ? 1 : 0;
                    int isRightFront = device.IsPlaneOrientedToObserver( origin + ox * rightX, -oz, oy ) ? 1 : 0;

                    // Tests the baseline face at the left edge to choose the order in which the
                    // series' caps are drawn. With three series (seriesViewCount 4), true gives i
                    // = 0, 1, 2 and false gives i = 2, 1, 0.
                    bool isFirstFront = device.IsPlaneOrientedToObserver( origin + ox * leftX + oy * leftYs[ 0 ], ox, -oz );

                    int minI = isFirstFront ? 0 : seriesViewCount - 2;
                    int maxI = isFirstFront ? seriesViewCount - 1 : -1;
                    int vectI = isFirstFront ? +1 : -1;

                    for( int j = 0; j < 2; j++ )
                    {
                        for( int i = minI; i != maxI; i += vectI )
                        {
                            SeriesStyleArea3D style = (SeriesStyleArea3D)layer.SeriesViews[ i ].Style;

                            if( isLeft && ( j == isLeftFront ) )
                            {
                                PointF[] points = new PointF[] { new PointF( 0, leftYs[ i ] ),
                                                               new PointF( width, leftYs[ i ] ),
                                                               new PointF( width, leftYs[ i + 1 ] ),
                                                               new PointF( 0, leftYs[ i + 1 ] ) };

                                // The left cap lies in the plane X = leftX and runs from the back
                                // of the slab (-width along oz) forward by width. Its Y range is
                                // the boundaries of series i.
                                device.SetPlane( origin + ox * leftX + oz * ( -width ), oz, oy );
                                device.DrawPolygon( style.Backdrop.GraphicsBackdrop, points );
                                device.DrawPolyline( style.Line, points, true, false );

                            }
                            if( isRight && j == isRightFront )
                            {
                                PointF[] points = new PointF[] { new PointF( 0, rightYs[ i ] ),
                                                               new PointF( width, rightYs[ i ] ),
                                                               new PointF( width, rightYs[ i + 1 ] ),
                                                               new PointF( 0,rightYs[ i + 1 ] ) };

                                // The right cap starts at the front Z and runs along -oz, so it
                                // covers the same depth range as the left cap.
                                device.SetPlane( origin + ox * rightX, -oz, oy );
                                device.DrawPolygon( style.Backdrop.GraphicsBackdrop, points );
                                device.DrawPolyline( style.Line, points, true, false );

                            }
                        }
                        // The sorted layer faces are drawn once, between the back-facing caps and
                        // the front-facing caps.
                        if( j == 0 )
                        {
                            device.SetPlane( origin, ox, oy );
                            foreach( StackedBlockSide side in sideColl )
                            {
                                side.Draw( device );
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Compares two block taking into account observer point
            /// </summary>
            internal sealed class Comparer : IComparer
            {
                /// <summary>
                /// The comparer orders blocks by X distance from the observer, so the farthest
                /// block is drawn first.
                /// </summary>
                private readonly Vector3d observer;

                /// <summary>
                /// Initialize Comparer
                /// </summary>
                /// <param name="device">Device to use</param>
                public Comparer( Device device )
                {
                    observer = device.GetObserverPoint();
                    // In a left-handed world the observer's X and Y are swapped, because Compare
                    // reads only X.
                    if( device.IsLeftHandWorld )
                    {
                        float temp = observer.X;
                        observer.X = observer.Y;
                        observer.Y = temp;
                    }

                }

                #region IComparer Members
                /// <summary>
                /// See <see cref="IComparer.Compare"/> for details
                /// </summary>
                public int Compare( object x, object y )
                {
                    if( x == y )
                    {
                        return 0;
                    }

                    StackedBlock b1 = (StackedBlock)x;
                    StackedBlock b2 = (StackedBlock)y;


                    // Returns sign(|obs.X - b2.X| - |obs.X - b1.X|). If b1 is 50 away and b2 is 10
                    // away, the result is -1 and the farther b1 is drawn first; equal distances
                    // return 0.
                    double dx1 = Math.Abs( observer.X - b1.Center.X );
                    return Math.Sign( Math.Abs( observer.X - b2.Center.X ) - dx1 );
                }

                #endregion
            }
        }


        /// <summary>
        /// Builds the cumulative rows, markers and blocks, then draws the two outline faces and the
        /// blocks in an order chosen by which faces the observer sees.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        protected override void DrawStacked( Graphics.Device device, double[,] data, ref MarkerLayer markerLayer )
        {
            // collect and sort all sides to draw sides in correct order
            // diffrent blocks are sorted in x and all block sides are sorted in z

            CategoricalAxis axisX = Layer.AxisX as CategoricalAxis;
            NumericalAxis axisY = Layer.AxisY as NumericalAxis;

            int start, count;
            axisX.GetPointsRange( out start, out count );

            // xValues[i] is the middle of the axis bounds of point start + i; bounds 10 and 30
            // give 20.
            float[] xValues = new float[ count ];
            for( int i = 0; i < count; i++ )
            {
                float min, max;
                axisX.GetPointBounds( i + start, out min, out max );
                xValues[ i ] = ( min + max ) / 2;
            }

            // The slab depth is the first series' style width, capped by the layer's Z scale times
            // its Z depth. Every series uses this same depth.
            float width = Math.Min( ( Layer.SeriesViews[ 0 ].Style as SeriesStyleArea3D ).Width, Layer._zScaleFactor * Layer._zDepth );

            ArrayList sideColl = new ArrayList();

            int numSeries = data.GetLength( 0 );
            float[][] yValues = new float[ count ][];
            for( int i = 0; i < count; i++ )
            {
                // Each category has numSeries + 1 entries: the baseline plus one running total per
                // series.
                yValues[ i ] = new float[ numSeries + 1 ];
            }


            for( int i = 0; i < count; i++ )
            {
                // Row 0 is the world Y of value 0, and entry j+1 maps the total of series 0..j.
                // Negative values therefore stack downward from the previous top.
                yValues[ i ][ 0 ] = axisY.ToWorldFromValue( 0 );
                double total = 0;
                for( int j = 0; j < numSeries; j++ )
                {
                    total += data[ j, i ];
                    yValues[ i ][ j + 1 ] = axisY.ToWorldFromValue( total );
                    // Markers sit at the category center on the running-total boundary of each
                    // series.
                    markerLayer.PutMarkerPosition( j, i, new PointF( xValues[ i ], yValues[ i ][ j + 1 ] ) );
                }

                // A block spans categories i-1 and i, so there are count-1 blocks. Only the first
                // and last get end caps. With count == 2 the single block is marked left and right.
                if( i != 0 )
                {
                    StackedBlock block = new StackedBlock( xValues[ i - 1 ], xValues[ i ], yValues[ i - 1 ], yValues[ i ], width );
                    if( i == 1 )
                    {
                        block.IsLeft = true;
                    }
                    if( i == count - 1 )
                    {
                        block.IsRight = true;
                    }

                    sideColl.Add( block );
                }
            }
            Vector3d planeOrigin = device.LastPlaneOrigin;
            // Moves the plane forward by half the depth, so the slab spans Z from planeOrigin.Z -
            // width to planeOrigin.Z and is centered on the incoming plane's Z.
            planeOrigin.Z += width / 2;

            // The block comparer reads the observer point, and StackedBlock.Draw reads the last
            // plane's origin and axes. This SetPlane must therefore come before both.
            device.SetPlane( planeOrigin, axisX.AxisWorldVector, axisY.AxisWorldVector );
            sideColl.Sort( new StackedBlock.Comparer( device ) );

            Vector3d ox = device.LastPlaneOx;
            Vector3d oy = device.LastPlaneOy;
            Vector3d oz = device.LastPlaneOz;
            bool isPlaneFront = device.IsPlaneOrientedToObserver( planeOrigin, ox, oy );
            bool isPlaneBack = device.IsPlaneOrientedToObserver( planeOrigin + oz * ( -width ), ox, oy );
            // The face at planeOrigin - width * oz is always drawn before the blocks: in pass 0
            // when it faces the observer, otherwise at the start of pass 1. The face at
            // planeOrigin is drawn after the blocks only when it faces the observer.
            int backIndex = ( isPlaneFront ) ? 1 : 0;
            int frontIndex = ( isPlaneBack ) ? 0 : 1;

            PointsDescriptor points = new PointsDescriptor( xValues, yValues );

            for( int i = 0; i < 2; i++ )
            {
                if( i == frontIndex )
                {
                    device.SetPlane( planeOrigin + oz * ( -width ), ox, oy );
                    DrawMainSides( device, Layer, points );
                }
                if( i == 1 )
                {
                    // StackedBlock.Draw takes its origin and axes from this plane, so it must be
                    // set right before the blocks.
                    device.SetPlane( planeOrigin, ox, oy );
                    foreach( StackedBlock block in sideColl )
                    {
                        block.Draw( device, Layer );
                    }
                }
                if( i == backIndex )
                {
                    device.SetPlane( planeOrigin, ox, oy );
                    DrawMainSides( device, Layer, points );
                }
            }
            // Leaves the device on the axis vectors at the shifted origin after the plane changes
            // in the loop.
            device.SetPlane( planeOrigin, axisX.AxisWorldVector, axisY.AxisWorldVector );
        }

        /// <summary>
        /// Draws main 3d stacked sides
        /// </summary>
        /// <param name="device">Device to use</param>
        /// <param name="layer">Layer to use</param>
        /// <param name="points">Points desription</param>
        private void DrawMainSides( Device device, ChartLayer layer, PointsDescriptor points )
        {
            // Each series is drawn as one closed polygon between its lower and upper boundary
            // rows.
            float[] xValues = points.XValues;
            float[][] yValues = points.YValues;
            int count = points.PointCount;
            int numSeries = points.SeriesCount;
            // Indices 0 to count - 1 follow the lower boundary from left to right, and the rest
            // follow the upper boundary from right to left. With count 3, points 0, 1 and 2 hold
            // row si and points 5, 4 and 3 hold row si + 1. The same array is refilled for each
            // series.
            PointF[] pointsToDraw = new PointF[ 2 * count ];

            for( int si = 0; si < numSeries; si++ )
            {
                for( int pi = 0; pi < count; pi++ )
                {
                    pointsToDraw[ pi ].X = xValues[ pi ];
                    pointsToDraw[ pi ].Y = yValues[ pi ][ si ];

                    pointsToDraw[ 2 * count - 1 - pi ].X = xValues[ pi ];
                    pointsToDraw[ 2 * count - 1 - pi ].Y = yValues[ pi ][ si + 1 ];
                }

                SeriesStyleArea3D style = layer.SeriesViews[ si ].Style as SeriesStyleArea3D;
                // A series whose style is not SeriesStyleArea3D gets no outline face.
                if( style != null )
                {
                    device.DrawPolygon( style.Backdrop.GraphicsBackdrop, pointsToDraw );
                    device.DrawPolyline( style.Line, pointsToDraw, true );
                }
            }
        }

        /// <summary>
        /// Bundles the category X positions and the cumulative Y rows that DrawMainSides reads.
        /// </summary>
        private sealed class PointsDescriptor
        {
            private float[] xValues;
            private float[][] yValues;
            public PointsDescriptor( float[] xValues, float[][] yValues )
            {
                this.xValues = xValues;
                this.yValues = yValues;
            }
            public int PointCount
            {
                get
                {
                    // Null X values report zero points.
                    if( xValues == null )
                    {
                        return 0;
                    }
                    else
                    {
                        return xValues.Length;
                    }
                }
            }
            public int SeriesCount
            {
                get
                {
                    if( yValues.Length == 0 )
                    {
                        return 0;
                    }
                    // Subtracts the baseline entry, so a row of length numSeries + 1 reports
                    // numSeries.
                    return yValues[ 0 ].Length - 1;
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
        }

    }

    /// <summary>
    /// Summary description for StackedArea3D100Pct.
    /// </summary>
    internal sealed class StackedArea3D100Pct : StackedArea3D
    {
        /// <summary>
        /// The percentage form differs from StackedArea3D only in the flag passed to the base.
        /// </summary>
        public StackedArea3D100Pct( ChartLayer layer )
            : base( layer, true )
        {

        }
    }
}
