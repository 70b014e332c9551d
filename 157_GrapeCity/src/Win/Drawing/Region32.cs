using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using GrapeCity.Win.Drawing.Win32;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace GrapeCity.Win.Drawing
{
	#region Region32

    /// <summary>
    /// Defines the interior of a System.Drawing.Graphics shape. This class cannot be inherited.
    /// </summary>
    [Serializable]
    internal sealed partial class Region32 : GdiBase, ISerializable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new Region32.
        /// </summary>
        public Region32()
            : this( Rectangle.Empty )
        {
        }

        /// <summary>
        /// Initializes a new Region32 from the specified Rectangle structure.
        /// </summary>
        public Region32( Rectangle rect )
        {
            IntPtr hRegion = CreateFromRect( rect );

            if( hRegion == IntPtr.Zero )
                throw new OutOfMemoryException();

            this.SetNative( hRegion );
        }

        /// <summary>
        /// Initializes a new Region32 from the specified IntPtr handle to a Windows region.
        /// </summary>
        public Region32( IntPtr region )
        {
            // The given handle is copied into a fresh region, so this object owns its own handle
            // and the caller keeps ownership of theirs.
            IntPtr hRegion = NativeMethods.CreateRectRgn( 0, 0, 0, 0 );
            // The result of CombineRgn is not checked here.
            NativeMethods.CombineRgn( hRegion, region, IntPtr.Zero, RGN_COMBINE.RGN_COPY );
            this.SetNative( hRegion );
        }

      
        /// <summary>
        /// Initializes a new Region32 from the specified array of Point structures that make up the new Region32 and specifies the fill mode for the region.
        /// </summary>
        /// <param name="pts">The points that make up the region.</param>
        /// <param name="nonZero">delegates filling or not enclosed region.</param>
        public Region32( Point[] pts, bool nonZero )
        {
            var points = new POINT[pts.Length];
            for( int i = 0; i < pts.Length; i++ )
            {
                points[i] = new POINT( pts[i].X, pts[i].Y );
            }

            // The ALTERNATE and WINDING fill modes are chosen in the reverse sense of the nonZero
            // flag name. CreatePieRegion passes true, which gives ALTERNATE.
            IntPtr hRegion = NativeMethods.CreatePolygonRgn( points, points.Length, nonZero ? AlternateMode.ALTERNATE : AlternateMode.WINDING );

            if( hRegion == IntPtr.Zero )
            {
                throw new OutOfMemoryException();
            }

            this.SetNative( hRegion );
        }

        #endregion

        #region Methods
        /// <summary>
        /// Combines this Region with the specified structure in copy mode, which leaves it unchanged.
        /// </summary>
        public void Complement( RectangleF rect )
        {
            this.Complement( Rectangle.Round( rect ) );
        }
        
        /// <summary>
        /// Combines this Region with the specified structure in copy mode, which leaves it unchanged.
        /// </summary>
        public void Complement( Rectangle rect )
        {
            CombineRegion( rect, RGN_COMBINE.RGN_COPY );
        }

        /// <summary>
        /// Combines this Region with the specified structure in copy mode, which leaves it unchanged.
        /// </summary>
        public void Complement( Region32 region )
        {
            CombineRegion( region.Handle, RGN_COMBINE.RGN_COPY );
        }

        /// <summary>
        /// Updates this Region to the intersection of itself and the specified structure.
        /// </summary>
        public void Intersect( RectangleF rect )
        {
            this.Intersect( Rectangle.Round( rect ) );
        }

        /// <summary>
        /// Updates this Region to the intersection of itself and the specified structure.
        /// </summary>
        public void Intersect( Rectangle rect )
        {
            CombineRegion( rect, RGN_COMBINE.RGN_AND );
        }

        /// <summary>
        /// Updates this Region to the intersection of itself and the specified structure.
        /// </summary>
        public void Intersect( Region32 region )
        {
            CombineRegion( region.Handle, RGN_COMBINE.RGN_AND );
        }

        /// <summary>
        /// Updates this Region to the portion of its interior that does not intersect with the specified structure.
        /// </summary>
        public void Exclude( RectangleF rect )
        {
            this.Exclude( Rectangle.Round( rect ) );
        }

        /// <summary>
        /// Updates this Region to the portion of its interior that does not intersect with the specified structure.
        /// </summary>
        public void Exclude( Rectangle rect )
        {
            CombineRegion( rect, RGN_COMBINE.RGN_DIFF );
        }

        /// <summary>
        /// Updates this Region to the portion of its interior that does not intersect with the specified structure.
        /// </summary>
        public void Exclude( Region32 region )
        {
            CombineRegion( region.Handle, RGN_COMBINE.RGN_DIFF );
        }

        /// <summary>
        /// Updates this Region to the union of itself and the specified structure.
        /// </summary>
        public void Union( RectangleF rect )
        {
            this.Union( Rectangle.Round( rect ) );
        }


        /// <summary>
        /// Updates this Region to the union of itself and the specified structure.
        /// </summary>
        public void Union( Rectangle rect )
        {
            CombineRegion( rect, RGN_COMBINE.RGN_OR );
        }

        /// <summary>
        /// Updates this Region to the union of itself and the specified structure.
        /// </summary>
        public void Union( Region32 region )
        {
            CombineRegion( region.Handle, RGN_COMBINE.RGN_OR );
        }


        /// <summary>
        /// Updates this Region to the union minus intersection of itself with the specified structure.
        /// </summary>
        public void Xor( RectangleF rect )
        {
            this.Xor( Rectangle.Round( rect ) );
        }

        /// <summary>
        /// Updates this Region to the union minus intersection of itself with the specified structure.
        /// </summary>
        public void Xor( Rectangle rect )
        {
            CombineRegion( rect, RGN_COMBINE.RGN_XOR );
        }

        /// <summary>
        /// Updates this Region to the union minus intersection of itself with the specified structure.
        /// </summary>
        public void Xor( Region32 region )
        {
            CombineRegion( region.Handle, RGN_COMBINE.RGN_XOR );
        }


        /// <summary>
        /// Tests whether the specified point is contained within this Region32, using the default coordinates.
        /// </summary>
        /// <param name="point">The System.Drawing.Point structure to test.</param>
        /// <returns>True if the specified point is contained within this Region; otherwise, false.</returns>
        public bool IsVisible( PointF point )
        {
            return this.IsVisible( Point.Round( point ) );
        }

        /// <summary>
        /// Tests whether the specified point is contained within this Region32, using the default coordinates.
        /// </summary>
        /// <param name="point">The System.Drawing.Point structure to test.</param>
        /// <returns>True if the specified point is contained within this Region; otherwise, false.</returns>
        public bool IsVisible( Point point )
        {
            return NativeMethods.PtInRegion( this.Handle, point.X, point.Y );
        }

        /// <summary>
        /// Indicates whether the specified point is contained within this Region32.
        /// </summary>
        /// <param name="x">The x-coordinate of the point to test.</param>
        /// <param name="y">The Y-coordinate of the point to test.</param>
        /// <returns>True if the specified point is contained within this Region; otherwise, false.</returns>
        public bool IsVisible( int x, int y )
        {
            return NativeMethods.PtInRegion( this.Handle, x, y );
        }

        /// <summary>
        /// Tests whether any portion of the specified rectangle is contained within this Region32, using default coordinates.
        /// </summary>
        /// <param name="rect">The System.Drawing.Rectangle to test.</param>
        /// <returns>True if any portion of the specified rectangle is contained within this Region; otherwise, false.</returns>
        public bool IsVisible( RectangleF rect )
        {
            return this.IsVisible( Rectangle.Round( rect ) );
        }

        /// <summary>
        /// Tests whether any portion of the specified rectangle is contained within this Region32, using default coordinates.
        /// </summary>
        /// <param name="rect">The System.Drawing.Rectangle to test.</param>
        /// <returns>True if any portion of the specified rectangle is contained within this Region; otherwise, false.</returns>
        public bool IsVisible( Rectangle rect )
        {
            return this.IsVisible( rect.Left, rect.Top, rect.Right, rect.Bottom );
        }

        /// <summary>
        /// Indicates whether any portion of a rectangle must be drawn.
        /// </summary>
        /// <param name="left">The x-coordinate of the left side of the rectangle to test.</param>
        /// <param name="top">The top of the rectangle to test.</param>
        /// <param name="right">The x-coordinate of the right side of the rectangle to test.</param>
        /// <param name="bottom">The bottom of the rectangle to test.</param>
        /// <returns>True if any portion of the specified rectangle is contained within the Region; otherwise, false.</returns>
        public bool IsVisible( int left, int top, int right, int bottom )
        {
            RECT r = new RECT( left, top, right, bottom );
            return NativeMethods.RectInRegion( Handle, ref r );
        }

        /// <summary>
        /// Tests whether this Region32 has an empty interior.
        /// </summary>
        public bool IsEmpty()
        {
            // A region counts as empty when its bounds equal Rectangle.Empty, which only happens
            // when GetBounds sees a null region.
            return this.GetBounds() == Rectangle.Empty;
        }

        /// <summary>
        /// Sets this Region32 to an empty interior.
        /// </summary>
        public void MakeEmpty()
        {
            this.SetNative( CreateFromRect( Rectangle.Empty ) );
        }

        /// <summary>
        /// Gets a structure that represents a rectangle that bounds this Region32 on the drawing surface of a System.Drawing.Graphics object.
        /// </summary>
        /// <returns>A Rectangle structure that represents a bounding rectangle for this Region.</returns>
        public Rectangle GetBounds()
        {
            RECT r = new RECT();
            // In GetRgnBox, a return value of 1 means NULLREGION, so an empty region reports
            // Rectangle.Empty rather than a box built from stale values.
            if( 1 == NativeMethods.GetRgnBox( Handle, ref r ) )
                return Rectangle.Empty;
            else
                return Rectangle.FromLTRB( r.Left, r.Top, r.Right, r.Bottom );
        }

        /// <summary>
        /// Returns an array of Rectangle structures that approximate this Region.
        /// </summary>
        /// <returns>A rectangle array that approximates this Region.</returns>
        public Rectangle[] GetRegionScans()
        {
            // The buffer is an RGNDATAHEADER followed by header.Count RECT entries. The pin keeps
            // the array in place while the code walks raw pointers through it.
            byte[] rgnData = GetRegionData();
            GCHandle h = GCHandle.Alloc( rgnData, GCHandleType.Pinned );
            RGNDATAHEADER header = new RGNDATAHEADER();
            IntPtr rgnDataPtr = h.AddrOfPinnedObject();
            header = (RGNDATAHEADER)Marshal.PtrToStructure( rgnDataPtr, typeof( RGNDATAHEADER ) );
            Rectangle[] rectangles = new Rectangle[header.Count];
            IntPtr p = (IntPtr)( (long)rgnDataPtr + Marshal.SizeOf( typeof( RGNDATAHEADER ) ) );
            for( int i = 0; i < header.Count; i++ )
            {
                RECT r = new RECT();
                r = (RECT)Marshal.PtrToStructure( p, typeof( RECT ) );
                // RECT stores right and bottom edges, so width and height are the differences.
                // Example: 10,20,30,50 becomes a rectangle 20 wide and 30 high.
                rectangles[i] = new Rectangle( r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top );
                p = (IntPtr)( (long)p + Marshal.SizeOf( typeof( RECT ) ) );
            }
            // The handle must be freed, or the array stays pinned for the life of the process. An
            // exception inside the loop would skip this step.
            h.Free();
            return rectangles;
        }


        /// <summary>
        /// Transforms this Region32 by the specified context.
        /// </summary>
        /// <param name="graphics">A Graphics32 object containing the context information you want to apply to the Region.</param>
        public void Transform( Graphics32 graphics )
        {
            POINT pt = new POINT();
            NativeMethods.GetWindowOrgEx( graphics.Hdc, ref pt );
            // Only the window origin of the device context is applied. Any scaling or rotation in
            // the context is ignored.
            this.Translate( -pt.X, -pt.Y );
        }

        /// <summary>
        /// Transforms this Region32 by the specified System.Drawing.Drawing2D.Matrix.
        /// </summary>
        /// <param name="matrix">A System.Drawing.Drawing2D.Matrix object that represents the transformation matrix.</param>
        public void Transform( Matrix matrix )
        {
            if( null != matrix )
                this.Translate( (int)matrix.OffsetX, (int)matrix.OffsetY );
        }

        /// <summary>
        /// Offsets the coordinates of this Region32 by the specified amount.
        /// </summary>
        /// <param name="dx">The amount to offset this Region.</param>
        /// <param name="dy">The amount to offset this Region.</param>
        public void Translate( int dx, int dy )
        {
            // OffsetRgn returns 0 on failure, and that failure is reported as an out-of-memory
            // error.
            if( NativeMethods.OffsetRgn( Handle, dx, dy ) == 0 ) throw new OutOfMemoryException();
        }

        /// <summary>
        /// Tests whether a specified Region32 object is identical to this Region32 on the drawing surface of a Graphics object.
        /// </summary>
        /// <param name="region">The Region to test.</param>
        /// <returns>True if the specified Region is identical to this Region; otherwise, false.</returns>
        public bool Equals( Region32 region )
        {
            if( null == region ) throw new NullReferenceException();
            return NativeMethods.EqualRgn( region.Handle, Handle );
        }

        /// <summary>
        /// Converts this Region32 into a System.Drawing.Region.
        /// </summary>
        public System.Drawing.Region ToRegion()
        {
            // FromHrgn is given this region's handle, and this object keeps ownership of it.
            return System.Drawing.Region.FromHrgn( Handle );
        }

        /// <summary>
        /// Creates a new Region copying the data from an existing Region.
        /// </summary>
        /// <returns>An instance of Region with the same data as the current Region.</returns>
        public override object Clone()
        {
            return new Region32( Handle );
        }

        #endregion

        #region Serialization

        /// <summary>
        /// An empty or missing data array leaves the object with no native region set.
        /// </summary>
        private Region32( SerializationInfo info, StreamingContext context )
        {
            // The key must match the one written in GetObjectData.
            byte[] data = (byte[])info.GetValue( "rgn32data", typeof( System.Array ) );
            if( data != null && data.Length != 0 )
            {
                SetNative( CreateRegion( data ) );
            }
        }

        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
        {
            byte[] data = GetRegionData();
            info.AddValue( "rgn32data", data, typeof( System.Array ) );
        }

        #endregion

        #region Conversion Operators

        /// <summary>
        /// Converts a Win32 Hrgn type to a Region32.
        /// </summary>
        public static implicit operator Region32( IntPtr hregion )
        {
            if( hregion == IntPtr.Zero ) throw new NullReferenceException();
            return new Region32( hregion );
        }

        /// <summary>
        /// Converts a System.Drawing.Region to a Region32.
        /// </summary>
        public static implicit operator Region32( System.Drawing.Region region )
        {
            if( null == region ) throw new NullReferenceException();
            // GetHrgn needs a Graphics object, so a 1x1 bitmap supplies one. The region's
            // coordinates are taken as they are, in world space.
            Bitmap b = new Bitmap( 1, 1 );
            using( Graphics graphics = Graphics.FromImage( b ) )
            {
                IntPtr hregion = region.GetHrgn( graphics );
                Region32 rgn32 = new Region32( hregion );
                // The Region32 constructor copies the handle, so the temporary one from GetHrgn
                // can be deleted right away.
                NativeMethods.DeleteObject( hregion );
                b.Dispose();
                graphics.Dispose();
                return rgn32;
            }
        }

        /// <summary>
        /// Converts a Region32 to a System.Drawing.Region.
        /// </summary>
        public static implicit operator System.Drawing.Region( Region32 region )
        {
            if( region == null )
                throw new NullReferenceException();

            return Region.FromHrgn( region.Handle );
        }


        #endregion

        #region private methods

        private IntPtr CreateFromRect( Rectangle rect )
        {
            IntPtr hRegion = NativeMethods.CreateRectRgn( rect.Left, rect.Top, rect.Right, rect.Bottom );
            if( hRegion == IntPtr.Zero )
                throw new OutOfMemoryException();

            return hRegion;
        }

        private IntPtr CreateRegion( byte[] data )
        {
            if( data == null || data.Length == 0 ) throw new ArgumentNullException();

            GCHandle h = GCHandle.Alloc( data, GCHandleType.Pinned );
            IntPtr p = h.AddrOfPinnedObject();
            // The first argument is zero, so no transform is applied to the region data.
            IntPtr hRegion = NativeMethods.ExtCreateRegion( IntPtr.Zero, data.Length, p );
            h.Free();

            if( hRegion == IntPtr.Zero ) throw new OutOfMemoryException();

            return hRegion;
        }

        private byte[] GetRegionData()
        {
            // The first call with a null buffer only returns the size needed. The second call
            // fills the buffer and must report the same size.
            int size = NativeMethods.GetRegionData( Handle, 0, null );
            byte[] rgnData = new byte[size];
            if( size != NativeMethods.GetRegionData( Handle, size, rgnData ) )
                throw new OutOfMemoryException();

            return rgnData;
        }

        private void CombineRegion( IntPtr rgn, RGN_COMBINE mode )
        {
            // Copy mode returns early, so the Complement overloads never change this region.
            if( mode == RGN_COMBINE.RGN_COPY ) return;

            // If the operand equals this region, the native combine is skipped. The implicit
            // conversion here builds a temporary Region32 that is disposed right after the test.
            var operand = (Region32)rgn;
            var same = this.Equals( operand );
            operand.Dispose();
            if( !same )
            {
                // The handle is passed as both destination and first source, so the result
                // replaces this region in place.
                var result = NativeMethods.CombineRgn( Handle, Handle, rgn, mode );
                if( result == 0 ) throw new OutOfMemoryException();
            }
        }

        #endregion

        #region static methods
        public static Region32 CreateEllipseRegion( Rectangle rect )
        {
            var r = new RECT( rect );
            var hRegion = NativeMethods.CreateEllipticRgnIndirect( ref r );
            var ellipse = new Region32( hRegion );
            NativeMethods.DeleteObject( hRegion );
            return ellipse;
        }

        /// <summary>
        /// Builds a pie slice by intersecting the ellipse inscribed in rect with a polygon fan from
        /// the centre. Angles are in radians, not degrees, and measured from the positive x-axis
        /// with y growing downward. Example: rect 0,0,100,100, startAngle 0, angle PI/2 gives the
        /// quarter of the circle between the right edge midpoint and the bottom edge midpoint.
        /// </summary>
        public static Region32 CreatePieRegion( Rectangle rect , float startAngle , float angle )
        {
            // 準備
            var region = CreateEllipseRegion( rect ) ;
            const float D360 = (float)Math.PI * 2;

            // A sweep of a full turn or more in either direction needs no clipping, so the whole
            // ellipse is returned unchanged.
            if ( D360 <= Math.Abs( angle ) )
            {
                return region;
            }

            // Both ends are folded into the range 0 to 2*PI, because the C# % operator keeps the
            // sign of the dividend. Example: -PI/2 becomes 3*PI/2.
            startAngle %= D360;
            if ( startAngle < 0f )
                startAngle += D360;
            var startAngleEnd = ( startAngle + angle ) % D360;
            if ( startAngleEnd < 0f )
                startAngleEnd += D360;

            var pointList = new List<PointF>();
            var xh = rect.Width / 2f;
            var yh = rect.Height / 2f;
            var p0 = new PointF(  rect.X + xh , rect.Y + yh );
            pointList.Add( p0 );

            // The odd slots hold the four rectangle corners in sweep order: bottom-right,
            // bottom-left, top-left, top-right. The even slots are placeholders, so an index from
            // GetPart can address this array directly. Only odd indices are ever added to the
            // polygon.
            var rarx = new[]
            {
                PointF.Empty ,
                new PointF( p0.X + xh , p0.Y + yh )
                , PointF.Empty                
                , new PointF( p0.X - xh , p0.Y + yh )
                , PointF.Empty                
                , new PointF( p0.X - xh , p0.Y - yh )
                , PointF.Empty
                , new PointF( p0.X + xh , p0.Y - yh )
            };

            // Each part number says which rectangle edge the ray at that angle crosses. Even
            // values 0, 2, 4 and 6 mean the right, bottom, left and top edge. Odd values 1, 3, 5
            // and 7 mean the ray hits exactly the corner at that index in the corner array.
            var part1 = GetPart( rect , startAngle );
            var part2 = GetPart( rect , startAngleEnd );

            // When the sweep is negative, the two ends are swapped, so the polygon is always
            // walked from the lower part index to the higher one.
            if ( 0 > angle )  // 逆回転
            {
                var pTmp = part2;
                part2 = part1;
                part1 = pTmp;
                var aTmp = startAngleEnd;
                startAngleEnd = startAngle;
                startAngle = aTmp;
            }

            // This adds the point where the start ray meets its edge. On the right and left edges
            // the y offset is tan(angle)*xh. On the bottom and top edges the x offset is
            // cot(angle)*yh. An odd part adds nothing here, because the corner itself is picked up
            // from the corner array below.
            switch ( part1 )
            {
                case 0:
                    // Example: with xh = 50 and startAngle PI/8, tan is about 0.414, so the point
                    // lies about 20.7 px below the centre on the right edge.
                    pointList.Add( new PointF( p0.X + xh , p0.Y + (float)(Math.Tan( startAngle ) * xh ) ) );
                    break;
                case 2:
                    pointList.Add( new PointF( p0.X + (float)(( Math.Cos( startAngle ) / Math.Sin( startAngle ) ) * yh ) , p0.Y + yh ) );
                    break;
                case 4:
                    pointList.Add( new PointF( p0.X - xh , p0.Y - (float)(Math.Tan( startAngle ) * xh ) ) );
                    break;
                case 6:
                    pointList.Add( new PointF( p0.X - (float)(( Math.Cos( startAngle ) / Math.Sin( startAngle ) ) * yh ) , p0.Y - yh ) );
                    break;
            }

            // part1とpart2が同じ場合
            if ( part1 == part2 )
            {
                // When both ends fall on the same edge, a sweep under PI stays on that edge and
                // needs at most the one corner it touches. A larger sweep wraps the whole way
                // round, from part1 to the end of the array and then from the start up to part2.
                if ( angle < Math.PI )
                {
                    if ( part1 % 2 != 0 )
                        pointList.Add( rarx[part1] );
                }
                else
                {
                    for ( var i = part1 ; i < rarx.Length ; i++ )
                    {
                        if ( i % 2 != 0 )
                            pointList.Add( rarx[i] );
                    }
                    // The bound here is i < part2, while the part1 < part2 and wrap-around
                    // branches below use i <= part2.
                    for ( var i = 0 ; i < part2 ; i++ )
                    {
                        if ( i % 2 != 0 )
                            pointList.Add( rarx[i] );
                    }
                }
            }
            else if ( part1 < part2 )
            {
                for ( var i = part1 ; i <= part2 ; i++ )
                {
                    if ( i % 2 != 0 )
                        pointList.Add( rarx[i] );
                }
            }
            else
            {
                for ( var i = part1 ; i < rarx.Length ; i++ )
                {
                    if ( i % 2 != 0 )
                        pointList.Add( rarx[i] );
                }
                for ( var i = 0 ; i <= part2 ; i++ )
                {
                    if ( i % 2 != 0 )
                        pointList.Add( rarx[i] );
                }
            }

            // This is the end-ray counterpart of the switch above. It closes the fan on the edge
            // where the sweep ends.
            switch ( part2 )  // part と 同じ象限じゃない
            {
                case 0:
                    pointList.Add( new PointF( p0.X + xh , p0.Y + (float)( Math.Tan( startAngleEnd ) * xh ) ) );
                    break;
                case 2:
                    pointList.Add( new PointF( p0.X + (float)( ( Math.Cos( startAngleEnd ) / Math.Sin( startAngleEnd ) ) * yh ) , p0.Y + yh ) );
                    break;
                case 4:
                    pointList.Add( new PointF( p0.X - xh , p0.Y - (float)( Math.Tan( startAngleEnd ) * xh ) ) );
                    break;
                case 6:
                    pointList.Add( new PointF( p0.X - (float)( ( Math.Cos( startAngleEnd ) / Math.Sin( startAngleEnd ) ) * yh ) , p0.Y - yh ) );
                    break;
            }

            var points = new Point[pointList.Count];
            for ( var i = 0 ; i < pointList.Count ; i++ )
            {
                // The casts truncate toward zero rather than round, so vertices can move up to one
                // pixel toward zero. The ellipse intersection below hides most of this.
                points[i] = new Point( (int)pointList[i].X , (int)pointList[i].Y );
            }

            // The polygon only has to cover the wedge, because intersecting it with the ellipse
            // trims it to the curved slice.
            var region2 = new Region32( points , true );
            region.Intersect( region2 );
            // region2 is a temporary region and is released at once. The intersection result stays
            // in region's own handle.
            region2.Dispose();

            return region;
        }
        // 象限
        static int GetPart( Rectangle rect , float angle )
        {
            const float D360 = (float)Math.PI * 2;
            const float D180 = (float)Math.PI;

            angle %= D360;
            if ( 0 > angle )
                angle += D360;


            var xh = rect.Width / 2f;
            var yh = rect.Height / 2f;

            // A zero-width rect would divide by zero, so it gets nD0 = 0, which means every angle
            // falls on the bottom or top edge.
            var nD0 = 0.0f == xh ? 0.0f : (float)Math.Atan( yh / xh );

            if ( angle < nD0 )  // 1象限
            {
                return 0;
            }
            else if ( angle == nD0 )
            {
                return 1;
            }
            else if ( angle > nD0 && angle < D180 - nD0 ) // 2象限
            {
                return 2;
            }
            else if ( angle == D180 - nD0 )
            {
                return 3;
            }
            else if ( angle > D180 - nD0 && angle < D180 + nD0 ) // 3象限
            {
                return 4;
            }
            else if ( angle == D180 + nD0 )
            {
                return 5;
            }
            else if ( angle > D180 + nD0 && angle < D360 - nD0 ) // 4象限
            {
                return 6;
            }
            else if ( angle == D360 - nD0 )
            {
                return 7;
            }
            // Angles that fall between D360 - nD0 and 2*PI wrap back to the right edge, part 0.
            return 0;
        }
        #endregion
    }

	#endregion
}
