/*
 * Routes each shape fill through FillRegion. The rectangle, CreatePie and polygon shapes become
 * temporary GdiRegions. FillRegion combines the region into dc with CombineMode.Intersect and lets
 * the subclass's FillRectangleCore paint the region's bounding rectangle. It then writes the dc.g
 * value read beforehand back to dc.g.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class PathFillBase : GradientBase
{
    protected PathFillBase()
    {
    }

    public override object Clone()
    {
        // Shallow copy, so array fields in subclasses such as LinearGradientBrush are shared with
        // the clone.
        return base.MemberwiseClone();
    }

    internal override void FillRectangle(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        GdiRegion shape = GdiRegion.CreateRectangle(bounds);
        this.FillRegion(dc, shape);
        shape.Dispose();
    }

    internal override void FillRectangleScaled(DeviceContext dc, System.Drawing.Rectangle bounds, float scaleX, float scaleY)
    {
        GdiRegion shape = GdiRegion.CreatePie(bounds, scaleX, scaleY);
        this.FillRegion(dc, shape);
        shape.Dispose();
    }

    internal override void FillPolygon(DeviceContext dc, System.Drawing.Point[] points)
    {
        // Null input or fewer than three points paints nothing.
        if ((points != null) && (points.Length > 2))
        {
            GdiRegion shape = GdiRegion.CreatePolygon(points);
            this.FillRegion(dc, shape);
            shape.Dispose();
        }
    }

    internal override void FillRegion(DeviceContext dc, GdiRegion region)
    {
        GdiRegion oldClip = new GdiRegion(dc.g);
        dc.k(region.Handle, CombineMode.Intersect);
        this.FillRectangleCore(dc, region.GetBounds());
        dc.g = oldClip.Handle;
        oldClip.Dispose();
    }
}
