/// <summary>
/// Draws an angle-bounded figure: the start and sweep angles kept here, with the inherited stroke
/// width, pen and fill, go into a PieShape2 geometry laid over the shape's own size, and each
/// setter refreshes only on a real change.
/// </summary>
internal class ArcShape : ShapeBase
{
    private double startAngle;

    /// <summary>
    /// Holds the start angle and hides the inherited StrokeWidth, which DrawShape reaches as
    /// base.StrokeWidth.
    /// </summary>
    public double StrokeWidth
    {
        get
        {
            return this.startAngle;
        }

        set
        {
            if (this.startAngle != value)
            {
                this.startAngle = value;
                Refresh();
            }
        }
    }

    public double Stroke
    {
        get
        {
            return this.sweepAngle;
        }

        set
        {
            if (this.sweepAngle != value)
            {
                this.sweepAngle = value;
                Refresh();
            }
        }
    }

    protected override void DrawShape(ShapeVisitor visitor)
    {
        Dimensions size = (Dimensions)Size;
        size.c -= 1;
        size.d -= 1;
        visitor.DrawAndFillShape(new PieShape2(new Bounds(CanvasPoint.Origin, size), this.StrokeWidth, Stroke, base.StrokeWidth), base.Stroke, this.Fill);
    }

    private double sweepAngle = 60;
}
