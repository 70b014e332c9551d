using System;
using System.Drawing;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

/// <summary>
/// A GDI brush that fills shapes on a drawing target. The shapes are filled without an outline:
/// a null pen is selected while they are painted. Brushes that make their handle per fill
/// (SolidColorBrush) set Handle around the base call.
/// </summary>
internal abstract class BrushBase : GdiObject
{
    private const int PS_NULL = 5;

    internal virtual void FillRectangle(DrawTarget g, Rectangle r)
    {
        g.FillRectangle(Handle, r);
    }

    internal virtual void FillEllipse(DrawTarget g, Rectangle r)
    {
        Paint(g, () => g.PaintEllipse(r));
    }

    /// <summary>
    /// Angles are in degrees, counterclockwise from the x axis, as DrawTarget.DrawArc takes them;
    /// a negative sweep runs the other way.
    /// </summary>
    internal virtual void FillPie(DrawTarget g, Rectangle r, float start, float sweep)
    {
        Point center = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        int radius = Math.Max(r.Width, r.Height);
        Point from = PointAt(center, radius, start);
        Point to = PointAt(center, radius, start + sweep);
        // Coinciding radial points of a narrow slice would paint the whole ellipse.
        if (from == to && Math.Abs(sweep) < 180)
            return;
        if (sweep < 0)
        {
            Point swap = from;
            from = to;
            to = swap;
        }
        Paint(g, () => g.PaintPie(r, from, to));
    }

    internal virtual void FillPolygon(DrawTarget g, Point[] p)
    {
        Paint(g, () => g.PaintPolygon(p));
    }

    internal virtual void FillRegion(DrawTarget g, ClipRegion r)
    {
        g.FillRegion(Handle, r.InternalHandle);
    }

    private static Point PointAt(Point center, int radius, float angle)
    {
        double radians = angle * Math.PI / 180.0;
        return new Point(center.X + (int)(radius * Math.Cos(radians)), center.Y - (int)(radius * Math.Sin(radians)));
    }

    private void Paint(DrawTarget g, Action paint)
    {
        IntPtr nullPen = NativeMethods.CreatePen(PS_NULL, 0, 0);
        if (nullPen == IntPtr.Zero)
            throw new BrushCreationException();
        IntPtr oldPen = g.SelectObject(nullPen);
        IntPtr oldBrush = g.SelectObject(Handle);
        try
        {
            paint();
        }
        finally
        {
            g.SelectObject(oldBrush);
            g.SelectObject(oldPen);
            NativeMethods.DeleteObject(nullPen);
        }
    }
}

/// <summary>A solid brush of one color, made when it is created.</summary>
internal sealed class FrameBrush : BrushBase
{
    public FrameBrush(Color color)
    {
        Color = color;
        Handle = NativeMethods.CreateSolidBrush(ColorTranslator.ToWin32(color));
        if (Handle == IntPtr.Zero)
            throw new BrushCreationException();
    }

    public Color Color { get; }

    public override object Clone() => new FrameBrush(Color);
}

/// <summary>A hollow brush: shapes drawn with it are outlined only.</summary>
internal sealed class NullBrush : BrushBase
{
    public NullBrush()
    {
        NativeTypes.LogBrush logBrush = new NativeTypes.LogBrush();
        logBrush.Style = 1; // BS_NULL
        Handle = NativeMethods.CreateBrushIndirect(ref logBrush);
        if (Handle == IntPtr.Zero)
            throw new BrushCreationException();
    }

    public override object Clone() => new NullBrush();
}
