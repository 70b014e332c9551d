/// <summary>
/// Draws a straight segment from a start point (StrokeWidth) to an end point (Stroke), shifted so
/// that Location is the drawing origin. Location is the start point and Size is the end minus the
/// start, so moving the shape keeps its extent.
/// </summary>
internal class LineShape : ShapeBase
{
    public CanvasPoint StrokeWidth
    {
        get
        {
            return this.startPoint;
        }

        set
        {
            if (this.startPoint != value)
            {
                this.startPoint = value;
                Refresh();
            }
        }
    }

    public CanvasPoint Stroke
    {
        get
        {
            return this.endPoint;
        }

        set
        {
            if (this.endPoint != value)
            {
                this.endPoint = value;
                Refresh();
            }
        }
    }

    protected override void DrawShape(ShapeVisitor visitor)
    {
        CanvasPoint location = (CanvasPoint)Location;
        var start = this.StrokeWidth;
        var end = Stroke;
        start.d -= location.d;
        start.e -= location.e;
        end.d -= location.d;
        end.e -= location.e;
        visitor.DrawAndFillShape(new LineGeometry(start, end, base.StrokeWidth), base.Stroke, this.Fill);
    }

    public override System.Drawing.Point Location
    {
        get
        {
            return (System.Drawing.Point)this.StrokeWidth;
        }

        set
        {
            // Size is read before the start moves; read afterwards, it would already differ and
            // the end would not follow. With Size 30x40, setting Location to (0,0) puts the end
            // 30x40 from the new start.
            var size = Size;
            this.StrokeWidth = (CanvasPoint)value;
            Size = size;
        }
    }

    public override System.Drawing.Size Size
    {
        get
        {
            // Each difference is cast to int, dropping fractions toward zero.
            return new System.Drawing.Size((int)(Stroke.d - this.StrokeWidth.d), (int)(Stroke.e - this.StrokeWidth.e));
        }

        set
        {
            Stroke = new CanvasPoint(this.StrokeWidth.d + value.Width, this.StrokeWidth.e + value.Height);
        }
    }

    private CanvasPoint startPoint = CanvasPoint.Origin;

    private CanvasPoint endPoint = CanvasPoint.Origin;
}
