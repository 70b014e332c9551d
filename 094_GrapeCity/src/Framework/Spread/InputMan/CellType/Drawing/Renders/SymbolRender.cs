/*
 * Draws small glyphs (arrows with optional single, double or thick rules, double arrows, a dot and
 * two overlapping-square zoom marks), either through the assigned Theme or directly with GDI+
 * pixel operations. The instance Draw and GetPreferredSize members wrap the stored State, Symbol
 * and Direction in a SymbolThemeElement and pass it to the Theme. The static Draw path works in
 * four steps. It turns a container rectangle into an odd base size via RatioBasedOnMS, then asks
 * CalculateDingBatsSize for the glyph's box. It aligns that box in the rectangle, and finally
 * dispatches to a per-symbol painter. The painters build glyphs from DrawArrowHead and
 * DrawArrowLine, or from ellipse and rectangle calls.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Instance state (Theme and State from the base class, plus Symbol and Direction) is read only
    /// by the theme-based members. The static members take every input as an argument and share no
    /// state.
    /// </summary>
    internal class SymbolRender : ComponentRender
    {
        /// <summary>
        /// Symbol and Direction are public fields copied into a new SymbolThemeElement on each
        /// call, so a change takes effect on the next Draw or GetPreferredSize.
        /// </summary>
        public Symbols Symbol;
        public SymbolDirection Direction;
        /// <summary>
        /// These are fractions of the container size minus 2. The two width ratios switch at an
        /// outer size of 8: RatioBasedOnMS tests size &lt;= 8 and SystemArrow tests size - 2 &lt;=
        /// 6, so both pick the same ratio for a given container. The offset ratios position the
        /// arrow in SystemArrow.
        /// </summary>
        private const float ARROWWIDTH_PERCENTAGE = 0.311f;
        private const float ARROWWIDTH1_PERCENTAGE = 0.336f;
        private const float ARROWOFFSET1_PERCENTAGE = 0.4714f;
        private const float ARROWOFFSET2_PERCENTAGE = 0.689f;
        private const float ARROWOFFSET3_PERCENTAGE = 0.747f;
        private const float ALIGN_CENTER = 0.5f;
        /// <summary>
        /// This is the fraction of slack along a double arrow's axis used by
        /// CalculateDingBatsPosition, which puts the glyph a little past the midpoint.
        /// </summary>
        private const float ALIGN_OFFSET1 = 0.556f;

        /// <summary>
        /// Leaves Theme, State, Symbol and Direction at their defaults. Theme must be assigned
        /// before the instance Draw or GetPreferredSize, because both call through it.
        /// </summary>
        public SymbolRender()
        {
        }

        public SymbolRender(Theme theme, ComponentState state, Symbols symbol, SymbolDirection direction)
        {
            Theme = theme;
            State = state;
            Symbol = symbol;
            Direction = direction;
        }

        /// <summary>
        /// Behaves like the overload below, but passes Color.Empty as the colour argument.
        /// </summary>
        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            Theme.Draw(graphics, new SymbolThemeElement((ThemeState) State, Symbol, Direction, Color.Empty), bounds);
        }

        public virtual void Draw(Graphics graphics, Rectangle bounds, Color symbolColor)
        {
            Theme.Draw(graphics, new SymbolThemeElement((ThemeState) State, Symbol, Direction, symbolColor), bounds);
        }

        /// <summary>
        /// Builds a SymbolThemeElement without a colour argument and forwards proposedSize
        /// unchanged to the theme.
        /// </summary>
        public virtual Size GetPreferredSize(Size proposedSize)
        {
            return Theme.GetPreferredSize(new SymbolThemeElement((ThemeState) State, Symbol, Direction), proposedSize);
        }

        /// <summary>
        /// square comes from casting rectangle and aligning it MiddleCenter inside it. Its Size
        /// drives both the base size and the visibility gate. Example: when square.Size is 16,
        /// RatioBasedOnMS gives 7 and a single arrow measures 4 by 7. That box is aligned
        /// MiddleCenter in rectangle, and its location is copied into square so that painters start
        /// at the glyph's top-left. The painters receive the base size, not the square size.
        /// </summary>
        internal static void Draw(Graphics graphics, Rectangle rectangle, Symbols symbol, SymbolDirection direction, Color color, bool disabled)
        {
            Square square = (Square) Alignmentor.Align(rectangle, (Rectangle) (Square) rectangle, ContentAlignment.MiddleCenter);
            int size = RatioBasedOnMS(square.Size);
            Size symbolSize = CalculateDingBatsSize(graphics, size, symbol, direction);
            // Only the aligned box's location is kept; each painter recomputes the glyph's extent
            // from size.
            Point point = (Point) Alignmentor.Align(rectangle, new Rectangle(0, 0, symbolSize.Width, symbolSize.Height), ContentAlignment.MiddleCenter).Location;
            square.Location = point;
            // A square smaller than 5 draws nothing, and so does a symbol value not listed in the
            // switch.
            if (square.Size >= 5)
            {
                switch (symbol)
                {
                    case Symbols.Arrow:
                        DrawSingleArrow(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowUnderline:
                        DrawArrowUnderline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowDoubleUnderline:
                        DrawArrowDoubleUnderline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowThickUnderline:
                        DrawArrowThickUnderline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowOverline:
                        DrawArrowOverline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowDoubleOverline:
                        DrawArrowDoubleOverline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ArrowThickOverline:
                        DrawArrowThickOverline(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.DoubleArrow:
                        DrawDoubleArrow(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.Dot:
                        DrawSymbolDot(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ZoomIn:
                        DrawZoomIn(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;

                    case Symbols.ZoomOut:
                        DrawZoomOut(graphics, square.X, square.Y, size, direction, color, disabled);
                        break;
                }
            }
        }

        /// <summary>
        /// Base sizes from RatioBasedOnMS are odd (2n - 1, or 1). The box is therefore
        /// (b&gt;&gt;1)+1 wide and b tall, matching a left/right arrow head of depth b&gt;&gt;1:
        /// for b = 7, depth 3 gives 4 by 7. All measures describe the Left/Right layout;
        /// CalculateDingBatsSize swaps them for Up/Down.
        /// </summary>
        private static Size MeasureSingleArrow(int baseSize)
        {
            return new Size((baseSize >> 1) + 1, baseSize);
        }

        /// <summary>
        /// Two heads of depth (b&gt;&gt;1)-1 sit end to end, each (b&gt;&gt;1) wide. For odd b,
        /// (b&gt;&gt;1)&lt;&lt;1 equals b - 1 and 2*((b&gt;&gt;1)-1)+1 equals b - 2, so b = 7 gives
        /// two 3 by 5 heads in a 6 by 5 box.
        /// </summary>
        private static Size MeasureDoubleArrow(int baseSize)
        {
            return new Size(((((baseSize >> 1) + 1) - 1) << 1), baseSize - 2);
        }

        /// <summary>
        /// The rule variants add a fixed count to the head width for the rule and its gap: 1 here,
        /// 2 for the plain overline, 3 for the thick forms and 4 for the double forms. The height
        /// stays b.
        /// </summary>
        private static Size MeasureArrowUnderline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 1, baseSize);
        }

        private static Size MeasureArrowDoubleUnderline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 4, baseSize);
        }

        private static Size MeasureArrowThickUnderline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 3, baseSize);
        }

        private static Size MeasureArrowOverline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 2, baseSize);
        }

        private static Size MeasureArrowDoubleOverline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 4, baseSize);
        }

        private static Size MeasureArrowThickOverline(int baseSize)
        {
            return new Size(((baseSize >> 1) + 1) + 3, baseSize);
        }

        /// <summary>
        /// Gives the same value as DrawSymbolDot's size variable. For b = 7, ((3 - 1) &lt;&lt; 1) -
        /// 1 = 3, so the box is 3 by 3, while the painter's ellipse is size + 2 across.
        /// </summary>
        private static Size MeasureSymbolDot(int baseSize)
        {
            int size = ((baseSize >> 1) - 1) << 1;
            size--;
            return new Size(size, size);
        }

        /// <summary>
        /// For odd b, (b&gt;&gt;1)&lt;&lt;1 is b - 1, so the box is b + 2 square. For b = 7 that is
        /// 9, the same outer size DrawZoomIn and DrawZoomOut compute.
        /// </summary>
        private static Size MeasureZoomIn(int baseSize)
        {
            int size = (baseSize >> 1) << 1;
            size += 3;
            return new Size(size, size);
        }

        private static Size MeasureZoomOut(int baseSize)
        {
            int size = (baseSize >> 1) << 1;
            size += 3;
            return new Size(size, size);
        }

        /// <summary>
        /// Draws one head of depth b&gt;&gt;1 at (x, y). When disabled, a white copy is painted one
        /// pixel right and down first; the coloured head drawn afterwards covers it except along
        /// the far edges. Every arrow painter below paints the shadow before the colour in the same
        /// way.
        /// </summary>
        private static Size DrawSingleArrow(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, baseSize >> 1, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, baseSize >> 1, direction, color);
            return Size.Empty;
        }

        /// <summary>
        /// Uses heads of depth (b&gt;&gt;1)-1. The second head is shifted by size + 1, exactly one
        /// head's length, so the two touch: for b = 7 the heads start at offsets 0 and 3.
        /// </summary>
        private static Size DrawDoubleArrow(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = (baseSize >> 1) - 1;
            // Up and Down stack the heads along y; Left and Right stack them along x.
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 1;
            }
            else
            {
                x += size + 1;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            return Size.Empty;
        }

        /// <summary>
        /// Combines a head of depth b&gt;&gt;1 with a one-pixel rule (DrawArrowLine type 0). For
        /// directions whose enum value is above Up, the rule is drawn at (x, y) and the head two
        /// pixels further on, leaving a one-pixel gap. Otherwise the head comes first, spanning
        /// offsets 0 to size, and the rule sits at size + 2, again one pixel past it.
        /// </summary>
        private static Size DrawArrowUnderline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            // For Up and Down the rule is horizontal and the offsets move y. For Left and Right
            // the rule is vertical and the offsets move x.
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction > SymbolDirection.Up)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 0, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 0, topBottom, color);
                if (topBottom)
                {
                    y += 2;
                }
                else
                {
                    x += 2;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 0, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 0, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// Same layout as DrawArrowUnderline, but with a type 1 rule of two one-pixel lines two
        /// apart. When the rule leads it occupies offsets 0 and 2 and the head starts at 4. When
        /// the head leads, the rule's lines fall at size + 2 and size + 4.
        /// </summary>
        private static Size DrawArrowDoubleUnderline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction > SymbolDirection.Up)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 1, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 1, topBottom, color);
                if (topBottom)
                {
                    y += 4;
                }
                else
                {
                    x += 4;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 1, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 1, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// Uses a type 2 rule of two adjacent lines at offsets 0 and 1, so the head starts at 3
        /// when the rule leads. When the head leads, the rule starts at size + 2.
        /// </summary>
        private static Size DrawArrowThickUnderline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction > SymbolDirection.Up)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 2, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 2, topBottom, color);
                if (topBottom)
                {
                    y += 3;
                }
                else
                {
                    x += 3;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 2, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 2, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// Reverses DrawArrowUnderline's branch choice: the rule leads for directions up to and
        /// including Up, and the head leads for the rest.
        /// </summary>
        private static Size DrawArrowOverline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction <= SymbolDirection.Up)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 0, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 0, topBottom, color);
                if (topBottom)
                {
                    y += 2;
                }
                else
                {
                    x += 2;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 0, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 0, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// Takes the rule-first branch for directions whose enum value is below Right; the spacing
        /// matches DrawArrowDoubleUnderline.
        /// </summary>
        private static Size DrawArrowDoubleOverline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction < SymbolDirection.Right)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 1, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 1, topBottom, color);
                if (topBottom)
                {
                    y += 4;
                }
                else
                {
                    x += 4;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 1, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 1, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// Takes the rule-first branch for directions below Right, with the head three pixels on;
        /// the spacing otherwise matches DrawArrowThickUnderline.
        /// </summary>
        private static Size DrawArrowThickOverline(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = baseSize >> 1;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (direction < SymbolDirection.Right)
            {
                if (drawDisabled)
                {
                    DrawArrowLine(graphics, x + 1, y + 1, size, 2, topBottom, Color.White);
                }
                DrawArrowLine(graphics, x, y, size, 2, topBottom, color);
                if (topBottom)
                {
                    y += 3;
                }
                else
                {
                    x += 3;
                }
                if (drawDisabled)
                {
                    DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
                }
                DrawArrowHead(graphics, x, y, size, direction, color);
                return Size.Empty;
            }
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, size, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, size, direction, color);
            if (topBottom)
            {
                y += size + 2;
            }
            else
            {
                x += size + 2;
            }
            if (drawDisabled)
            {
                DrawArrowLine(graphics, x + 1, y + 1, size, 2, topBottom, Color.White);
            }
            DrawArrowLine(graphics, x, y, size, 2, topBottom, color);
            return Size.Empty;
        }

        /// <summary>
        /// For b = 7, size is 3 and the ellipse is 5 by 5 at (x, y). It is filled and then outlined
        /// with a one-pixel pen of the same colour. When disabled, a white copy offset by one pixel
        /// is painted first.
        /// </summary>
        private static Size DrawSymbolDot(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = ((baseSize >> 1) - 1) << 1;
            size--;
            if (drawDisabled)
            {
                Pen whitePen = new Pen(Color.White);
                Brush whiteBrush = new SolidBrush(Color.White);
                graphics.FillEllipse(whiteBrush, x + 1, y + 1, size + 2, size + 2);
                graphics.DrawEllipse(whitePen, x + 1, y + 1, size + 2, size + 2);
                whitePen.Dispose();
                whiteBrush.Dispose();
            }
            Brush brush = new SolidBrush(color);
            Pen pen = new Pen(color);
            graphics.FillEllipse(brush, x, y, size + 2, size + 2);
            graphics.DrawEllipse(pen, x, y, size + 2, size + 2);
            brush.Dispose();
            pen.Dispose();
            return Size.Empty;
        }

        /// <summary>
        /// Draws two overlapping square outlines inside an outer square of side b + 2: a large one
        /// anchored bottom-right and a small one at the top-left. With integer division, size 9 (b
        /// = 7) gives penWidth 1, smallSize 5 and largeSize 7, so the large square starts at (x +
        /// 2, y + 2).
        /// </summary>
        private static Size DrawZoomIn(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = ((baseSize >> 1) << 1) + 3;
            int penWidth = (int) ((size / 9) + 0.5);
            int smallSize = (int) (((size * 5) / 9) + 0.5);
            int largeSize = (int) (((size * 7) / 9) + 0.5);
            Rectangle rectangle = new Rectangle(x, y, smallSize, smallSize);
            Rectangle rect = new Rectangle((x + size) - largeSize, (y + size) - largeSize, largeSize, largeSize);
            // Graphics.Clip returns a copy of the current region, so assigning it back at the end
            // undoes the ExcludeClip below.
            Region clip = graphics.Clip;
            Pen pen = new Pen(color, (float) penWidth);
            // Width and height are reduced by penWidth. With a one-pixel pen, a rectangle given as
            // 6 wide covers 7 pixels, matching largeSize.
            graphics.DrawRectangle(pen, rect.X, rect.Y, largeSize - penWidth, largeSize - penWidth);
            // Excluding the large square makes the small outline drawn next show only outside it,
            // so the small square appears behind.
            graphics.ExcludeClip(rect);
            graphics.DrawRectangle(pen, x, y, smallSize - penWidth, smallSize - penWidth);
            pen.Dispose();
            graphics.Clip = clip;
            return Size.Empty;
        }

        /// <summary>
        /// Reverses DrawZoomIn's stacking. The small square is anchored bottom-right (at x + 4, y +
        /// 4 for size 9) and drawn first. Its area is then excluded, so the large square at (x, y)
        /// appears behind it.
        /// </summary>
        private static Size DrawZoomOut(Graphics graphics, int x, int y, int baseSize, SymbolDirection direction, Color color, bool drawDisabled)
        {
            int size = ((baseSize >> 1) << 1) + 3;
            int penWidth = (int) ((size / 9) + 0.5);
            int smallSize = (int) (((size * 5) / 9) + 0.5);
            int largeSize = (int) (((size * 7) / 9) + 0.5);
            Rectangle rectangle = new Rectangle((x + size) - smallSize, (y + size) - smallSize, smallSize, smallSize);
            Rectangle rect = new Rectangle(x, y, largeSize, largeSize);
            Region clip = graphics.Clip;
            Pen pen = new Pen(color, (float) penWidth);
            graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, smallSize - penWidth, smallSize - penWidth);
            graphics.ExcludeClip(rectangle);
            graphics.DrawRectangle(pen, rect.X, rect.Y, largeSize - penWidth, largeSize - penWidth);
            pen.Dispose();
            graphics.Clip = clip;
            return Size.Empty;
        }

        /// <summary>
        /// Picks the measure for symbol; a symbol not listed leaves Size.Empty. Up and Down swap
        /// width and height, so a single arrow for b = 7 is 4 by 7 for Left/Right and 7 by 4 for
        /// Up/Down.
        /// </summary>
        private static Size CalculateDingBatsSize(Graphics graphics, int baseSize, Symbols symbol, SymbolDirection direction)
        {
            Size size = Size.Empty;
            switch (symbol)
            {
                case Symbols.Arrow:
                    size = MeasureSingleArrow(baseSize);
                    break;

                case Symbols.ArrowUnderline:
                    size = MeasureArrowUnderline(baseSize);
                    break;

                case Symbols.ArrowDoubleUnderline:
                    size = MeasureArrowDoubleUnderline(baseSize);
                    break;

                case Symbols.ArrowThickUnderline:
                    size = MeasureArrowThickUnderline(baseSize);
                    break;

                case Symbols.ArrowOverline:
                    size = MeasureArrowOverline(baseSize);
                    break;

                case Symbols.ArrowDoubleOverline:
                    size = MeasureArrowDoubleOverline(baseSize);
                    break;

                case Symbols.ArrowThickOverline:
                    size = MeasureArrowThickOverline(baseSize);
                    break;

                case Symbols.DoubleArrow:
                    size = MeasureDoubleArrow(baseSize);
                    break;

                case Symbols.Dot:
                    size = MeasureSymbolDot(baseSize);
                    break;

                case Symbols.ZoomIn:
                    size = MeasureZoomIn(baseSize);
                    break;

                case Symbols.ZoomOut:
                    size = MeasureZoomOut(baseSize);
                    break;
            }
            if ((direction == SymbolDirection.Up) || (direction == SymbolDirection.Down))
            {
                size = new Size(size.Height, size.Width);
            }
            return size;
        }

        /// <summary>
        /// Computes a glyph's top-left inside an area of the given size. Arrows use SystemArrow,
        /// and double arrows use Percentage with ALIGN_OFFSET1 along the arrow's axis. Other
        /// symbols are centred vertically and placed at 43.5% of the horizontal slack; Dot is
        /// raised one pixel and the zoom symbols are centred horizontally. Example: a 16 by 16 area
        /// with a 6 by 5 box gives X = (int)(10 * 0.435) = 4 and Y = 11 &gt;&gt; 1 = 5.
        /// </summary>
        private static Point CalculateDingBatsPosition(Size size, Symbols symbol, SymbolDirection direction, Size symbolSize)
        {
            Point point = Point.Empty;
            bool topBottom = (direction == SymbolDirection.Up) || (direction == SymbolDirection.Down);
            if (symbol == Symbols.Arrow)
            {
                return SystemArrow(size, direction);
            }
            if (symbol == Symbols.DoubleArrow)
            {
                if (topBottom)
                {
                    return Percentage(size, symbolSize, direction, 0.5f, ALIGN_OFFSET1);
                }
                return Percentage(size, symbolSize, direction, ALIGN_OFFSET1, 0.5f);
            }
            point.X = (int) ((size.Width - symbolSize.Width) * 0.435f);
            point.Y = (size.Height - symbolSize.Height) >> 1;
            if (symbol == Symbols.Dot)
            {
                point.Y--;
            }
            if ((symbol == Symbols.ZoomIn) || (symbol == Symbols.ZoomOut))
            {
                point.X = (size.Width - symbolSize.Width) >> 1;
            }
            return point;
        }

        /// <summary>
        /// Places inner inside outer with a one-pixel margin, splitting the slack by the given
        /// fractions. Both axes take their slack from outer.Width - 2, so outer.Height is used only
        /// when Up mirrors the result. Left mirrors horizontally and Up vertically; Right and Down
        /// use the values directly, and any other direction returns Point.Empty. Example: outer 16
        /// by 16, inner 6 by 5, fractions 0.556 and 0.5 give left = (int)(8 * 0.556) + 1 = 5 and
        /// top = (int)(9 * 0.5) + 1 = 5. For Left, x becomes 16 - (5 + 6) = 5.
        /// </summary>
        private static Point Percentage(Size outer, Size inner, SymbolDirection direction, float xPercent, float yPercent)
        {
            Point point = Point.Empty;
            float width = outer.Width - 2;
            int left = ((int) ((width - inner.Width) * xPercent)) + 1;
            int top = ((int) ((width - inner.Height) * yPercent)) + 1;
            switch (direction)
            {
                case (SymbolDirection.Left):
                    return new Point((outer.Width - (left + inner.Width)), top);

                case (SymbolDirection.Up):
                    return new Point(left, (outer.Height - (top + inner.Height)));

                case SymbolDirection.Right:
                case SymbolDirection.Down:
                    return new Point(left, top);
            }
            return point;
        }

        /// <summary>
        /// Positions a single arrow using fixed fractions of the area width minus 2. For a 16 by 16
        /// area, width is 14, arrowWidth = (int)(14 * 0.311) = 4, crossOffset = (int)(14 * 0.4714)
        /// + 2 = 8 and mainOffset = (int)(14 * 0.689) + 1 = 10. That gives Right (6, 4), Down (4,
        /// 6) and Up (4, 16 - 10 = 6). Left uses mainOffset (int)(14 * 0.747) + 1 = 11 and gives
        /// (5, 4).
        /// </summary>
        private static Point SystemArrow(Size size, SymbolDirection direction)
        {
            Point point = Point.Empty;
            float width = size.Width - 2;
            // Math.Max keeps arrowWidth at least 1 for tiny areas. The larger ratio applies when
            // width is 6 or less.
            int arrowWidth = (int) Math.Max(1f, width * ((width <= 6f) ? ARROWWIDTH1_PERCENTAGE : ARROWWIDTH_PERCENTAGE));
            int crossOffset = ((int) (width * ARROWOFFSET1_PERCENTAGE)) + 2;
            int mainOffset = ((int) (width * ARROWOFFSET2_PERCENTAGE)) + 1;
            switch (direction)
            {
                case (SymbolDirection.Left):
                    mainOffset = ((int) (width * ARROWOFFSET3_PERCENTAGE)) + 1;
                    return new Point((size.Width - mainOffset), (crossOffset - arrowWidth));

                case (SymbolDirection.Up):
                    return new Point((crossOffset - arrowWidth), (size.Height - mainOffset));

                case (SymbolDirection.Right):
                    return new Point((mainOffset - arrowWidth), (crossOffset - arrowWidth));

                case (SymbolDirection.Down):
                    return new Point((crossOffset - arrowWidth), (mainOffset - arrowWidth));
            }
            return point;
        }

        /// <summary>
        /// Returns 2 * arrowWidth - 1, where arrowWidth is SystemArrow's value for the same outer
        /// size before its Max; the result is therefore odd and at least 1. Examples: 16 gives
        /// (int)(14 * 0.311) = 4 and then 7; 8 gives (int)(6 * 0.336) = 2 and then 3; sizes of 2 or
        /// less reach 1 through Math.Max.
        /// </summary>
        private static int RatioBasedOnMS(int size)
        {
            float ratio = (size <= 8) ? ARROWWIDTH1_PERCENTAGE : ARROWWIDTH_PERCENTAGE;
            return Math.Max(1, ((((int) ((size - 2) * ratio)) << 1) - 1));
        }

        /// <summary>
        /// Fills a triangle one pixel-wide column or row at a time. There are depth + 1 strips of
        /// lengths 1, 3, 5 up to 2 * depth + 1, so the head is (depth + 1) by (2 * depth + 1) for
        /// Left/Right and transposed for Up/Down. Left and Up put the one-pixel tip at x or y;
        /// Right and Down put it at x + depth or y + depth. Depth 0 draws one pixel and negative
        /// depth draws nothing. The colour is first snapped with GetNearestColor.
        /// </summary>
        private static void DrawArrowHead(Graphics graphics, int x, int y, int depth, SymbolDirection direction, Color color)
        {
            if (depth >= 0)
            {
                Brush brush = new SolidBrush(graphics.GetNearestColor(color));
                switch (direction)
                {
                    case (SymbolDirection.Left):
                    {
                        for (int j = 0; j <= depth; j++)
                        {
                            // For depth 3 this fills columns x to x + 3 with heights 1, 3, 5 and
                            // 7, each centred on row y + 3.
                            graphics.FillRectangle(brush, new Rectangle((x + j), (y + (depth - j)), 1, ((j + j) + 1)));
                        }
                        break;
                    }
                    case (SymbolDirection.Up):
                    {
                        for (int k = 0; k <= depth; k++)
                        {
                            graphics.FillRectangle(brush, new Rectangle((x + (depth - k)), (y + k), ((k + k) + 1), 1));
                        }
                        break;
                    }
                    case (SymbolDirection.Right):
                    {
                        for (int i = 0; i <= depth; i++)
                        {
                            graphics.FillRectangle(brush, new Rectangle((x + (depth - i)), (y + (depth - i)), 1, ((i + i) + 1)));
                        }
                        break;
                    }
                    case (SymbolDirection.Down):
                    {
                        for (int i = 0; i <= depth; i++)
                        {
                            // Row i starts at x + i and spans 2 * (depth - i) + 1 pixels, so the
                            // widest row is at y and the tip at y + depth.
                            graphics.FillRectangle(brush, new Rectangle((x + i), (y + i), ((((depth + depth) - i) - i) + 1), 1));
                        }
                        break;
                    }
                }
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the rule beside an arrow head, running 2 * depth from its start to match the
        /// head's long side of 2 * depth + 1 pixels. topBottom gives a horizontal rule from x;
        /// otherwise the rule is vertical from y. Type 0 is one line, type 1 adds a parallel line
        /// two pixels over and type 2 adds one a single pixel over. Other types, or depth of 0 or
        /// less, draw nothing.
        /// </summary>
        private static void DrawArrowLine(Graphics graphics, int x, int y, int depth, int type, bool topBottom, Color color)
        {
            if (depth > 0)
            {
                int length = depth << 1;
                Pen pen = new Pen(color);
                switch (type)
                {
                    case 0:
                        if (topBottom)
                        {
                            graphics.DrawLine(pen, x, y, x + length, y);
                        }
                        else
                        {
                            graphics.DrawLine(pen, x, y, x, y + length);
                        }
                        break;

                    case 1:
                        if (topBottom)
                        {
                            graphics.DrawLine(pen, x, y, x + length, y);
                            graphics.DrawLine(pen, x, y + 2, x + length, y + 2);
                        }
                        else
                        {
                            graphics.DrawLine(pen, x, y, x, y + length);
                            graphics.DrawLine(pen, x + 2, y, x + 2, y + length);
                        }
                        break;

                    case 2:
                        if (topBottom)
                        {
                            graphics.DrawLine(pen, x, y, x + length, y);
                            graphics.DrawLine(pen, x, y + 1, x + length, y + 1);
                        }
                        else
                        {
                            graphics.DrawLine(pen, x, y, x, y + length);
                            graphics.DrawLine(pen, x + 1, y, x + 1, y + length);
                        }
                        break;
                }
                pen.Dispose();
            }
        }
    }
}
