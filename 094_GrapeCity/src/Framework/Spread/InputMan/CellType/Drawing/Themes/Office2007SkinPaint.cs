/*
 * Paints the themed parts of input controls from a single skin object: menu highlights, edit
 * borders, drop-down, spin and push buttons, check boxes, symbols, the status-bar gripper, and
 * scroll-bar arrows, tracks, thumbs and grips. Parts are drawn in three ways: image frames cut
 * from sprite strips, often stretched nine-slice by the static DrawFixedBorderImage; vertical
 * ColorBlend gradients with one-pixel outlines; and tiny arrow bitmaps built pixel by pixel and
 * scaled through DpiHelper. Most element methods first normalize the element's state with
 * Theme.NormalizeThemeState, then map it to a color set or a frame index. Composite parts paint
 * back to front, so later layers cover earlier ones. The only state held is the skin; brushes,
 * pens and bitmaps created during a call are disposed before it returns.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    internal class Office2007SkinPaint
    {
        /// <summary>
        /// The skin supplies every color, color blend and image used below; it is set once by the
        /// constructor and no member here replaces it, so one painter always draws with the same
        /// skin.
        /// </summary>
        private Office2007Skin _skin;

        /// <summary>
        /// A null skin is rejected here because every instance drawing method dereferences _skin
        /// and would otherwise fail only later, at paint time.
        /// </summary>
        public Office2007SkinPaint(Office2007Skin skin)
        {
            if (skin == null)
                throw new System.ArgumentNullException("skin");
            this._skin = skin;
        }

        public Office2007Skin Skin
        {
            get { return _skin; }
        }

        /// <summary>
        /// Draws srcRect of image into destRect as nine pieces: the four corners are copied at
        /// their own size, the four edges stretch along one axis only, and the middle stretches
        /// both ways, so borders keep their thickness at any size. It is static and reads no skin,
        /// so it works with any image and source rectangle.
        /// </summary>
        public static void DrawFixedBorderImage(Graphics graphics, Image image, Rectangle destRect,
            Rectangle srcRect, Padding borderSize)
        {
            // Both rectangles must be strictly larger than the combined borders in each direction;
            // e.g. with borders 2,2,3,2 (Horizontal 5, Vertical 4) a source or destination only 5
            // pixels wide draws nothing at all rather than a middle of zero or negative width.
            if (srcRect.Width <= borderSize.Horizontal ||
                srcRect.Height <= borderSize.Vertical)
                return;
            if (destRect.Width <= borderSize.Horizontal ||
               destRect.Height <= borderSize.Vertical)
                return;
            {
                // The middle piece comes from Alignmentor.DeflateRectangle with the same padding
                // for both rectangles, and is drawn first so the edge and corner pieces are laid
                // over its boundaries.
                var rcDest = Alignmentor.DeflateRectangle(destRect, borderSize);
                var rcSrc = Alignmentor.DeflateRectangle(srcRect, borderSize);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Left > 0)
            {
                // Left edge: the strip borderSize.Left wide between the top and bottom borders.
                // Example: a 100x30 destination and 20x10 source with borders 2,2,3,2 map a
                // 6-pixel-high source strip onto 26 destination pixels, stretched vertically only.
                var rcDest = Rectangle.FromLTRB(destRect.Left, destRect.Top + borderSize.Top, destRect.Left + borderSize.Left, destRect.Bottom - borderSize.Bottom);
                var rcSrc = Rectangle.FromLTRB(srcRect.Left, srcRect.Top + borderSize.Top, srcRect.Left + borderSize.Left, srcRect.Bottom - borderSize.Bottom);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Right > 0)
            {
                // The right edge mirrors the left one against the Right coordinate, so the 3-pixel
                // right border of the usual padding stays 3 pixels wide.
                var rcDest = Rectangle.FromLTRB(destRect.Right - borderSize.Right, destRect.Top + borderSize.Top, destRect.Right, destRect.Bottom - borderSize.Bottom);
                var rcSrc = Rectangle.FromLTRB(srcRect.Right - borderSize.Right, srcRect.Top + borderSize.Top, srcRect.Right, srcRect.Bottom - borderSize.Bottom);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Top > 0)
            {
                // Top and bottom edges span only between the side borders so they do not overlap
                // the corners, and they stretch horizontally only.
                var rcDest = Rectangle.FromLTRB(destRect.Left + borderSize.Left, destRect.Top, destRect.Right - borderSize.Right, destRect.Top + borderSize.Top);
                var rcSrc = Rectangle.FromLTRB(srcRect.Left + borderSize.Left, srcRect.Top, srcRect.Right - borderSize.Right, srcRect.Top + borderSize.Top);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Bottom > 0)
            {
                var rcDest = Rectangle.FromLTRB(destRect.Left + borderSize.Left, destRect.Bottom - borderSize.Bottom, destRect.Right - borderSize.Right, destRect.Bottom);
                var rcSrc = Rectangle.FromLTRB(srcRect.Left + borderSize.Left, srcRect.Bottom - borderSize.Bottom, srcRect.Right - borderSize.Right, srcRect.Bottom);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            // Corners are copied one to one because source and destination pieces have the same
            // width and height; a corner is skipped when either of its two borders is zero, since
            // it would be empty.
            if (borderSize.Left > 0 && borderSize.Top > 0)
            {
                var rcDest = Rectangle.FromLTRB(destRect.Left, destRect.Top, destRect.Left + borderSize.Left, destRect.Top + borderSize.Top);
                var rcSrc = Rectangle.FromLTRB(srcRect.Left, srcRect.Top, srcRect.Left + borderSize.Left, srcRect.Top + borderSize.Top);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Right > 0 && borderSize.Top > 0)
            {
                var rcDest = Rectangle.FromLTRB(destRect.Right - borderSize.Right, destRect.Top, destRect.Right, destRect.Top + borderSize.Top);
                var rcSrc = Rectangle.FromLTRB(srcRect.Right - borderSize.Right, srcRect.Top, srcRect.Right, srcRect.Top + borderSize.Top);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Left > 0 && borderSize.Bottom > 0)
            {
                var rcDest = Rectangle.FromLTRB(destRect.Left, destRect.Bottom - borderSize.Bottom, destRect.Left + borderSize.Left, destRect.Bottom);
                var rcSrc = Rectangle.FromLTRB(srcRect.Left, srcRect.Bottom - borderSize.Bottom, srcRect.Left + borderSize.Left, srcRect.Bottom);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
            if (borderSize.Right > 0 && borderSize.Bottom > 0)
            {
                var rcDest = Rectangle.FromLTRB(destRect.Right - borderSize.Right, destRect.Bottom - borderSize.Bottom, destRect.Right, destRect.Bottom);
                var rcSrc = Rectangle.FromLTRB(srcRect.Right - borderSize.Right, srcRect.Bottom - borderSize.Bottom, srcRect.Right, srcRect.Bottom);
                graphics.DrawImage(image, rcDest, rcSrc, GraphicsUnit.Pixel);
            }
        }
        #region Utils
        /// <summary>
        /// Paints a small triangular arrow centered in bounds by setting single pixels in a tiny
        /// bitmap: row or column 0 gets arrowColorStart, the next one a blend, the last one
        /// arrowColorFinish, so the arrow shades across its depth. For Up and Left the start color
        /// lands on the tip; for Down and Right it lands on the wide base.
        /// </summary>
        public void DrawCommonArrow(Graphics graphics, Rectangle bounds, ThemeDirection direction,
             Color arrowColorStart, Color arrowColorFinish)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            // The blend is the per-channel average rounded up, e.g. red 10 and 21 give (10 + 21 +
            // 1) / 2 = 16, and equal start and finish give back that same color. Color.FromArgb
            // with three arguments makes it fully opaque, so alpha in the inputs is not carried
            // into the middle row.
            var arrowColorMiddle = Color.FromArgb((arrowColorStart.R + arrowColorFinish.R + 1) / 2,
                (arrowColorStart.G + arrowColorFinish.G + 1) / 2, (arrowColorStart.B + arrowColorFinish.B + 1) / 2);
            Bitmap bitmap = null;
            // The offset moves the bitmap's top-left away from the rounded-up center of bounds by
            // about half the bitmap size, which centers the arrow.
            Size offset = Size.Empty;
            // A direction outside these four cases leaves bitmap null, and nothing is drawn.
            switch (direction)
            {
                case ThemeDirection.Up:
                    #region Code
                    // Up arrow: one pixel at the tip in row 0, three in the middle row, five at
                    // the base in row 2.
                    bitmap = new Bitmap(5, 3, graphics);
                    bitmap.SetPixel(2, 0, arrowColorStart);
                    bitmap.SetPixel(1, 1, arrowColorMiddle);
                    bitmap.SetPixel(2, 1, arrowColorMiddle);
                    bitmap.SetPixel(3, 1, arrowColorMiddle);
                    bitmap.SetPixel(0, 2, arrowColorFinish);
                    bitmap.SetPixel(1, 2, arrowColorFinish);
                    bitmap.SetPixel(2, 2, arrowColorFinish);
                    bitmap.SetPixel(3, 2, arrowColorFinish);
                    bitmap.SetPixel(4, 2, arrowColorFinish);
                    offset = new Size(-3, -2);
                    #endregion
                    break;
                case ThemeDirection.Down:
                    #region Code
                    // Down arrow: the five-pixel base is row 0 and takes the start color; the tip
                    // pixel in row 2 takes the finish color.
                    bitmap = new Bitmap(5, 3, graphics);
                    bitmap.SetPixel(0, 0, arrowColorStart);
                    bitmap.SetPixel(1, 0, arrowColorStart);
                    bitmap.SetPixel(2, 0, arrowColorStart);
                    bitmap.SetPixel(3, 0, arrowColorStart);
                    bitmap.SetPixel(4, 0, arrowColorStart);
                    bitmap.SetPixel(1, 1, arrowColorMiddle);
                    bitmap.SetPixel(2, 1, arrowColorMiddle);
                    bitmap.SetPixel(3, 1, arrowColorMiddle);
                    bitmap.SetPixel(2, 2, arrowColorFinish);
                    offset = new Size(-3, -2);
                    #endregion
                    break;
                case ThemeDirection.Left:
                    #region Code
                    // Left arrow: the 3x5 transpose of the up arrow, with the tip in column 0.
                    bitmap = new Bitmap(3, 5, graphics);
                    bitmap.SetPixel(0, 2, arrowColorStart);
                    bitmap.SetPixel(1, 1, arrowColorMiddle);
                    bitmap.SetPixel(1, 2, arrowColorMiddle);
                    bitmap.SetPixel(1, 3, arrowColorMiddle);
                    bitmap.SetPixel(2, 0, arrowColorFinish);
                    bitmap.SetPixel(2, 1, arrowColorFinish);
                    bitmap.SetPixel(2, 2, arrowColorFinish);
                    bitmap.SetPixel(2, 3, arrowColorFinish);
                    bitmap.SetPixel(2, 4, arrowColorFinish);
                    offset = new Size(-2, -3);
                    #endregion
                    break;
                case ThemeDirection.Right:
                    #region Code
                    // Right arrow: five-pixel base in column 0, tip in column 2.
                    bitmap = new Bitmap(3, 5, graphics);
                    bitmap.SetPixel(0, 0, arrowColorStart);
                    bitmap.SetPixel(0, 1, arrowColorStart);
                    bitmap.SetPixel(0, 2, arrowColorStart);
                    bitmap.SetPixel(0, 3, arrowColorStart);
                    bitmap.SetPixel(0, 4, arrowColorStart);
                    bitmap.SetPixel(1, 1, arrowColorMiddle);
                    bitmap.SetPixel(1, 2, arrowColorMiddle);
                    bitmap.SetPixel(1, 3, arrowColorMiddle);
                    bitmap.SetPixel(2, 2, arrowColorFinish);
                    offset = new Size(-2, -3);
                    #endregion
                    break;
            }
            if (bitmap != null)
            {
                // When DPI scaling is needed the bitmap and its offset are scaled together so the
                // arrow stays centered; the unscaled bitmap is disposed as soon as the scaled copy
                // replaces it.
                if (DpiHelper.IsScalingRequired)
                {
                    var old = bitmap;
                    bitmap = DpiHelper.Scale(bitmap);
                    old.Dispose();

                    offset = DpiHelper.Scale(offset);
                }

                // Example: bounds X 10 and width 11 give 10 + 6 - 3 = 13, so a 5-pixel-wide arrow
                // covers 13..17 with its center column at 15, the middle of 10..20.
                var pt = new Point(bounds.Left + (bounds.Width + 1) / 2 + offset.Width,
                    bounds.Top + (bounds.Height + 1) / 2 + offset.Height);
                // The bitmap is built anew on every call and disposed right after drawing; nothing
                // is cached between calls.
                graphics.DrawImageUnscaled(bitmap, pt);
                bitmap.Dispose();
            }
        }

        #endregion

        #region Menu
        /// <summary>
        /// Draws the whole highlight image, the disabled or the highlighted one, nine-slice over
        /// bounds with borders 2,2,3,2 scaled for DPI; empty bounds draw nothing.
        /// </summary>
        public void DrawMenuHighlight(Graphics graphics, Rectangle bounds, bool disabled)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            var img = disabled ? this._skin.MenuHighlightDisabledImage : this._skin.MenuHighlightHighlightedImage;
            var rc = new Rectangle(Point.Empty, img.Size);
            DrawFixedBorderImage(graphics, img, bounds, rc, DpiHelper.Scale(new Padding(2, 2, 3, 2)));
        }
        #endregion

        #region Common Control Border

        /// <summary>
        /// Draws two nested one-pixel rectangles: the outer in the edit border color and the inner
        /// in the edit background color, both chosen from the normalized state. Pressed, Hot and
        /// Hover share the highlighted pair, Disabled has its own pair, and any other state keeps
        /// the normal pair.
        /// </summary>
        public void DrawEditBorder(Graphics graphics, BorderThemeElement element, Rectangle bounds)
        {
            // Width and height are reduced by 1 because Graphics.DrawRectangle with a one-pixel
            // pen covers width + 1 pixels; this keeps the outline inside bounds.
            var rcOuter = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            var rcInner = Rectangle.Inflate(rcOuter, -1, -1);

            Color colorOuter = this._skin.EditBorderNormal;
            Color colorInner = this._skin.EditBackgroundNormal;
            ThemeState state = Theme.NormalizeThemeState(element.State);
            switch (state)
            {
                case ThemeState.Pressed:
                case ThemeState.Hot:
                case ThemeState.Hover:
                    colorOuter = this._skin.EditBorderHighlighted;
                    colorInner = this._skin.EditBackgroundHighlighted;
                    break;
                case ThemeState.Disabled:
                    colorOuter = this._skin.EditBorderDisabled;
                    colorInner = this._skin.EditBackgroundDisabled;
                    break;
            }

            using (Pen pen = new Pen(colorOuter))
            {
                graphics.DrawRectangle(pen, rcOuter);
            }

            // The inner ring is bounds.Width - 3 wide, so bounds of 3 pixels or less in either
            // direction get only the outer outline.
            if (rcInner.Width <= 0 || rcInner.Height <= 0)
                return;
            using (Pen pen = new Pen(colorInner))
            {
                graphics.DrawRectangle(pen, rcInner);
            }
        }

        #endregion

        #region Button
        /// <summary>
        /// The button body is painted over the full bounds, then the arrow inside the element's
        /// padding, so the arrow ends up on top; the state is normalized once and passed to both
        /// helpers.
        /// </summary>
        public void DrawDropdownButton(Graphics graphics, DropDownButtonThemeElement element, Rectangle bounds)
        {
            var rcOuter = bounds;
            var rcInner = Alignmentor.DeflateRectangle(bounds, element.Padding);
            ThemeState state = Theme.NormalizeThemeState(element.State);

            DrawDropdownButtonBackground(graphics, rcOuter, state);
            DrawDropdownButtonArrow(graphics, rcInner, state);
        }

        /// <summary>
        /// Same layering as DrawDropdownButton, but the body comes from the skin's image strip
        /// rather than from gradients.
        /// </summary>
        public void DrawDropdownButtonWithImage(Graphics graphics, DropDownButtonThemeElement element, Rectangle bounds)
        {
            var rcOuter = bounds;
            var rcInner = Alignmentor.DeflateRectangle(bounds, element.Padding);
            ThemeState state = Theme.NormalizeThemeState(element.State);

            DrawDropdownButtonBackgroundWithImage(graphics, rcOuter, state);
            DrawDropdownButtonArrow(graphics, rcInner, state);
        }

        /// <summary>
        /// Paints the body from gradients: a background blend in every state, plus, for Hot,
        /// Pressed and Hover, an inner blend and an outline; Normal and Disabled get only the
        /// background. state is used as given, so callers normalize it first, as DrawDropdownButton
        /// does.
        /// </summary>
        public void DrawDropdownButtonBackground(Graphics graphics, Rectangle bounds, ThemeState state)
        {
            // The background area is bounds deflated by padding 0,1,1,1 through
            // Alignmentor.DeflateRectangle, the inner area is inset 2 pixels on every side, and
            // the outline uses bounds shrunk by 1 for DrawRectangle's extra pixel.
            var rcArrowBackground = Alignmentor.DeflateRectangle(bounds, new Padding(0, 1, 1, 1));
            var rcInner = Rectangle.Inflate(bounds, -2, -2);
            var rcDropDown = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            var clrBackground = this._skin.DropdownButtonBackgroundNormal;
            var clrForeground = this._skin.DropdownButtonForegroundNormal;
            var clrBorder = this._skin.DropdownButtonBorderNormal;
            switch (state)
            {
                case ThemeState.Hot:
                    clrBackground = this._skin.DropdownButtonBackgroundHighlighted;
                    clrForeground = this._skin.DropdownButtonForegroundHighlighted;
                    clrBorder = this._skin.DropdownButtonBorderHighlighted;
                    break;
                case ThemeState.Pressed:
                    clrBackground = this._skin.DropdownButtonBackgroundPressed;
                    clrForeground = this._skin.DropdownButtonForegroundPressed;
                    clrBorder = this._skin.DropdownButtonBorderPressed;
                    break;
                case ThemeState.Hover:
                    clrBackground = this._skin.DropdownButtonBackgroundHovered;
                    clrForeground = this._skin.DropdownButtonForegroundHovered;
                    clrBorder = this._skin.DropdownButtonBorderHovered;
                    break;
                case ThemeState.Disabled:
                    clrBackground = this._skin.DropdownButtonBackgroundDisabled;
                    clrForeground = this._skin.DropdownButtonForegroundDisabled;
                    clrBorder = this._skin.DropdownButtonBorderDisabled;
                    break;
            }

            if (rcArrowBackground.Width <= 0 || rcArrowBackground.Height <= 0)
                return;
            // The brush is laid out one pixel larger than the filled area on each side, so the
            // fill stays off the brush's edges, where GDI+ gradient tiling can repeat the first
            // color; the Empty endpoint colors are replaced by the skin's ColorBlend through
            // InterpolationColors.
            using (var brush = new LinearGradientBrush(Rectangle.Inflate(rcArrowBackground, 1, 1),
                Color.Empty, Color.Empty, LinearGradientMode.Vertical))
            {
                brush.InterpolationColors = clrBackground;
                graphics.FillRectangle(brush, rcArrowBackground);
            }

            // The early return below skips only the inner fill and outline; the background has
            // already been painted by then.
            if (state == ThemeState.Hot || state == ThemeState.Pressed || state == ThemeState.Hover)
            {
                if (rcInner.Width <= 0 || rcInner.Height <= 0)
                    return;
                using (var brush = new LinearGradientBrush(Rectangle.Inflate(rcInner, 1, 1),
                    Color.Empty, Color.Empty, LinearGradientMode.Vertical))
                {
                    brush.InterpolationColors = clrForeground;
                    graphics.FillRectangle(brush, rcInner);
                }

                using (var pen = new Pen(clrBorder))
                {
                    graphics.DrawRectangle(pen, rcDropDown);
                }
            }
        }

        /// <summary>
        /// Picks one of six side-by-side frames in the skin's drop-down image: Normal 0, Hot 1,
        /// Pressed 2, Disabled 3, Hover 4. Example: a 90-pixel-wide image has 15-pixel frames, so
        /// Pressed reads x 30..44. The frame is drawn nine-slice with borders 2,2,3,2 scaled for
        /// DPI.
        /// </summary>
        public void DrawDropdownButtonBackgroundWithImage(Graphics graphics, Rectangle bounds, ThemeState state)
        {
            int index = 0;
            switch (state)
            {
                case ThemeState.Hot:
                    index = 1;
                    break;
                case ThemeState.Pressed:
                    index = 2;
                    break;
                case ThemeState.Disabled:
                    index = 3;
                    break;
                case ThemeState.Hover:
                    index = 4;
                    break;
            }

            var img = this._skin.DropdownButtonImage;
            var imgWidth = img.Width / 6;
            var imgHeight = img.Height;
            var rcImage = new Rectangle(index * imgWidth, 0, imgWidth, imgHeight);
            Office2007SkinPaint.DrawFixedBorderImage(graphics, img, bounds, rcImage,
                DpiHelper.Scale(new Padding(2, 2, 3, 2)));
        }

        /// <summary>
        /// Paints the drop-down arrow as a 5x4 bitmap: a solid triangle of five, three and one
        /// pixels in rows 0 to 2, with shadow pixels along its two slanted sides and one below the
        /// tip, forming a V under the triangle. Bounds narrower than 5 or lower than 4 draw
        /// nothing.
        /// </summary>
        public void DrawDropdownButtonArrow(Graphics graphics, Rectangle bounds, ThemeState state)
        {
            if (bounds.Width < 5 || bounds.Height < 4)
                return;
            var clrArrow = this._skin.DropdownButtonArrow;
            var clrArrowShadow = this._skin.DropdownButtonArrowShadowLight;
            // Highlighted states only darken the shadow; Disabled changes both the arrow and its
            // shadow; other states keep the normal arrow and the light shadow.
            switch (state)
            {
                case ThemeState.Pressed:
                case ThemeState.Hot:
                case ThemeState.Hover:
                    clrArrowShadow = this._skin.DropdownButtonArrowShadowDark;
                    break;
                case ThemeState.Disabled:
                    clrArrow = this._skin.DropdownButtonArrowDisabled;
                    clrArrowShadow = this._skin.DropdownButtonArrowShadowDisabled;
                    break;
            }
            Bitmap bitmap = new Bitmap(5, 4, graphics);
            bitmap.SetPixel(0, 0, clrArrow);
            bitmap.SetPixel(1, 0, clrArrow);
            bitmap.SetPixel(2, 0, clrArrow);
            bitmap.SetPixel(3, 0, clrArrow);
            bitmap.SetPixel(4, 0, clrArrow);
            bitmap.SetPixel(1, 1, clrArrow);
            bitmap.SetPixel(2, 1, clrArrow);
            bitmap.SetPixel(3, 1, clrArrow);
            bitmap.SetPixel(2, 2, clrArrow);
            bitmap.SetPixel(0, 1, clrArrowShadow);
            bitmap.SetPixel(1, 2, clrArrowShadow);
            bitmap.SetPixel(2, 3, clrArrowShadow);
            bitmap.SetPixel(3, 2, clrArrowShadow);
            bitmap.SetPixel(4, 1, clrArrowShadow);

            // The centering below uses the scaled bitmap's size, so the arrow stays centered at
            // any DPI; the unscaled bitmap is disposed right away.
            if (DpiHelper.IsScalingRequired)
            {
                var old = bitmap;
                bitmap = DpiHelper.Scale(bitmap);
                old.Dispose();
            }

            // Example: bounds at 0,0 of size 15x10 with an unscaled bitmap put the arrow at (5,
            // 3), from (15 - 5) / 2 and (10 - 4) / 2.
            graphics.DrawImageUnscaled(bitmap,
                bounds.Left + (bounds.Width - bitmap.Width) / 2, bounds.Top + (bounds.Height - bitmap.Height) / 2);
            bitmap.Dispose();
        }
        #endregion

        #region Spin Button
        /// <summary>
        /// Paints one half of a spin control in three layers: a background blend over the whole
        /// bounds, state-dependent foreground and border, then the arrow through DrawCommonArrow
        /// inside the element's padding. Disabled also sets both arrow colors to
        /// CommonArrowDisabled, so the arrow's blended middle row is that same color.
        /// </summary>
        public void DrawSpinButton(Graphics graphics, SpinThemeElement.SpinButtonThemeElement element,
            Rectangle bounds)
        {
            var rcOuter = bounds;
            var rcInner = Rectangle.Inflate(bounds, -2, -2);
            var rcBorder = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            var rcContent = Alignmentor.DeflateRectangle(bounds, element.Padding);

            var clrBackground = this._skin.SpinButtonBackgroundNormal;
            var clrForeground = this._skin.SpinButtonForegroundNormal;
            var clrBorder = this._skin.SpinButtonBorderNormal;
            var clrArrowStart = this._skin.CommonArrowStart;
            var clrArrowFinish = this._skin.CommonArrowFinish;
            ThemeState state = Theme.NormalizeThemeState(element.State);
            switch (state)
            {
                case ThemeState.Hot:
                    clrBackground = this._skin.SpinButtonBackgroundHighlighted;
                    clrForeground = this._skin.SpinButtonForegroundHighlighted;
                    clrBorder = this._skin.SpinButtonBorderHighlighted;
                    break;
                case ThemeState.Pressed:
                    clrBackground = this._skin.SpinButtonBackgroundPressed;
                    clrForeground = this._skin.SpinButtonForegroundPressed;
                    clrBorder = this._skin.SpinButtonBorderPressed;
                    break;
                case ThemeState.Hover:
                    clrBackground = this._skin.SpinButtonBackgroundHovered;
                    clrForeground = this._skin.SpinButtonForegroundHovered;
                    clrBorder = this._skin.SpinButtonBorderHovered;
                    break;
                case ThemeState.Disabled:
                    clrBackground = this._skin.SpinButtonBackgroundDisabled;
                    clrForeground = this._skin.SpinButtonForegroundDisabled;
                    clrBorder = this._skin.SpinButtonBorderDisabled;
                    clrArrowStart = this._skin.CommonArrowDisabled;
                    clrArrowFinish = this._skin.CommonArrowDisabled;
                    break;
            }

            // Backgound
            if (rcOuter.Width <= 0 || rcOuter.Height <= 0)
                return;
            // Every early return in this method also skips the arrow, since it is drawn last; e.g.
            // empty bounds draw nothing at all.
            using (var brush = new LinearGradientBrush(Rectangle.Inflate(rcOuter, 1, 1),
                Color.Empty, Color.Empty, LinearGradientMode.Vertical))
            {
                brush.InterpolationColors = clrBackground;
                graphics.FillRectangle(brush, rcOuter);
            }

            // Foreground and border for states
            if (state == ThemeState.Hot || state == ThemeState.Pressed)
            {
                // Hot and Pressed fill the area inset 2 pixels with the foreground blend and
                // outline the whole button; Hover draws only a partial outline, below.
                if (rcInner.Width <= 0 || rcInner.Height <= 0)
                    return;
                using (var brush = new LinearGradientBrush(Rectangle.Inflate(rcInner, 1, 1),
                    Color.Empty, Color.Empty, LinearGradientMode.Vertical))
                {
                    brush.InterpolationColors = clrForeground;
                    graphics.FillRectangle(brush, rcInner);
                }

                using (var pen = new Pen(clrBorder))
                {
                    graphics.DrawRectangle(pen, rcBorder);
                }
            }
            else if (state == ThemeState.Hover)
            {
                // A border rectangle of 2 pixels or less in either direction ends the method here,
                // and the arrow is not drawn either.
                if (rcBorder.Width <= 2 || rcBorder.Height <= 2)
                    return;

                using (var pen = new Pen(clrBorder))
                {
                    Point[] pts;
                    // Hover outlines three sides as one polyline and leaves open the side facing
                    // the other spin button: Top leaves the bottom open, Bottom the top, Left the
                    // right side, and any other Align the left side.
                    if (element.Align == SpinButtonAlign.Top)
                        pts = new Point[]
                        {
                            new Point(rcBorder.Left, rcBorder.Bottom),
                            new Point(rcBorder.Left, rcBorder.Top),
                            new Point(rcBorder.Right, rcBorder.Top),
                            new Point(rcBorder.Right, rcBorder.Bottom)
                        };
                    else if (element.Align == SpinButtonAlign.Bottom)
                        pts = new Point[]
                        {
                            new Point(rcBorder.Left, rcBorder.Top),
                            new Point(rcBorder.Left, rcBorder.Bottom),
                            new Point(rcBorder.Right, rcBorder.Bottom),
                            new Point(rcBorder.Right, rcBorder.Top)
                        };
                    else if (element.Align == SpinButtonAlign.Left)
                        pts = new Point[]
                        {
                            new Point(rcBorder.Right, rcBorder.Bottom),
                            new Point(rcBorder.Left, rcBorder.Bottom),
                            new Point(rcBorder.Left, rcBorder.Top),
                            new Point(rcBorder.Right, rcBorder.Top)
                        };
                    else
                        pts = new Point[]
                        {
                            new Point(rcBorder.Left, rcBorder.Top),
                            new Point(rcBorder.Right, rcBorder.Top),
                            new Point(rcBorder.Right, rcBorder.Bottom),
                            new Point(rcBorder.Left, rcBorder.Bottom)
                        };
                    // DrawLines joins the four points with three segments, so the side between the
                    // last and first point stays undrawn.
                    graphics.DrawLines(pen, pts);
                }
            }

            // Arrow
            DrawCommonArrow(graphics, rcContent, element.Direction, clrArrowStart, clrArrowFinish);
        }
        #endregion

        /// <summary>
        /// Selects one of five frames stacked vertically in the push-button image (Normal 0, Hot 1,
        /// Pressed 2, Disabled 3, Hover 4) and draws it nine-slice over bounds with borders 2,2,3,2
        /// scaled for DPI. Example: a 100-pixel-high image gives 20-pixel frames, so Disabled reads
        /// rows 60..79.
        /// </summary>
        public void DrawPushButton(Graphics graphics, PushButtonThemeElement element, Rectangle bounds)
        {
            ThemeState state = Theme.NormalizeThemeState(element.State);
            int index = 0;
            switch (state)
            {
                case ThemeState.Hot:
                    index = 1;
                    break;
                case ThemeState.Pressed:
                    index =2;
                    break;
                case ThemeState.Disabled:
                    index = 3;
                    break;
                case ThemeState.Hover:
                    index = 4;
                    break;
            }

            var img = this._skin.PushButtonImage;
            var imgWidth = img.Width;
            var imgHeight = img.Height / 5;
            var rcImage = new Rectangle(0, index * imgHeight, imgWidth, imgHeight);
            DrawFixedBorderImage(graphics, img, bounds, rcImage, DpiHelper.Scale(new Padding(2, 2, 3, 2)));
        }

        /// <summary>
        /// Only Disabled uses the disabled symbol color; every other normalized state uses the
        /// normal one, and SymbolRender does the drawing.
        /// </summary>
        public void DrawSymbol(Graphics graphics, SymbolThemeElement element, Rectangle bounds)
        {
            var state = Theme.NormalizeThemeState(element.State);

            var color = this._skin.Symbol;
            if (state == ThemeState.Disabled)
                color = this._skin.SymbolDisabled;

            SymbolRender.Draw(graphics, bounds, element.Symbol, element.Direction,
                color, false);
        }

        /// <summary>
        /// The check-box image stacks twelve frames: the state frame 0..3 (Normal; Hot or Hover;
        /// Pressed; Disabled) plus 4 for Indeterminate or 8 for Checked. Example: Checked and
        /// Pressed give frame 10, read from y = 10 * frame height.
        /// </summary>
        public void DrawCheckBox(Graphics graphics, CheckBoxThemeElement element, Rectangle bounds)
        {
            ThemeState state = Theme.NormalizeThemeState(element.State);
            int index = 0;
            switch (state)
            {
                case ThemeState.Hot:
                case ThemeState.Hover:
                    index = 1;
                    break;
                case ThemeState.Pressed:
                    index = 2;
                    break;
                case ThemeState.Disabled:
                    index = 3;
                    break;
            }

            switch (element.CheckState)
            {
                case CheckState.Indeterminate:
                    index += 4;
                    break;
                case CheckState.Checked:
                    index += 8;
                    break;
            }

            var img = this._skin.CheckBoxImage;
            var imgWidth = img.Width;
            var imgHeight = img.Height / 12;
            var rcImage = new Rectangle(0, index * imgHeight, imgWidth, imgHeight);
            // The frame is placed by its top-left point with no destination size, centered in
            // bounds rather than fitted to them; when bounds are smaller than the frame the
            // offsets turn negative and the glyph extends past bounds on both sides.
            var checkbounds = new Rectangle(bounds.X + (bounds.Width - imgWidth) / 2,
                bounds.Y + (bounds.Height - imgHeight) / 2, imgWidth, imgHeight);
            graphics.DrawImage(img, checkbounds.X, checkbounds.Y, rcImage, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Stretches the whole gripper image over bounds; the element's state has no effect here.
        /// </summary>
        public void DrawStatusBarGripper(Graphics graphics, StatusBarThemeElement.GripperThemeElement element, Rectangle bounds)
        {
            var img = this._skin.StatusBarGripperImage;
            var rcDest = bounds;
            var rcSrc = new Rectangle(Point.Empty, img.Size);
            graphics.DrawImage(img, rcDest, rcSrc, GraphicsUnit.Pixel);
        }

        #region Scroll Bar
        /// <summary>
        /// Paints a scroll-bar arrow button in three layers: the track across the full bounds, a
        /// state frame of the button background, and a state frame of the arrow glyph centered on
        /// top. Hot is 1, Pressed 2, Hover 3; Disabled and Normal share frame 0.
        /// </summary>
        public void DrawScrollbarArrowButton(Graphics graphics, ScrollBarThemeElement.ArrowButtonThemeElement element, Rectangle bounds)
        {
            ThemeState state = Theme.NormalizeThemeState(element.State);
            int index = 0;
            switch (state)
            {
                case ThemeState.Hot:
                    index = 1;
                    break;
                case ThemeState.Pressed:
                    index = 2;
                    break;
                case ThemeState.Hover:
                    index = 3;
                    break;
                case ThemeState.Disabled:
                    break;
            }

            // Up and Down
            if (element.Direction == ThemeDirection.Up || element.Direction == ThemeDirection.Down)
            {
                // arrow button
                DrawScrollbarTrack(graphics, bounds, ThemeOrientation.Vertical);
                {
                    // Vertical button frames sit side by side, four across, and are stretched into
                    // bounds inset one pixel on the left and right, so the track shows at the
                    // sides.
                    var img = this._skin.ScrollbarVerticalArrowButton;
                    var imgWidth = img.Width / 4;
                    var imgHeight = img.Height;

                    var rcBackImage = new Rectangle(index * imgWidth, 0, imgWidth, imgHeight);
                    var rcBackDest = Rectangle.Inflate(bounds, -1, 0);
                    graphics.DrawImage(img, rcBackDest, rcBackImage, GraphicsUnit.Pixel);
                }
                // arrow
                var arrowSize = DpiHelper.Scale(new Size(9, 5));
                // The glyph is 9x5 scaled for DPI and centered in bounds; destination and source
                // sizes match, so it is not stretched.
                var rcDest = new Rectangle(bounds.X + (bounds.Width - arrowSize.Width) / 2,
                    bounds.Y + (bounds.Height - arrowSize.Height) / 2, arrowSize.Width, arrowSize.Height);

                // The glyph's source x is the frame start, index * image width / 4 evaluated left
                // to right, plus a scaled 3; e.g. a 60-pixel-wide image and Pressed give 120 / 4 =
                // 30 plus that offset. Both the up and the down image are addressed with the up
                // image's width.
                var rcImage = new Rectangle(
                    index * Skin.ScrollbarUpArrowImage.Width / 4 + DpiHelper.ScaleX(3),
                    DpiHelper.ScaleY(6), arrowSize.Width, arrowSize.Height);
                
                // Up and Down use the same source rectangle and differ only in the image they read
                // it from.
                if (element.Direction == ThemeDirection.Up)
                    graphics.DrawImage(Skin.ScrollbarUpArrowImage, rcDest, rcImage, GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(Skin.ScrollbarDownArrowImage, rcDest, rcImage, GraphicsUnit.Pixel);
            }
            // Left and Right
            else
            {
                // arrow button
                DrawScrollbarTrack(graphics, bounds, ThemeOrientation.Horizontal);
                {
                    // Horizontal button frames are stacked four high and stretched into bounds
                    // inset one pixel at the top and bottom.
                    var img = this._skin.ScrollbarHorizontalArrowButton;
                    var imgWidth = img.Width;
                    var imgHeight = img.Height / 4;
                    var rcBackImage = new Rectangle(0, index * imgHeight, imgWidth, imgHeight);
                    var rcBackDest = Rectangle.Inflate(bounds, 0, -1);
                    graphics.DrawImage(img, rcBackDest, rcBackImage, GraphicsUnit.Pixel);
                }
                // arrow
                var arrowSize = DpiHelper.Scale(new Size(5, 9));
                var rcDest = new Rectangle(bounds.X + (bounds.Width - arrowSize.Width) / 2,
                    bounds.Y + (bounds.Height - arrowSize.Height) / 2, arrowSize.Width, arrowSize.Height);
                // Left and right glyphs are 5x9, read at scaled x offsets 5 and 6 respectively, at
                // y = index * image height / 4 plus a scaled 3.
                if (element.Direction == ThemeDirection.Left)
                {
                    var rcImage = new Rectangle(
                        DpiHelper.ScaleX(5), index * Skin.ScrollbarLeftArrowImage.Height / 4 + DpiHelper.ScaleY(3),
                        arrowSize.Width, arrowSize.Height);
                    graphics.DrawImage(Skin.ScrollbarLeftArrowImage, rcDest, rcImage, GraphicsUnit.Pixel);
                }
                else
                {
                    var rcImage = new Rectangle(
                        DpiHelper.ScaleX(6), index * Skin.ScrollbarRightArrowImage.Height / 4 + DpiHelper.ScaleY(3),
                        arrowSize.Width, arrowSize.Height);
                    graphics.DrawImage(Skin.ScrollbarRightArrowImage, rcDest, rcImage, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Both track halves draw the same way, through DrawScrollbarTrack with the element's own
        /// orientation; the upper track below is identical.
        /// </summary>
        public void DrawScrollbarLowerTrack(Graphics graphics,
            ScrollBarThemeElement.LowerTrackThemeElement element, Rectangle bounds)
        {
            this.DrawScrollbarTrack(graphics, bounds, element.Orientation);
        }

        public void DrawScrollbarUpperTrack(Graphics graphics,
            ScrollBarThemeElement.UpperTrackThemeElement element, Rectangle bounds)
        {
            this.DrawScrollbarTrack(graphics, bounds, element.Orientation);
        }

        /// <summary>
        /// Stretches a single line of the track image over the whole bounds: its top row for
        /// vertical bars, its left column for horizontal ones. The track thus keeps the image's
        /// cross-section and is uniform along its length; it also serves as the underlay for arrow
        /// and thumb buttons.
        /// </summary>
        private void DrawScrollbarTrack(Graphics graphics, Rectangle bounds, ThemeOrientation orientation)
        {
            // Vertical
            if (orientation == ThemeOrientation.Vertical)
            {
                var img = this._skin.ScrollbarVerticalTrackImage;
                var rcBackDest = bounds;
                var rcBackImage = new Rectangle(0, 0, img.Width, 1);
                graphics.DrawImage(img, rcBackDest, rcBackImage, GraphicsUnit.Pixel);
            }
            // Horizontal
            else
            {
                var img = this._skin.ScrollbarHorizontalTrackImage;
                var rcBackDest = bounds;
                var rcBackImage = new Rectangle(0, 0, 1, img.Height);
                graphics.DrawImage(img, rcBackDest, rcBackImage, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Paints the thumb as a three-slice image over the track, with three state frames (Normal
        /// or Disabled 0, Hot or Hover 1, Pressed 2), stacked for vertical bars and side by side
        /// for horizontal ones.
        /// </summary>
        public void DrawScrollbarThumbButton(Graphics graphics,
            ScrollBarThemeElement.ThumbButtonThemeElement element, Rectangle bounds)
        {
            ThemeState state = Theme.NormalizeThemeState(element.State);
            int index = 0;
            switch (state)
            {
                case ThemeState.Pressed:
                    index = 2;
                    break;
                case ThemeState.Hot:
                case ThemeState.Hover:
                    index = 1;
                    break;
            }

            if (element.Orientation == ThemeOrientation.Vertical)
            {
                var img = this._skin.ScrollbarVerticalThumbButtonImage;
                var rcBackDest = Rectangle.Inflate(bounds, -1, 0);
                var rcBackImage = new Rectangle(0, index * img.Height / 3, img.Width, img.Height / 3);

                // The track is drawn first over the full bounds; the thumb then covers bounds
                // inset one pixel on each side across the bar, leaving a line of track at each
                // side.
                DrawScrollbarTrack(graphics, bounds, element.Orientation);

                // First the frame's middle row is stretched over the whole thumb, then the two end
                // halves are drawn at their own length over its ends, so the order matters: the
                // caps overwrite the fill. Example: a 21-pixel frame has halves of 10, a fill row
                // at 10, and caps from rows 0..9 and 11..20; on a thumb shorter than two halves
                // the caps overlap and the bottom one wins.
                graphics.DrawImage(img, rcBackDest,
                    new Rectangle(rcBackImage.X, rcBackImage.Y + rcBackImage.Height / 2, rcBackImage.Width, 1),
                    GraphicsUnit.Pixel);

                graphics.DrawImage(img,
                    Rectangle.FromLTRB(rcBackDest.Left, rcBackDest.Top, rcBackDest.Right, rcBackDest.Top + rcBackImage.Height / 2),
                    Rectangle.FromLTRB(rcBackImage.Left, rcBackImage.Top, rcBackImage.Right, rcBackImage.Top + rcBackImage.Height / 2),
                    GraphicsUnit.Pixel);

                graphics.DrawImage(img,
                    Rectangle.FromLTRB(rcBackDest.Left, rcBackDest.Bottom - rcBackImage.Height / 2, rcBackDest.Right, rcBackDest.Bottom),
                    Rectangle.FromLTRB(rcBackImage.Left, rcBackImage.Bottom - rcBackImage.Height / 2, rcBackImage.Right, rcBackImage.Bottom),
                    GraphicsUnit.Pixel);
            }
            else
            {
                // The horizontal case is the same three-slice turned sideways: a middle column
                // stretched across, then caps at the left and right ends.
                var img = this._skin.ScrollbarHorizontalThumbButtonImage;
                var rcBackDest = Rectangle.Inflate(bounds, 0, -1);
                var rcBackImage = new Rectangle(index * img.Width / 3, 0, img.Width / 3, img.Height);

                DrawScrollbarTrack(graphics, bounds, element.Orientation);

                graphics.DrawImage(img, rcBackDest,
                    new Rectangle(rcBackImage.X + rcBackImage.Width / 2, rcBackImage.Y, 1, rcBackImage.Height),
                    GraphicsUnit.Pixel);

                graphics.DrawImage(img,
                    Rectangle.FromLTRB(rcBackDest.Left, rcBackDest.Top, rcBackDest.Left + rcBackImage.Width / 2, rcBackDest.Bottom),
                    Rectangle.FromLTRB(rcBackImage.Left, rcBackImage.Top, rcBackImage.Left + rcBackImage.Width / 2, rcBackImage.Bottom),
                    GraphicsUnit.Pixel);

                graphics.DrawImage(img,
                    Rectangle.FromLTRB(rcBackDest.Right - rcBackImage.Width / 2, rcBackDest.Top, rcBackDest.Right, rcBackDest.Bottom),
                    Rectangle.FromLTRB(rcBackImage.Right - rcBackImage.Width / 2, rcBackImage.Top, rcBackImage.Right, rcBackImage.Bottom),
                    GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Draws the grip marks at their own size centered on the thumb, with the same frame choice
        /// as the thumb. A vertical gripper is skipped when bounds are no taller than
        /// SystemInformation.VerticalScrollBarThumbHeight or no wider than 8 scaled pixels.
        /// </summary>
        public void DrawScrollbarGripper(Graphics graphics,
            ScrollBarThemeElement.GripperThemeElement element, Rectangle bounds)
        {
            ThemeState state = Theme.NormalizeThemeState(element.State);
            int index = 0;
            switch (state)
            {
                case ThemeState.Pressed:
                    index = 2;
                    break;
                case ThemeState.Hot:
                case ThemeState.Hover:
                    index = 1;
                    break;
            }
            if (element.Orientation == ThemeOrientation.Vertical)
            {
                if (bounds.Height <= System.Windows.Forms.SystemInformation.VerticalScrollBarThumbHeight ||
                    bounds.Width <= DpiHelper.ScaleX(8))
                    return;
                var img = this._skin.ScrollbarVerticalGripperImage;
                var rcImage = new Rectangle(0, index * img.Height / 3, img.Width, img.Height / 3);
                // The center rounds up; e.g. top 0 and bottom 20 give y 10, so a 7-pixel frame
                // starts at 10 - 3 = 7 and covers rows 7..13.
                var center = new Point((bounds.Left + bounds.Right + 1) / 2, (bounds.Top + bounds.Bottom + 1) / 2);
                var rcDest = new Rectangle(center.X - rcImage.Width / 2, center.Y - rcImage.Height / 2,
                    rcImage.Width, rcImage.Height);
                graphics.DrawImage(img, rcDest, rcImage, GraphicsUnit.Pixel);
            }
            else
            {
                // The horizontal case mirrors the vertical one, with frames side by side and the
                // limits taken from HorizontalScrollBarThumbWidth and 8 scaled pixels of height.
                if (bounds.Width <= System.Windows.Forms.SystemInformation.HorizontalScrollBarThumbWidth ||
                    bounds.Height <= DpiHelper.ScaleY(8))
                    return;
                var img = this._skin.ScrollbarHorizontalGripperImage;
                var rcImage = new Rectangle(index * img.Width / 3, 0, img.Width / 3, img.Height);
                var center = new Point((bounds.Left + bounds.Right + 1) / 2, (bounds.Top + bounds.Bottom + 1) / 2);
                var rcDest = new Rectangle(center.X - rcImage.Width / 2, center.Y - rcImage.Height / 2,
                    rcImage.Width, rcImage.Height);
                graphics.DrawImage(img, rcDest, rcImage, GraphicsUnit.Pixel);
            }
        }
        #endregion // ScrollBar
    }
}
