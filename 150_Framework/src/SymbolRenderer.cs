/*
 * Draws small pixel glyphs into a rectangle with GDI+: triangular arrows, arrows with single,
 * double or thick bars, paired arrows, a circle and two overlapping square outlines. Instance
 * members build a SymbolState from Style, Direction and the object in cbb, then hand it to the
 * ItemRenderer kept in the base field a to draw or measure. The static path starts at DrawSymbol,
 * which turns the available extent into an odd glyph size, measures the glyph and dispatches on
 * ButtonLook to a drawer built from FillTriangle and DrawBar. Up and Down swap the measured width
 * and height.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Drawing.Renders;
using SymbolDirection = GrapeCity.Framework.Drawing.SymbolDirection;

internal class SymbolRenderer : BackgroundRenderer
{
    /// <summary>
    /// Glyph kind copied into each SymbolState built by Draw, DrawColored and MeasureSize.
    /// </summary>
    public ButtonLook Style;

    /// <summary>
    /// Orientation copied into each SymbolState alongside Style.
    /// </summary>
    public SymbolDirection Direction;

    /// <summary>
    /// GetSymbolSize uses the large ratio when the extent is above 8 and the small one otherwise.
    /// GetArrowLocation switches at the same width, after its 2-pixel inset.
    /// </summary>
    private const float SizeRatioLarge = 0.311f;

    private const float SizeRatioSmall = 0.336f;

    /// <summary>
    /// In GetArrowLocation, the cross-axis position as a fraction of the inset width, plus 2
    /// pixels.
    /// </summary>
    private const float CenterRatio = 0.4714f;

    /// <summary>
    /// In GetArrowLocation, the along-axis position for Right, Up and Down, plus 1 pixel.
    /// </summary>
    private const float OffsetRatio = 0.689f;

    /// <summary>
    /// Left uses this ratio instead of OffsetRatio.
    /// </summary>
    private const float LeftOffsetRatio = 0.747f;

    /// <summary>
    /// GetSymbolLocation places ButtonLook.i at HalfRatio of the spare space on its cross axis and
    /// at ShiftRatio along the axis it points on.
    /// </summary>
    private const float HalfRatio = 0.5f;

    private const float ShiftRatio = 0.556f;

    /// <summary>
    /// Leaves every field at its default. Draw, DrawColored and MeasureSize dereference base.a, so
    /// it has to be assigned before they run.
    /// </summary>
    public SymbolRenderer()
    {
    }

    /// <summary>
    /// The instance methods later cast the BorderColors object stored in cbb to ContentModel when
    /// building each SymbolState.
    /// </summary>
    public SymbolRenderer(ItemRenderer inputMan, BorderColors baseRenderer, ButtonLook symbol, SymbolDirection direction)
    {
        base.a = inputMan;
        cbb = baseRenderer;
        Style = symbol;
        Direction = direction;
    }

    /// <summary>
    /// Passes Color.Empty in the SymbolState. DrawColored passes its caller's color in that slot
    /// instead.
    /// </summary>
    public override void Draw(Graphics g, Rectangle rect)
    {
        base.a.DrawPart(g, new SymbolState((ContentModel)cbb, Style, Direction, Color.Empty), rect);
    }

    public virtual void DrawColored(Graphics g, Rectangle rect, Color overrideForeColor)
    {
        base.a.DrawPart(g, new SymbolState((ContentModel)cbb, Style, Direction, overrideForeColor), rect);
    }

    /// <summary>
    /// Builds the SymbolState without any color argument before asking for the preferred size.
    /// </summary>
    public virtual Size MeasureSize(Size availableSize)
    {
        return base.a.GetPreferredSize(new SymbolState((ContentModel)cbb, Style, Direction), availableSize);
    }

    /// <summary>
    /// Static drawing path. GetSymbolSize is fed the h member of the lq result (20 gives 9). The
    /// measured glyph size goes through RectangleHelper.g with MiddleCenter, and its Location is
    /// stored in e. The chosen drawer then receives the f and g members as its x and y. useShadow
    /// is forwarded unchanged.
    /// </summary>
    internal static void DrawSymbol(Graphics g, Rectangle rect, ButtonLook symbol, SymbolDirection direction, Color color, bool useShadow)
    {
        lq calculateSymbolPositionResult = (lq)RectangleHelper.g(rect, (Rectangle)(lq)rect, ContentAlignment.MiddleCenter);
        int num = GetSymbolSize(calculateSymbolPositionResult.h);
        Size size = MeasureSymbol(g, num, symbol, direction);
        Point location = RectangleHelper.g(rect, new Rectangle(0, 0, size.Width, size.Height), ContentAlignment.MiddleCenter).Location;
        calculateSymbolPositionResult.e = location;
        // Nothing is drawn when h is under 5, although size and location were already computed.
        if (calculateSymbolPositionResult.h < 5)
        {
            return;
        }

        // ButtonLook.a and any value not listed here draw nothing.
        switch (symbol)
        {
            case ButtonLook.b:
                DrawArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.c:
                DrawTailBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.d:
                DrawTailDoubleBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.e:
                DrawTailThickBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.f:
                DrawStopBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.g:
                DrawStopDoubleBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.h:
                DrawStopThickBarArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.i:
                DrawDoubleArrow(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.j:
                DrawCircle(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.k:
                DrawOverlappedSquares(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
            case ButtonLook.l:
                DrawOverlappedSquaresReversed(g, calculateSymbolPositionResult.f, calculateSymbolPositionResult.g, num, direction, color, useShadow);
                break;
        }
    }

    /// <summary>
    /// Matches DrawArrow. FillTriangle with size &gt;&gt; 1 fills (size &gt;&gt; 1) + 1 strips, and
    /// the longest is 2 * (size &gt;&gt; 1) + 1, which equals size for the odd sizes GetSymbolSize
    /// returns. Size 9 gives 5 x 9.
    /// </summary>
    private static Size MeasureArrow(int size)
    {
        return new Size((size >> 1) + 1, size);
    }

    /// <summary>
    /// Covers two triangles of half-size (size &gt;&gt; 1) - 1 laid back to back. The +1 and -1
    /// terms cancel, so size 9 gives half 3, width 8 and height 7, as DrawDoubleArrow draws them.
    /// </summary>
    private static Size MeasureDoubleArrow(int size)
    {
        return new Size(((size >> 1) + 1 - 1 << 1) - 1 + 1, size - 2);
    }

    /// <summary>
    /// The bar variants add a fixed number of pixels to the arrow width: 1 here, 4 for the double
    /// bars, 3 for the thick bars and 2 for the single stop bar. Height stays size.
    /// </summary>
    private static Size MeasureTailBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 1, size);
    }

    private static Size MeasureTailDoubleBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 4, size);
    }

    private static Size MeasureTailThickBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 3, size);
    }

    private static Size MeasureStopBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 2, size);
    }

    private static Size MeasureStopDoubleBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 4, size);
    }

    private static Size MeasureStopThickBarArrow(int size)
    {
        return new Size((size >> 1) + 1 + 3, size);
    }

    /// <summary>
    /// --num runs before either argument is read, so width and height are equal. Size 9 gives (4 -
    /// 1) &lt;&lt; 1 = 6, then 5, so 5 x 5.
    /// </summary>
    private static Size MeasureCircle(int size)
    {
        int num = (size >> 1) - 1 << 1;
        return new Size(--num, num);
    }

    /// <summary>
    /// Rounds size down to even and adds 3, the same outer extent num that the square drawers use.
    /// Size 9 gives 11 x 11.
    /// </summary>
    private static Size MeasureOverlappedSquares(int size)
    {
        int num = (size >> 1 << 1) + 3;
        return new Size(num, num);
    }

    private static Size MeasureOverlappedSquaresReversed(int size)
    {
        int num = (size >> 1 << 1) + 3;
        return new Size(num, num);
    }

    /// <summary>
    /// Fills one triangle of half-size size &gt;&gt; 1. The white copy is painted first at (+1,
    /// +1), so the colored one covers it except along its right and lower edges. Like every drawer
    /// it returns Size.Empty.
    /// </summary>
    private static Size DrawArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        if (useShadow)
        {
            FillTriangle(g, x + 1, y + 1, size >> 1, direction, Color.White);
        }

        FillTriangle(g, x, y, size >> 1, direction, foreColor);
        return Size.Empty;
    }

    /// <summary>
    /// Draws two triangles of half-size (size &gt;&gt; 1) - 1. The second is moved num + 1 pixels
    /// along the pointing axis, so it starts right after the first one's num + 1 strips. For size
    /// 9, num is 3 and the step is 4.
    /// </summary>
    private static Size DrawDoubleArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = (size >> 1) - 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (useShadow)
        {
            FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
        }

        FillTriangle(g, x, y, num, direction, foreColor);
        if (flag)
        {
            y += num + 1;
        }
        else
        {
            x += num + 1;
        }

        if (useShadow)
        {
            FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
        }

        FillTriangle(g, x, y, num, direction, foreColor);
        return Size.Empty;
    }

    /// <summary>
    /// Pairs a triangle of half-size size &gt;&gt; 1 with a one-line bar (DrawBar level 0).
    /// Directions ordered after Up draw the bar first and then the triangle 2 pixels on: one line,
    /// then a one-pixel gap. Up and earlier draw the triangle first and put the bar num + 2 past
    /// it, since the triangle spans num + 1 pixels along that axis.
    /// </summary>
    private static Size DrawTailBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction > SymbolDirection.Up)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 0, flag, Color.White);
            }

            DrawBar(g, x, y, num, 0, flag, foreColor);
            if (flag)
            {
                y += 2;
            }
            else
            {
                x += 2;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 0, flag, Color.White);
            }

            DrawBar(g, x, y, num, 0, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// Same layout as DrawTailBarArrow, but with the level 1 bar, whose two lines are 2 pixels
    /// apart. The triangle follows 4 pixels on, leaving one clear pixel after the second line.
    /// </summary>
    private static Size DrawTailDoubleBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction > SymbolDirection.Up)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 1, flag, Color.White);
            }

            DrawBar(g, x, y, num, 1, flag, foreColor);
            if (flag)
            {
                y += 4;
            }
            else
            {
                x += 4;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 1, flag, Color.White);
            }

            DrawBar(g, x, y, num, 1, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// Same layout with the level 2 bar, whose two lines are adjacent. The triangle starts 3 pixels
    /// on, again one clear pixel after the bar.
    /// </summary>
    private static Size DrawTailThickBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction > SymbolDirection.Up)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 2, flag, Color.White);
            }

            DrawBar(g, x, y, num, 2, flag, foreColor);
            if (flag)
            {
                y += 3;
            }
            else
            {
                x += 3;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 2, flag, Color.White);
            }

            DrawBar(g, x, y, num, 2, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// Reverses DrawTailBarArrow's test: Up and directions ordered before it get the bar first, and
    /// later ones get the triangle first. So for any one direction, the bar sits on the other side
    /// of the triangle from the tail variant.
    /// </summary>
    private static Size DrawStopBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction <= SymbolDirection.Up)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 0, flag, Color.White);
            }

            DrawBar(g, x, y, num, 0, flag, foreColor);
            if (flag)
            {
                y += 2;
            }
            else
            {
                x += 2;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 0, flag, Color.White);
            }

            DrawBar(g, x, y, num, 0, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// The double bar comes first for directions ordered before Right, and the triangle first
    /// otherwise. Offsets match DrawTailDoubleBarArrow.
    /// </summary>
    private static Size DrawStopDoubleBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction < SymbolDirection.Right)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 1, flag, Color.White);
            }

            DrawBar(g, x, y, num, 1, flag, foreColor);
            if (flag)
            {
                y += 4;
            }
            else
            {
                x += 4;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 1, flag, Color.White);
            }

            DrawBar(g, x, y, num, 1, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// The thick bar comes first for directions ordered before Right, and the triangle first
    /// otherwise. Offsets match DrawTailThickBarArrow.
    /// </summary>
    private static Size DrawStopThickBarArrow(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = size >> 1;
        bool flag = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (direction < SymbolDirection.Right)
        {
            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 2, flag, Color.White);
            }

            DrawBar(g, x, y, num, 2, flag, foreColor);
            if (flag)
            {
                y += 3;
            }
            else
            {
                x += 3;
            }

            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
        }
        else
        {
            if (useShadow)
            {
                FillTriangle(g, x + 1, y + 1, num, direction, Color.White);
            }

            FillTriangle(g, x, y, num, direction, foreColor);
            if (flag)
            {
                y += num + 2;
            }
            else
            {
                x += num + 2;
            }

            if (useShadow)
            {
                DrawBar(g, x + 1, y + 1, num, 2, flag, Color.White);
            }

            DrawBar(g, x, y, num, 2, flag, foreColor);
        }

        return Size.Empty;
    }

    /// <summary>
    /// num is ((size &gt;&gt; 1) - 1) * 2 - 1 and the ellipse box is num + 2 square, so size 9
    /// gives num 5 and a 7 x 7 circle. Each pass fills and then outlines in one color, with the
    /// white pass at (+1, +1) first.
    /// </summary>
    private static Size DrawCircle(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = ((size >> 1) - 1 << 1) - 1;
        if (useShadow)
        {
            Pen pen = new Pen(Color.White);
            Brush brush = new SolidBrush(Color.White);
            g.FillEllipse(brush, x + 1, y + 1, num + 2, num + 2);
            g.DrawEllipse(pen, x + 1, y + 1, num + 2, num + 2);
            pen.Dispose();
            brush.Dispose();
        }

        Brush brush2 = new SolidBrush(foreColor);
        Pen pen2 = new Pen(foreColor);
        g.FillEllipse(brush2, x, y, num + 2, num + 2);
        g.DrawEllipse(pen2, x, y, num + 2, num + 2);
        brush2.Dispose();
        pen2.Dispose();
        return Size.Empty;
    }

    /// <summary>
    /// Draws two square outlines with pen width num / 9. The larger one (7/9 of num) goes in the
    /// lower-right corner of the num box. The smaller one (5/9) then goes at the top-left with the
    /// larger square's area clipped out, so the larger appears in front. Size 9 gives num 11, pen 1
    /// and squares 8 and 6.
    /// </summary>
    private static Size DrawOverlappedSquares(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = (size >> 1 << 1) + 3;
        // num / 9 and the other quotients are integer divisions done before the + 0.5, so each
        // value is the floored quotient.
        int num2 = (int)(num / 9 + 0.5);
        int num3 = (int)(num * 5 / 9 + 0.5);
        int num4 = (int)(num * 7 / 9 + 0.5);
        Rectangle rectangle = new Rectangle(x + num - num4, y + num - num4, num4, num4);
        Region clip = g.Clip;
        Pen pen = new Pen(foreColor, num2);
        // Shrinking by the pen width keeps the outline within num4 pixels.
        g.DrawRectangle(pen, rectangle.X, rectangle.Y, num4 - num2, num4 - num2);
        // The caller's clip was saved just above and is restored at the end, so this exclusion
        // does not carry into later drawing.
        g.ExcludeClip(rectangle);
        g.DrawRectangle(pen, x, y, num3 - num2, num3 - num2);
        pen.Dispose();
        g.Clip = clip;
        return Size.Empty;
    }

    /// <summary>
    /// Opposite stacking. The smaller square is drawn first in the lower-right corner and clipped
    /// out, then the larger one from the top-left, so the smaller appears in front.
    /// </summary>
    private static Size DrawOverlappedSquaresReversed(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor, bool useShadow)
    {
        int num = (size >> 1 << 1) + 3;
        int num2 = (int)(num / 9 + 0.5);
        int num3 = (int)(num * 5 / 9 + 0.5);
        int num4 = (int)(num * 7 / 9 + 0.5);
        Rectangle rectangle = new Rectangle(x + num - num3, y + num - num3, num3, num3);
        Rectangle rectangle2 = new Rectangle(x, y, num4, num4);
        Region clip = g.Clip;
        Pen pen = new Pen(foreColor, num2);
        g.DrawRectangle(pen, rectangle.X, rectangle.Y, num3 - num2, num3 - num2);
        g.ExcludeClip(rectangle);
        g.DrawRectangle(pen, rectangle2.X, rectangle2.Y, num4 - num2, num4 - num2);
        pen.Dispose();
        g.Clip = clip;
        return Size.Empty;
    }

    /// <summary>
    /// Handles the same ButtonLook values as DrawSymbol and returns Size.Empty for any other. The
    /// per-glyph sizes put the pointing axis in the width, so Up and Down swap them: a size 9 arrow
    /// is 5 x 9 for Left and Right, and 9 x 5 for Up and Down.
    /// </summary>
    private static Size MeasureSymbol(Graphics g, int size, ButtonLook symbol, SymbolDirection direction)
    {
        Size result = Size.Empty;
        switch (symbol)
        {
            case ButtonLook.b:
                result = MeasureArrow(size);
                break;
            case ButtonLook.c:
                result = MeasureTailBarArrow(size);
                break;
            case ButtonLook.d:
                result = MeasureTailDoubleBarArrow(size);
                break;
            case ButtonLook.e:
                result = MeasureTailThickBarArrow(size);
                break;
            case ButtonLook.f:
                result = MeasureStopBarArrow(size);
                break;
            case ButtonLook.g:
                result = MeasureStopDoubleBarArrow(size);
                break;
            case ButtonLook.h:
                result = MeasureStopThickBarArrow(size);
                break;
            case ButtonLook.i:
                result = MeasureDoubleArrow(size);
                break;
            case ButtonLook.j:
                result = MeasureCircle(size);
                break;
            case ButtonLook.k:
                result = MeasureOverlappedSquares(size);
                break;
            case ButtonLook.l:
                result = MeasureOverlappedSquaresReversed(size);
                break;
        }

        if (direction == SymbolDirection.Up || direction == SymbolDirection.Down)
        {
            result = new Size(result.Height, result.Width);
        }

        return result;
    }

    /// <summary>
    /// Returns a top-left point for a glyph of symbolSize inside contentRect. ButtonLook.a is
    /// placed by GetArrowLocation, ButtonLook.i by GetScaledLocation with the axes' ratios chosen
    /// by orientation, and every other value directly below.
    /// </summary>
    private static Point GetSymbolLocation(Size contentRect, ButtonLook symbol, SymbolDirection direction, Size symbolSize)
    {
        Point result = Point.Empty;
        bool isVertical = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (symbol == ButtonLook.a)
        {
            result = GetArrowLocation(contentRect, direction);
        }
        else if (symbol == ButtonLook.i)
        {
            if (isVertical)
            {
                result = GetScaledLocation(contentRect, symbolSize, direction, HalfRatio, ShiftRatio);
            }
            else
            {
                result = GetScaledLocation(contentRect, symbolSize, direction, ShiftRatio, HalfRatio);
            }
        }
        else
        {
            // Puts 43.5% of the spare width to the left. A 20-wide area with a 5-wide glyph gives
            // 15 * 0.435 = 6.525, truncated to 6.
            result.X = (int)((float)(contentRect.Width - symbolSize.Width) * 0.435f);
            // Shift binds looser than subtraction, so this is the spare height halved: 20 high
            // with a 9-high glyph gives 11 >> 1 = 5.
            result.Y = contentRect.Height - symbolSize.Height >> 1;
            // The circle glyph sits one pixel higher.
            if (symbol == ButtonLook.j)
            {
                result.Y--;
            }

            // The two square glyphs are centered horizontally instead.
            if (symbol == ButtonLook.k || symbol == ButtonLook.l)
            {
                result.X = contentRect.Width - symbolSize.Width >> 1;
            }
        }

        return result;
    }

    /// <summary>
    /// Both offsets take the width minus 2 as their span and add 1. Left measures x back from the
    /// right edge, Up measures y back from the bottom, and any unlisted direction gives
    /// Point.Empty. Example: a 20 x 20 area with an 8 x 7 glyph pointing Right, at 0.556 and 0.5,
    /// gives (int)(10 * 0.556) + 1 = 6 and (int)(11 * 0.5) + 1 = 6.
    /// </summary>
    private static Point GetScaledLocation(Size contentRect, Size symbolSize, SymbolDirection direction, float percentageX, float percentageY)
    {
        Point result = Point.Empty;
        float num = contentRect.Width - 2;
        int num2 = (int)((num - (float)symbolSize.Width) * percentageX) + 1;
        int num3 = (int)((num - (float)symbolSize.Height) * percentageY) + 1;
        switch (direction)
        {
            case SymbolDirection.Left:
                result = new Point(contentRect.Width - (num2 + symbolSize.Width), num3);
                break;
            case SymbolDirection.Up:
                result = new Point(num2, contentRect.Height - (num3 + symbolSize.Height));
                break;
            case SymbolDirection.Right:
            case SymbolDirection.Down:
                result = new Point(num2, num3);
                break;
        }

        return result;
    }

    /// <summary>
    /// Works from the width alone, inset by 2. For 20 x 20, num is 18, num2 is 5, num3 is 10 and
    /// num4 is 13. So Right gives (8, 5), Down (5, 8) and Up (5, 7). Left recomputes num4 =
    /// (int)(18 * 0.747) + 1 = 14 and gives (6, 5).
    /// </summary>
    private static Point GetArrowLocation(Size contentRect, SymbolDirection direction)
    {
        Point result = Point.Empty;
        float num = contentRect.Width - 2;
        // num2 is never below 1. The ratio switches at num <= 6, the same width of 8 at which
        // GetSymbolSize switches.
        int num2 = (int)Math.Max(1f, num * ((!(num <= 6f)) ? SizeRatioLarge : SizeRatioSmall));
        int num3 = (int)(num * CenterRatio) + 2;
        int num4 = (int)(num * OffsetRatio) + 1;
        switch (direction)
        {
            case SymbolDirection.Left:
                num4 = (int)(num * LeftOffsetRatio) + 1;
                result = new Point(contentRect.Width - num4, num3 - num2);
                break;
            case SymbolDirection.Up:
                result = new Point(num3 - num2, contentRect.Height - num4);
                break;
            case SymbolDirection.Right:
                result = new Point(num4 - num2, num3 - num2);
                break;
            case SymbolDirection.Down:
                result = new Point(num3 - num2, num4 - num2);
                break;
        }

        return result;
    }

    /// <summary>
    /// Applies the ratio to the extent minus 2, truncates, doubles and subtracts 1, so the result
    /// is always odd and at least 1. An odd size makes FillTriangle's longest strip of 2 * (size
    /// &gt;&gt; 1) + 1 equal size exactly. 20 gives (int)(18 * 0.311) = 5, then 9. 8 uses the small
    /// ratio: (int)(6 * 0.336) = 2, then 3. Every extent up to 7 gives 1.
    /// </summary>
    private static int GetSymbolSize(int availableSize)
    {
        float num = ((availableSize <= 8) ? SizeRatioSmall : SizeRatioLarge);
        return Math.Max(1, ((int)((float)(availableSize - 2) * num) << 1) - 1);
    }

    /// <summary>
    /// Fills a solid triangle as size + 1 one-pixel strips whose lengths grow by 2, from a single
    /// pixel at the tip to 2 * size + 1 at the base. Left puts the tip at column x, Right at column
    /// x + size, Up at row y and Down at row y + size. A negative size draws nothing, and 0 draws
    /// one pixel.
    /// </summary>
    private static void FillTriangle(Graphics g, int x, int y, int size, SymbolDirection direction, Color foreColor)
    {
        if (size < 0)
        {
            return;
        }

        // GetNearestColor maps the color to the nearest one the Graphics device supports.
        Brush brush = new SolidBrush(g.GetNearestColor(foreColor));
        switch (direction)
        {
            case SymbolDirection.Left:
                {
                    // With size 4, columns x to x + 4 get heights 1, 3, 5, 7 and 9, each centered
                    // on row y + 4.
                    for (int j = 0; j <= size; j++)
                    {
                        g.FillRectangle(brush, new Rectangle(x + j, y + size - j, 1, j + j + 1));
                    }

                    break;
                }
            case SymbolDirection.Up:
                {
                    for (int k = 0; k <= size; k++)
                    {
                        g.FillRectangle(brush, new Rectangle(x + size - k, y + k, k + k + 1, 1));
                    }

                    break;
                }
            case SymbolDirection.Right:
                {
                    for (int l = 0; l <= size; l++)
                    {
                        g.FillRectangle(brush, new Rectangle(x + size - l, y + size - l, 1, l + l + 1));
                    }

                    break;
                }
            case SymbolDirection.Down:
                {
                    for (int m = 0; m <= size; m++)
                    {
                        g.FillRectangle(brush, new Rectangle(x + m, y + m, size + size - m - m + 1, 1));
                    }

                    break;
                }
        }

        brush.Dispose();
    }

    private static void DrawBar(Graphics g, int x, int y, int size, int level, bool isVertical, Color foreColor)
    {
        if (size <= 0)
        {
            return;
        }

        int num = size << 1;
        Pen pen = new Pen(foreColor);
        switch (level)
        {
            case 0:
                {
                    if (isVertical)
                    {
                        g.DrawLine(pen, x, y, x + num, y);
                    }
                    else
                    {
                        g.DrawLine(pen, x, y, x, y + num);
                    }

                    break;
                }
            case 1:
                {
                    if (isVertical)
                    {
                        g.DrawLine(pen, x, y, x + num, y);
                        g.DrawLine(pen, x, y + 2, x + num, y + 2);
                    }
                    else
                    {
                        g.DrawLine(pen, x, y, x, y + num);
                        g.DrawLine(pen, x + 2, y, x + 2, y + num);
                    }

                    break;
                }
            case 2:
                {
                    if (isVertical)
                    {
                        g.DrawLine(pen, x, y, x + num, y);
                        g.DrawLine(pen, x, y + 1, x + num, y + 1);
                    }
                    else
                    {
                        g.DrawLine(pen, x, y, x, y + num);
                        g.DrawLine(pen, x + 1, y, x + 1, y + num);
                    }

                    break;
                }
        }

        pen.Dispose();
    }
}
