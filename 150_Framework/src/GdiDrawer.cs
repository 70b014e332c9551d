/*
 * Draws lines, arcs, rectangles, ellipses and polygons on a DeviceContext, with this object's
 * Handle selected as the pen. Each method selects the handle, draws, and then selects back the
 * object it replaced, so the context is left as it was found. Shapes with an interior also select
 * a temporary NullPaint brush, and that brush is put back before the pen.
 */
using System;
using System.Drawing;

internal abstract class GdiDrawer : FontBase
{
    protected GdiDrawer()
    {
    }

    internal virtual void DrawLine(DeviceContext dc, Point start, Point end)
    {
        // SelectObject returns the object that was selected before, which is kept so it can be
        // selected again after drawing.
        IntPtr oldPen = dc.SelectObject(this.Handle);
        dc.DrawLine(start, end);
        dc.SelectObject(oldPen);
    }

    internal virtual void DrawQuadrilateral(DeviceContext dc, Point p1, Point p2, Point p3, Point p4)
    {
        // Goes through the virtual DrawPolygon, so a subclass that overrides DrawPolygon also
        // changes quadrilaterals; the points are drawn in the order given.
        this.DrawPolygon(dc, new Point[] { p1, p2, p3, p4 });
    }

    internal virtual void DrawRectangleOutline(DeviceContext dc, Rectangle rect)
    {
        IntPtr oldPen = dc.SelectObject(this.Handle);
        using (ColorValue brush = new NullPaint())
        {
            IntPtr oldBrush = dc.SelectObject(brush.Handle);
            dc.DrawRectangle(rect);
            dc.SelectObject(oldBrush);
        }
        dc.SelectObject(oldPen);
    }

    internal virtual void FillRectangleShape(DeviceContext dc, Rectangle rect)
    {
        IntPtr oldPen = dc.SelectObject(this.Handle);
        using (ColorValue brush = new NullPaint())
        {
            IntPtr oldBrush = dc.SelectObject(brush.Handle);
            // Draws the ellipse bounded by rect, with the NullPaint brush selected as the interior
            // brush; the brush is restored before the pen, the reverse of the order they were
            // selected.
            dc.DrawEllipse(rect);
            dc.SelectObject(oldBrush);
        }
        dc.SelectObject(oldPen);
    }

    internal virtual void DrawArc(DeviceContext dc, Rectangle rect, float startAngle, float sweepAngle)
    {
        IntPtr oldPen = dc.SelectObject(this.Handle);
        // The center uses integer division, so a rect at (10,10) of size 5×5 gives a center of
        // (12,12).
        Point center = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        // The radius is half the larger of width and height. For example, a 40×20 rect gives a
        // radius of 20.
        uint radius = (uint)((rect.Width > rect.Height ? rect.Width : rect.Height) / 2);
        dc.AngleArc(center, radius, startAngle, sweepAngle);
        dc.SelectObject(oldPen);
    }

    internal virtual void DrawPolyline(DeviceContext dc, Point[] points)
    {
        IntPtr oldPen = dc.SelectObject(this.Handle);
        dc.Polyline(points);
        dc.SelectObject(oldPen);
    }

    internal virtual void DrawPolygon(DeviceContext dc, Point[] points)
    {
        IntPtr oldPen = dc.SelectObject(this.Handle);
        dc.Polygon(points);
        dc.SelectObject(oldPen);
    }
}
