using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Describes the interior of a shape through a native region handle.
/// </summary>
internal sealed partial class GdiRegion : FontBase
{
    private const int RgnAnd = 1;
    private const int RgnOr = 2;
    private const int RgnXor = 3;
    private const int RgnDiff = 4;
    private const int RgnCopy = 5;

    private Matrix2D transform;

    /// <summary>
    /// Represents a blank region.
    /// </summary>
    public GdiRegion() : this(Rectangle.Empty)
    {
    }

    /// <summary>
    /// Initializes a new region with the interior of the specified rectangle.
    /// </summary>
    public GdiRegion(Rectangle rect)
    {
        IntPtr self = CreateRectangleHandle(rect);
        if (self == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        Handle = self;
    }

    /// <summary>
    /// Constructor for creating a region from region data.
    /// </summary>
    public GdiRegion(ByteBlob rgnData)
    {
        if (rgnData == null)
        {
            throw new ArgumentNullException();
        }

        GCHandle pin = GCHandle.Alloc(rgnData.Data, GCHandleType.Pinned);
        IntPtr ptr = pin.AddrOfPinnedObject();
        // The byte array stays pinned only for this call, because ExtCreateRegion reads from its
        // address; it is unpinned right after.
        IntPtr self = NativeMethods.ExtCreateRegion(0, rgnData.Data.Length, ptr);
        pin.Free();

        if (self == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        Handle = self;
    }

    /// <summary>
    /// internal constructor which takes pointer
    /// </summary>
    internal GdiRegion(IntPtr ptr)
    {
        Handle = ptr;
    }

    /// <summary>
    /// Create region handle from rectangle
    /// </summary>
    private IntPtr CreateRectangleHandle(Rectangle rect)
    {
        IntPtr result = NativeMethods.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
        if (result == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return result;
    }

    /// <summary>
    /// Creates the data that describes this region.
    /// </summary>
    public ByteBlob GetRegionData()
    {
        // The first call with a null buffer returns the required size, and the second call fills a
        // buffer of exactly that size.
        int size = NativeMethods.GetRegionData(Handle, 0, null);
        byte[] data = new byte[size];
        // A second result that differs from the first size means the data was not fully copied.
        if (size != NativeMethods.GetRegionData(Handle, size, data))
        {
            throw new OutOfMemoryException();
        }

        return new ByteBlob(data);
    }

    /// <summary>
    /// Gets a rectangle that bounds the interior of this region.
    /// </summary>
    public Rectangle GetBounds()
    {
        NativeStructs.RECT r;

        r = default(NativeStructs.RECT);
        // GetRgnBox returns 1 for a region with no interior, which maps to an empty rectangle
        // here.
        if (1 == NativeMethods.GetRgnBox(Handle, ref r))
        {
            return Rectangle.Empty;
        }

        return Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom);
    }

    /// <summary>
    /// Combines the other handle into this one in place, with this handle as both destination and
    /// first source.
    /// </summary>
    private void Combine(IntPtr regionHandle2, int operation)
    {
        // replace
        if (operation == RgnCopy)
        {
            if (NativeMethods.CombineRgn(Handle, regionHandle2, IntPtr.Zero, RgnCopy) == 0)
            {
                throw new FontCreationException();
            }

            return;
        }

        // The native combine is skipped when the other handle equals this object by Equals.
        if (!Equals(regionHandle2) &&
            NativeMethods.CombineRgn(Handle, Handle, regionHandle2, operation) == 0)
        {
            throw new FontCreationException();
        }
    }

    /// <summary>
    /// Replaces the contents of this region with the contents of the specified rectangle.
    /// </summary>
    public void Replace(Rectangle rect)
    {
        CombineRectangle(rect, RgnCopy);
    }

    /// <summary>
    /// Replaces the contents of this region with the contents of the specified region.
    /// </summary>
    public void Replace(GdiRegion region)
    {
        Combine(region.Handle, RgnCopy);
    }

    /// <summary>
    /// Updates this region to the intersection of itself with the specified rectangle.
    /// </summary>
    public void Intersect(Rectangle rect)
    {
        CombineRectangle(rect, RgnAnd);
    }

    /// <summary>
    /// Updates this region to the intersection of itself with the specified region.
    /// </summary>
    public void Intersect(GdiRegion region)
    {
        Combine(region.Handle, RgnAnd);
    }

    /// <summary>
    /// Updates this region to the portion of itself that lies outside the specified rectangle.
    /// </summary>
    public void Exclude(Rectangle rect)
    {
        CombineRectangle(rect, RgnDiff);
    }

    /// <summary>
    /// Updates this region to the portion of itself that lies outside the specified region.
    /// </summary>
    public void Exclude(GdiRegion region)
    {
        Combine(region.Handle, RgnDiff);
    }

    /// <summary>
    /// Updates this region to the union of itself and the specified rectangle.
    /// </summary>
    public void Union(Rectangle rect)
    {
        CombineRectangle(rect, RgnOr);
    }

    /// <summary>
    /// Updates this region to the union of itself and the specified region.
    /// </summary>
    public void Union(GdiRegion region)
    {
        Combine(region.Handle, RgnOr);
    }

    /// <summary>
    /// Updates this region to the combination of itself and the specified rectangle,
    /// but does not include the intersection of the two.
    /// </summary>
    public void Xor(Rectangle rect)
    {
        CombineRectangle(rect, RgnXor);
    }

    /// <summary>
    /// Updates this region to the combination of itself and the specified region,
    /// but does not include the intersection of the two.
    /// </summary>
    public void Xor(GdiRegion region)
    {
        Combine(region.Handle, RgnXor);
    }

    /// <summary>
    /// Determines whether the specified point is contained within this region.
    /// </summary>
    public bool ContainsPoint(Point point)
    {
        return NativeMethods.PtInRegion(Handle, point.X, point.Y);
    }

    /// <summary>
    /// Determines whether any part of the specified rectangle is within this region.
    /// </summary>
    public bool ContainsRectangle(Rectangle rect)
    {
        NativeStructs.RECT r = new NativeStructs.RECT(rect);
        return NativeMethods.RectInRegion(Handle, ref r);
    }

    /// <summary>
    /// Gets a value indicating whether this region has an empty interior.
    /// </summary>
    public bool IsEmpty()
    {
        // Emptiness is judged by the bounding box, so it depends on GetBounds returning
        // Rectangle.Empty for an empty region.
        return this.GetBounds() == Rectangle.Empty;
    }

    /// <summary>
    /// Replaces the handle with a new empty region.
    /// </summary>
    public void Reset()
    {
        // The old handle is replaced without being released here, so whoever holds it stays
        // responsible for it.
        Handle = CreateRectangleHandle(Rectangle.Empty);
    }

    public void Translate(int dx, int dy)
    {
        if (NativeMethods.OffsetRgn(Handle, dx, dy) == 0)
        {
            throw new FontCreationException();
        }
    }

    /// <summary>
    /// Determines whether the interior of this region is equal to the interior of the specified region.
    /// </summary>
    public bool EqualsRegion(GdiRegion region)
    {
        if (region == null)
        {
            // A null argument raises NullReferenceException here, not ArgumentNullException.
            throw new NullReferenceException();
        }

        return NativeMethods.EqualRgn(region.Handle, Handle);
    }

    public override object Clone()
    {
        IntPtr ptr = NativeMethods.CreateRectRgn(0, 0, 0, 0);
        // Copies this region's shape into the fresh handle, so the clone does not share a handle
        // with this region.
        NativeMethods.CombineRgn(ptr, Handle, IntPtr.Zero, RgnCopy);

        return new GdiRegion(ptr);
    }

    internal Matrix2D Transform
    {
        get
        {
            return transform;
        }

        set
        {
            transform = value;
        }
    }

    /// <summary>
    /// Gets the native region handle, applying the current transform first.
    /// </summary>
    public override IntPtr Handle
    {
        get
        {
            if (transform != null)
            {
                // Matrix2D.Identity returns a new instance on every read, so this comparison
                // depends on how the base type defines inequality.
                if (transform != Matrix2D.Identity)
                {
                    // The original handle is saved here, and receives the transformed shape once
                    // the transformed shards have been combined.
                    IntPtr oldHandle = base.Handle;
                    // GetRectangles reads Handle on this region again, so transform is cleared
                    // first.
                    Matrix2D matrix = transform;
                    transform = null;
                    Rectangle[] rgnRectangles = GetRectangles(this);
                    this.Reset();
                    foreach (Rectangle rectangle in rgnRectangles)
                    {
                        // Each rectangle becomes a four-corner polygon, so rotated or sheared
                        // rectangles keep their shape.
                        Point[] polygon = new Point[]
                        {
                            rectangle.Location,
                            new Point(rectangle.Left, rectangle.Bottom),
                            new Point(rectangle.Right, rectangle.Bottom),
                            new Point(rectangle.Right, rectangle.Top)
                        };

                        for (int i = 0; i < 4; ++i)
                        {
                            Vector2 p = polygon[i];
                            // Points are mapped through the inverse matrix, so the stored
                            // transform maps output space back to region space.
                            polygon[i] = matrix.InverseTransformPoint(p);
                        }

                        using (GdiRegion shard = CreatePolygon(polygon))
                        {
                            this.Union(shard);
                        }
                    }

                    // The transformed shape is copied into the original handle, and the handle
                    // built by the loop is released with its wrapper.
                    using (GdiRegion transformed = new GdiRegion(base.Handle))
                    {
                        NativeMethods.CombineRgn(oldHandle, transformed.BaseHandle, IntPtr.Zero, RgnCopy);
                        Handle = oldHandle;
                    }
                }
                else
                {
                    // if the transform is the identity matrix, we reset it to null for better performance
                    transform = null;
                }
            }

            return base.Handle;
        }

        protected set
        {
            // Any new handle is treated as already in final space, so a pending transform is
            // dropped.
            transform = null;
            base.Handle = value;
        }
    }

    /// <summary>
    /// Raw handle that skips the transform step in the Handle getter.
    /// </summary>
    internal IntPtr BaseHandle
    {
        get
        {
            return base.Handle;
        }
    }

    public static Rectangle[] GetRectangles(GdiRegion region)
    {
        if (region == null)
        {
            throw new ArgumentNullException();
        }

        // The byte array holds an RGNDATAHEADER followed by nCount RECT records in sequence.
        GCHandle pin = GCHandle.Alloc(region.GetRegionData().Data, GCHandleType.Pinned);

        // from wingdi.h
        NativeStructs.RGNDATAHEADER rgnHeader = default(NativeStructs.RGNDATAHEADER);

        IntPtr address = pin.AddrOfPinnedObject();
        rgnHeader = (NativeStructs.RGNDATAHEADER)Marshal.PtrToStructure(address, typeof(NativeStructs.RGNDATAHEADER));
        Rectangle[] retval = new Rectangle[(int)rgnHeader.nCount];
        // The rectangle records start right after the header structure.
        IntPtr end = (IntPtr)((long)address + Marshal.SizeOf(typeof(NativeStructs.RGNDATAHEADER)));
        for (int i = 0; i < (long)rgnHeader.nCount; ++i)
        {
            NativeStructs.RECT dataRect = (NativeStructs.RECT)Marshal.PtrToStructure(end, typeof(NativeStructs.RECT));
            // RECT stores right and bottom edges, so width and height are their differences from
            // left and top. For example, left 2 and right 10 give width 8.
            retval[i] = new Rectangle(dataRect.left, dataRect.top, dataRect.right - dataRect.left, dataRect.bottom - dataRect.top);
            end = (IntPtr)((long)end + Marshal.SizeOf(typeof(NativeStructs.RECT)));
        }

        pin.Free();

        return retval;
    }

    public static GdiRegion FromRegion(Region rgn)
    {
        if ((object)rgn == null)
        {
            throw new ArgumentNullException();
        }

        // A 1x1 bitmap supplies only a Graphics context, which GetHrgn requires.
        using (Bitmap bmp = new Bitmap(1, 1))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            // The handle from GetHrgn is passed straight to the new region.
            return new GdiRegion(rgn.GetHrgn(g));
        }
    }

    public static Region ToRegion(GdiRegion rgn)
    {
        if (rgn == null)
        {
            throw new ArgumentNullException();
        }

        // Reading rgn.Handle applies any pending transform before the GDI+ region is built.
        return Region.FromHrgn(rgn.Handle);
    }

    public static GdiRegion CreateRoundRect(Rectangle rect, int xRounding, int yRounding)
    {
        IntPtr ptr = NativeMethods.CreateRoundRectRgn(rect.X, rect.Y, rect.Right, rect.Bottom, xRounding, yRounding);
        if (ptr == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return new GdiRegion(ptr);
    }

    public static GdiRegion CreateRectangle(Rectangle rect)
    {
        NativeStructs.RECT r = new NativeStructs.RECT(rect);
        IntPtr ptr = NativeMethods.CreateRectRgnIndirect(ref r);
        if (ptr == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return new GdiRegion(ptr);
    }

    public static GdiRegion CreatePie(Rectangle rect, float startAngle, float sweepAngle)
    {
        return CreatePieCore(rect, startAngle, sweepAngle, true);
    }

    /// <summary>
    /// The pie is the bounding rectangle intersected with a polygon. The polygon runs from the
    /// centre, if included, through the edge crossings at the start and end angles and the
    /// rectangle corners between them.
    /// </summary>
    private static GdiRegion CreatePieCore(Rectangle rect, float startAngle, float sweepAngle, bool includeCenter)
    {
        GdiRegion region = CreateRectangle(rect);
        startAngle = (float)(startAngle * Math.PI / 180d);
        sweepAngle = (float)(sweepAngle * Math.PI / 180d);
        // The value of 2π as a float.
        float PIx2 = 6.2831855f;
        // A sweep of a full turn or more gives the whole rectangle.
        if (Math.Abs(sweepAngle) >= PIx2)
        {
            return region;
        }

        startAngle %= PIx2;
        if (startAngle < 0.0f)
        {
            startAngle += PIx2;
        }

        // Here 90 + 270 degrees gives 0, and -90 degrees gives 270 after wrapping.
        float endAngle = (startAngle + sweepAngle) % PIx2;
        if (endAngle < 0.0f)
        {
            endAngle += PIx2;
        }

        List<PointF> vertices = new List<PointF>();
        float rx = rect.Width / 2.0f;
        float ry = rect.Height / 2.0f;
        PointF center = new PointF(rect.X + rx, rect.Y + ry);

        if (includeCenter)
        {
            vertices.Add(center);
        }

        // The odd slots hold the corners and match the quadrant codes 1, 3, 5 and 7 from
        // GetQuadrant, for corner angles. The even slots are placeholders for the edge codes.
        PointF[] rectanglePoints = new PointF[]
        {
            PointF.Empty,
            new PointF(center.X + rx, center.Y + ry),
            PointF.Empty,
            new PointF(center.X - rx, center.Y + ry),
            PointF.Empty,
            new PointF(center.X - rx, center.Y - ry),
            PointF.Empty,
            new PointF(center.X + rx, center.Y - ry)
        };

        int quad1 = GetQuadrant(rect, startAngle);
        int quad2 = GetQuadrant(rect, endAngle);
        // A negative sweep is drawn as the positive sweep from the end angle to the start angle.
        if (sweepAngle < 0.0f)
        {
            int q = quad1;
            quad1 = quad2;
            quad2 = q;
            float a = startAngle;
            startAngle = endAngle;
            endAngle = a;
        }

        switch (quad1)
        {
            case 0:
                // cross line with positive x-axes
                vertices.Add(new PointF(center.X + rx, center.Y + ((float)Math.Tan(startAngle) * rx)));
                break;
            case 2:
                // cross line with positive y-axes
                vertices.Add(new PointF(center.X + (float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * ry, center.Y + ry));
                break;
            case 4:
                // cross line with negative x-axes
                vertices.Add(new PointF(center.X - rx, center.Y - ((float)Math.Tan(startAngle) * rx)));
                break;
            case 6:
                // cross line with negative y-axes
                vertices.Add(new PointF(center.X - (float)(Math.Cos(startAngle) / Math.Sin(startAngle)) * ry, center.Y - ry));
                break;
            default:
                break;
        }

        if (quad1 == quad2)
        {
            // A sweep under π within one quadrant adds at most one corner. A larger sweep wraps
            // all the way round the rectangle.
            if (Math.Abs(sweepAngle) < 3.1415927f)
            {
                if (quad1 % 2 != 0)
                {
                    vertices.Add(rectanglePoints[quad1]);
                }
            }
            else
            {
                for (int i = quad1; i < rectanglePoints.Length; ++i)
                {
                    if (i % 2 != 0)
                    {
                        vertices.Add(rectanglePoints[i]);
                    }
                }

                for (int i = 0; i < quad2; ++i)
                {
                    if (i % 2 != 0)
                    {
                        vertices.Add(rectanglePoints[i]);
                    }
                }
            }
        }
        else if (quad1 < quad2)
        {
            for (int i = quad1; i <= quad2; ++i)
            {
                if (i % 2 != 0)
                {
                    vertices.Add(rectanglePoints[i]);
                }
            }
        }
        else
        {
            for (int i = quad1; i < rectanglePoints.Length; ++i)
            {
                if (i % 2 != 0)
                {
                    vertices.Add(rectanglePoints[i]);
                }
            }

            for (int i = 0; i <= quad2; ++i)
            {
                if (i % 2 != 0)
                {
                    vertices.Add(rectanglePoints[i]);
                }
            }
        }

        switch (quad2)
        {
            case 0:
                // cross line with positive x-axes
                vertices.Add(new PointF(center.X + rx, center.Y + ((float)Math.Tan(endAngle) * rx)));
                break;
            case 2:
                // cross line with positive y-axes
                vertices.Add(new PointF(center.X + (float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * ry, center.Y + ry));
                break;
            case 4:
                // cross line with negative x-axes
                vertices.Add(new PointF(center.X - rx, center.Y - ((float)Math.Tan(endAngle) * rx)));
                break;
            case 6:
                // cross line with negative y-axes
                vertices.Add(new PointF(center.X - (float)(Math.Cos(endAngle) / Math.Sin(endAngle)) * ry, center.Y - ry));
                break;
            default:
                break;
        }

        Point[] points = new Point[vertices.Count];
        for (int i = 0; i < vertices.Count; ++i)
        {
            // The casts truncate toward zero, so fractional vertices move by up to one pixel.
            points[i] = new Point((int)vertices[i].X, (int)vertices[i].Y);
        }

        using (GdiRegion shard = CreatePolygon(points, PolygonFillMode.Alternate))
        {
            region.Intersect(shard);
        }

        return region;
    }

    /// <summary>
    /// Maps an angle to 0 to 7. Even codes are the right, bottom, left and top edges. Odd codes are
    /// the exact corner diagonals, where alpha = atan(ry/rx).
    /// </summary>
    private static int GetQuadrant(Rectangle rect, float angle)
    {
        float pix2 = 6.2831855f;
        float pi = 3.1415927f;
        angle %= pix2;
        if (angle < 0.0f)
        {
            angle += pix2;
        }

        float rx = rect.Width / 2.0f;
        float ry = rect.Height / 2.0f;
        // A zero width sets alpha to 0, which avoids dividing by zero.
        float alpha = (rx == 0f) ? 0.0f : (float)Math.Atan(ry / rx);

        if (angle < alpha)
        {
            return 0;
        }
        else if (angle == alpha)
        {
            return 1;
        }
        else if (angle > alpha && angle < pi - alpha)
        {
            return 2;
        }
        else if (angle == pi - alpha)
        {
            return 3;
        }
        else if (angle > pi - alpha && angle < pi + alpha)
        {
            return 4;
        }
        else if (angle == pi + alpha)
        {
            return 5;
        }
        else if (angle > pi + alpha && angle < pix2 - alpha)
        {
            return 6;
        }
        else if (angle == pix2 - alpha)
        {
            return 7;
        }

        // Angles that are not caught by any branch above fall back to the right edge.
        return 0;
    }

    public static GdiRegion CreateArc(Rectangle rect, float startAngle, float sweepAngle)
    {
        return CreatePieCore(rect, startAngle, sweepAngle, false);
    }

    public static GdiRegion CreatePolygon(Point[] points)
    {
        // Winding mode fills self-overlapping parts that Alternate mode would leave empty.
        return CreatePolygon(points, PolygonFillMode.Winding);
    }

    public static GdiRegion CreatePolygon(Point[] points, PolygonFillMode mode)
    {
        return new GdiRegion(CreatePolygonHandle(points, mode));
    }

    internal static IntPtr CreatePolygonHandle(Point[] points, PolygonFillMode mode)
    {
        // The points are copied into native POINT structures for CreatePolygonRgn.
        NativeStructs.POINT[] apiPts = new NativeStructs.POINT[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            apiPts[i] = new NativeStructs.POINT(points[i].X, points[i].Y);
        }

        IntPtr region = NativeMethods.CreatePolygonRgn(apiPts, apiPts.Length, (int)mode);
        if (region == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return region;
    }
}
