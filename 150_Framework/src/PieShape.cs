/// <summary>
/// Draws an angle-bounded figure through an ArcShape2 geometry sized to the shape, using the start
/// and sweep angles kept here with the inherited stroke width, pen and fill; each setter refreshes
/// only on a real change.
/// </summary>
internal class PieShape : ShapeBase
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
        visitor.DrawAndFillShape(new ArcShape2(new Bounds(CanvasPoint.Origin, size), this.StrokeWidth, Stroke, base.StrokeWidth), base.Stroke, this.Fill);
    }

    /// <summary>
    /// Default sweep of 210, against a start angle of 0.
    /// </summary>
    private double sweepAngle = 210;
}
