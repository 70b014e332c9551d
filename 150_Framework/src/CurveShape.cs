/// <summary>
/// Draws a four-point curve whose start, two control points and end are exposed as StrokeWidth,
/// Stroke, Fill and Fourth, each setter refreshing only on change. DrawShape shifts all four points
/// by Location so the geometry is relative to the shape. It passes base.Fill for the brush, since
/// Fill is hidden here. Location is the start point and Size spans from start to end.
/// </summary>
internal class CurveShape : ShapeBase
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
            return this.firstControlPoint;
        }

        set
        {
            if (this.firstControlPoint != value)
            {
                this.firstControlPoint = value;
                Refresh();
            }
        }
    }

    public CanvasPoint Fill
    {
        get
        {
            return this.secondControlPoint;
        }

        set
        {
            if (this.secondControlPoint != value)
            {
                this.secondControlPoint = value;
                Refresh();
            }
        }
    }

    public CanvasPoint Fourth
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
        var firstControl = Stroke;
        var secondControl = this.Fill;
        var end = Fourth;
        start.d -= location.d;
        start.e -= location.e;
        firstControl.d -= location.d;
        firstControl.e -= location.e;
        secondControl.d -= location.d;
        secondControl.e -= location.e;
        end.d -= location.d;
        end.e -= location.e;
        visitor.DrawAndFillShape(new CurveGeometry(start, firstControl, secondControl, end, base.StrokeWidth), base.Stroke, base.Fill);
    }

    public override System.Drawing.Point Location
    {
        get
        {
            return (System.Drawing.Point)this.StrokeWidth;
        }

        set
        {
            // Size is captured before the start moves, so the end is placed again at the same
            // offset; the two control points are not moved and keep their absolute positions.
            var size = Size;
            this.StrokeWidth = (CanvasPoint)value;
            Size = size;
        }
    }

    public override System.Drawing.Size Size
    {
        get
        {
            // The control points play no part in Size, and the int casts drop fractions toward
            // zero; an end smaller than the start in either field gives a negative Width or
            // Height.
            return new System.Drawing.Size((int)(Fourth.d - this.StrokeWidth.d), (int)(Fourth.e - this.StrokeWidth.e));
        }

        set
        {
            Fourth = new CanvasPoint(this.StrokeWidth.d + value.Width, this.StrokeWidth.e + value.Height);
        }
    }

    private CanvasPoint startPoint;

    private CanvasPoint firstControlPoint;

    private CanvasPoint secondControlPoint;

    private CanvasPoint endPoint;
}
