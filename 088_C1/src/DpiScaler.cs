/*
 * Converts pixel values from a source DPI to a target DPI, each kept as a scale against 96. Until
 * SetScale is called, both scales are 1 and values pass through unchanged.
 */
using System.Drawing;
using C1.Framework;

internal partial class DpiScaler
{
    private const int DefaultDpi = 96;

    private int targetDpi = DefaultDpi;
    private double targetScale = 1d;
    private double sourceScale = 1d;
    private int sourceDpi = DefaultDpi;

    public DpiScaler()
    {
    }

    public void SetScale(int sourceDpi, int targetDpi)
    {
        this.targetDpi = targetDpi;
        this.targetScale = targetDpi / (double)DefaultDpi;
        this.sourceDpi = sourceDpi;
        this.sourceScale = sourceDpi / (double)DefaultDpi;
    }

    public int ToLogical(int value)
    {
        // Divides out the source scale and rounds, then ToDevice applies the target scale. With
        // source 144 and target 96, 30 becomes 20 and stays 20.
        int logical = (int)(value / this.sourceScale + (value > 0 ? 0.4995f : -0.4995f));
        return this.ToDevice(logical);
    }

    public Size ToLogicalSize(Size size)
    {
        return new Size(this.ToLogical(size.Width), this.ToLogical(size.Height));
    }

    public int ToDevice(int value)
    {
        // Adding ±0.4995 before truncating rounds to the nearest value, but an exact half goes
        // toward zero: 2.6 becomes 3, while 2.5 becomes 2.
        return (int)(this.targetScale * value + (value > 0 ? 0.4995f : -0.4995f));
    }

    public Thickness ToDeviceThickness(Thickness thickness)
    {
        return new Thickness(this.ToDevice(thickness.Left), this.ToDevice(thickness.Top), this.ToDevice(thickness.Right), this.ToDevice(thickness.Bottom));
    }

    public Size ToDeviceSize(Size size)
    {
        return new Size(this.ToDevice(size.Width), this.ToDevice(size.Height));
    }
}
