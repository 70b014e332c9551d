using System;
using System.Drawing;
using TransformMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

/// <summary>
/// A GDI region (HRGN) that clips drawing. A region made from a handle holds its own copy, so
/// emptying or growing it leaves the given region as it was.
/// </summary>
internal sealed class ClipRegion : GdiObject
{
    private ClipRegion()
    {
        Handle = NativeMethods.CreateRectRgn(0, 0, 0, 0);
        if (Handle == IntPtr.Zero)
            throw new BrushCreationException();
    }

    public ClipRegion(IntPtr regionHandle) : this()
    {
        if (NativeMethods.CombineRgn(Handle, regionHandle, IntPtr.Zero, NativeMethods.RGN_COPY) == 0)
            throw new BrushCreationException();
    }

    /// <summary>The transform the region is seen through; null when it has none.</summary>
    public TransformMatrix TransformMatrix { get; set; }

    /// <summary>The region's own handle, handed to the device context's clipping calls.</summary>
    public IntPtr InternalHandle => Handle;

    public void MakeEmpty()
    {
        if (!NativeMethods.SetRectRgn(Handle, 0, 0, 0, 0))
            throw new BrushCreationException();
    }

    public void Union(ClipRegion region)
    {
        if (NativeMethods.CombineRgn(Handle, Handle, region.InternalHandle, NativeMethods.RGN_OR) == 0)
            throw new BrushCreationException();
    }

    public override object Clone() => new ClipRegion(Handle);

    /// <summary>A polygon region; overlapping parts are filled (winding mode).</summary>
    public static ClipRegion CreatePolygonRegion(Point[] points)
    {
        NativeTypes.NativePoint[] vertices = new NativeTypes.NativePoint[points.Length];
        for (int i = 0; i < points.Length; i++)
            vertices[i] = new NativeTypes.NativePoint(points[i]);
        IntPtr handle = NativeMethods.CreatePolygonRgn(vertices, vertices.Length, NativeMethods.WINDING);
        if (handle == IntPtr.Zero)
            throw new BrushCreationException();
        ClipRegion region = new ClipRegion();
        region.Handle = handle;
        return region;
    }

    /// <summary>The rectangles the region is made of (RGNDATA: a header, then its RECTs).</summary>
    public static Rectangle[] Scan(ClipRegion region)
    {
        int size = NativeMethods.GetRegionData(region.InternalHandle, 0, null);
        byte[] data = new byte[size];
        if (size == 0 || NativeMethods.GetRegionData(region.InternalHandle, size, data) == 0)
            throw new BrushCreationException();
        int headerSize = BitConverter.ToInt32(data, 0);
        int count = BitConverter.ToInt32(data, 8);
        Rectangle[] rectangles = new Rectangle[count];
        for (int i = 0; i < count; i++)
        {
            int offset = headerSize + i * 16;
            rectangles[i] = Rectangle.FromLTRB(BitConverter.ToInt32(data, offset), BitConverter.ToInt32(data, offset + 4),
                BitConverter.ToInt32(data, offset + 8), BitConverter.ToInt32(data, offset + 12));
        }
        return rectangles;
    }
}
