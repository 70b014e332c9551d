/*
 * Draws small direction symbols: arrows, chevrons, bar-and-arrow combinations, a filled disc and
 * two overlapping-square glyphs. The instance members hand the symbol type and direction, plus the
 * inherited State cast to ThemeState, to Theme.Draw or Theme.GetPreferredSize inside a
 * SymbolElement. The static Draw renders pixels itself. It turns the bounds into an odd outline
 * size, asks GetSize for the symbol's footprint, centres that footprint in the bounds, and
 * dispatches to one shape method. Those methods build glyphs from DrawArrow (stacked 1-pixel
 * rectangles) and DrawSingle (1-pixel bars), optionally painting a white copy one pixel down-right
 * before the coloured one.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Drawing;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

internal class SymbolPainter : BoundsHelper
{
    /// <summary>
    /// Gets or sets the symbol.
    /// </summary>
    /// <value>The symbol.</value>
    public SymbolType Symbol;

    /// <summary>
    /// Gets or sets the direction used when drawing symbol.
    /// </summary>
    /// <value>The direction.</value>
    public SymbolDirection Direction;

    /// <summary>
    /// Ratio Outlinezie applies to (size - 2) when the square is larger than 8 pixels.
    /// </summary>
    private const float LargeSizeRatio = 0.311f;

    /// <summary>
    /// Ratio for squares of 8 pixels or less; e.g. size 8 gives (int)(6 * 0.336) = 2, so outline 3.
    /// </summary>
    private const float SmallSizeRatio = 0.336f;

    #region Public Functions

    /// <summary>
    /// Initializes a new instance of the <see cref="T:SymbolPainter"/> class.
    /// </summary>
    public SymbolPainter()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SymbolPainter"/> class.
    /// </summary>
    /// <param name="theme">The theme.</param>
    /// <param name="state">The state.</param>
    /// <param name="symbol">The symbol.</param>
    /// <param name="direction">The direction.</param>
    public SymbolPainter(ControlTheme theme, ComponentState state, SymbolType symbol, SymbolDirection direction)
    {
        // Theme and State are inherited members read by both Draw overloads and GetPreferredSize;
        // the parameterless constructor leaves them unset.
        Theme = theme;
        State = state;
        Symbol = symbol;
        Direction = direction;
    }

    /// <summary>
    /// Draws the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="bounds">The bounds.</param> 
    public override void Draw(Graphics graphics, Rectangle bounds)
    {
        // Passes Color.Empty instead of a colour; the overload below passes an explicit one.
        Theme.Draw(
            graphics,
            new SymbolElement((ThemeState)State, Symbol, Direction, Color.Empty),
            bounds);
    }

    /// <summary>
    /// Draws the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="color">The color used when drawn.</param>
    public virtual void Draw(Graphics graphics, Rectangle bounds, Color color)
    {
        // Same as the overload above except that the given colour goes into the SymbolElement.
        Theme.Draw(
            graphics,
            new SymbolElement((ThemeState)State, Symbol, Direction, color),
            bounds);
    }

    /// <summary>
    /// Gets the preferred size of the rendering.
    /// </summary>
    /// <param name="prefer">The <see cref="System.Drawing.Size"/> prefered.</param>
    /// <returns>
    /// Returns the preferred <see cref="System.Drawing.Size"/> of the rendering.
    /// </returns>
    public virtual Size GetPreferredSize(Size prefer)
    {
        // The element is built without a colour, since only the size is queried; prefer is passed
        // through unchanged.
        return Theme.GetPreferredSize(
            new SymbolElement((ThemeState)State, Symbol, Direction),
            prefer);
    }

    #endregion Public Functions

    #region Shared

    // Warning: use clipping if necessary.
    internal static void Draw(
        Graphics graphics,
        Rectangle bounds,
        SymbolType symbol,
        SymbolDirection direction,
        Color color,
        bool white)
    {
        // Get square that centers bounds. so symbol will be at center not aligned.
        AlignedRectangle rect = (AlignedRectangle)AlignmentHelper.Align(
            bounds,
            (Rectangle)(AlignedRectangle)bounds,
            ContentAlignment.MiddleCenter);
        // The outline is always odd and at least 1; e.g. a 16-pixel square gives (int)(14 * 0.311)
        // = 4, doubled to 8, minus 1 = 7.
        int outline = Outlinezie(rect.Size);

        // align the square
        Size sz = GetSize(graphics, outline, symbol, direction);
        // Centres a box the size of the symbol's own footprint and keeps only its top-left corner;
        // rect keeps the square's size, which is used only by the size check below.
        Point pt = AlignmentHelper.Align(
            bounds,
            new Rectangle(0, 0, sz.Width, sz.Height),
            ContentAlignment.MiddleCenter).Location;
        rect.Location = pt;

        // Squares under 5 pixels draw nothing; sizing and alignment run before this check either
        // way.
        if (rect.Size < 5)
        {
            return;
        }

        // Each case passes the aligned corner and the odd outline size. Triangle is drawn by
        // Arrow, and Circle by the Triangle method, which paints an ellipse. Symbol values not
        // listed draw nothing.
        switch (symbol)
        {
            case SymbolType.Triangle:
                {
                    Arrow(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.ChevronEx:
                {
                    ChevronEx(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.AngleArrow:
                {
                    AngleArrow(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.DoubleAngleArrow:
                {
                    DoubleAngleArrow(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.SingleAngle:
                {
                    SingleAngle(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.SingleAngleHalf:
                {
                    SingleAngleHalf(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.DoubleAngle:
                {
                    DoubleAngle(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.Chevron:
                {
                    Chevron(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.Circle:
                {
                    Triangle(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.DoubleTriangle:
                {
                    DoubleTriangle(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }

            case SymbolType.DiamondRhombus:
                {
                    DiamondRhombus(graphics, rect.X, rect.Y, outline, direction, color, white);
                    break;
                }
        }
    }

    private static Size GetInnerSize(int outlinesz)
    {
        // Footprint of one horizontally pointing arrow: half+1 columns by outline rows; outline 7
        // gives 4x7, matching DrawArrow with symsz 3 (columns 1, 3, 5 and 7 pixels tall). GetSize
        // swaps the axes for Up and Down.
        return new Size(((outlinesz >> 1) + 1), outlinesz);
    }

    private static Size GetInnerSizeShrink(int outlinesz)
    {
        // Footprint of Chevron's two touching arrows, each half columns wide and outline-2 tall;
        // outline 7 gives 6x5.
        return new Size(((outlinesz >> 1) + 1 - 1) << 1, outlinesz - 2);
    }

    // outlinesz always odd number
    private static Size GetOuterSize(int outlinesz)
    {
        // Arrow width plus one column; outline 7 gives 5x7. Used for ChevronEx.
        return new Size(((outlinesz >> 1) + 1) + 1, outlinesz);
    }

    // outlinesz always odd number
    private static Size GetOuterSizeEx(int outlinesz)
    {
        // Arrow width plus four: AngleArrow's bars sit at offsets 0 and 2 and the arrow starts at
        // 4, so outline 7 gives 8x7.
        return new Size(((outlinesz >> 1) + 1) + 4, outlinesz);
    }

    // outlinesz always odd number
    private static Size GetOuterSizeEx2(int outlinesz)
    {
        // Arrow width plus three, for DoubleAngleArrow's 2-pixel bar and 1-pixel gap; outline 7
        // gives 7x7.
        return new Size(((outlinesz >> 1) + 1) + 3, outlinesz);
    }

    // outlinesz always odd number
    private static Size GetOuterSizeEx3(int outlinesz)
    {
        // Arrow width plus two, for SingleAngle's 1-pixel bar and 1-pixel gap; outline 7 gives
        // 6x7.
        return new Size(((outlinesz >> 1) + 1) + 2, outlinesz);
    }

    // outlinesz always odd number
    private static Size GetOuterSizeExSingle(int outlinesz)
    {
        // Same width rule as GetOuterSizeEx, applied to SingleAngleHalf, which draws the same pair
        // of bars.
        return new Size(((outlinesz >> 1) + 1) + 4, outlinesz);
    }

    // outlinesz always odd number
    private static Size GetOuterSizeExEx2Sin(int outlinesz)
    {
        // Same width rule as GetOuterSizeEx2, applied to DoubleAngle, which draws the same thick
        // bar.
        return new Size(((outlinesz >> 1) + 1) + 3, outlinesz);
    }

    private static Size GetTriangleSize(int outlinesz)
    {
        // Side for the Circle symbol, 2*(half-1)-1; outline 7 gives 3. The Triangle method starts
        // from the same value and draws its ellipse box 2 pixels larger.
        int n = (((outlinesz >> 1) - 1) << 1) - 1;
        return new Size(n, n);
    }

    private static Size GetDoubleTriangleSize(int outlinesz)
    {
        // Side of the overlapping-squares glyph, 2*half+3; outline 7 gives 9. DoubleTriangle and
        // DiamondRhombus recompute this value as symsz.
        int n = ((outlinesz >> 1) << 1) + 3;
        return new Size(n, n);
    }

    private static Size GetDiamondRhombusSize(int outlinesz)
    {
        // Same formula as GetDoubleTriangleSize.
        int n = ((outlinesz >> 1) << 1) + 3;
        return new Size(n, n);
    }

    private static Size Arrow(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        // Half the odd outline as symsz gives an arrow base of 2*half+1 pixels, exactly the
        // outline.
        int symszhalf = outlinesz >> 1;
        // The white copy goes first and one pixel down-right, so the coloured shape painted over
        // it leaves only a 1-pixel white edge. The other shape methods use the same order.
        if (white)
        {
            DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
        }

        DrawArrow(graphics, x, y, symszhalf, direction, color);
        // The static Draw ignores this return value; every shape method returns Size.Empty.
        return Size.Empty;
    }

    private static Size Chevron(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        // Each chevron arrow is one step smaller than a single arrow, so two fit in the footprint
        // from GetInnerSizeShrink.
        symszhalf = symszhalf - 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        if (white)
        {
            DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
        }

        DrawArrow(graphics, x, y, symszhalf, direction, color);

        // The second arrow starts symszhalf+1 pixels on, the first arrow's full depth, so the two
        // touch without a gap; outline 7 gives depth-3 arrows at offsets 0 and 3.
        if (vert)
        {
            y = y + (symszhalf + 1);
        }
        else
        {
            x = x + (symszhalf + 1);
        }

        if (white)
        {
            DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
        }

        DrawArrow(graphics, x, y, symszhalf, direction, color);
        return Size.Empty;
    }

    private static Size ChevronEx(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;

        // Enum values above 1 draw the bar first and then the arrow; values 0 and 1 draw the arrow
        // first and the bar after it.
        if ((int)direction > 1)
        {
            if (white)
            {
                // Type 0 is one 1-pixel bar 2*half+1 long, spanning the arrow's base.
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 0, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 0, vert, color);
            if (vert)
            {
                // The bar takes offset 0, offset 1 is the gap, and the arrow starts at 2.
                y = y + 2;
            }
            else
            {
                x = x + 2;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                // The arrow takes offsets 0 to symszhalf, so adding symszhalf+2 leaves a 1-pixel
                // gap before the bar.
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 0, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 0, vert, color);
        }

        return Size.Empty;
    }

    private static Size AngleArrow(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;

        // Same layout as ChevronEx, but with DrawSingle type 1, two bars at offsets 0 and 2.
        if ((int)direction > 1)
        {
            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 1, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 1, vert, color);
            if (vert)
            {
                // Offset 3 stays blank and the arrow starts at 4; outline 7 totals 4 + 4 = 8
                // pixels, the width GetOuterSizeEx reports.
                y = y + 4;
            }
            else
            {
                x = x + 4;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 1, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 1, vert, color);
        }

        return Size.Empty;
    }

    private static Size DoubleAngleArrow(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        // Type 2 is two adjacent bars, a 2-pixel-thick bar at offsets 0 and 1.
        if ((int)direction > 1)
        {
            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 2, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 2, vert, color);
            if (vert)
            {
                // Gap at offset 2; the arrow starts at 3.
                y = y + 3;
            }
            else
            {
                x = x + 3;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 2, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 2, vert, color);
        }

        return Size.Empty;
    }

    private static Size SingleAngle(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        // Mirror of ChevronEx: here the bar comes first for enum values 0 and 1 and last for the
        // others.
        if ((int)direction <= 1)
        {
            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 0, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 0, vert, color);
            if (vert)
            {
                y = y + 2;
            }
            else
            {
                x = x + 2;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 0, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 0, vert, color);
        }

        return Size.Empty;
    }

    private static Size SingleAngleHalf(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        // Mirror of AngleArrow: the double bars come first for values below 2.
        if ((int)direction < 2)
        {
            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 1, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 1, vert, color);
            if (vert)
            {
                y = y + 4;
            }
            else
            {
                x = x + 4;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 1, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 1, vert, color);
        }

        return Size.Empty;
    }

    private static Size DoubleAngle(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symszhalf = outlinesz >> 1;
        bool vert = direction == SymbolDirection.Up || direction == SymbolDirection.Down;
        // Mirror of DoubleAngleArrow: the thick bar comes first for values below 2.
        if ((int)direction < 2)
        {
            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 2, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 2, vert, color);
            if (vert)
            {
                y = y + 3;
            }
            else
            {
                x = x + 3;
            }

            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
        }
        else
        {
            if (white)
            {
                DrawArrow(graphics, x + 1, y + 1, symszhalf, direction, Color.White);
            }

            DrawArrow(graphics, x, y, symszhalf, direction, color);
            if (vert)
            {
                y = y + (symszhalf + 2);
            }
            else
            {
                x = x + (symszhalf + 2);
            }

            if (white)
            {
                DrawSingle(graphics, x + 1, y + 1, symszhalf, 2, vert, Color.White);
            }

            DrawSingle(graphics, x, y, symszhalf, 2, vert, color);
        }

        return Size.Empty;
    }

    private static Size Triangle(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        // Same side as GetTriangleSize, then enlarged by 2 when drawn; outline 7 gives (3-1)*2-1 =
        // 3 and a 5x5 ellipse box.
        int symsz = ((outlinesz >> 1) - 1) << 1;
        symsz -= 1;

        if (white)
        {
            // The white disc is filled and outlined one pixel down-right before the coloured disc
            // is painted over it.
            Pen pen = new Pen(Color.White);
            Brush brush = new SolidBrush(Color.White);
            graphics.FillEllipse(brush, x + 1, y + 1, symsz + 2, symsz + 2);
            graphics.DrawEllipse(pen, x + 1, y + 1, symsz + 2, symsz + 2);
            pen.Dispose();
            brush.Dispose();
        }

        Brush b = new SolidBrush(color);
        Pen p = new Pen(color);
        graphics.FillEllipse(b, x, y, symsz + 2, symsz + 2);
        graphics.DrawEllipse(p, x, y, symsz + 2, symsz + 2);
        b.Dispose();
        p.Dispose();

        return Size.Empty;
    }

    private static Size DoubleTriangle(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symsz = outlinesz >> 1;
        symsz = (symsz << 1) + 3;
        // Pen width and square sides are ninths of the glyph side, rounded: side 9 gives gap 1,
        // sub 5, add 7; side 15 gives gap 2, sub 8, add 12.
        int gap = (int)((float)symsz / 9 + 0.5);
        int sub = (int)((float)symsz * 5 / 9 + 0.5);
        int add = (int)((float)symsz * 7 / 9 + 0.5);
        // The larger square is anchored to the glyph's bottom-right corner; side 9 with add 7 puts
        // it at (x+2, y+2).
        Rectangle rect2 = new Rectangle(x + symsz - add, y + symsz - add, add, add);

        // Save
        Region region = graphics.Clip;
        // One pen serves both squares. The clip read above is assigned back at the end, so
        // ExcludeClip does not affect later drawing on graphics.
        Pen p = new Pen(color, gap);
        // The rectangle is reduced by gap because the pen widens the outline; with gap 1 a 6x6
        // rectangle covers the 7x7 cell.
        graphics.DrawRectangle(p, rect2.X, rect2.Y, add - gap, add - gap);

        // Exclude
        graphics.ExcludeClip(rect2);
        // With rect2 excluded, the smaller top-left square is cut off wherever it overlaps the
        // larger one, so it appears behind it.
        graphics.DrawRectangle(p, x, y, sub - gap, sub - gap);
        p.Dispose();

        // Restore
        graphics.Clip = region;

        return Size.Empty;
    }

    private static Size DiamondRhombus(Graphics graphics, int x, int y, int outlinesz, SymbolDirection direction, Color color, bool white)
    {
        int symsz = outlinesz >> 1;
        symsz = (symsz << 1) + 3;
        int gap = (int)((float)symsz / 9 + 0.5);
        int sub = (int)((float)symsz * 5 / 9 + 0.5);
        int add = (int)((float)symsz * 7 / 9 + 0.5);

        // Here the smaller square (sub) sits at the bottom-right and the larger (add) at the
        // top-left; side 9 puts rect2 at (x+4, y+4, 5, 5).
        Rectangle rect2 = new Rectangle(x + symsz - sub, y + symsz - sub, sub, sub);
        Rectangle rect1 = new Rectangle(x, y, add, add);

        // Save
        Region region = graphics.Clip;
        Pen p = new Pen(color, gap);
        // The small square is drawn first and then excluded, so the large square is clipped behind
        // it, the reverse layering of DoubleTriangle.
        graphics.DrawRectangle(p, rect2.X, rect2.Y, sub - gap, sub - gap);

        // Exclude
        graphics.ExcludeClip(rect2);
        graphics.DrawRectangle(p, rect1.X, rect1.Y, add - gap, add - gap);
        p.Dispose();

        // Restore
        graphics.Clip = region;

        return Size.Empty;
    }

    private static Size GetSize(Graphics graphics, int outlinesz, SymbolType symbol, SymbolDirection direction)
    {
        // Symbol values not listed keep Size.Empty.
        Size size = Size.Empty;
        switch (symbol)
        {
            case SymbolType.Triangle:
                size = GetInnerSize(outlinesz);
                break;
            case SymbolType.ChevronEx:
                size = GetOuterSize(outlinesz);
                break;
            case SymbolType.AngleArrow:
                size = GetOuterSizeEx(outlinesz);
                break;
            case SymbolType.DoubleAngleArrow:
                size = GetOuterSizeEx2(outlinesz);
                break;
            case SymbolType.SingleAngle:
                size = GetOuterSizeEx3(outlinesz);
                break;
            case SymbolType.SingleAngleHalf:
                size = GetOuterSizeExSingle(outlinesz);
                break;
            case SymbolType.DoubleAngle:
                size = GetOuterSizeExEx2Sin(outlinesz);
                break;
            case SymbolType.Chevron:
                size = GetInnerSizeShrink(outlinesz);
                break;
            case SymbolType.Circle:
                size = GetTriangleSize(outlinesz);
                break;
            case SymbolType.DoubleTriangle:
                size = GetDoubleTriangleSize(outlinesz);
                break;
            case SymbolType.DiamondRhombus:
                size = GetDiamondRhombusSize(outlinesz);
                break;
        }

        // The size helpers describe a horizontally pointing symbol with its width along the
        // pointing axis; vertical directions swap the axes, so 8x7 becomes 7x8.
        if (direction == SymbolDirection.Up || direction == SymbolDirection.Down)
        {
            size = new Size(size.Height, size.Width);
        }

        return size;
    }

    private static int Outlinezie(int size)
    {
        float r1 = size <= 8 ? SmallSizeRatio : LargeSizeRatio;
        // (size-2)*ratio is truncated, doubled and reduced by 1, so the result is odd. Math.Max
        // keeps it at least 1; size 4 gives (int)0.672 = 0, then -1, clamped to 1.
        return Math.Max(1, ((int)((size - 2) * r1) << 1) - 1);
    }

    private static void DrawArrow(Graphics graphics, int x, int y, int symsz, SymbolDirection direction, Color color)
    {
        // A negative symsz draws nothing; symsz 0 still paints a single pixel.
        if (symsz < 0)
        {
            return;
        }

        Brush brush = new SolidBrush(graphics.GetNearestColor(color));
        // Directions outside these four cases paint nothing.
        switch (direction)
        {
            case SymbolDirection.Left:
                // Left: column i is 2i+1 pixels tall and centred on row y+symsz, so the tip is the
                // lone pixel in column x and the last column is the base; symsz 3 gives a 4x7
                // arrow.
                for (int i = 0; i <= symsz; i++)
                {
                    graphics.FillRectangle(brush, new Rectangle(x + i, y + symsz - i, 1, i + i + 1));
                }

                break;
            case SymbolDirection.Up:
                for (int i = 0; i <= symsz; i++)
                {
                    // Up: row i is 2i+1 wide and centred on column x+symsz, with the tip on the
                    // top row.
                    graphics.FillRectangle(brush, new Rectangle(x + symsz - i, y + i, i + i + 1, 1));
                }

                break;
            case SymbolDirection.Right:
                for (int i = 0; i <= symsz; i++)
                {
                    // Right: column x+symsz is the 1-pixel tip and column x is the full base.
                    graphics.FillRectangle(brush, new Rectangle(x + symsz - i, y + symsz - i, 1, i + i + 1));
                }

                break;
            case SymbolDirection.Down:
                for (int i = 0; i <= symsz; i++)
                {
                    // Down: row i spans 2(symsz-i)+1 pixels, full width on the top row and
                    // narrowing to the tip on row y+symsz.
                    graphics.FillRectangle(brush, new Rectangle(x + i, y + i, symsz + symsz - i - i + 1, 1));
                }

                break;
        }

        brush.Dispose();
    }

    private static void DrawSingle(Graphics graphics, int x, int y, int symsz, int type, bool vert, Color color)
    {
        // A zero or negative half-length draws no bar, unlike DrawArrow, which still paints a
        // pixel at 0.
        if (symsz <= 0)
        {
            return;
        }

        // A 1-pixel line from x to x+len covers len+1 = 2*symsz+1 pixels, matching an arrow base
        // with the same symsz.
        int len = symsz << 1;
        Pen p = new Pen(color);
        // Type values other than 0, 1 and 2 draw nothing.
        switch (type)
        {
            case 0:
                // vert means the arrow points up or down, so the bar runs horizontally across it.
                if (vert)
                {
                    graphics.DrawLine(p, x, y, x + len, y);
                }
                else
                {
                    graphics.DrawLine(p, x, y, x, y + len);
                }

                break;
            case 1:
                if (vert)
                {
                    // Two lines two pixels apart, with one blank pixel between them.
                    graphics.DrawLine(p, x, y, x + len, y);
                    graphics.DrawLine(p, x, y + 2, x + len, y + 2);
                }
                else
                {
                    graphics.DrawLine(p, x, y, x, y + len);
                    graphics.DrawLine(p, x + 2, y, x + 2, y + len);
                }

                break;
            case 2:
                if (vert)
                {
                    // Two adjacent lines, forming a 2-pixel-thick bar.
                    graphics.DrawLine(p, x, y, x + len, y);
                    graphics.DrawLine(p, x, y + 1, x + len, y + 1);
                }
                else
                {
                    graphics.DrawLine(p, x, y, x, y + len);
                    graphics.DrawLine(p, x + 1, y, x + 1, y + len);
                }

                break;
        }

        p.Dispose();
    }

    #endregion Shared
}
