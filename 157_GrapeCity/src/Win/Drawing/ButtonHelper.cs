/*
 * Paints button faces, header cells and small glyphs (arrowheads with bars, a dot, two overlapping
 * squares) on a Graphics32 surface. Most public overloads only fill in defaults and forward to a
 * few core methods. Those methods pick a painter delegate from a static table: FlatStyle indexes
 * painterTable, HeaderStyle indexes headerPainterTable, and the low byte of a ButtonSymbols value
 * indexes dingbatPainterTable while the bits above it carry the direction. Button and header
 * painters draw frame and fill and return the inner rectangle left for content; with sizing set
 * they only compute it. Callers then draw image, text or glyph into that rectangle, usually under
 * a clip they save and restore.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using ColorData = GrapeCity.Win.Views.CalendarHelper.ColorData;

namespace GrapeCity.Win.Drawing
{
    #region ButtonHelper
    partial class ButtonHelper
    {
        #region fields

        /// <summary>
        /// The same fractions appear as literal values in RatioBasedOnMS (0.336, 0.311) and
        /// CalculateDingBatsPosition (0.5, 0.556).
        /// </summary>
        private const float ARROWWIDTH_PERCENTAGE = 0.311f;
        private const float ARROWWIDTH1_PERCENTAGE = 0.336f;
        private const float ALIGN_CENTER = 0.5f;
        private const float ALIGN_OFFSET1 = 0.556f;

        /// <summary>
        /// Shape of the entries in painterTable: with sizing true the painter draws nothing and
        /// only returns the content rectangle it would leave; otherwise it draws frame and
        /// background and returns that inner rectangle.
        /// </summary>
        internal delegate Rectangle ButtonPainter(Graphics32 graphics, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing);

        /// <summary>
        /// Header painters also take a second color, which FlatHeader and CustomHeader blend in
        /// through MixColor, and an optional IBackground that, when not null, does the background
        /// fill instead of a solid rectangle.
        /// </summary>
        internal delegate Rectangle ButtonHeaderPainter(Graphics32 graphics, Rectangle rectangle, HeaderButtonFlags state, ColorData colors, Color backcolor, bool sizing, IBackground background);
        
        /// <summary>
        /// Glyph painters have two modes: called with n equal to -1 they draw nothing and return
        /// the glyph's size before any swap for direction; with the real direction in n they draw
        /// at (x, y) and return Size.Empty. ratio is the odd value from RatioBasedOnMS.
        /// </summary>
        internal delegate Size DingBatPainter(Graphics32 graphics, int x, int y, int ratio, int n, Color forecolor, bool emboss);

        #endregion

        #region DrawButton
        /// <summary>
        /// Forwards with empty margins and null for format, font, text and the final argument.
        /// </summary>
        public static void DrawButton(Graphics32 graphics, Rectangle rectangle, ThemeState state, Color forecolor, Color backcolor, FlatStyle flatStyle, bool rightToLeft, bool buttonPrefix)
        {
            ButtonHelper.DrawButton(graphics, rectangle, state, forecolor, backcolor, flatStyle, rightToLeft, buttonPrefix, Common.Margins.Empty, null, null, null, null);
        }
        /// <summary>
        /// Same as above with caller-supplied margins.
        /// </summary>
        public static void DrawButton(Graphics32 graphics, Rectangle rectangle, ThemeState state, Color forecolor, Color backcolor, FlatStyle flatStyle, bool rightToLeft, bool buttonPrefix, Common.Margins margins)
        {
            ButtonHelper.DrawButton(graphics, rectangle, state, forecolor, backcolor, flatStyle, rightToLeft, buttonPrefix, margins, null, null, null, null);
        }
        /// <summary>
        /// Adds format, font and caption text but still passes null as the final argument.
        /// </summary>
        public static void DrawButton(Graphics32 graphics, Rectangle rectangle, ThemeState state, Color forecolor, Color backcolor, FlatStyle flatStyle, bool rightToLeft, bool buttonPrefix, Common.Margins margins, TextFormat format, Font32 font, string text)
        {
            ButtonHelper.DrawButton(graphics, rectangle, state, forecolor, backcolor, flatStyle, rightToLeft, buttonPrefix, margins, format, font, text, null);
        }
        #endregion

        #region DrawImage

        /// <summary>
        /// Places an unscaled image inside rectangle according to alignment, using
        /// ImageTextHelper.GetRectangle for the position, and draws it in its disabled form when
        /// state has ThemeState.Disabled. Empty rectangles, or images with a non-positive width or
        /// height, draw nothing. The image is cast to Bitmap, so any other Image type throws
        /// InvalidCastException.
        /// </summary>
        public static void DrawImage(Graphics32 graphics, Rectangle rectangle, Image image, ThemeState state, System.Drawing.ContentAlignment alignment)
        {
            if (rectangle.IsEmpty || rectangle.Width <= 0 || rectangle.Height <= 0) return;
            if (image == null || image.Size.Width <= 0 || image.Size.Height <= 0) return;
            Size objSize = image.Size;
            Rectangle objRect = Rectangle.Empty;
            ImageTextHelper.GetRectangle(rectangle, objSize, alignment, ref objRect);
            // The clip handle is saved before narrowing the clip to rectangle and put back
            // afterwards, so an image larger than rectangle is cut at its edges and the caller's
            // clip is unchanged.
            IntPtr intClip = graphics.ClipHandle;
            graphics.IntersectClip(rectangle);
            ImageHelper.Draw(graphics, (Bitmap)image, objRect, GrapeCity.Win.Calendar.ImageSizeMode.Normal, (state & ThemeState.Disabled) == ThemeState.Disabled);
            graphics.ClipHandle = intClip;
        }

        #endregion

        #region DrawCaption

        /// <summary>
        /// Caption with no image.
        /// </summary>
        public static void DrawCaption(Graphics32 graphics, Rectangle rectangle, ThemeState state, TextFormat format, Font32 font, Color forecolor, string text)
        {
            DrawCaption(graphics, rectangle, state, format, font, forecolor, text, null);
        }

        public static void DrawCaption(Graphics32 graphics, Rectangle rectangle, ThemeState state, TextFormat format, Font32 font, Color forecolor, string text, Image image)
        {
            // Null or empty text returns before anything is drawn, so an image passed in is not
            // drawn either.
            if (text == null || text.Length == 0) return;
            // ImageTextHelper takes an enabled flag, hence the negated Disabled test.
            ImageTextHelper.DrawString(graphics, rectangle, format, font, forecolor, !((state & ThemeState.Disabled) == ThemeState.Disabled), text, image);
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws a whole button: the face from the FlatStyle painter, then image and text inside
        /// the content rectangle the painter returns. Non-positive sizes draw nothing. pressed
        /// needs both Pushed and Hover, so Pushed alone leaves the content unshifted.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, Bitmap image, string text, Font32 font, TextFormat format, ColorData colors)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return;
            bool disabled = (state & ButtonState.Inactive) != 0;
            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);

            Rectangle outDest, buttonRect = rectangle;
            // When the surface cannot take images directly, the button is built in a compatible
            // memory surface backed by a bitmap of the button's size and copied across at the end;
            // buttonRect moves to (0, 0) because it now addresses that bitmap.
            Graphics32 CompatGraphics = graphics.ImageDirectDraw ? graphics : graphics.ToCompatible();
            Bitmap32 CompatBitmap = null;
            IntPtr OldBitmap = IntPtr.Zero;
            if (CompatGraphics != graphics)
            {
                CompatBitmap = new Bitmap32(graphics, buttonRect.Width, buttonRect.Height);
                // SelectObject returns the bitmap it replaced; that one is selected back before
                // the surface and bitmap are disposed, since GDI does not delete a bitmap still
                // selected into a device context.
                OldBitmap = CompatGraphics.SelectObject(CompatBitmap.Handle);
                buttonRect = new Rectangle(0, 0, buttonRect.Width, buttonRect.Height);
            }

            // Sizing is false, so the painter draws; outButton is the area inside the frame and
            // focus marks.
            Rectangle outButton = Draw(CompatGraphics, style, buttonRect, state, colors, false);

            outDest = outButton;
            // Content moves one pixel down-right for a pressed, enabled, non-flat button, then
            // shrinks one pixel per side: a content area (4, 4, 30, 12) becomes (6, 6, 28, 10)
            // when pressed and (5, 5, 28, 10) otherwise.
            if (style != FlatStyle.Flat && !disabled && pressed)
                outDest.Offset(1, 1);
            outDest.Inflate(-1, -1);

            // Image and text are clipped to the unshifted content rectangle, and the previous clip
            // handle is restored after drawing.
            IntPtr clip = CompatGraphics.ClipHandle;
            CompatGraphics.SetClip(outButton, global::System.Drawing.Drawing2D.CombineMode.Intersect);
            ImageHelper.Draw(CompatGraphics, image, outDest, Color.Empty, text, font, format, colors.ForeColor, disabled);
            CompatGraphics.ClipHandle = clip;

            if (CompatGraphics != graphics)
            {
                // Copies the finished bitmap from its origin into rectangle on the target, then
                // releases the memory objects in the order noted above.
                graphics.Copy(CompatGraphics, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, 0, 0);
                CompatGraphics.SelectObject(OldBitmap);
                CompatGraphics.Dispose();
                CompatBitmap.Dispose();
            }
        }

        /// <summary>
        /// Packs the two colors into a ColorData and forwards.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, Bitmap image, string text, Font32 font, TextFormat format, Color foreColor, Color backColor)
        {
            Draw(graphics, style, rectangle, state, image, text, font, format, new ColorData(backColor, foreColor));
        }

        /// <summary>
        /// Text-only button without an image.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, string text, Font32 font, TextFormat format, ColorData colors)
        {
            Draw(graphics, style, rectangle, state, null, text, font, format, colors);
        }

        /// <summary>
        /// Text-only button; the two colors are packed into a ColorData.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, string text, Font32 font, TextFormat format, Color foreColor, Color backColor)
        {
            Draw(graphics, style, rectangle, state, null, text, font, format, new ColorData(foreColor, backColor));
        }

        /// <summary>
        /// Draws a face and an aligned image with an optional transparent color directly on
        /// graphics. Unlike the text overload, the content rectangle is only shifted when pressed
        /// and is not shrunk. ShowKeyboardCues is removed before the painter runs.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, Bitmap image, Color transparentColor, Calendar.AlignHorizontal halign, Calendar.AlignVertical valign, ColorData colors)
        {
            Rectangle outButton;

            state &= ~ButtonState.ShowKeyboardCues;
            bool disabled = (state & ButtonState.Inactive) != 0;
            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);

            outButton = Draw(graphics, style, rectangle, state, colors, false);

            // The clip is narrowed to the content rectangle before the press shift, so after the
            // one-pixel shift the image can be cut at the right and bottom edges instead of
            // reaching the frame.
            IntPtr OldClip = graphics.ClipHandle;

            graphics.SetClip(outButton, global::System.Drawing.Drawing2D.CombineMode.Intersect);

            // Pressing state
            if (style != FlatStyle.Flat && !disabled && pressed)
                outButton.Offset(1, 1);

            ImageHelper.Draw(graphics, image, outButton,
                halign, valign, transparentColor, disabled);

            graphics.ClipHandle = OldClip;
        }

        /// <summary>
        /// Packs the two colors into a ColorData and forwards.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, Bitmap image, Color transparentColor, Calendar.AlignHorizontal halign, Calendar.AlignVertical valign, Color foreColor, Color backColor)
        {
            Draw(graphics, style, rectangle, state, image, transparentColor, halign, valign, new ColorData(backColor, foreColor));
        }

        /// <summary>
        /// Same, with no transparent color.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, Bitmap image, Calendar.AlignHorizontal halign, Calendar.AlignVertical valign, ColorData colors)
        {
            Draw(graphics, style, rectangle, state, image, Color.Empty, halign, valign, colors);
        }
        #endregion

        #region Draw high levels from assigned style.
        /// <summary>
        /// Core dispatcher for button faces; a null painter draws nothing and yields
        /// Rectangle.Empty.
        /// </summary>
        public static Rectangle Draw(Graphics32 g, Rectangle Rectangle, ButtonState State, ColorData Colors, ButtonPainter Painter, bool Sizing)
        {
            if (Painter == null)
                return Rectangle.Empty;

            return Painter(g, Rectangle, State, Colors, Sizing);
        }

        /// <summary>
        /// Looks up the painter by the integer value of Style: Flat, Popup, Standard, System, then
        /// ScrollBar at index 4. A value outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        public static Rectangle Draw(Graphics32 g, FlatStyle Style, Rectangle Rectangle, ButtonState State, ColorData Colors, bool Sizing)
        {
            return Draw(g, Rectangle, State, Colors, painterTable[(int)Style], Sizing);
        }

        /// <summary>
        /// Same with sizing off, so the painter always draws.
        /// </summary>
        public static Rectangle Draw(Graphics32 g, FlatStyle Style, Rectangle Rectangle, ButtonState State, ColorData Colors)
        {
            return Draw(g, Rectangle, State, Colors, painterTable[(int)Style], false);
        }

        /// <summary>
        /// Header without an IBackground.
        /// </summary>
        public static void DrawHeaderNonClassic(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, ColorData colors, Color rowThemeColor, ContentAlignment align)
        {
            DrawHeaderNonClassic(graphics, style, state, rect, image, text, font, format, colors, rowThemeColor, align, null);
        }

        /// <summary>
        /// Variant of DrawHeader that draws the image in its own call, placed by align, and the
        /// text in a second call over the same content rectangle. It does not test the returned
        /// rectangle for an empty size.
        /// </summary>
        public static void DrawHeaderNonClassic(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, ColorData colors, Color rowThemeColor, ContentAlignment align, IBackground background)
        {
            if (rect.Width <= 0 || rect.Height <= 0) return;
            // The header painter draws the cell and returns where content goes; for a style whose
            // table entry is null the result is Rectangle.Empty.
            Rectangle outDest = DrawHeader(graphics, style, rect, state, colors, rowThemeColor, false, background);
            // Corner cells get only the painted cell, no image or text.
            if ((state & HeaderButtonFlags.Corner) == 0)
            {
                Color color = colors.ForeColor;
                // Invert flips the text color, in step with the painters, which invert their fill
                // colors through MixColor.
                if ((state & HeaderButtonFlags.Invert) != 0)
                    color = ColorData.Invert(colors.ForeColor);
                // For Normal and ThreeD styles a selected cell's text is bold; that font is
                // created here and disposed after drawing, while the caller's font is not
                // disposed.
                Font32 customfont = null;
                switch (style)
                {
                    case Calendar.HeaderStyle.Normal:
                    case Calendar.HeaderStyle.ThreeD:
                        if ((state & HeaderButtonFlags.Selected) != 0) customfont = Font32.ToBold(font);
                        break;
                }
                ImageHelper.Draw(graphics, image, outDest, align, Color.Empty, Calendar.ImageSizeMode.Normal, false, false);
                ImageHelper.Draw(graphics, null, outDest, Color.Empty, text, customfont != null ? customfont : font, format, color, false);
                if (customfont != null) customfont.Dispose();
            }
        }

        /// <summary>
        /// Header without an IBackground.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, ColorData colors, Color rowThemeColor)
        {
            DrawHeader(graphics, style, state, rect, image, text, font, format, colors, rowThemeColor, null);
        }

        /// <summary>
        /// Same steps as DrawHeaderNonClassic, but image and text go through a single ImageHelper
        /// call, and drawing stops when the content rectangle has no area.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, ColorData colors, Color rowThemeColor, IBackground background)
        {
            if (rect.Width <= 0 || rect.Height <= 0) return;
            Rectangle outDest = DrawHeader(graphics, style, rect, state, colors, rowThemeColor, false, background);
            // Covers the null table entry and cells smaller than the painter's insets, whose
            // inflated rectangle has non-positive size.
            if (outDest.Width <= 0 || outDest.Height <= 0) return;
            if ((state & HeaderButtonFlags.Corner) == 0)
            {
                Color color = colors.ForeColor;
                if ((state & HeaderButtonFlags.Invert) != 0)
                    color = ColorData.Invert(colors.ForeColor);
                Font32 customfont = null;
                switch (style)
                {
                    case Calendar.HeaderStyle.Normal:
                    case Calendar.HeaderStyle.ThreeD:
                        if ((state & HeaderButtonFlags.Selected) != 0) customfont = Font32.ToBold(font);
                        break;
                }
                ImageHelper.Draw(graphics, image, outDest, Color.Empty, text, customfont != null ? customfont : font, format, color, false);
                if (customfont != null) customfont.Dispose();
            }
        }

        /// <summary>
        /// Header with separate colors and no IBackground.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, Color textcolor, Color rowThemeColor, Color calendarForeColor)
        {
            DrawHeader(graphics, style, state, rect, image, text, font, format, textcolor, rowThemeColor, calendarForeColor, null);
        }

        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, Bitmap image, string text, Font32 font, TextFormat format, Color textcolor, Color rowThemeColor, Color calendarForeColor, IBackground background)
        {
            // Text color and row theme color become the ColorData, and calendarForeColor is passed
            // on as the second color that header painters receive as backColor.
            DrawHeader(graphics, style, state, rect, image, text, font, format, new ColorData(textcolor, rowThemeColor), calendarForeColor, background);
        }

        /// <summary>
        /// Header without an image or IBackground.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, string text, Font32 font, TextFormat format, ColorData colors, Color calendarForeColor)
        {
            DrawHeader(graphics, style, state, rect, text, font, format, colors, calendarForeColor, null);
        }

        /// <summary>
        /// Header without an image.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, string text, Font32 font, TextFormat format, ColorData colors, Color calendarForeColor, IBackground background)
        {
            DrawHeader(graphics, style, state, rect, null, text, font, format, colors, calendarForeColor, background);
        }

        /// <summary>
        /// Header from separate colors, with no image or IBackground.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, string text, Font32 font, TextFormat format, Color textcolor, Color backColor, Color calendarForeColor)
        {
            DrawHeader(graphics, style, state, rect, text, font, format, textcolor, backColor, calendarForeColor, null);
        }

        /// <summary>
        /// Packs text and back colors into a ColorData and draws with no image.
        /// </summary>
        public static void DrawHeader(Graphics32 graphics, Calendar.HeaderStyle style, HeaderButtonFlags state, Rectangle rect, string text, Font32 font, TextFormat format, Color textcolor, Color backColor, Color calendarForeColor, IBackground background)
        {
            DrawHeader(graphics, style, state, rect, null, text, font, format, new ColorData(textcolor, backColor), calendarForeColor, background);
        }

        /// <summary>
        /// Header dispatch with no IBackground.
        /// </summary>
        public static Rectangle DrawHeader(Graphics32 g, Rectangle Rectangle, HeaderButtonFlags State, ColorData Colors, Color Color2, ButtonHeaderPainter Painter, bool Sizing)
        {
            return DrawHeader(g, Rectangle, State, Colors, Color2, Painter, Sizing, null);
        }

        /// <summary>
        /// A null painter draws nothing and returns Rectangle.Empty.
        /// </summary>
        public static Rectangle DrawHeader(Graphics32 g, Rectangle Rectangle, HeaderButtonFlags State, ColorData Colors, Color Color2, ButtonHeaderPainter Painter, bool Sizing, IBackground background)
        {
            if (Painter == null)
                return Rectangle.Empty;

            return Painter(g, Rectangle, State, Colors, Color2, Sizing, background);
        }

        /// <summary>
        /// Style-based header dispatch with no IBackground.
        /// </summary>
        public static Rectangle DrawHeader(Graphics32 g, Calendar.HeaderStyle Style, Rectangle Rectangle, HeaderButtonFlags State, ColorData Colors, Color Color2, bool Sizing)
        {
            return DrawHeader(g, Style, Rectangle, State, Colors, Color2, Sizing, null);
        }

        /// <summary>
        /// Indexes headerPainterTable by the integer value of Style; entry 3 is null, and values
        /// outside 0 to 4 throw IndexOutOfRangeException.
        /// </summary>
        public static Rectangle DrawHeader(Graphics32 g, Calendar.HeaderStyle Style, Rectangle Rectangle, HeaderButtonFlags State, ColorData Colors, Color Color2, bool Sizing, IBackground background)
        {
            return DrawHeader(g, Rectangle, State, Colors, Color2, headerPainterTable[(int)Style], Sizing, background);
        }
        #endregion

        #region Draw dingbats
        /// <summary>
        /// Draws a button face with a glyph centered in the whole rectangle, not in the content
        /// area. System style uses the ScrollBar painter with the given colors instead of the
        /// System table entry, which ignores colors. The glyph uses DisabledColor when Inactive and
        /// gets a white embossed copy only for an inactive System button.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, ButtonSymbols symbol, ColorData colors)
        {
            state &= ~ButtonState.ShowKeyboardCues;
            if (style == FlatStyle.System)
                ScrollBar(graphics, rectangle, state, colors, false);
            else
                Draw(graphics, style, rectangle, state, colors);

            // The face is drawn first so the glyph lands on top; the glyph moves one pixel
            // down-right only when both Pushed and Hover are set.
            if ((state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover))
                rectangle.Offset(1, 1);

            Color forecolor = (state & ButtonState.Inactive) != 0 ? colors.DisabledColor : colors.ForeColor;

            DrawDingBats(graphics, rectangle, symbol, forecolor, style == FlatStyle.System && (state & ButtonState.Inactive) != 0);
        }
        /// <summary>
        /// Aligned variant: the glyph goes inside the painter's content rectangle, is sized from
        /// that rectangle's shorter side, and NotSet alignments become Center and Middle. It always
        /// uses ForeColor and adds no press offset of its own.
        /// </summary>
        public static void Draw(Graphics32 graphics, FlatStyle style, Rectangle rectangle, ButtonState state, ButtonSymbols symbol, Calendar.AlignHorizontal halign, Calendar.AlignVertical valign, ColorData colors)
        {
            state &= ~ButtonState.ShowKeyboardCues;
            Rectangle dest = Draw(graphics, style, rectangle, state, colors, false);

            // For example a 24x10 content rectangle gives RatioBasedOnMS(10): 10 is above 8, so
            // (int)(8 * 0.311) = 2, and 2 * 2 - 1 = 3.
            int ratio = RatioBasedOnMS(Math.Min(dest.Width, dest.Height));

            DrawDingBats(graphics, dest, ratio, symbol, 
                (int)(halign == Calendar.AlignHorizontal.NotSet ? Calendar.AlignHorizontal.Center : halign), 
                (int)(valign == Calendar.AlignVertical.NotSet ? Calendar.AlignVertical.Middle : valign), 
                colors.ForeColor, style == FlatStyle.System && (state & ButtonState.Inactive) != 0);
        }

        /// <summary>
        /// Frameless glyph using the colors of a ColorData.
        /// </summary>
        public static void Draw(Graphics32 graphics, Rectangle rectangle, ButtonState state, ButtonSymbols symbol, ColorData colors)
        {
            Draw(graphics, rectangle, state, symbol, colors.ForeColor, colors.BackColor);
        }

        /// <summary>
        /// Frameless glyph: fills rectangle when backcolor is not Color.Empty, then draws the glyph
        /// without emboss. Here Pushed alone shifts the glyph one pixel; Hover is not required.
        /// </summary>
        public static void Draw(Graphics32 graphics, Rectangle rectangle, ButtonState state, ButtonSymbols symbol, Color forecolor, Color backcolor)
        {
            if (!backcolor.IsEmpty)
                graphics.FillRectangle(backcolor, rectangle);

            if ((state & ButtonState.Pushed) != 0)
                rectangle.Offset(1, 1);

            DrawDingBats(graphics, rectangle, symbol, forecolor, false);
        }

        /// <summary>
        /// Frameless glyph from a position and size, with colors from a ColorData.
        /// </summary>
        public static void Draw(Graphics32 graphics, int x, int y, int width, int height, ButtonState state, ButtonSymbols symbol, ColorData colors)
        {
            Draw(graphics, new Rectangle(x, y, width, height), state, symbol, colors.ForeColor, colors.BackColor);
        }

        /// <summary>
        /// Frameless glyph from a position and size with separate colors.
        /// </summary>
        public static void Draw(Graphics32 graphics, int x, int y, int width, int height, ButtonState state, ButtonSymbols symbol, Color forecolor, Color backcolor)
        {
            Draw(graphics, new Rectangle(x, y, width, height), state, symbol, forecolor, backcolor);
        }

        /// <summary>
        /// Centers the glyph in the largest square that fits rectangle. A 20x14 rectangle becomes a
        /// 14x14 square moved 3 pixels right, giving ratio 5; the glyph is then measured at that
        /// ratio and the square offset by CalculateDingBatsPosition. The low byte of symbol picks
        /// the painter and the bits above it are the direction n.
        /// </summary>
        public static void DrawDingBats(Graphics32 graphics, Rectangle rectangle, ButtonSymbols symbol, Color forecolor, bool emboss)
        {
            Rectangle dest = ToSmallerSquare(rectangle);
            int ratio = RatioBasedOnMS(dest.Width);

            dest.Offset(CalculateDingBatsPosition(dest.Size, symbol, CalculateDingBatsSize(graphics, ratio, symbol)));

            // Offset keeps the size, so this tests the square itself; squares under 5 pixels on a
            // side draw nothing, although the measuring call above has already run.
            if (dest.Height < 5 || dest.Width < 5) return;
            // The direction is the symbol value shifted right by 8 bits.
            dingbatPainterTable[(int)symbol & 0xff].Invoke(graphics, dest.X, dest.Y, ratio, (int)symbol >> 8, forecolor, emboss);
        }

        /// <summary>
        /// Variant with caller-supplied ratio and alignment: the glyph is measured at that ratio
        /// and Alignmentor.Regular supplies its offset inside rectangle. Rectangles under 5 pixels
        /// on a side draw nothing.
        /// </summary>
        public static void DrawDingBats(Graphics32 graphics, Rectangle rectangle, int ratio, ButtonSymbols symbol, int halign, int valign, Color forecolor, bool emboss)
        {
            Size size = CalculateDingBatsSize(graphics, ratio, symbol);
            rectangle.Offset(Alignmentor.Regular(rectangle.Size, size, halign, valign));

            if (rectangle.Height < 5 || rectangle.Width < 5) return;
            dingbatPainterTable[(int)symbol & 0xff].Invoke(graphics, rectangle.X, rectangle.Y, ratio, (int)symbol >> 8, forecolor, emboss);
        }
        #endregion

        #region Button painters
        /// <summary>
        /// Flat painter. Inactive resets state to Normal, so a disabled button also loses its focus
        /// and hover marks; the disabled look comes from the content drawn later. With BackColor
        /// equal to Color.Empty nothing is drawn but the rectangle still shrinks step by step, so
        /// the content area is computed either way. Each step returns early once the rectangle has
        /// no area.
        /// </summary>
        private static Rectangle Flat(Graphics32 g, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing)
        {
            if ((state & ButtonState.Inactive) != 0)
                state = ButtonState.Normal;

            state |= (state & ButtonState.Pushed) != 0 ? ButtonState.Hover : 0; // simulate that button is down by hot-tracking and should appear pushed.

            // Because Pushed was promoted to Pushed | Hover above, pressed is true whenever Pushed
            // was set.
            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);
            bool focus = (state & ButtonState.Focus) != 0;

            Color bkcolor;
            if (sizing)
            {
                // Sizing inset is 4, plus one for Focus and one for ShowFocusRect: a 40x20
                // rectangle with both flags becomes 28x8, a 6-pixel margin on every side.
                int n = focus ? 1 : 0;
                if ((state & ButtonState.ShowFocusRect) != 0) n += 1;
                return Rectangle.Inflate(rectangle, -(4 + n), -(4 + n));
            }

            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            // Focus adds an outer frame in FrameColor and costs one pixel.
            if (focus)
            {
                if (colors.BackColor != Color.Empty)
                    g.DrawRectangle(colors.FrameColor, rectangle);
                rectangle.Inflate(-1, -1);
                if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;
            }

            // One-pixel border in ForeColor around the face.
            if (colors.BackColor != Color.Empty)
                g.DrawRectangle(colors.ForeColor, rectangle);
            rectangle.Inflate(-1, -1);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            // Fill is DimLight when pressed, DimBackColor when only Hover is set, and BackColor
            // otherwise.
            bkcolor = pressed ? colors.DimLight : (state & (ButtonState.Pushed | ButtonState.Hover)) != 0 ? colors.DimBackColor : colors.BackColor;

            if (colors.BackColor != Color.Empty)
                g.FillRectangle(bkcolor, rectangle);
            // Three pixels of padding; with Focus and ShowFocusRect a ContrastColor frame is drawn
            // on that inner edge without a further inset.
            rectangle.Inflate(-3, -3);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            if ((state & ButtonState.ShowFocusRect) != 0)
            {
                if (focus && colors.BackColor != Color.Empty)
                    g.DrawRectangle(colors.ContrastColor, rectangle);
            }
            return rectangle;
        }

        /// <summary>
        /// Popup painter. pressed is taken before Pushed is promoted to Hover, so here a press
        /// shows only when the caller set both flags. ShowKeyboardCues is removed so the
        /// exact-state comparisons below are not upset by it. The drawn insets add up to the sizing
        /// inset: 3, plus one for Focus and one for ShowFocusRect.
        /// </summary>
        private static Rectangle Popup(Graphics32 g, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing)
        {
            if ((state & ButtonState.Inactive) != 0)
                state = ButtonState.Normal;

            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);
            bool focused = (state & ButtonState.ShowFocusRect) != 0;

            state |= (state & ButtonState.Pushed) != 0 ? ButtonState.Hover : 0; // simulate that button is down by hot-tracking and should appear pushed.

            state &= ~ButtonState.ShowKeyboardCues;
            
            bool focus = (state & ButtonState.Focus) != 0;

            if (sizing)
            {
                int n = focus ? 1 : 0; 
                if (focused)
                    n += 1;
                // For example a 40x20 rectangle with Focus and ShowFocusRect becomes 30x10.
                return Rectangle.Inflate(rectangle, -(3 + n), -(3 + n));
            }

            // Focus frame is ForeColor while pressed and Shade otherwise.
            if (focus)
            {
                if (colors.BackColor != Color.Empty)
                    g.DrawRectangle((pressed) ? colors.ForeColor : colors.Shade, rectangle);
                rectangle.Inflate(-1, -1);
                if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;
            }

            // A flat Shade outline when pressed or when state is exactly Normal or exactly Focus;
            // any other combination, such as Hover without a press or Pushed promoted above
            // without being pressed, gets a DrawBorder3D edge in Light and Shade.
            if (colors.BackColor != Color.Empty)
                if (!(pressed == false && state != ButtonState.Normal) || state == ButtonState.Focus)
                    g.DrawRectangle(colors.Shade, rectangle);
                else
                    g.DrawBorder3D(colors.Light, colors.Shade, rectangle);
            rectangle.Inflate(-1, -1);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            if (colors.BackColor != Color.Empty)
                g.FillRectangle(colors.BackColor, rectangle);
            // Two pixels of padding inside the fill.
            rectangle.Inflate(-2, -2);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            // With ShowFocusRect the Windows focus rectangle is drawn only when Focus is also set,
            // but the one-pixel inset is taken either way, so the content area does not move as
            // focus comes and goes.
            if (focused)
            {
                if (focus && colors.BackColor != Color.Empty)
                    User32.DrawFocusRect(g.Hdc, rectangle);
                rectangle.Inflate(-1, -1);
            }
            return rectangle;
        }

        /// <summary>
        /// Standard painter: two nested one-pixel edges, a BackColor fill, one pixel of padding and
        /// an optional Windows focus rectangle. Inactive resets state to Normal and Pushed implies
        /// Hover, as in Flat. Each drawing step is skipped when BackColor is Color.Empty, while the
        /// insets still apply.
        /// </summary>
        private static Rectangle Standard(Graphics32 g, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing)
        {
            if ((state & ButtonState.Inactive) != 0)
                state = ButtonState.Normal;

            state |= (state & ButtonState.Pushed) != 0 ? ButtonState.Hover : 0; // simulate that button is down by hot-tracking and should appear pushed.

            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);
            bool focus = (state & ButtonState.Focus) != 0;

            if (sizing)
            {
                int n = focus ? 1 : 0; 
                if ((state & ButtonState.ShowFocusRect) != 0) n += 1;
                return Rectangle.Inflate(rectangle, -(4 + n), -(4 + n));
            }

            // The Focus frame is drawn on the outermost pixels without an inset, so the first edge
            // below is drawn on the same rectangle.
            if (focus)
            {
                if (colors.BackColor != Color.Empty)
                    g.DrawRectangle(colors.ForeColor, rectangle);
            }

            // Pressed: a flat Shade outline with a BackColor ring inside it. Otherwise two
            // DrawBorder3D edges: Light with DarkShade outside, BackColor with Shade inside.
            if (pressed)
            {
                if (colors.BackColor != Color.Empty)
                    g.DrawRectangle(colors.Shade, rectangle);
                rectangle.Inflate(-1, -1);
                if (colors.BackColor != Color.Empty)
                    g.DrawRectangle(colors.BackColor, rectangle);
            }
            else
            {
                if (colors.BackColor != Color.Empty)
                    g.DrawBorder3D(colors.Light, colors.DarkShade, rectangle);
                rectangle.Inflate(-1, -1);
                if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;
                if (colors.BackColor != Color.Empty)
                    g.DrawBorder3D(colors.BackColor, colors.Shade, rectangle);
            }
            // Both branches leave the content 3 pixels in, padding included: a 30x20 face at (0,
            // 0) returns (3, 3, 24, 14).
            rectangle.Inflate(-1, -1);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            if (colors.BackColor != Color.Empty)
                g.FillRectangle(colors.BackColor, rectangle);

            rectangle.Inflate(-1, -1);
            if (rectangle.Width <= 0 || rectangle.Height <= 0) return rectangle;

            if ((state & ButtonState.ShowFocusRect) != 0)
            {
                if (focus && colors.BackColor != Color.Empty)
                    User32.DrawFocusRect(g.Hdc, rectangle);
            }
            return rectangle;
        }

        /// <summary>
        /// Draws with Standard but a newly constructed ColorData, so the colors argument has no
        /// effect on this style.
        /// </summary>
        private static Rectangle System(Graphics32 g, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing)
        {
            return Standard(g, rectangle, state, new ColorData(), sizing);
        }

        /// <summary>
        /// Scroll-style painter. Unlike the others it draws even when BackColor is Color.Empty and
        /// never stops early on an empty rectangle. Content sits 3 pixels in for both branches,
        /// since the pressed branch has one edge fewer but one more padding pixel, plus one more
        /// when ShowFocusRect is set.
        /// </summary>
        public static Rectangle ScrollBar(Graphics32 g, Rectangle rectangle, ButtonState state, ColorData colors, bool sizing)
        {
            if ((state & ButtonState.Inactive) != 0)
                state = ButtonState.Normal;

            state |= (state & ButtonState.Pushed) != 0 ? ButtonState.Hover : 0; // simulate that button is down by hot-tracking and should appear pushed.

            bool pressed = (state & (ButtonState.Pushed | ButtonState.Hover)) == (ButtonState.Pushed | ButtonState.Hover);
            bool focus = (state & ButtonState.Focus) != 0;

            if (sizing)
            {
                int n = focus ? 1 : 0;
                if ((state & ButtonState.ShowFocusRect) != 0) n += 1;
                return Rectangle.Inflate(rectangle, -(3 + n), -(3 + n));
            }

            if (pressed)
            {
                g.DrawRectangle(colors.Shade, rectangle);
            }
            else
            {
                g.DrawBorder3D(colors.BackColor, colors.DarkShade, rectangle);
                rectangle.Inflate(-1, -1);
                g.DrawBorder3D(colors.Light, colors.Shade, rectangle);
            }
            rectangle.Inflate(-1, -1);
            g.FillRectangle(colors.BackColor, rectangle);
            rectangle.Inflate(-1, -1);

            // Extra pixel for the pressed state, balancing the single edge drawn in that branch.
            if (pressed) rectangle.Inflate(-1, -1);

            if ((state & ButtonState.ShowFocusRect) != 0)
            {
                if (focus) User32.DrawFocusRect(g.Hdc, rectangle);
                rectangle.Inflate(-1, -1);
            }

            return rectangle;
        }

        /// <summary>
        /// Lets Windows draw a scroll-bar frame control (type 3 is DFC_SCROLL). Pushed without
        /// Hover is cleared first, so the button shows released while it is not hot. The
        /// ButtonState bits go to DrawFrameControl unchanged, so Windows reads them as its DFCS_
        /// state flags.
        /// </summary>
        public static void DrawSystemScroll(Graphics32 graphics, Rectangle rectangle, ButtonState state, ColorData colors)
        {
            if ((state & ButtonState.Pushed) != 0 && (state & ButtonState.Hover) == 0)
                state &= ~ButtonState.Pushed;
            User32.DrawFrameControl(graphics.Hdc, rectangle, 3, (int)state);
        }
        #endregion

        #region Header button painters
        /// <summary>
        /// Flat header cell: a fill one pixel in from the edge, a one-pixel border and optional
        /// compact lines. Sizing returns the cell shrunk by 2 on each side. A 60x20 cell at (0, 0)
        /// returns (2, 2, 55, 15) when drawn.
        /// </summary>
        private static Rectangle FlatHeader(Graphics32 g, Rectangle rectangle, HeaderButtonFlags state, ColorData colors, Color backColor, bool sizing, IBackground background)
        {
            if (sizing)
                return Rectangle.Inflate(rectangle, -2, -2);

            // For corner cells Selected is made to follow Invert, which decides whether MixColor
            // blends in backColor.
            if ((state & HeaderButtonFlags.Corner) != 0)
            {
                if ((state & HeaderButtonFlags.Invert) != 0)
                    state |= HeaderButtonFlags.Selected;
                else
                    state &= ~HeaderButtonFlags.Selected;
            }

            // Both colors go through MixColor: blended with backColor when Selected and
            // AppearAsSelected are both set, then inverted if Invert is set.
            Color forecolor = MixColor(colors.BackColor, backColor, state);
            Color bordercolor = MixColor(colors.Shade, backColor, state);

            SolidBrush32 forebrush = new SolidBrush32(forecolor);
            SolidBrush32 borderbrush = new SolidBrush32(bordercolor);

            // With an IBackground the fill is handed to it along with the color to use.
            if (background == null)
            {
                g.FillRectangle(forebrush, Rectangle.Inflate(rectangle, -1, -1));
            }
            else
            {
                background.FillRectangle(g, forebrush.Color, Rectangle.Inflate(rectangle, -1, -1));
            }

            // PaintTopLeftBorders draws the whole outline in the border color; otherwise the top
            // and left edges take the fill color and only the bottom and right use the border
            // color.
            if ((state & HeaderButtonFlags.PaintTopLeftBorders) != 0)
            {
                g.DrawBorder3D(borderbrush, borderbrush, rectangle);
            }
            else
            {
                g.DrawBorder3D(forebrush, borderbrush, rectangle);
            }

            // HorizontalCompact adds a top line and VerticalCompact a left line; when the outline
            // already covers the outer row or column the line moves one pixel inward.
            if ((state & HeaderButtonFlags.HorizontalCompact) != 0)
            {
                if ((state & HeaderButtonFlags.PaintTopLeftBorders) != 0)
                {
                    g.DrawLine(borderbrush, rectangle.Left, rectangle.Top + 1, rectangle.Right, rectangle.Top + 1);
                }
                else
                {
                    g.DrawLine(borderbrush, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
                }
            }
            if ((state & HeaderButtonFlags.VerticalCompact) != 0)
            {
                if ((state & HeaderButtonFlags.PaintTopLeftBorders) != 0)
                {
                    g.DrawLine(borderbrush, rectangle.Left + 1, rectangle.Top, rectangle.Left + 1, rectangle.Bottom);
                }
                else
                {
                    g.DrawLine(borderbrush, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
                }
            }

            // Content area is 2 in from each side, then one pixel narrower and shorter.
            rectangle.Inflate(-2, -2);
            rectangle.Width--;
            rectangle.Height--;

            forebrush.Dispose();
            borderbrush.Dispose();
            return rectangle;
        }

        /// <summary>
        /// Popup header cell: frame, fill and a Light highlight marking a selected cell or the
        /// leading edge of an unselected one. Colors pass through MixColor with Color.Empty as the
        /// blend partner, so backColor is not used here. Selected cells get a black frame, others a
        /// Shade frame.
        /// </summary>
        private static Rectangle PopupHeader(Graphics32 g, Rectangle rectangle, HeaderButtonFlags state, ColorData colors, Color backColor, bool sizing, IBackground background)
        {
            if (sizing)
                return Rectangle.Inflate(rectangle, -2, -2);

            state &= ~HeaderButtonFlags.Corner;

            bool select = (state & HeaderButtonFlags.Selected) != 0;
            bool corner = (state & HeaderButtonFlags.Corner) != 0;
            bool xcompact = (state & HeaderButtonFlags.HorizontalCompact) != 0;
            bool ycompact = (state & HeaderButtonFlags.VerticalCompact) != 0;

            SolidBrush32 lightbrush = new SolidBrush32(MixColor(colors.Light, Color.Empty, state));
            SolidBrush32 shadebrush = new SolidBrush32(MixColor(colors.Shade, Color.Empty, state));
            SolidBrush32 backbrush = new SolidBrush32(MixColor(colors.BackColor, Color.Empty, state));

            Color bordercolor = (select && !corner) ? Color.Black : colors.Shade;
            SolidBrush32 frameBrush = new SolidBrush32(MixColor(bordercolor, Color.Empty, state));
            Rectangle client = rectangle;

            // PaintTopLeftBorders frames all four sides and insets by one; otherwise the top and
            // left edges take the fill color and only width and height shrink, so the fill covers
            // those edges again.
            if ((state & HeaderButtonFlags.PaintTopLeftBorders) != 0)
            {
                g.DrawBorder3D(frameBrush, frameBrush, client);
                client.Inflate(-1, -1);
            }
            else
            {
                g.DrawBorder3D(backbrush, frameBrush, client);
                client.Width--;
                client.Height--;
            }

            if (background == null)
            {
                g.FillRectangle(backbrush, client);
            }
            else
            {
                background.FillRectangle(g, backbrush.Color, client);
            }

            if (corner)
            {
                g.DrawBorder3DTopLeft(lightbrush, client);
            }
            else
            {
                // Compact lines use the fill brush for selected cells and Shade otherwise; each
                // moves the client past its line so the highlight below starts inside it.
                if (xcompact || ycompact)
                {
                    SolidBrush32 xy = select ? backbrush : shadebrush;
                    if (ycompact)
                    {
                        g.DrawLine(xy, client.Left, client.Top, client.Left, client.Bottom);
                        client.X++;
                        client.Width--;
                    }
                    if (xcompact)
                    {
                        g.DrawLine(xy, client.Left, client.Top, client.Right, client.Top);
                        client.Y++;
                        client.Height--;
                    }
                    xy.Dispose();
                }

                // Selected: a Light top-left edge, then a Shade bottom-right edge one pixel in.
                // Unselected cells without the Vertical flag get a Light line on the left, those
                // with it a Light line on the top.
                if (select)
                {
                    g.DrawBorder3DTopLeft(lightbrush, client);
                    client.Inflate(-1, -1);
                    g.DrawBorder3DBottomRight(shadebrush, client);
                }
                else if ((state & HeaderButtonFlags.Vertical) == 0)
                {
                    g.DrawLine(lightbrush, client.Left, client.Top, client.Left, client.Bottom);
                    client.Y++;
                    client.Height--;
                }
                else
                {
                    g.DrawLine(lightbrush, client.Left, client.Top, client.Right, client.Top);
                    client.X++;
                    client.Width--;
                }
            }

            // The returned area ignores the client adjustments above: width and height minus one,
            // then 2 in from each side, the same area FlatHeader returns.
            rectangle.Width--;
            rectangle.Height--;
            rectangle.Inflate(-2, -2);

            frameBrush.Dispose();
            lightbrush.Dispose();
            shadebrush.Dispose();
            backbrush.Dispose();

            return rectangle;
        }

        /// <summary>
        /// Standard header cell: full fill, an outer frame in black (white when Invert), optional
        /// Shade compact lines, then a DrawBorder3D edge of Light and Shade. Colors blend with
        /// Color.Empty, so backColor is unused. The content area is 2 pixels inside whatever the
        /// frame and compact lines leave: a 60x20 cell gives (2, 2, 55, 15), or (3, 3, 54, 14) with
        /// PaintTopLeftBorders.
        /// </summary>
        private static Rectangle StandardHeader(Graphics32 g, Rectangle rectangle, HeaderButtonFlags state, ColorData colors, Color backColor, bool sizing, IBackground background)
        {
            if (sizing)
                return Rectangle.Inflate(rectangle, -2, -2);

            state &= ~HeaderButtonFlags.Corner;

            SolidBrush32 lightbrush = new SolidBrush32(MixColor(colors.Light, Color.Empty, state));
            SolidBrush32 shadebrush = new SolidBrush32(MixColor(colors.Shade, Color.Empty, state));
            Color backbrush = MixColor(colors.BackColor, Color.Empty, state);

            if (background == null)
            {
                g.FillRectangle(backbrush, rectangle);
            }
            else
            {
                background.FillRectangle(g, backbrush, rectangle);
            }

            if ((state & HeaderButtonFlags.PaintTopLeftBorders) != 0)
            {
                // PaintTopLeftBorders frames all four sides in black or white and insets by one;
                // otherwise the top-left edge takes the fill color and only width and height
                // shrink.
                g.DrawBorder3D((state & HeaderButtonFlags.Invert) != 0 ? Color.White : Color.Black, (state & HeaderButtonFlags.Invert) != 0 ? Color.White : Color.Black, rectangle);
                rectangle.Inflate(-1, -1);
            }
            else
            {
                g.DrawBorder3D(backbrush, (state & HeaderButtonFlags.Invert) != 0 ? Color.White : Color.Black, rectangle);
                rectangle.Width--;
                rectangle.Height--;
            }

            // Each compact line is drawn in Shade on the current edge and the rectangle moves past
            // it, so each compact flag set shrinks the content area by one pixel.
            if ((state & HeaderButtonFlags.HorizontalCompact) != 0)
            {
                g.DrawLine(shadebrush, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
                rectangle.Y++;
                rectangle.Height--;
            }
            if ((state & HeaderButtonFlags.VerticalCompact) != 0)
            {
                g.DrawLine(shadebrush, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
                rectangle.X++;
                rectangle.Width--;
            }

            g.DrawBorder3D(lightbrush, shadebrush, rectangle);

            if ((state & HeaderButtonFlags.Corner) != 0)
            {
                rectangle.Inflate(-1, -1);
                g.DrawBorder3D(lightbrush, shadebrush, rectangle);
            }

            rectangle.Inflate(-2, -2);

            lightbrush.Dispose();
            shadebrush.Dispose();

            return rectangle;
        }

        /// <summary>
        /// Custom header cell: only the background fill, solid or through IBackground, with no
        /// lines. Corner cells tie Selected to Invert as in FlatHeader. The content area is 2
        /// pixels in from each side and one pixel narrower and shorter.
        /// </summary>
        private static Rectangle CustomHeader(Graphics32 g, Rectangle rectangle, HeaderButtonFlags state, ColorData colors, Color backColor, bool sizing, IBackground background)
        {
            if (sizing)
                return Rectangle.Inflate(rectangle, -2, -2);

            if ((state & HeaderButtonFlags.Corner) != 0)
            {
                if ((state & HeaderButtonFlags.Invert) != 0)
                    state |= HeaderButtonFlags.Selected;
                else
                    state &= ~HeaderButtonFlags.Selected;
            }

            Color forecolor = MixColor(colors.BackColor, backColor, state);
            Color bordercolor = MixColor(colors.Shade, backColor, state);

            SolidBrush32 forebrush = new SolidBrush32(forecolor);

            if (background == null)
            {
                g.FillRectangle(forebrush, rectangle);
            }
            else
            {
                background.FillRectangle(g, forebrush.Color, rectangle);
            }

            rectangle.Inflate(-2, -2);
            rectangle.Width--;
            rectangle.Height--;

            forebrush.Dispose();

            return rectangle;
        }
        #endregion

        #region Dingbat painters
        /// <summary>
        /// One arrowhead at half ratio. For ratio 5 the measured size is ((5 &gt;&gt; 1) + 1, 5) =
        /// (3, 5), exactly the triangle DrawArrowHead draws with ratio 2: strips of 1, 3 and 5
        /// pixels. With Emboss a white copy is drawn one pixel down-right first, so the colored
        /// head sits over it.
        /// </summary>
        private static Size SingleArrow(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1, ratio);

            if (Emboss)
                DrawArrowHead(g, x + 1, y + 1, ratio >> 1, n, Color.White);
            DrawArrowHead(g, x, y, ratio >> 1, n, ForeColor);

            return Size.Empty;
        }

        /// <summary>
        /// Two heads of half ratio minus one, side by side along the arrow's axis with no gap. For
        /// ratio 7 each head uses 2, is 3 pixels long and 5 across, and the second starts 3 further
        /// on, so the pair covers 6 by 5, the measured size.
        /// </summary>
        private static Size DoubleArrow(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size(((ratio >> 1) + 1 - 1) * 2, ratio - 2);

            int ratio2 = (ratio >> 1) - 1;
            // Odd directions run vertically, so the second head steps in y instead of x.
            bool vertical = n % 2 != 0;

            if (Emboss)
                DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
            DrawArrowHead(g, x, y, ratio2, n, ForeColor);

            if (vertical) y += ratio2 + 1; else x += ratio2 + 1;

            if (Emboss)
                DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
            DrawArrowHead(g, x, y, ratio2, n, ForeColor);

            return Size.Empty;
        }

        /// <summary>
        /// Arrowhead with a single bar as long as the head is wide. For n above 1 the bar comes
        /// first and the head starts 2 pixels after it; otherwise the head comes first and the bar
        /// follows at ratio2 + 2, one pixel past the head's back. The measured length is the head's
        /// ratio2 + 1 plus 1.
        /// </summary>
        private static Size ArrowUnderline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 1, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n > 1)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 0, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 0, vertical, ForeColor);

                if (vertical) y += 2; else x += 2;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 0, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 0, vertical, ForeColor);
            }

            return Size.Empty;
        }

        private static Size ArrowDoubleUnderline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 4, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n > 1)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 1, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 1, vertical, ForeColor);

                if (vertical) y += 4; else x += 4;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 1, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 1, vertical, ForeColor);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Same layout with a thick bar, two adjacent lines, so when the bar comes first the head
        /// starts 3 pixels after it; the measured length is ratio2 + 1 + 3.
        /// </summary>
        private static Size ArrowThickUnderline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 3, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n > 1)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 2, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 2, vertical, ForeColor);

                if (vertical) y += 3; else x += 3;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 2, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 2, vertical, ForeColor);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Mirror of ArrowUnderline: the bar comes first for n below 2 and after the head
        /// otherwise, putting the bar on the opposite side of the head. The measured length is
        /// ratio2 + 1 + 2.
        /// </summary>
        private static Size ArrowOverline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 2, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n < 2)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 0, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 0, vertical, ForeColor);

                if (vertical) y += 2; else x += 2;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 0, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 0, vertical, ForeColor);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Overline with a double bar two pixels apart; when the bar comes first the head starts 4
        /// pixels after it.
        /// </summary>
        private static Size ArrowDoubleOverline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 4, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n < 2)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 1, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 1, vertical, ForeColor);

                if (vertical) y += 4; else x += 4;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 1, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 1, vertical, ForeColor);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Overline with a thick two-line bar; when the bar comes first the head starts 3 pixels
        /// after it.
        /// </summary>
        private static Size ArrowThickOverline(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            if (n == -1) return new Size((ratio >> 1) + 1 + 3, ratio);

            int ratio2 = ratio >> 1;
            bool vertical = n % 2 != 0;

            if (n < 2)
            {
                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 2, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 2, vertical, ForeColor);

                if (vertical) y += 3; else x += 3;

                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);
            }
            else
            {
                if (Emboss) DrawArrowHead(g, x + 1, y + 1, ratio2, n, Color.White);
                DrawArrowHead(g, x, y, ratio2, n, ForeColor);

                if (vertical) y += ratio2 + 2; else x += ratio2 + 2;

                if (Emboss) DrawArrowLine(g, x + 1, y + 1, ratio2, 2, vertical, Color.White);
                DrawArrowLine(g, x, y, ratio2, 2, vertical, ForeColor);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Filled circle drawn with GDI Ellipse using a pen and brush of the same color. For ratio
        /// 7, ((7 &gt;&gt; 1) - 1) * 2 - 1 = 3 is the measured size, and Ellipse gets a bounding
        /// box of ratio2 + 2 = 5 pixels starting at (x, y).
        /// </summary>
        private static Size SymbolDot(Graphics32 g, int x, int y, int ratio, int n, Color ForeColor, bool Emboss)
        {
            int ratio2 = ((ratio >> 1) - 1) * 2;
            ratio2--;

            if (n == -1) return new Size(ratio2, ratio2);

            IntPtr StockPen = IntPtr.Zero;
            IntPtr StockBrush = IntPtr.Zero;

            // Each pen and brush is selected into the device context, the ellipse drawn, the
            // previous objects selected back, and only then disposed, since GDI objects should not
            // be deleted while selected. The white copy is drawn first, one pixel down-right.
            if (Emboss)
            {
                SystemPen32 pen = new SystemPen32(Color.White);
                SolidBrush32 brush = new SolidBrush32(Color.White);
                StockPen = g.SelectObject(pen.Handle);
                StockBrush = g.SelectObject(brush.Handle);
                Gdi32.Ellipse(g.Hdc, x + 1, y + 1, x + (ratio2 + 2) + 1, y + (ratio2 + 2) + 1);
                g.SelectObject(StockPen);
                g.SelectObject(StockBrush);
                pen.Dispose();
                brush.Dispose();
            }

            SolidBrush32 fBrush = new SolidBrush32(ForeColor);
            SystemPen32 fPen = new SystemPen32(ForeColor);

            StockPen = g.SelectObject(fPen.Handle);
            StockBrush = g.SelectObject(fBrush.Handle);
            Gdi32.Ellipse(g.Hdc, x, y, x + (ratio2 + 2), y + (ratio2 + 2));
            g.SelectObject(StockPen);
            g.SelectObject(StockBrush);
            fBrush.Dispose();
            fPen.Dispose();

            return Size.Empty;
        }

        /// <summary>
        /// Two overlapping square outlines drawn with GDI+: a smaller one at the top-left and a
        /// larger one at the bottom-right. The large one is drawn first and then excluded from the
        /// clip, so the small one shows only outside it and the large one appears in front. For
        /// ratio 9 the size is (9 &gt;&gt; 1) * 2 + 3 = 11.
        /// </summary>
        private static Size ZoomIn(Graphics32 graphics, int x, int y, int ratio, int n, Color forecolor, bool emboss)
        {
            int width = (ratio >> 1) * 2;
            width = width + 3;
            if (n == -1) return new Size(width, width);

            // Integer division runs before the + 0.5, so the cast yields the plain quotient: for
            // width 11, thin is 1, the small side 55 / 9 = 6 and the large side 77 / 9 = 8, the
            // large square starting at (x + 3, y + 3).
            int thin = (int)((width / 9) + 0.5);
            int wideSmall = (int)((width * 5 / 9) + 0.5);
            int wideLarge = (int)((width * 7 / 9) + 0.5);

            Rectangle rSmall = new Rectangle(x, y, wideSmall, wideSmall);
            Rectangle rLarge = new Rectangle(x + width - wideLarge, y + width - wideLarge, wideLarge, wideLarge);

            IntPtr OClip = graphics.ClipHandle;


            // A GDI+ Graphics is taken from the surface for the pen strokes and clip exclusion;
            // ClearCreatedGraphics is called before it is disposed, and the saved GDI clip handle
            // is then put back.
            Graphics dc = graphics.Graphics;

            Pen hypo = new Pen(forecolor, thin);

            dc.DrawRectangle(hypo, rLarge.X, rLarge.Y, wideLarge - thin, wideLarge - thin);


            dc.ExcludeClip(rLarge);
            dc.DrawRectangle(hypo, x, y, wideSmall - thin, wideSmall - thin);

            hypo.Dispose();
            graphics.ClearCreatedGraphics();
            dc.Dispose();


            graphics.ClipHandle = OClip;

            return Size.Empty;
        }

        /// <summary>
        /// Reverse stacking of ZoomIn: the smaller square (side wideSmall) at the bottom-right is
        /// drawn first and excluded, then the larger one (side wideLarge) at the top-left is drawn
        /// around it, so the small one appears in front. For width 11 the 6-pixel square starts at
        /// (x + 5, y + 5).
        /// </summary>
        private static Size ZoomOut(Graphics32 graphics, int x, int y, int ratio, int n, Color forecolor, bool emboss)
        {
            int width = (ratio >> 1) * 2;
            width = width + 3;
            if (n == -1) return new Size(width, width);

            int thin = (int)(width / 9 + 0.5);
            int wideSmall = (int)(width * 5 / 9 + 0.5);
            int wideLarge = (int)(width * 7 / 9 + 0.5);

            Rectangle rLarge = new Rectangle(x + width - wideSmall, y + width - wideSmall, wideSmall, wideSmall);
            Rectangle rSmall = new Rectangle(x, y, wideLarge, wideLarge);

            IntPtr OClip = graphics.ClipHandle;


            Graphics dc = graphics.Graphics;

            Pen hypo = new Pen(forecolor, thin);

            dc.DrawRectangle(hypo, rLarge.X, rLarge.Y, wideSmall - thin, wideSmall - thin); ;

            dc.ExcludeClip(rLarge);
            dc.DrawRectangle(hypo, rSmall.X, rSmall.Y, wideLarge - thin, wideLarge - thin);

            hypo.Dispose();
            graphics.ClearCreatedGraphics();
            dc.Dispose();


            graphics.ClipHandle = OClip;

            return Size.Empty;
        }
        #endregion

        #region supporting methods
        /// <summary>
        /// Offset of a glyph of the measured size inside the square. The local named ratio holds
        /// the direction taken from the symbol's high bits. Arrow placement comes from
        /// Alignmentor.SystemArrow, DoubleArrow from Alignmentor.Percentage with 0.5 and 0.556
        /// swapped by direction. Other glyphs sit 43.5% across and half-way down, the dot one pixel
        /// higher and the zoom squares centered horizontally: a 4x5 glyph in a 14x14 square gets X
        /// = (int)(10 * 0.435) = 4 and Y = 9 &gt;&gt; 1 = 4.
        /// </summary>
        private static Point CalculateDingBatsPosition(Size dimension, ButtonSymbols symbol, Size positionAdjusted)
        {
            Point pt = Point.Empty;
            int ratio = (int)symbol >> 8;
            bool vertical = ratio % 2 != 0;

            // Only the low byte is compared against the symbol values.
            symbol = symbol & (ButtonSymbols)0xff;

            if (symbol == ButtonSymbols.Arrow)
                pt = Alignmentor.SystemArrow(dimension, ratio);
            else if (symbol == ButtonSymbols.DoubleArrow)
            {
                if (vertical)
                    pt = Alignmentor.Percentage(dimension, positionAdjusted, ratio, 0.5f, 0.556f);
                else
                    pt = Alignmentor.Percentage(dimension, positionAdjusted, ratio, 0.556f, 0.5f);
            }
            else
            {
                pt.X = (int)((dimension.Width - positionAdjusted.Width) * 0.435f);
                pt.Y = (dimension.Height - positionAdjusted.Height) >> 1;
                if (symbol == ButtonSymbols.Dot) pt.Y--;
                if (symbol == ButtonSymbols.ZoomIn || symbol == ButtonSymbols.ZoomOut)
                {
                    pt.X = (dimension.Width - positionAdjusted.Width) >> 1;
                }
            }
            return pt;
        }

        /// <summary>
        /// Measures by calling the glyph's painter with n = -1 at the origin; every painter returns
        /// its size before drawing in that case. Odd directions run vertically, so width and height
        /// are swapped.
        /// </summary>
        private static Size CalculateDingBatsSize(Graphics32 graphics, int ratio, ButtonSymbols symbol)
        {
            Size size = dingbatPainterTable[(int)symbol & 0xff](graphics, 0, 0, ratio, -1, Color.Empty, false);
            if ((((int)symbol >> 8) % 2) != 0) size = new Size(size.Height, size.Width); //swap
            return size;
        }

        /// <summary>
        /// Draws a solid triangle of ratio + 1 one-pixel strips whose lengths grow by 2, from 1 up
        /// to 2 * ratio + 1. n is shifted back into the symbol's high bits to pick the direction:
        /// Arrow stacks columns with the point on the left, Right with the point on the right, Up
        /// stacks rows with the point on top, Down with the point at the bottom. Other values draw
        /// nothing, a negative ratio draws nothing, and ratio 0 draws one pixel.
        /// </summary>
        private static void DrawArrowHead(Graphics32 g, int sx, int sy, int ratio, int n, Color dcolor)
        {
            if (ratio < 0) return;
            switch ((ButtonSymbols)(n << 8))
            {
                case ButtonSymbols.Arrow:
                    for (int i = 0; i <= ratio; i++)
                        g.FillRectangle(dcolor, new Rectangle(sx + i, sy + ratio - i, 1, i + i + 1));
                    break;
                case ButtonSymbols.Up:
                    for (int i = 0; i <= ratio; i++)
                        g.FillRectangle(dcolor, new Rectangle(sx + ratio - i, sy + i, i + i + 1, 1));
                    break;
                case ButtonSymbols.Right:
                    for (int i = 0; i <= ratio; i++)
                        g.FillRectangle(dcolor, new Rectangle(sx + ratio - i, sy + ratio - i, 1, i + i + 1));
                    break;
                case ButtonSymbols.Down:
                    for (int i = 0; i <= ratio; i++)
                        g.FillRectangle(dcolor, new Rectangle(sx + i, sy + i, (ratio + ratio) - i - i + 1, 1));
                    break;
            }
        }

        /// <summary>
        /// Draws the bar that goes with an arrowhead, 2 * ratio + 1 long to match the head's base:
        /// style 0 is one line, 1 two lines two pixels apart, 2 two adjacent lines. For vertical
        /// arrows the bar runs horizontally, otherwise vertically. A ratio of 0 or less draws
        /// nothing, as does any other style number.
        /// </summary>
        private static void DrawArrowLine(Graphics32 g, int sx, int sy, int ratio, int n, bool vertical, Color dcolor)
        {
            if (ratio <= 0) return;
            int length = (ratio << 1) + 1;
            SolidBrush32 br = new SolidBrush32(dcolor);
            switch (n)
            {
                case 0:
                    if (vertical) g.DrawLine(br, sx, sy, sx + length, sy);
                    else g.DrawLine(br, sx, sy, sx, sy + length);
                    break;
                case 1:
                    if (vertical)
                    {
                        g.DrawLine(br, sx, sy, sx + length, sy);
                        g.DrawLine(br, sx, sy + 2, sx + length, sy + 2);
                    }
                    else
                    {
                        g.DrawLine(br, sx, sy, sx, sy + length);
                        g.DrawLine(br, sx + 2, sy, sx + 2, sy + length);
                    }
                    break;
                case 2:
                    if (vertical)
                    {
                        g.DrawLine(br, sx, sy, sx + length, sy);
                        g.DrawLine(br, sx, sy + 1, sx + length, sy + 1);
                    }
                    else
                    {
                        g.DrawLine(br, sx, sy, sx, sy + length);
                        g.DrawLine(br, sx + 1, sy, sx + 1, sy + length);
                    }
                    break;
            }
            br.Dispose();
        }

        /// <summary>
        /// Glyph ratio from a square's side: 33.6% of the side minus 2 for sides up to 8, 31.1%
        /// above that, truncated, doubled and reduced by one, so the result is always odd and at
        /// least 1. Side 14 gives (int)(12 * 0.311) = 3, so 5; side 8 gives (int)(6 * 0.336) = 2,
        /// so 3; side 3 gives 0, so -1, raised to 1.
        /// </summary>
        private static int RatioBasedOnMS(int rectsize)
        {
            float ratio = (rectsize <= 8) ? 0.336f : 0.311f;
            return Math.Max(1, (int)((rectsize - 2) * ratio) * 2 - 1);
        }

        /// <summary>
        /// Largest square centered in client along its longer side, the shift rounded down for odd
        /// leftovers: 20x14 at x 0 becomes 14x14 at x 3, and 21x14 does too.
        /// </summary>
        private static Rectangle ToSmallerSquare(Rectangle client)
        {
            int rec = Math.Min(client.Width, client.Height);
            if (client.Height > rec)
            {
                client.Y += (client.Height - rec) >> 1;
                client.Height = rec;
            }
            else
            {
                client.X += (client.Width - rec) >> 1;
                client.Width = rec;
            }
            return client;
        }

        /// <summary>
        /// Blends color1 with color2 through ColorData.Merge only when Selected and
        /// AppearAsSelected are both set, then inverts the result if Invert is set; with none of
        /// these flags color1 comes back unchanged.
        /// </summary>
        private static Color MixColor(Color color1, Color color2, HeaderButtonFlags state)
        {
            if ((state & (HeaderButtonFlags.Selected | HeaderButtonFlags.AppearAsSelected)) == (HeaderButtonFlags.Selected | HeaderButtonFlags.AppearAsSelected))
                color1 = ColorData.Merge(color1, color2);
            if ((state & HeaderButtonFlags.Invert) != 0)
                color1 = ColorData.Invert(color1);
            return color1;
        }
        #endregion

        #region tables
        /// <summary>
        /// Indexed by the integer value of FlatStyle in the Draw overloads, so the entry order must
        /// match that enum; ScrollBar sits at index 4.
        /// </summary>
        private static ButtonPainter[] painterTable = new ButtonPainter[]
        {
            new ButtonPainter(Flat),
            new ButtonPainter(Popup),
            new ButtonPainter(Standard),
            new ButtonPainter(System),
            new ButtonPainter(ScrollBar),
        };

        /// <summary>
        /// Indexed by the integer value of Calendar.HeaderStyle; entry 3 is null, for which
        /// DrawHeader returns Rectangle.Empty and draws nothing.
        /// </summary>
        private static ButtonHeaderPainter[] headerPainterTable = new ButtonHeaderPainter[]
        {
            new ButtonHeaderPainter(PopupHeader),
            new ButtonHeaderPainter(FlatHeader),
            new ButtonHeaderPainter(StandardHeader),
            null,
            new ButtonHeaderPainter(CustomHeader),
        };
        /// <summary>
        /// Indexed by the low byte of a ButtonSymbols value, so the order must match those values;
        /// each entry both measures, when n is -1, and draws.
        /// </summary>
        private static DingBatPainter[] dingbatPainterTable = new DingBatPainter[]
        {
            new DingBatPainter(SingleArrow),
            new DingBatPainter(ArrowUnderline),
            new DingBatPainter(ArrowDoubleUnderline),
            new DingBatPainter(ArrowThickUnderline),
            new DingBatPainter(ArrowOverline),
            new DingBatPainter(ArrowDoubleOverline),
            new DingBatPainter(ArrowThickOverline),
            new DingBatPainter(DoubleArrow),
            new DingBatPainter(SymbolDot),
            new DingBatPainter(ZoomIn),
            new DingBatPainter(ZoomOut)
        };
        #endregion
    }
    #endregion
}
