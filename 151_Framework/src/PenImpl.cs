/*
 * Wraps Win32 pens behind GdiPenBase in three ways. ExtendedPen builds a geometric, user-styled
 * pen with ExtCreatePen as soon as it is constructed, and builds a fresh handle whenever a
 * property setter receives a new value. DefaultPen creates one null-style pen that draws nothing.
 * SolidPen2 keeps no handle between calls: each drawing override creates a solid pen, lets the
 * base class draw with it, then sets Handle back to zero. A zero handle from any native create
 * call raises SystemErrorException.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Drawing.Gdi;
using DashCap = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DashCap;
using LineJoin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.LineJoin;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;
using RangeValidator = GrapeCity.Framework.Spread.InputMan.CellType.EnumHelper;

internal sealed class ExtendedPen : GdiPenBase
{
    /// <summary>
    /// Win32 pen style bits, combined with bitwise OR in CreatePen. The round cap and round join
    /// values are 0, so choosing them adds no bits and leaves the flat and bevel bits clear.
    /// </summary>
    private const int PS_GEOMETRIC = 0x10000;
    private const int PS_USERSTYLE = 7;
    private const int PS_ENDCAP_ROUND = 0;
    private const int PS_ENDCAP_SQUARE = 0x100;
    private const int PS_ENDCAP_FLAT = 0x200;
    private const int PS_JOIN_ROUND = 0;
    private const int PS_JOIN_BEVEL = 0x1000;
    private const int PS_JOIN_MITER = 0x2000;

    private System.Drawing.Color color;
    private int width;
    private DashCap cap;
    private LineJoin join;
    private int[] pattern;

    /// <summary>
    /// Patterns list alternating dash and gap lengths, starting with a dash. Each read returns a
    /// new array, so a caller may edit one without changing later reads. DashPattern and
    /// DashD3S1Pattern hold the same values.
    /// </summary>
    public static int[] SolidPattern => new int[] { 1, 0 };
    public static int[] DashPattern => new int[] { 3, 1 };
    public static int[] DotPattern => new int[] { 1, 1 };
    public static int[] DashDotPattern => new int[] { 3, 1, 1, 1 };
    public static int[] DashDotDotPattern => new int[] { 3, 1, 1, 1, 1, 1 };
    public static int[] DashD9S3Pattern => new int[] { 9, 3 };
    public static int[] DashD3S1Pattern => new int[] { 3, 1 };
    public static int[] Dash9Gap3Dash3Gap3Pattern => new int[] { 9, 3, 3, 3 };
    public static int[] Dash3Gap3Dash3Gap3Dash9Gap3Pattern => new int[] { 3, 3, 3, 3, 9, 3 };

    /// <summary>
    /// The shorter constructors default to width 0, DashCap.Flat and LineJoin.Bevel.
    /// </summary>
    public ExtendedPen(int[] pattern, System.Drawing.Color color) :
        this(pattern, color, 0, DashCap.Flat, LineJoin.Bevel)
    { }

    public ExtendedPen(int[] pattern, System.Drawing.Color color, int width) :
        this(pattern, color, width, DashCap.Flat, LineJoin.Bevel)
    { }

    /// <summary>
    /// Every field is assigned before CreatePen runs, because CreatePen reads the values back
    /// through the Cap, Join, Color and Width properties and the pattern field.
    /// </summary>
    public ExtendedPen(int[] pattern, System.Drawing.Color color, int width, DashCap cap, LineJoin join)
    {
        this.pattern = pattern;
        this.color = color;
        this.width = width;
        this.cap = cap;
        this.join = join;
        Handle = CreatePen();
    }

    public System.Drawing.Color Color
    {
        get { return color; }
        set
        {
            // A new handle is built only when the value actually changes, so assigning the current
            // value makes no native call.
            if (color != value)
            {
                color = value;
                Handle = CreatePen();
            }
        }
    }

    public int Width
    {
        get { return width; }
        set
        {
            if (width != value)
            {
                width = value;
                Handle = CreatePen();
            }
        }
    }

    public DashCap Cap
    {
        get { return cap; }
        set
        {
            // A value that the range check rejects throws ArgumentException before cap is touched,
            // leaving the existing handle in place.
            if (!RangeValidator.IsValid((int)value, 0, 2))
                throw new ArgumentException();
            if (cap != value)
            {
                cap = value;
                Handle = CreatePen();
            }
        }
    }

    public LineJoin Join
    {
        get { return join; }
        set
        {
            if (!RangeValidator.IsValid((int)value, 0, 2))
                throw new ArgumentException();
            if (join != value)
            {
                join = value;
                Handle = CreatePen();
            }
        }
    }

    public int[] Pattern
    {
        get { return pattern; }
        set
        {
            // Arrays compare by reference here. Assigning a different array with equal contents
            // rebuilds the pen, while editing the current array in place and assigning it again
            // does not.
            if (pattern != value)
            {
                pattern = value;
                Handle = CreatePen();
            }
        }
    }

    private IntPtr CreatePen()
    {
        // Any cap other than Round or Square keeps the flat bit, and any join other than Miter or
        // Round keeps the bevel bit. Example: Cap Square with Join Miter gives 0x10000 | 7 | 0x100
        // | 0x2000 = 0x12107.
        int capStyle = PS_ENDCAP_FLAT;
        switch (Cap)
        {
            case DashCap.Round:
                capStyle = PS_ENDCAP_ROUND;
                break;
            case DashCap.Square:
                capStyle = PS_ENDCAP_SQUARE;
                break;
        }
        int joinStyle = PS_JOIN_BEVEL;
        switch (Join)
        {
            case LineJoin.Miter:
                joinStyle = PS_JOIN_MITER;
                break;
            case LineJoin.Round:
                joinStyle = PS_JOIN_ROUND;
                break;
        }
        NativeTypes.LogBrush logbrush = new NativeTypes.LogBrush();
        logbrush.Color = ColorTranslator.ToWin32(Color);
        // A null pattern is passed with a count of 0.
        IntPtr pen = NativeMethods.ExtCreatePen(PS_GEOMETRIC | PS_USERSTYLE |
            capStyle | joinStyle, Width, ref logbrush, pattern == null ? 0 : pattern.Length, pattern);

        if (pen == IntPtr.Zero)
        {
            throw new BrushCreationException();
        }

        return pen;
    }
    public override object Clone()
    {
        // The clone gets its own native pen but shares the same pattern array reference.
        return new ExtendedPen(Pattern, Color, Width, Cap, Join);
    }

}

/// <summary>
/// Builds a PS_NULL pen with width 0. The color argument is Color.Empty converted through
/// ColorTranslator.ToWin32, and a null pen draws nothing with it.
/// </summary>
internal sealed class DefaultPen : GdiPenBase
{
    private const int PS_NULL = 5;

    public DefaultPen()
    {
        Handle = CreatePen();
    }

    private IntPtr CreatePen()
    {
        IntPtr pen = NativeMethods.CreatePen(PS_NULL, 0,
            ColorTranslator.ToWin32(Color.Empty));
        if (pen == IntPtr.Zero)
        {
            throw new BrushCreationException();
        }
        return pen;
    }

    public override object Clone()
    {
        return new DefaultPen();
    }

}

internal sealed class SolidPen2 : GdiPenBase
{
    private const int PS_SOLID = 0;

    private System.Drawing.Color color;

    public SolidPen2(System.Drawing.Color color)
    {
        // Only the color is stored; no handle exists until a draw method runs, so a Color change
        // takes effect at the next draw.
        this.color = color;
    }

    public System.Drawing.Color Color
    {
        get { return color; }
        set { color = value; }
    }

    private IntPtr CreatePen()
    {
        IntPtr pen = NativeMethods.CreatePen(PS_SOLID, 0,
            ColorTranslator.ToWin32(Color));
        if (pen == IntPtr.Zero)
        {
            throw new BrushCreationException();
        }
        return pen;
    }

    public override object Clone()
    {
        // MemberwiseClone copies the color along with the base-class fields, so the copy goes on
        // drawing in the same color independently of the original.
        return MemberwiseClone();
    }

    internal override void DrawLine(DrawTarget graphics, Point pt1, Point pt2)
    {
        // Create, draw, clear: the native pen exists only around the base call, and every drawing
        // override below repeats the same sequence.
        Handle = CreatePen();
        base.DrawLine(graphics, pt1, pt2);
        Handle = IntPtr.Zero;
    }

    internal override void DrawBezier(DrawTarget graphics, Point pt1,
       Point pt2, Point pt3, Point pt4
    )
    {
        Handle = CreatePen();
        base.DrawBezier(graphics, pt1, pt2, pt3, pt4);
        Handle = IntPtr.Zero;
    }

    internal override void DrawRectangle(DrawTarget graphics, Rectangle rect)
    {
        Handle = CreatePen();
        base.DrawRectangle(graphics, rect);
        Handle = IntPtr.Zero;
    }

    internal override void DrawEllipse(DrawTarget graphics, Rectangle rect)
    {
        Handle = CreatePen();
        base.DrawEllipse(graphics, rect);
        Handle = IntPtr.Zero;
    }

    internal override void DrawArc(DrawTarget graphics, Rectangle rect,
       float startAngle, float sweepAngle)
    {
        Handle = CreatePen();
        base.DrawArc(graphics, rect, startAngle,
           sweepAngle);
        Handle = IntPtr.Zero;
    }

    internal override void DrawLines(DrawTarget graphics, Point[] points)
    {
        Handle = CreatePen();
        base.DrawLines(graphics, points);
        Handle = IntPtr.Zero;
    }

    internal override void DrawBeziers(DrawTarget graphics, Point[] points)
    {
        Handle = CreatePen();
        base.DrawBeziers(graphics, points);
        Handle = IntPtr.Zero;
    }
}
