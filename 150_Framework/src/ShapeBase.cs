/// <summary>
/// Base of the drawn shapes: holds a stroke width, pen and fill, and routes Left, Top, Width and
/// Height through Location and Size. On paint it opens a PaintSession and hands it to the virtual
/// DrawShape that subclasses override. The setters of the three drawing properties refresh when a
/// different object is assigned.
/// </summary>
internal class ShapeBase : GrapeCity.Framework.Views.Visual
{
    public virtual System.Drawing.Rectangle LocalBounds
    {
        get
        {
            return new System.Drawing.Rectangle(System.Drawing.Point.Empty, Size);
        }
    }

    public StrokeWidthBase StrokeWidth
    {
        get
        {
            return this.strokeWidth;
        }

        set
        {
            // Reference comparison: assigning a distinct but equal object still refreshes, while
            // changing the current object in place does not.
            if ((object)this.strokeWidth != (object)value)
            {
                this.strokeWidth = value;
                Refresh();
            }
        }
    }

    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public Pen2 Stroke
    {
        get
        {
            return this.stroke;
        }

        set
        {
            if ((object)this.stroke != (object)value)
            {
                this.stroke = value;
                Refresh();
            }
        }
    }

    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public Brush2 Fill
    {
        get
        {
            return this.fill;
        }

        set
        {
            if ((object)this.fill != (object)value)
            {
                this.fill = value;
                Refresh();
            }
        }
    }

    public override int Left
    {
        get
        {
            return Location.X;
        }

        set
        {
            // Going through Location and Size lets subclasses that redefine them, such as the line
            // and curve shapes, apply their own rules when an edge is set.
            Location = new System.Drawing.Point(value, Top);
        }
    }

    public override int Top
    {
        get
        {
            return Location.Y;
        }

        set
        {
            Location = new System.Drawing.Point(Left, value);
        }
    }

    public override int Width
    {
        get
        {
            return Size.Width;
        }

        set
        {
            Size = new System.Drawing.Size(value, Height);
        }
    }

    public override int Height
    {
        get
        {
            return Size.Height;
        }

        set
        {
            Size = new System.Drawing.Size(Width, value);
        }
    }

    protected override void OnPaint(PaintContextEventArgs args)
    {
        this.PaintWithContext(args);
        base.OnPaint(args);
    }

    protected virtual void PaintWithContext(PaintContextEventArgs args)
    {
        // The session lives only for the DrawShape call; the using block disposes it even if
        // DrawShape throws, and base.OnPaint runs after the shape is drawn.
        using (var session = new PaintSession(args.Context.e))
        {
            this.DrawShape(session);
        }
    }

    protected virtual void DrawShape(ShapeVisitor visitor)
    {
    }

    /// <summary>
    /// Defaults: a constant stroke width of zero, a pen in the system WindowText colour and a solid
    /// fill in the system Window colour.
    /// </summary>
    private StrokeWidthBase strokeWidth = new ConstantStrokeWidth(0);

    private Pen2 stroke = new Pen2(System.Drawing.SystemColors.WindowText);

    private Brush2 fill = new SolidFill(System.Drawing.SystemColors.Window);
}
