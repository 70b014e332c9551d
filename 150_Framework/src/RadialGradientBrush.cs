/*
 * Paints a gradient from a centre point out to the rectangle's edges as four triangle strips, one
 * per side. Each strip gets the whole Colors array, so colors[0] sits at the centre and the last
 * colour lies along the border. The centre is kept in relative units, where −1, 0 and 1 mean the
 * left or top edge, the middle, and the right or bottom edge. The ContentAlignment constructor
 * maps the nine alignments onto these values and throws ArgumentException for any other value.
 */
using System;
using System.Drawing;

internal sealed class RadialGradientBrush : PathFillBase
{
    private System.Drawing.Color[] colors;
    private System.Drawing.PointF centre;

    public RadialGradientBrush(System.Drawing.Color[] colors, PointF centre)
    {
        this.colors = colors;
        this.centre = centre;
    }

    public RadialGradientBrush(System.Drawing.Color[] colors, System.Drawing.ContentAlignment alignment)
    {
        this.colors = colors;
        switch (alignment)
        {
            case ContentAlignment.TopLeft:
                this.centre = new PointF(-1f, -1f);
                break;

            case ContentAlignment.TopCenter:
                this.centre = new PointF(0f, -1f);
                break;

            case ContentAlignment.TopRight:
                this.centre = new PointF(1f, -1f);
                break;

            case ContentAlignment.MiddleLeft:
                this.centre = new PointF(-1f, 0f);
                break;

            case ContentAlignment.MiddleCenter:
                this.centre = new PointF(0f, 0f);
                break;

            case ContentAlignment.MiddleRight:
                this.centre = new PointF(1f, 0f);
                break;

            case ContentAlignment.BottomLeft:
                this.centre = new PointF(-1f, 1f);
                break;

            case ContentAlignment.BottomCenter:
                this.centre = new PointF(0f, 1f);
                break;

            case ContentAlignment.BottomRight:
                this.centre = new PointF(1f, 1f);
                break;

            default:
                throw new ArgumentException("centrePoint");
        }
    }

    internal override void FillRectangleCore(DeviceContext dc, System.Drawing.Rectangle bounds)
    {
        if ((this.Colors != null) && (this.Colors.Length != 0))
        {
            // The centre is the rectangle's midpoint plus Centre times half the size, truncated to
            // int. Bounds (0, 0, 100, 50) with Centre (1, −1) give (50 + 50, 25 − 25) = (100, 0),
            // the top-right corner. Values beyond ±1 place the point outside bounds.
            Point centrePoint = new Point((int) (((((float) bounds.Left) + ((float) bounds.Right)) / 2f) + ((bounds.Width * this.Centre.X) / 2f)), (int) (((((float) bounds.Top) + ((float) bounds.Bottom)) / 2f) + ((bounds.Height * this.Centre.Y) / 2f)));
            // The strips share the centre and go round the rectangle corner to corner, so with the
            // centre inside bounds they cover it together. Null or empty Colors paints nothing.
            GradientBase.DrawGradientStrip(dc, centrePoint, new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top), this.Colors);
            GradientBase.DrawGradientStrip(dc, centrePoint, new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom), this.Colors);
            GradientBase.DrawGradientStrip(dc, centrePoint, new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left, bounds.Bottom), this.Colors);
            GradientBase.DrawGradientStrip(dc, centrePoint, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Left, bounds.Top), this.Colors);
        }
    }

    public System.Drawing.Color[] Colors
    {
        get
        {
            return this.colors;
        }
        set
        {
            this.colors = value;
        }
    }

    public PointF Centre
    {
        get
        {
            return this.centre;
        }
        set
        {
            this.centre = value;
        }
    }
}
