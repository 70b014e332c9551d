/// <summary>
/// Draws like the other angle shapes but through an ArcPath geometry, and its start and sweep
/// setters store the value without comparing it or calling Refresh.
/// </summary>
internal class GaugeShape : ShapeBase
{
    private double startAngle;

    public double StrokeWidth
    {
        get
        {
            return this.startAngle;
        }

        set
        {
            this.startAngle = value;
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
            this.sweepAngle = value;
        }
    }

    protected override void DrawShape(ShapeVisitor visitor)
    {
        Dimensions size = (Dimensions)Size;
        size.c -= 1;
        size.d -= 1;
        visitor.DrawAndFillShape(new ArcPath(new Bounds(CanvasPoint.Origin, size), this.StrokeWidth, Stroke, base.StrokeWidth), base.Stroke, this.Fill);
    }

    /// <summary>
    /// Sweep starts at 60 while the start angle starts at 0.
    /// </summary>
    private double sweepAngle = 60;
}
