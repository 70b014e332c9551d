/*
 * Fills with one colour by creating fj just before each fill, delegating to the ColorValue base,
 * and then setting fj back to IntPtr.Zero. No handle is held between calls, so a changed Color
 * applies from the next fill. Transparent and Empty go through a LOGBRUSH with a set to 1 and
 * NativeMethods.dm; any other colour goes through NativeMethods.dk.
 */
using System;
using System.Drawing;

internal sealed class SolidColorBrush : ColorValue
{
    private System.Drawing.Color color;

    public SolidColorBrush(System.Drawing.Color color)
    {
        this.color = color;
    }

    private IntPtr CreateBrushHandle()
    {
        IntPtr handle;
        if ((this.Color == System.Drawing.Color.Transparent) || (this.Color == System.Drawing.Color.Empty))
        {
            NativeStructs.LOGBRUSH logBrush;
            logBrush = new NativeStructs.LOGBRUSH();
            logBrush.a = 1;
            handle = NativeMethods.dm(ref logBrush);
        }
        else
        {
            // ColorTranslator.ToWin32 keeps only red, green and blue, so FromArgb(128, 255, 0, 0)
            // and FromArgb(255, 255, 0, 0) produce the same value.
            handle = NativeMethods.dk(System.Drawing.ColorTranslator.ToWin32(this.Color));
        }
        if (handle == System.IntPtr.Zero)
        {
            throw new FontCreationException();
        }
        return handle;
    }

    public override object Clone()
    {
        return base.MemberwiseClone();
    }

    internal override void FillRectangleCore(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        this.fj = this.CreateBrushHandle();
        base.FillRectangleCore(dc, bounds);
        this.fj = System.IntPtr.Zero;
    }

    internal override void FillRectangle(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        this.fj = this.CreateBrushHandle();
        base.FillRectangle(dc, bounds);
        this.fj = System.IntPtr.Zero;
    }

    internal override void FillRectangleScaled(DeviceContext dc, System.Drawing.Rectangle bounds, float scaleX, float scaleY)
    {
        this.fj = this.CreateBrushHandle();
        base.FillRectangleScaled(dc, bounds, scaleX, scaleY);
        this.fj = System.IntPtr.Zero;
    }

    internal override void FillPolygon(DeviceContext dc, System.Drawing.Point[] points)
    {
        this.fj = this.CreateBrushHandle();
        base.FillPolygon(dc, points);
        this.fj = System.IntPtr.Zero;
    }

    internal override void FillRegion(DeviceContext dc, GdiRegion region)
    {
        this.fj = this.CreateBrushHandle();
        base.FillRegion(dc, region);
        this.fj = System.IntPtr.Zero;
    }

    public System.Drawing.Color Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
        }
    }
}
