/*
 * Builds Win32 GDI pen handles for drawing through the GdiDrawer base, which holds the handle
 * field these classes assign. GeometricPen, DashedPen and CustomDashPen create their handle with
 * ExtCreatePen in the constructor and rebuild it whenever a setter changes a value. Each maps cap
 * and join enums to style bits in its own CreateNewHandle. NullPen creates one handle with
 * CreatePen and never changes it. SolidPen keeps only a color and creates a handle with CreatePen
 * around each drawing call, clearing the field afterward. A zero handle from creation throws
 * FontCreationException in every class, and Clone yields a pen with the same settings.
 */
using System;
using System.Drawing;
using ht = GrapeCity.Framework.Drawing.Gdi;

/// <summary>
/// Solid geometric pen whose handle is rebuilt from color, width, cap and join in the constructor
/// and in every setter that changes one of them.
/// </summary>
internal sealed class GeometricPen : GdiDrawer
{
    private Color color;
    private int width;
    private ht::DashCap dashCapStyle;
    private ht::LineJoin lineJoinStyle;

    /// <summary>
    /// The shorter constructors fill in black, width 0, Flat cap and Bevel join, in that order, for
    /// whatever the caller leaves out.
    /// </summary>
    public GeometricPen() : this(Color.Black, 0, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public GeometricPen(Color color) : this(color, 0, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public GeometricPen(Color color, int width) : this(color, width, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public GeometricPen(Color color, int width, ht::DashCap dashCap, ht::LineJoin lineJoin)
    {
        this.color = color;
        this.width = width;
        this.dashCapStyle = dashCap;
        this.lineJoinStyle = lineJoin;

        // The handle is made during construction, so a failed ExtCreatePen surfaces as
        // FontCreationException from the constructor itself.
        this.handle = this.CreateNewHandle();
    }

    public Color Color
    {
        get
        {
            return this.color;
        }

        set
        {
            // Assigning an equal color skips the native call; a different color replaces
            // this.handle with a freshly created one.
            if (this.color != value)
            {
                this.color = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public int Width
    {
        get
        {
            return this.width;
        }

        set
        {
            // Same pattern as Color: only a changed width costs a new native pen.
            if (this.width != value)
            {
                this.width = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::DashCap DashCap
    {
        get
        {
            return this.dashCapStyle;
        }

        set
        {
            // The range check runs before the comparison, so a value that
            // RangeValidator.CheckRange rejects for 0 to 2 throws ArgumentException and leaves the
            // field and handle unchanged; the constructors do not run this check.
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.dashCapStyle != value)
            {
                this.dashCapStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::LineJoin LineJoin
    {
        get
        {
            return this.lineJoinStyle;
        }

        set
        {
            // Same 0 to 2 range rule as DashCap, checked before the field is touched.
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.lineJoinStyle != value)
            {
                this.lineJoinStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    private IntPtr CreateNewHandle()
    {
        IntPtr handle;
        // Shortcut for a flat cap with join value 0. It uses the fixed style 0x11200, which is
        // geometric, flat cap and bevel join.
        if (this.dashCapStyle == ht::DashCap.Flat && (int)this.lineJoinStyle == 0)
        {
            NativeStructs.LOGBRUSH logBrush = new()
            {
                lbColor = ColorTranslator.ToWin32(this.color),
            };

            handle = NativeMethods.ExtCreatePen(0x11200, this.width, ref logBrush, 0, null);
        }
        else
        {
            // Cap bits: Flat and any cap the switch does not name keep 0x200, Round maps to 0 and
            // Square to 0x100.
            int ps1 = 0x200;

            switch (this.dashCapStyle)
            {
                case ht::DashCap.Round:
                    ps1 = 0;
                    break;

                case ht::DashCap.Square:
                    ps1 = 0x100;
                    break;
            }

            // Join bits: Bevel and any join the switch does not name keep 0x1000, Miter maps to
            // 0x2000 and Round to 0.
            int ps2 = 0x1000;

            switch (this.lineJoinStyle)
            {
                case ht::LineJoin.Miter:
                    ps2 = 0x2000;
                    break;

                case ht::LineJoin.Round:
                    ps2 = 0;
                    break;
            }

            // Only lbColor is set; ColorTranslator.ToWin32 packs red, green and blue into one int
            // and leaves out alpha, and the other LOGBRUSH fields stay at their defaults.
            NativeStructs.LOGBRUSH logBrush = new()
            {
                lbColor = ColorTranslator.ToWin32(this.color),
            };

            // Example: Square cap with Miter join gives 0x10000 | 0x100 | 0x2000 = 0x12100; Flat
            // with Bevel gives 0x10000 | 0x200 | 0x1000 = 0x11200, the value the shortcut above
            // passes.
            handle = NativeMethods.ExtCreatePen(0x10000 | ps1 | ps2, this.width, ref logBrush, 0, null);
        }

        // A zero handle means GDI could not create the pen.
        if (handle == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return handle;
    }

    public override object Clone()
    {
        // The copy gets its own native handle built from the same four settings, so changing one
        // pen never alters the other.
        return new GeometricPen(this.color, this.width, this.dashCapStyle, this.lineJoinStyle);
    }
}

/// <summary>
/// Geometric pen like GeometricPen with a DashStyle whose integer value is ORed straight into the
/// style bits passed to ExtCreatePen.
/// </summary>
internal sealed class DashedPen : GdiDrawer
{
    private Color color;
    private int width;
    private ht::DashCap dashCapStyle;
    private ht::LineJoin lineJoinStyle;
    private ht::DashStyle dashStyle;

    /// <summary>
    /// Unlike GeometricPen, the shorter constructors default the width to 1 rather than 0.
    /// </summary>
    public DashedPen(ht::DashStyle style, Color color) : this(style, color, 1, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public DashedPen(ht::DashStyle style, Color color, int width) : this(style, color, width, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public DashedPen(ht::DashStyle style, Color color, int width, ht::DashCap dashCap, ht::LineJoin lineJoin)
    {
        this.dashStyle = style;
        this.color = color;
        this.width = width;
        this.dashCapStyle = dashCap;
        this.lineJoinStyle = lineJoin;

        // The constructor stores the style without range checking, so any DashStyle value reaches
        // ExtCreatePen here.
        this.handle = this.CreateNewHandle();
    }

    public Color Color
    {
        get
        {
            return this.color;
        }

        set
        {
            if (this.color != value)
            {
                this.color = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public int Width
    {
        get
        {
            return this.width;
        }

        set
        {
            if (this.width != value)
            {
                this.width = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::DashCap DashCap
    {
        get
        {
            return this.dashCapStyle;
        }

        set
        {
            // Values rejected by RangeValidator.CheckRange for 0 to 2 throw before any change.
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.dashCapStyle != value)
            {
                this.dashCapStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::LineJoin LineJoin
    {
        get
        {
            return this.lineJoinStyle;
        }

        set
        {
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.lineJoinStyle != value)
            {
                this.lineJoinStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::DashStyle DashStyle
    {
        get
        {
            return this.dashStyle;
        }

        set
        {
            // DashStyle accepts the range 0 to 7; the value is then ORed unchanged into the pen
            // style.
            if (!RangeValidator.CheckRange((int)value, 0, 7))
            {
                throw new ArgumentException();
            }

            if (this.dashStyle != value)
            {
                this.dashStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    private IntPtr CreateNewHandle()
    {
        // The Color property returns the field, so this is the current color converted without
        // alpha.
        NativeStructs.LOGBRUSH logBrush = new()
        {
            lbColor = ColorTranslator.ToWin32(this.Color)
        };

        // Cap and join bits use the same mapping as GeometricPen.
        int ps1 = 0x200;

        switch (this.dashCapStyle)
        {
            case ht::DashCap.Round:
                ps1 = 0;
                break;

            case ht::DashCap.Square:
                ps1 = 0x100;
                break;
        }

        int ps2 = 0x1000;

        switch (this.lineJoinStyle)
        {
            case ht::LineJoin.Miter:
                ps2 = 0x2000;
                break;

            case ht::LineJoin.Round:
                ps2 = 0;
                break;
        }

        // Example: a DashStyle with integer value 2, Flat cap and Bevel join gives 0x10000 | 2 |
        // 0x200 | 0x1000 = 0x11202.
        IntPtr handle = NativeMethods.ExtCreatePen(0x10000 | (int)this.DashStyle | ps1 | ps2, this.width, ref logBrush, 0, null);

        if (handle == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return handle;
    }

    public override object Clone()
    {
        // The copy receives the same style, color, width, cap and join and creates its own handle.
        return new DashedPen(this.DashStyle, this.color, this.width, this.dashCapStyle, this.lineJoinStyle);
    }
}

/// <summary>
/// Geometric pen whose dash lengths come from an int array handed to ExtCreatePen together with its
/// length.
/// </summary>
internal sealed class CustomDashPen : GdiDrawer
{
    private Color color;
    private int width;
    private ht::DashCap dashCapStyle;
    private ht::LineJoin lineJoinStyle;
    /// <summary>
    /// The caller's array is stored as given, not copied; null is allowed and passes a count of 0.
    /// </summary>
    private int[] dashArray;

    /// <summary>
    /// Each pattern property allocates a new array, so editing the returned entries affects neither
    /// later calls nor pens already built from an earlier copy.
    /// </summary>
    public static int[] DotPattern
    {
        get
        {
            return new int[] { 1, 0 };
        }
    }

    public static int[] DashPattern
    {
        get
        {
            return new int[] { 3, 1 };
        }
    }

    public static int[] SparseDotPattern
    {
        get
        {
            return new int[] { 1, 1 };
        }
    }

    public static int[] DashDotPattern
    {
        get
        {
            return new int[] { 3, 1, 1, 1 };
        }
    }

    public static int[] DashDotDotPattern
    {
        get
        {
            return new int[] { 3, 1, 1, 1, 1, 1 };
        }
    }

    public static int[] LongDashPattern
    {
        get
        {
            return new int[] { 9, 3 };
        }
    }

    /// <summary>
    /// Returns the same contents as DashPattern, { 3, 1 }.
    /// </summary>
    public static int[] ShortDashPattern
    {
        get
        {
            return new int[] { 3, 1 };
        }
    }

    public static int[] LongDashDotPattern
    {
        get
        {
            return new int[] { 9, 3, 3, 3 };
        }
    }

    public static int[] DashDashDotPattern
    {
        get
        {
            return new int[] { 3, 3, 3, 3, 9, 3 };
        }
    }

    /// <summary>
    /// The shorter constructors default to width 0, Flat cap and Bevel join.
    /// </summary>
    public CustomDashPen(int[] dashArray, Color color) : this(dashArray, color, 0, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public CustomDashPen(int[] dashArray, Color color, int width) : this(dashArray, color, width, ht::DashCap.Flat, ht::LineJoin.Bevel)
    {
    }

    public CustomDashPen(int[] dashArray, Color color, int width, ht::DashCap dashCap, ht::LineJoin lineJoin)
    {
        this.dashArray = dashArray;
        this.color = color;
        this.width = width;
        this.dashCapStyle = dashCap;
        this.lineJoinStyle = lineJoin;

        this.handle = this.CreateNewHandle();
    }

    public Color Color
    {
        get
        {
            return this.color;
        }

        set
        {
            if (this.color != value)
            {
                this.color = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public int Width
    {
        get
        {
            return this.width;
        }

        set
        {
            if (this.width != value)
            {
                this.width = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::DashCap DashCap
    {
        get
        {
            return this.dashCapStyle;
        }

        set
        {
            // Same 0 to 2 range rule as the other pens' DashCap setters.
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.dashCapStyle != value)
            {
                this.dashCapStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public ht::LineJoin LineJoin
    {
        get
        {
            return this.lineJoinStyle;
        }

        set
        {
            if (!RangeValidator.CheckRange((int)value, 0, 2))
            {
                throw new ArgumentException();
            }

            if (this.lineJoinStyle != value)
            {
                this.lineJoinStyle = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    public int[] DashArray
    {
        get
        {
            return this.dashArray;
        }

        set
        {
            // The comparison is by reference: assigning the same array instance after editing its
            // entries keeps the old handle, while a new array instance rebuilds it.
            if (this.dashArray != value)
            {
                this.dashArray = value;

                this.handle = this.CreateNewHandle();
            }
        }
    }

    private IntPtr CreateNewHandle()
    {
        // Cap and join bits follow the same mapping as GeometricPen.
        int ps1 = 0x200;

        switch (this.dashCapStyle)
        {
            case ht::DashCap.Round:
                ps1 = 0;
                break;

            case ht::DashCap.Square:
                ps1 = 0x100;
                break;
        }

        int ps2 = 0x1000;

        switch (this.lineJoinStyle)
        {
            case ht::LineJoin.Miter:
                ps2 = 0x2000;
                break;

            case ht::LineJoin.Round:
                ps2 = 0;
                break;
        }

        NativeStructs.LOGBRUSH logBrush = new()
        {
            lbColor = ColorTranslator.ToWin32(this.Color),
        };

        // 0x10007 is the geometric bit with 7 in the dash-style bits, where DashedPen puts its
        // DashStyle. Example: Flat cap with Bevel join gives 0x10007 | 0x200 | 0x1000 = 0x11207. A
        // null array sends a count of 0 and a null pointer.
        IntPtr handle = NativeMethods.ExtCreatePen(0x10007 | ps1 | ps2, this.width, ref logBrush, this.dashArray == null ? 0 : this.dashArray.Length, this.dashArray);

        if (handle == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return handle;
    }

    public override object Clone()
    {
        // The copy shares the same dash array instance, so editing its entries affects both pens
        // the next time either rebuilds its handle.
        return new CustomDashPen(this.DashArray, this.Color, this.width, this.dashCapStyle, this.lineJoinStyle);
    }
}

/// <summary>
/// Pen created once with CreatePen style 5 and width 0; it has no settable properties, so the
/// handle is never rebuilt.
/// </summary>
internal sealed class NullPen : GdiDrawer
{
    public NullPen()
    {
        this.handle = this.CreateNewHandle();
    }

    private IntPtr CreateNewHandle()
    {
        // Color.Empty is converted through ColorTranslator.ToWin32 only to fill the color
        // argument.
        IntPtr handle = NativeMethods.CreatePen(5, 0, ColorTranslator.ToWin32(Color.Empty));
        if (handle == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return handle;
    }

    public override object Clone()
    {
        // Each clone creates its own native handle rather than sharing this one.
        return new NullPen();
    }
}

/// <summary>
/// Pen that keeps only a color and makes a native handle for the length of one drawing call, so it
/// holds no GDI object between calls.
/// </summary>
internal sealed class SolidPen : GdiDrawer
{
    private Color color;

    /// <summary>
    /// No handle is created here, which keeps the PresetColorBrushes and SystemColorBrushes getters
    /// free of native allocation.
    /// </summary>
    public SolidPen(Color color)
    {
        this.color = color;
    }

    public Color Color
    {
        get
        {
            return this.color;
        }
        // No rebuild is needed, because the next drawing call creates its handle from the current
        // color.
        set
        {
            this.color = value;
        }
    }

    private IntPtr CreateNewHandle()
    {
        // Style 0 with width 0, using the color converted by ColorTranslator.ToWin32 without
        // alpha.
        IntPtr handle = NativeMethods.CreatePen(0, 0, ColorTranslator.ToWin32(this.Color));

        if (handle == IntPtr.Zero)
        {
            throw new FontCreationException();
        }

        return handle;
    }

    public override object Clone()
    {
        // MemberwiseClone copies the color and the handle field as it stands at the time of the
        // call.
        return base.MemberwiseClone();
    }

    /// <summary>
    /// Every drawing override follows the same order: the handle must be set before the base call,
    /// which draws with this.handle, and it is reset to IntPtr.Zero afterward so the field never
    /// carries a handle between calls.
    /// </summary>
    internal override void DrawLine(DeviceContext dc, Point begin, Point end)
    {
        this.handle = this.CreateNewHandle();

        base.DrawLine(dc, begin, end);

        this.handle = IntPtr.Zero;
    }

    internal override void DrawQuadrilateral(DeviceContext dc, Point leftTop, Point rightTop, Point leftBottom, Point rightBottom)
    {
        // Same create, draw, reset sequence as DrawLine.
        this.handle = this.CreateNewHandle();

        base.DrawQuadrilateral(dc, leftTop, rightTop, leftBottom, rightBottom);

        this.handle = IntPtr.Zero;
    }

    internal override void DrawRectangleOutline(DeviceContext dc, Rectangle rect)
    {
        // Same create, draw, reset sequence as DrawLine.
        this.handle = this.CreateNewHandle();

        base.DrawRectangleOutline(dc, rect);

        this.handle = IntPtr.Zero;
    }

    internal override void FillRectangleShape(DeviceContext dc, Rectangle rect)
    {
        // Same sequence, so a fill also draws with a handle created just for this call.
        this.handle = this.CreateNewHandle();

        base.FillRectangleShape(dc, rect);

        this.handle = IntPtr.Zero;
    }

    internal override void DrawArc(DeviceContext dc, Rectangle rect, float radX, float radY)
    {
        // Same create, draw, reset sequence as DrawLine.
        this.handle = this.CreateNewHandle();

        base.DrawArc(dc, rect, radX, radY);

        this.handle = IntPtr.Zero;
    }

    internal override void DrawPolyline(DeviceContext dc, Point[] points)
    {
        // Same create, draw, reset sequence as DrawLine.
        this.handle = this.CreateNewHandle();

        base.DrawPolyline(dc, points);

        this.handle = IntPtr.Zero;
    }

    internal override void DrawPolygon(DeviceContext dc, Point[] points)
    {
        // Same create, draw, reset sequence, ending with the field at IntPtr.Zero.
        this.handle = this.CreateNewHandle();

        base.DrawPolygon(dc, points);

        this.handle = IntPtr.Zero;
    }
}
