/*
 * Lays out, sizes and paints the side buttons (plain, symbol, drop-down and spin) that sit at the
 * left and right edges of a cell. GetSideButtonLayoutRectangles turns the button collection into a
 * flat list of rectangles, one per button and two per spin button. InnerRender walks that list in
 * step with the collection, using an element index to pick each rectangle and passing each button
 * to the renderer for its type. Every renderer gets its drawing theme from GetTheme, where a
 * non-None Office2007Style takes priority over the FlatStyle. Render is the entry point; when
 * printing, it first sends drawing into a PrintBuffer and swaps the cell font for the length of
 * the call. FlatHelper works out flat-style background colours from the theme background and the
 * button's FlatAppearance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // 151's global theme types of the same names hide the framework ones this file draws with.
    using ClassicTheme = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ClassicTheme;
    using Office2007BlackSkin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007BlackSkin;
    using Office2007BlueSkin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007BlueSkin;
    using Office2007SilverSkin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007SilverSkin;
    using ThemeState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ThemeState;
    // The renders take the framework Drawing enums; this namespace's own enums of the same names hide them.
    using DrawingAttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;
    using DrawingSymbolDirection = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.SymbolDirection;
    using DrawingSymbols = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Symbols;

    /// <summary>
    /// Holds no fields, so every result depends only on the arguments passed in.
    /// </summary>
    class SideButtonHelper
    {
        #region 获取控件布局
        /// <summary>
        /// Returns one rectangle per button, and two per SpinButtonInfo (upper half, then lower
        /// half), in collection order. The list length therefore always equals GetElementCount, and
        /// InnerRender can index it with its element counter. A button gets Rectangle.Empty instead
        /// of being dropped when it is hidden, when it is ShowOnFocus while isFoucs is false, or
        /// when it would start past the right edge. Left buttons stack rightward from the left
        /// edge; right buttons stack rightward from the start computed below.
        /// </summary>
        public static List<Rectangle> GetSideButtonLayoutRectangles(Rectangle totleRectangle, NamedObjectCollection<SideButtonBaseInfo> sideButtons, bool isFoucs, ZoomService zoomService)
        {
            List<Rectangle> rectangles = new List<Rectangle>();
            int count = sideButtons.Count;
            // With no buttons the list is empty, which matches an element count of zero.
            if (count == 0)
            {
                return rectangles;
            }
            // The first pass totals the zoomed widths of the buttons that will actually show on
            // each side. It uses the same visibility test as the second pass, which emits empty
            // rectangles for the others.
            int leftWidth = 0, rightWidth = 0;
            for (int j = 0; j < count; j++)
            {
                if (sideButtons[j].Visible != ButtonVisibility.Hide)
                {
                    if (isFoucs || sideButtons[j].Visible != ButtonVisibility.ShowOnFocus)
                    {
                        if (sideButtons[j].Position == LeftRightAlignment.Left)
                        {
                            leftWidth += (zoomService.Zoom(sideButtons[j].ButtonWidth));
                        }
                        else
                        {
                            rightWidth += (zoomService.Zoom(sideButtons[j].ButtonWidth));
                        }
                    }
                }
            }

            int width = totleRectangle.Width;

            int xLeft = totleRectangle.Left;

            // When both sides fit, right buttons start rightWidth before the right edge; otherwise
            // they start just after the left buttons and may run past the edge. Example: Left 0,
            // width 100, left width 20 and right buttons of 15 and 15 give xRight 70, so the right
            // buttons sit at x 70 and 85. With width 30, left 20 and right 15, the sum 35 does not
            // fit, so xRight is 20 and the right button spans 20 to 35, which InnerRender clips to
            // the client area.
            int xRight = (leftWidth + rightWidth < width) ? totleRectangle.Right - rightWidth : totleRectangle.Left + leftWidth;

            int height = totleRectangle.Height;

            for (int i = 0; i < count; i++)
            {
                if (sideButtons[i].Position == LeftRightAlignment.Left)
                {
                    //如果DropDown按钮所在的位置大于宽度，或者这个这个DropDown按钮不是Focus时不能见并且Cell也不处于Focus
                    if (xLeft > totleRectangle.Right || (!isFoucs && sideButtons[i].Visible == ButtonVisibility.ShowOnFocus) || sideButtons[i].Visible == ButtonVisibility.Hide)
                    {
                        // A spin button still adds two entries even when skipped, so later indices
                        // stay aligned with InnerRender's counter.
                        if (sideButtons[i] is SpinButtonInfo)
                        {
                            rectangles.Add(Rectangle.Empty);
                            rectangles.Add(Rectangle.Empty);
                        }
                        else
                        {
                            rectangles.Add(Rectangle.Empty);
                        }
                    }
                    else
                    {
                        if (sideButtons[i] is SpinButtonInfo)
                        {
                            // The upper half gets height/2 and the lower half the remainder, so an
                            // odd height gives the extra pixel to the lower half: height 21 yields
                            // 10 and 11.
                            int upDown = height / 2;
                            rectangles.Add(new Rectangle(xLeft, totleRectangle.Y, zoomService.Zoom(sideButtons[i].ButtonWidth), upDown));
                            rectangles.Add(new Rectangle(xLeft, totleRectangle.Y + upDown, zoomService.Zoom(sideButtons[i].ButtonWidth), height - upDown));
                        }
                        else
                        {
                            rectangles.Add(new Rectangle(xLeft, totleRectangle.Y, zoomService.Zoom(sideButtons[i].ButtonWidth), height));
                        }
                        // Only buttons that are placed move the cursor, so a skipped left button
                        // leaves no gap.
                        xLeft += (zoomService.Zoom(sideButtons[i].ButtonWidth));
                    }
                }
                else
                {
                    // Same tests as the left branch, applied to the right-side cursor.
                    if (xRight > totleRectangle.Right || (!isFoucs && sideButtons[i].Visible == ButtonVisibility.ShowOnFocus) || sideButtons[i].Visible == ButtonVisibility.Hide)
                    {
                        if (sideButtons[i] is SpinButtonInfo)
                        {
                            rectangles.Add(Rectangle.Empty);
                            rectangles.Add(Rectangle.Empty);
                        }
                        else
                        {
                            rectangles.Add(Rectangle.Empty);
                        }
                    }
                    else
                    {
                        if (sideButtons[i] is SpinButtonInfo)
                        {
                            int upDown = height / 2;
                            rectangles.Add(new Rectangle(xRight, totleRectangle.Y, zoomService.Zoom(sideButtons[i].ButtonWidth), upDown));
                            rectangles.Add(new Rectangle(xRight, totleRectangle.Y + upDown, zoomService.Zoom(sideButtons[i].ButtonWidth), height - upDown));
                        }
                        else
                        {
                            rectangles.Add(new Rectangle(xRight, totleRectangle.Y, zoomService.Zoom(sideButtons[i].ButtonWidth), height));
                        }
                        // Right buttons also advance to the right, so the first right button in
                        // collection order ends up leftmost among them.
                        xRight += (zoomService.Zoom(sideButtons[i].ButtonWidth));
                    }
                }
            }
            return rectangles;
        }
        /// <summary>
        /// Returns the area left for text after removing the widths of the left and right buttons.
        /// While isEditing, every button is counted, including Hide and ShowOnFocus ones; otherwise
        /// only the buttons the layout pass would show are counted. Example: X 0, width 100, left
        /// 20 and right 30 give (20, Y, 50, Height). With no buttons, the input rectangle is
        /// returned unchanged.
        /// </summary>
        public static Rectangle GetContentRectangle(Rectangle totleRectangle, NamedObjectCollection<SideButtonBaseInfo> sideButtons, bool isFoucs, bool isEditing, ZoomService zoomService)
        {
            int count = sideButtons.Count;
            if (count == 0)
            {
                return totleRectangle;
            }
            int leftWidth = 0, rightWidth = 0;
            for (int i = 0; i < count; i++)
            {
                if (isEditing || (sideButtons[i].Visible != ButtonVisibility.Hide && (isFoucs || sideButtons[i].Visible != ButtonVisibility.ShowOnFocus)))
                {
                    if (sideButtons[i].Position == LeftRightAlignment.Left)
                    {
                        leftWidth += (zoomService.Zoom(sideButtons[i].ButtonWidth));
                    }
                    else
                    {
                        rightWidth += (zoomService.Zoom(sideButtons[i].ButtonWidth));
                    }
                }
            }
            // If the buttons take the whole width or more, no room is left and the result is
            // Rectangle.Empty.
            if ((leftWidth + rightWidth) >= totleRectangle.Width)
            {
                return Rectangle.Empty;
            }
            return new Rectangle(totleRectangle.X + leftWidth, totleRectangle.Y, totleRectangle.Width - leftWidth - rightWidth, totleRectangle.Height);
        }
        /// <summary>
        /// Counts the rectangles the layout produces: one per button plus one more for each
        /// SpinButtonInfo, so a drop-down and a spin button give 3.
        /// </summary>
        internal static int GetElementCount(NamedObjectCollection<SideButtonBaseInfo> sideButtons)
        {
            int elementCount = sideButtons.Count;
            for (int i = 0; i < sideButtons.Count; i++)
            {
                if (sideButtons[i] is SpinButtonInfo)
                {
                    elementCount++;
                }
            }
            return elementCount;
        }
        #endregion
        public static void ProcessMouseDownOnCellWithSideButtons(Cell cell, NamedObjectCollection<SideButtonBaseInfo> sideButtons, MouseEventArgs e)
        {
            // 这个方法完全可以不要。
            // 可以直接使用cell.CellElementHitTest方法返回的值
            int hitIndex = cell.CellElementHitTest();
        }
        #region 按钮绘制
        /// <summary>
        /// Entry point for painting. Screen painting goes straight to InnerRender; printing goes
        /// through a PrintBuffer.
        /// </summary>
        public static void Render(Graphics graphics, NamedObjectCollection<SideButtonBaseInfo> sideButtons, Rectangle clientRectangle,
            FlatStyle flatStyle, Office2007Style office2007Style, Cell cell, bool isPrinting, ZoomService zoomService, bool useSpreadDropDownButtonRender)
        {
            if (isPrinting)
            {
                // The print buffer is asked for visual styles only for System or Standard flat
                // style, and only when the application renders with visual styles.
                bool useVisualStyles = (flatStyle == FlatStyle.System ||
                    flatStyle == FlatStyle.Standard)
                    && Application.RenderWithVisualStyles;
                using (PrintBuffer pb = new PrintBuffer(graphics, clientRectangle, useVisualStyles))
                {
                    Font oldFont = cell.Font;
                    // The buffer's DPI divided by 96 is the factor by which the cell font size is
                    // divided during the draw; at 192 DPI a 9pt font is drawn as 4.5pt. The
                    // substitute font is disposed afterward and the original put back, so the
                    // cell's font is swapped only during this call.
                    float zoomFactor = pb.Graphics.DpiX / 96;
                    if (zoomFactor != 1)
                    {
                        cell.Font = new Font(
                            oldFont.FontFamily, oldFont.Size / zoomFactor, oldFont.Style, oldFont.Unit,
                            oldFont.GdiCharSet, oldFont.GdiVerticalFont);
                    }
                    // Drawing inside the buffer is relative to the buffer's own origin, so the
                    // client rectangle is moved to (0,0) while keeping its size.
                    InnerRender(pb.Graphics, sideButtons, new Rectangle(Point.Empty, clientRectangle.Size),
                        flatStyle, office2007Style, cell, isPrinting, zoomService, useSpreadDropDownButtonRender);
                    if (zoomFactor != 1)
                    {
                        cell.Font.Dispose();
                        cell.Font = oldFont;
                    }
                }
            }
            else
            {
                InnerRender(graphics, sideButtons, clientRectangle, flatStyle, office2007Style, cell, isPrinting, zoomService, useSpreadDropDownButtonRender);
            }
        }
        /// <summary>
        /// Sums the zoomed widths of every button not set to Hide. ShowOnFocus buttons are counted
        /// whether or not the cell has focus, unlike in the layout pass.
        /// </summary>
        public static int GetSideButtonsPerferredWidth(NamedObjectCollection<SideButtonBaseInfo> sideButtons, ZoomService zoomService)
        {
            int width = 0;
            for (int i = 0; i < sideButtons.Count; i++)
            {
                if (sideButtons[i].Visible != ButtonVisibility.Hide)
                {
                    width += zoomService.Zoom(sideButtons[i].ButtonWidth);
                }
            }
            return width;
        }
        /// <summary>
        /// Shrinks the content rectangle by the Office2007 border padding; if that leaves no
        /// positive width or height, the result is Rectangle.Empty.
        /// </summary>
        public static Rectangle GetAdjustContentRectangleForOffice2007(Rectangle contentRectangle, NamedObjectCollection<SideButtonBaseInfo> sideButtons)
        {
            Padding borderPadding = GetOffice2007StyleBorderPadding(sideButtons);
            Rectangle adjustedRectangle = Rectangle.FromLTRB(contentRectangle.Left + borderPadding.Left, contentRectangle.Top + borderPadding.Top,
                contentRectangle.Right - borderPadding.Right, contentRectangle.Bottom - borderPadding.Bottom);
            if (adjustedRectangle.Height <= 0 || adjustedRectangle.Width <= 0)
            {
                return Rectangle.Empty;
            }
            return adjustedRectangle;
        }
        /// <summary>
        /// Adds the Office2007 border padding to each side of an existing padding.
        /// </summary>
        public static Padding GetAdjustPaddingForOffice2007(Padding padding, NamedObjectCollection<SideButtonBaseInfo> sideButtons)
        {
            Padding borderPadding = GetOffice2007StyleBorderPadding(sideButtons);
            Padding adjustedPadding = new Padding(padding.Left + borderPadding.Left, padding.Top + borderPadding.Top,
                padding.Right + borderPadding.Right, padding.Bottom + borderPadding.Bottom);
            return adjustedPadding;
        }
        /// <summary>
        /// Grows a size by the border padding. With only right-side buttons the padding is 2,2,1,2,
        /// so a 100x20 size becomes 103x24.
        /// </summary>
        public static Size GetPreferredSizeForOffice2007(Size size, NamedObjectCollection<SideButtonBaseInfo> sideButtons)
        {
            Padding borderPadding = GetOffice2007StyleBorderPadding(sideButtons);
            Size preferredSize = new Size(size.Width + borderPadding.Horizontal, size.Height + borderPadding.Vertical);
            return preferredSize;
        }
        /// <summary>
        /// Walks the buttons while elementIndex tracks the position in the rectangle list; a spin
        /// button uses two entries and every other button one. Buttons are laid out as focused only
        /// when the cell is the current cell and not being printed, so ShowOnFocus buttons never
        /// print.
        /// </summary>
        private static void InnerRender(Graphics graphics, NamedObjectCollection<SideButtonBaseInfo> sideButtons, Rectangle clientRectangle,
            FlatStyle flatStyle, Office2007Style office2007Style, Cell cell, bool isPrinting, ZoomService zoomService, bool useSpreadDropDownButtonRender)
        {
            bool isCell = cell.IsCurrentCell() && !isPrinting;
            List<Rectangle> rectangles = GetSideButtonLayoutRectangles(clientRectangle, sideButtons, isCell, zoomService);
            int count = sideButtons.Count;
            bool cellEnable = cell.Enabled;
            int elementIndex = 0;
            for (int i = 0; i < count; i++)
            {
                // The state comes from the cell's enabled flag and is then marked Disabled for a
                // disabled button, so a button is drawn disabled if either it or the cell is
                // disabled.
                ComponentState state = GetCellState(cell, isPrinting, cellEnable, elementIndex, office2007Style);
                if (!sideButtons[i].Enabled)
                {
                    state |= ComponentState.Disabled;
                }
                if (sideButtons[i] is SpinButtonInfo)
                {
                    Region region = null;
                    // A spin button is drawn if either half touches the client area. If either
                    // half pokes outside, the current clip is saved and narrowed to the client
                    // area until both halves are drawn.
                    if (clientRectangle.IntersectsWith(rectangles[elementIndex]) || clientRectangle.IntersectsWith(rectangles[elementIndex + 1]))
                    {
                        if (!clientRectangle.Contains(rectangles[elementIndex]) || !clientRectangle.Contains(rectangles[elementIndex + 1]))
                        {
                            region = graphics.Clip;
                            graphics.IntersectClip(clientRectangle);
                        }
                    }
                    else
                    {
                        // Skipping a spin button must still move past both of its rectangles.
                        elementIndex += 2;
                        continue;
                    }

                    RenderSpinButton(graphics, sideButtons[i] as SpinButtonInfo, rectangles[elementIndex],
                                     state, flatStyle, office2007Style, true, Padding.Empty);
                    // Moves to the lower half's rectangle and works out its state separately.
                    elementIndex++;
                    state = GetCellState(cell, isPrinting, cellEnable, elementIndex, office2007Style);
                    if (!sideButtons[i].Enabled)
                    {
                        state |= ComponentState.Disabled;
                    }
                    // The bottom padding equals how much taller the lower half is than the upper
                    // half, 0 or 1 pixel; with height 21 the halves are 10 and 11, so the padding
                    // is 1.
                    Padding padding = new Padding(0, 0, 0, rectangles[elementIndex].Height - rectangles[elementIndex - 1].Height);
                    RenderSpinButton(graphics, sideButtons[i] as SpinButtonInfo, rectangles[elementIndex],
                                     state, flatStyle, office2007Style, false, padding);
                    // The saved clip is put back only when it was replaced.
                    if (region != null)
                    {
                        graphics.Clip = region;
                    }
                }
                else
                {
                    Region region = null;
                    // Single-rectangle buttons follow the same intersect, clip and restore pattern
                    // as spin buttons.
                    if (clientRectangle.IntersectsWith(rectangles[elementIndex]))
                    {
                        if (!clientRectangle.Contains(rectangles[elementIndex]))
                        {
                            region = graphics.Clip;
                            graphics.IntersectClip(clientRectangle);
                        }
                    }
                    else
                    {
                        elementIndex++;
                        continue;
                    }

                    // The type tests run in this order and the first match is drawn; a button
                    // matching none of them draws nothing but still advances elementIndex.
                    if (sideButtons[i] is DropDownButtonInfo)
                    {
                        RenderDropDownButton(graphics, sideButtons[i] as DropDownButtonInfo,
                                             rectangles[elementIndex], state, flatStyle, office2007Style, cell, isPrinting, useSpreadDropDownButtonRender);
                    }
                    else if (sideButtons[i] is SymbolButtonInfo)
                    {
                        RenderSymbolButton(graphics, sideButtons[i] as SymbolButtonInfo,
                                           rectangles[elementIndex], state, flatStyle, office2007Style);
                    }
                    else if (sideButtons[i] is SideButtonInfo)
                    {
                        // Only plain side buttons draw text, so only they need the cell font,
                        // scaled by the zoom service.
                        Font font = cell.Font;
                        font = zoomService.Zoom(font);
                        RenderSideButton(graphics, sideButtons[i] as SideButtonInfo,
                                         rectangles[elementIndex], state, flatStyle, office2007Style, font);
                    }

                    if (region != null)
                    {
                        graphics.Clip = region;
                    }
                }
                elementIndex++;
            }
        }
        /// <summary>
        /// Draws a plain side button: a background and frame chosen by theme, then the image and
        /// text on top. An empty rectangle draws nothing. A checked button is drawn in the pressed
        /// state.
        /// </summary>
        private static void RenderSideButton(Graphics graphics, SideButtonInfo sideButton,
            Rectangle rectangle, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style, Font font)
        {
            if (rectangle.IsEmpty)
            {
                return;
            }
            Theme theme = GetTheme(sideButton, flatStyle, office2007Style);
            if (sideButton.Checked)
            {
                state |= ComponentState.Pressed;
            }
            Rectangle bounds = rectangle;

            bool isDefault = false;
            ButtonRender buttonRender = new ButtonRender(theme, state, isDefault, false);

            // With the system theme under visual styles, the bounds are first filled with the
            // window colour, underneath the themed button drawn next.
            bool isXP = theme is SystemTheme && IMApplication.RenderWithVisualStyles;

            if (isXP)
            {
                ComponentRender.FillRectangle(graphics, SystemColors.Window, bounds);
            }

            if (theme is Office2007Theme)
            {
                DrawOffice2007SideButton(graphics, sideButton, rectangle, state, flatStyle, office2007Style);
            }
            else if (theme is FlatTheme)
            {
                // Under the flat theme, an unchecked button uses the standard button render, while
                // a checked one gets the frame and fill from DrawSideButtonBackgroundInFlatTheme.
                if (!sideButton.Checked)
                {
                    buttonRender.Draw(graphics, bounds);
                }
                else
                {
                    DrawSideButtonBackgroundInFlatTheme(theme as FlatTheme, sideButton, graphics, bounds, state);
                }
            }
            else
            {
                buttonRender.Draw(graphics, bounds);
                // For Standard style under visual styles, a button that does not use the
                // visual-style back colour gets its BackColor painted over the render's content
                // area.
                if (IMApplication.RenderWithVisualStyles && flatStyle == FlatStyle.Standard && !sideButton.UseVisualStyleBackColor)
                {
                    Rectangle contentRectangle = buttonRender.BoundsComponentToContent(bounds);
                    ComponentRender.FillRectangle(graphics, sideButton.BackColor, contentRectangle);
                }
            }
            // Text and image are drawn after the background in every theme branch.
            DrawSideButtonForIMC(graphics, sideButton, rectangle, state, flatStyle, office2007Style, font);
        }

        /// <summary>
        /// Draws the image and text inside the content area the button render reports for these
        /// bounds; nothing is drawn if that area is not valid.
        /// </summary>
        private static void DrawSideButtonForIMC(Graphics graphics, SideButtonInfo sideButton,
            Rectangle rectangle, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style, Font font)
        {
            Theme theme = GetTheme(sideButton, flatStyle, office2007Style);
            bool isDefault = false;
            ButtonRender buttonRender = new ButtonRender(theme, state, isDefault, false);
            Rectangle textBound = buttonRender.BoundsComponentToContent(rectangle);

            bool isButtonEnable = true;
            if ((state & ComponentState.Disabled) == ComponentState.Disabled)
            {
                isButtonEnable = false;
            }

            // 绘制图片+文字
            if (ComponentRender.IsValidBounds(textBound))
            {
                Image image = sideButton.Image;
                // A disabled button draws a grayed copy of the image; that copy is disposed after
                // drawing, while the button's own image is left alone.
                image = ImageRender.NormalizeMultipleFrameImage(image);
                if (!isButtonEnable && image != null)
                {
                    image = ImageRender.GrayImage(image);
                }

                // The text is drawn on a single line, with no mnemonic prefix handling and no
                // wrapping.
                TextFormat textFormat = TextFormat.Default;
                textFormat.HotkeyPrefix = HotkeyPrefix.None;
                textFormat.Multiline = false;
                textFormat.WordWrap = false;

                // An empty ForeColor falls back to the control-text colour, and a disabled button
                // uses the gray-text colour whatever its ForeColor.
                Color foreColor = sideButton.ForeColor;
                if (foreColor.IsEmpty)
                {
                    foreColor = SystemColors.ControlText;
                }
                if (!isButtonEnable)
                {
                    foreColor = SystemColors.GrayText;
                }

                // TextAlignment Left maps to Near and any other value to Far; the value is then
                // cast to the drawing namespace's enum that the renderer takes.
                AttachAlignment attachAlignment = sideButton.TextAlignment == LeftRightAlignment.Left ?
                    AttachAlignment.Near : AttachAlignment.Far;
                ImageTextRender.Draw(graphics, textBound, image, sideButton.Text, font, textFormat,
                                    foreColor, sideButton.ContentAlignment, (DrawingAttachAlignment)attachAlignment, 2);
                if (!isButtonEnable && image != null)
                {
                    image.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints a checked flat button as a frame in the border colour with an inner fill chosen
        /// by FlatHelper. It returns early when graphics or the button is null, or when the bounds
        /// are empty.
        /// </summary>
        private static void DrawSideButtonBackgroundInFlatTheme(FlatTheme theme, SideButtonInfo sideButton, Graphics graphics, Rectangle bounds, ComponentState state)
        {
            if (graphics == null || sideButton == null || bounds == Rectangle.Empty)
            {
                return;
            }


            Rectangle borderRectangle = bounds;
            // The inner rectangle is inset by BorderSize + 1 on every side, so 20x20 bounds at
            // (0,0) with BorderSize 1 give (2,2,16,16). If the inset leaves no positive size, the
            // inner rectangle becomes empty.
            Padding borderRectanglePadding = new Padding(sideButton.FlatAppearance.BorderSize + 1);
            if (borderRectanglePadding.Horizontal < 0 || borderRectanglePadding.Vertical < 0)
            {
                borderRectangle = Rectangle.Empty;
            }
            else
            {
                borderRectangle.Offset(borderRectanglePadding.Left, borderRectanglePadding.Top);
                borderRectangle.Width -= borderRectanglePadding.Horizontal;
                borderRectangle.Height -= borderRectanglePadding.Vertical;
            }
            if (borderRectangle.Width <= 0 || borderRectangle.Height <= 0)
            {
                borderRectangle = Rectangle.Empty;
            }

            // An empty border colour falls back to the theme foreground.
            Color color = sideButton.FlatAppearance.BorderColor;
            if (color == Color.Empty)
            {
                color = theme.ColorScheme.Foreground;
            }

            // Fill Border
            if (borderRectangle == Rectangle.Empty)
            {
                ComponentRender.FillRectangle(graphics, color, bounds);
            }
            else
            {
                // Filling the bounds with the inner rectangle excluded leaves a frame in the
                // border colour, and the saved clip is put back afterward. When the inner
                // rectangle is empty, the whole bounds are filled instead.
                using (Region saveRegion = graphics.Clip)
                {
                    graphics.SetClip(borderRectangle, System.Drawing.Drawing2D.CombineMode.Exclude);
                    ComponentRender.FillRectangle(graphics, color, bounds);
                    graphics.Clip = saveRegion;
                }
            }

            // A checked button reaches this method from RenderSideButton with Pressed already set,
            // so Pressed is removed here and the check state, not the pressed state, picks the
            // colour. A state equal to Pressed alone becomes Normal.
            CheckState checkState = CheckState.Unchecked;
            if (sideButton.Checked)
            {
                checkState = CheckState.Checked;
                if ((state & ComponentState.Pressed) == ComponentState.Pressed)
                {
                    if (state == ComponentState.Pressed)
                    {
                        state = ComponentState.Normal;
                    }
                    else
                    {
                        state &= ~ComponentState.Pressed;
                    }
                }
            }

            // The background colour for the remaining state and the check state is filled into the
            // inner rectangle.
            Color background = SideButtonHelper.FlatHelper.GetBackgroundColor(theme, graphics, sideButton.FlatAppearance, state, checkState);

            ComponentRender.FillRectangle(graphics, background, borderRectangle);
        }

        /// <summary>
        /// Draws the Office2007 background always, and the border only when the state is neither
        /// Normal nor Disabled. RenderSideButton calls this only after GetTheme has returned an
        /// Office2007Theme.
        /// </summary>
        private static void DrawOffice2007SideButton(Graphics graphics, SideButtonInfo sideButton, Rectangle rectangle, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style)
        {
            Office2007Theme theme = GetTheme(sideButton, flatStyle, office2007Style) as Office2007Theme;
            Office2007ThemeHelper.DrawSideButtonBackground(theme, graphics, rectangle, state);

            SideButtonInnerPosition innerPosition = SideButtonInnerPosition.First;
            if (state != ComponentState.Normal && (state & ComponentState.Disabled) != ComponentState.Disabled)
            {
                Office2007ThemeHelper.DrawSideButtonBorder(theme,
                    graphics, rectangle, state, sideButton.Position == LeftRightAlignment.Left ? ButtonPosition.Left : ButtonPosition.Right, innerPosition);
            }
        }

        /// <summary>
        /// An empty rectangle draws nothing. Any Office2007 style hands the whole drawing to
        /// DrawOffice2007SymbolButton; other styles use a ButtonRender plus a SymbolRender.
        /// </summary>
        private static void RenderSymbolButton(Graphics graphics, SymbolButtonInfo symbolButton,
            Rectangle rectangle, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style)
        {
            if (rectangle.IsEmpty)
            {
                return;
            }
            if (office2007Style != Office2007Style.None)
            {
                DrawOffice2007SymbolButton(graphics, symbolButton, rectangle, state, flatStyle, office2007Style);
                return;
            }
            DrawingSymbols symbol = (DrawingSymbols)symbolButton.Symbol;

            DrawingSymbolDirection direction = (DrawingSymbolDirection)symbolButton.SymbolDirection;
            Theme theme = GetTheme(symbolButton, flatStyle, office2007Style);
            Rectangle bounds = rectangle;
            ButtonRender buttonRender = CreatButtonRender(symbolButton, state, flatStyle, office2007Style) as ButtonRender;
            // The render padding is set to -4 on every side, and the BackColor overlay below is
            // inset by 4 pixels per side.
            buttonRender.Padding = new Padding(-4);
            if (IMApplication.RenderWithVisualStyles && theme is SystemTheme)
            {
                ComponentRender.FillRectangle(graphics, SystemColors.Window, bounds);
            }
            buttonRender.Draw(graphics, bounds);
            if (IMApplication.RenderWithVisualStyles && flatStyle == FlatStyle.Standard && !symbolButton.UseVisualStyleBackColor)
            {
                Rectangle contentRectangle = buttonRender.BoundsComponentToContent(bounds);
                contentRectangle.Inflate(-4, -4);
                ComponentRender.FillRectangle(graphics, symbolButton.BackColor, contentRectangle);
            }

            if (ComponentRender.IsValidBounds(bounds))
            {
                if (theme is FlatTheme)
                {
                    // Under the flat theme, the symbol bounds are inflated by 1 - BorderSize on
                    // each side: BorderSize 1 leaves them unchanged, 3 shrinks them by 2 per side,
                    // and 0 grows them by 1.
                    int inflateSize = -symbolButton.FlatAppearance.BorderSize + 1;
                    bounds.Inflate(inflateSize, inflateSize);
                }
                // The symbol and its direction were cast from the button's enums to the drawing
                // enums that the render takes.
                SymbolRender symbolRender = new SymbolRender(theme, state, symbol, direction);
                symbolRender.Draw(graphics, bounds);
            }
        }
        /// <summary>
        /// Builds its own Office2007 theme from the style, and Office2007Style.None returns without
        /// drawing. It draws the background, then the border only for states other than Normal and
        /// Disabled, then the symbol.
        /// </summary>
        private static void DrawOffice2007SymbolButton(Graphics graphics, SymbolButtonInfo symbolButton, Rectangle bounds, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style)
        {
            Office2007Theme theme = null;
            switch (office2007Style)
            {
                case Office2007Style.None:
                    return;
                case Office2007Style.Silver:
                    theme = new Office2007Theme(Office2007SilverSkin.Default);
                    break;
                case Office2007Style.Blue:
                    theme = new Office2007Theme(Office2007BlueSkin.Default);
                    break;
                case Office2007Style.Black:
                    theme = new Office2007Theme(Office2007BlackSkin.Default);
                    break;
            }
            SideButtonInnerPosition innerPosition = SideButtonInnerPosition.First;
            Office2007ThemeHelper.DrawSideButtonBackground(theme, graphics, bounds, state);

            if (state != ComponentState.Normal && (state & ComponentState.Disabled) != ComponentState.Disabled)
            {
                Office2007ThemeHelper.DrawSideButtonBorder(theme, graphics, bounds, state, symbolButton.Position == LeftRightAlignment.Left ? ButtonPosition.Left : ButtonPosition.Right, innerPosition);
            }
            Office2007ThemeHelper.DrawSymbol(theme, graphics, bounds, state, (DrawingSymbols)symbolButton.Symbol, (DrawingSymbolDirection)symbolButton.SymbolDirection);
        }

        /// <summary>
        /// The result depends only on cellEnable: Normal for an enabled cell and Disabled
        /// otherwise; the other arguments do not change it.
        /// </summary>
        private static ComponentState GetCellState(Cell cell, bool isPrinting, bool cellEnable, int elementIndex, Office2007Style office2007Style)
        {
            ComponentState cellState = (ComponentState)(cellEnable ? ComponentState.Normal : ComponentState.Disabled);
            return cellState;
        }


        /// <summary>
        /// An empty rectangle draws nothing. With useSpreadDropDownButtonRender, visual-style
        /// drawing is tried first, falling back to the classic ControlPaint combo button; otherwise
        /// a Vista element, an Office2007 skin or a ComponentRender is used.
        /// </summary>
        private static void RenderDropDownButton(Graphics graphics, DropDownButtonInfo button, Rectangle rectangle,
            ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style, Cell cell, bool isPrinting, bool useSpreadDropDownButtonRender)
        {
            if (rectangle.IsEmpty)
            {
                return;
            }
            if (useSpreadDropDownButtonRender)
            {
                Rectangle bounds = rectangle;
                bool isVistaStyle = false;
                // Visual styles are never used while printing; FlatStyle.System asks for them, and
                // any other style turns them off.
                bool useVisualStyle = !isPrinting;
                FarPoint.Win.VisualStyles style = (flatStyle == FlatStyle.System) ? FarPoint.Win.VisualStyles.On : FarPoint.Win.VisualStyles.Off;
                if (useVisualStyle)
                {
                    isVistaStyle = FarPoint.Win.VisualStyle.UseVisualStyles(
                        Application.VisualStyleState, style);
                }

                // The combo drop-down element is drawn only if the current visual style defines
                // it; otherwise isVistaStyle is cleared so the classic button is drawn below.
                if (isVistaStyle && useVisualStyle)
                {
                    VisualStyleElement element = VisualStyleElement.ComboBox.DropDownButton.Normal;
                    if (VisualStyleRenderer.IsElementDefined(element))
                    {
                        VisualStyleRenderer comboSplitButton = new VisualStyleRenderer(element);
                        comboSplitButton.DrawBackground(graphics, bounds);
                    }
                    else
                    {
                        isVistaStyle = false;
                    }
                }
                else
                {
                    // The native theme handle is drawn through directly only on Win32NT at or
                    // above the version literal, with visual styles not turned off. An inactive
                    // theme or a zero handle falls back to the classic button.
                    PlatformID id = System.Environment.OSVersion.Platform;
                    Version osVersion = System.Environment.OSVersion.Version;
                    if ((osVersion >= new Version("5.1.2600.0"))
                        && (id == PlatformID.Win32NT)
                        && (style != FarPoint.Win.VisualStyles.Off))
                    {
                        IntPtr hTheme = IntPtr.Zero;
                        FarPoint.Win.VisualStyleTheme maybeTheme = new FarPoint.Win.VisualStyleTheme("ComboBox");
                        isVistaStyle = maybeTheme.IsThemeActive;

                        if (isVistaStyle)
                        {
                            if (isVistaStyle)
                            {

                                hTheme = maybeTheme.hTheme;
                                if (hTheme.Equals(System.IntPtr.Zero))
                                {
                                    isVistaStyle = false;
                                }
                            }
                        }

                        // The scale factors are the DPI divided by 96 and cast to int, for example
                        // 2 at 192 DPI. The paint and clip rectangles are multiplied by them
                        // before drawing through the device context.
                        int lXScale = (int)(graphics.DpiX / 96f);
                        int lYScale = (int)(graphics.DpiY / 96f);

                        if (isVistaStyle)
                        {
                            FarPoint.Win.VisualStyle.RECT PaintRect_tmp;
                            PaintRect_tmp.left = bounds.X;
                            PaintRect_tmp.top = bounds.Y;
                            PaintRect_tmp.bottom = bounds.Y + bounds.Height;
                            PaintRect_tmp.right = bounds.X + bounds.Width;

                            FarPoint.Win.VisualStyle.RECT ClipRect_tmp;
                            ClipRect_tmp.left = Convert.ToInt32(graphics.ClipBounds.X);
                            ClipRect_tmp.top = Convert.ToInt32(graphics.ClipBounds.Y);
                            ClipRect_tmp.bottom = Convert.ToInt32(graphics.ClipBounds.Bottom);
                            ClipRect_tmp.right = Convert.ToInt32(graphics.ClipBounds.Right);

                            // The device context is taken here and released right after the theme
                            // call; the Graphics object must not be used for drawing between those
                            // two calls.
                            IntPtr dc = graphics.GetHdc();

                            PaintRect_tmp.left *= lXScale;
                            PaintRect_tmp.top *= lYScale;
                            PaintRect_tmp.bottom *= lYScale;
                            PaintRect_tmp.right *= lXScale;

                            ClipRect_tmp.left *= lXScale;
                            ClipRect_tmp.top *= lYScale;
                            ClipRect_tmp.bottom *= lYScale;
                            ClipRect_tmp.right *= lXScale;
                            // Only a state exactly equal to Disabled picks the alternate state id;
                            // a Disabled flag combined with other flags does not.
                            FarPoint.Win.VisualStyle.DrawThemeBackground(
                                hTheme,
                                dc,
                                1,
                                (state == ComponentState.Disabled) ? 4 : 1,
                                ref PaintRect_tmp,
                                ref ClipRect_tmp);

                            graphics.ReleaseHdc(dc);
                        }
                    }
                }
                // Classic fallback; the inactive look is used only when the state is exactly
                // Disabled.
                if (!isVistaStyle)
                {
                    ControlPaint.DrawComboButton(
                        graphics,
                        bounds,
                        (state == ComponentState.Disabled) ? ButtonState.Inactive : ButtonState.Normal);
                }
            }
            else
            {
                // Outside the Spread path, when the OS major version is 6 or higher, visual styles
                // are on, the flat style is Standard or System and no Office2007 style is set, a
                // combo button element is picked by side and state, drawn, and the method returns.
                if (System.Environment.OSVersion.Version.Major >= 6 && Application.RenderWithVisualStyles)
                {
                    if (flatStyle == FlatStyle.Standard || flatStyle == FlatStyle.System)
                    {
                        if (office2007Style == Office2007Style.None)
                        {
                            VisualStyleElement element = VistaVisualStyleElement.ComboBox.DropDownButtonLeft.Normal;
                            // The checks run in order: exact Disabled, exact Normal, then the
                            // Pressed flag, then the Hot flag.
                            if (button.Position == LeftRightAlignment.Left)
                            {
                                if (state == ComponentState.Disabled)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonLeft.Disabled;
                                }
                                else if (state == ComponentState.Normal)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonLeft.Normal;
                                }
                                else if ((state & ComponentState.Pressed) == ComponentState.Pressed)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonLeft.Pressed;
                                }
                                else if ((state & ComponentState.Hot) == ComponentState.Hot)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonLeft.Hot;
                                }
                            }
                            else
                            {
                                if (state == ComponentState.Disabled)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonRight.Disabled;
                                }
                                else if (state == ComponentState.Normal)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonRight.Normal;
                                }
                                else if ((state & ComponentState.Pressed) == ComponentState.Pressed)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonRight.Pressed;
                                }
                                else if ((state & ComponentState.Hot) == ComponentState.Hot)
                                {
                                    element = VistaVisualStyleElement.ComboBox.DropDownButtonRight.Hot;
                                }
                            }
                            VisualStyleRenderer vistaComboButtonRenderer = new VisualStyleRenderer(element);
                            vistaComboButtonRenderer.DrawBackground(graphics, rectangle);
                            return;
                        }
                    }
                }

                // In the remaining cases, a Normal state or any Disabled state goes through the
                // Office2007 skin when a style is set, or through the plain render when the style
                // is None; all other states use the plain render.
                ComponentRender render = CreatButtonRender(button, state, flatStyle, office2007Style);
                if (state == ComponentState.Normal || (state & ComponentState.Disabled) == ComponentState.Disabled)
                {
                    Office2007SkinPaint themeRenderer;
                    switch (office2007Style)
                    {
                        case Office2007Style.None:
                            render.Draw(graphics, rectangle);
                            return;
                        case Office2007Style.Silver:
                            themeRenderer = new Office2007SkinPaint(new Office2007SilverSkin());
                            break;
                        case Office2007Style.Blue:
                            themeRenderer = new Office2007SkinPaint(new Office2007BlueSkin());
                            break;
                        default:
                            themeRenderer = new Office2007SkinPaint(new Office2007BlackSkin());
                            break;
                    }
                    // The skin background is drawn one pixel wider and extending one pixel beyond
                    // both top and bottom, while the arrow uses the original rectangle. Any
                    // Disabled flag maps to the skin's Disabled state, and everything else to
                    // Normal.
                    Rectangle buttonRectangle = new Rectangle(rectangle.X, rectangle.Y - 1, rectangle.Width + 1, rectangle.Height + 2);
                    ThemeState tempState = ThemeState.Normal;
                    if ((state & ComponentState.Disabled) == ComponentState.Disabled)
                    {
                        tempState = ThemeState.Disabled;
                    }
                    themeRenderer.DrawDropdownButtonBackground(graphics, buttonRectangle, tempState);
                    themeRenderer.DrawDropdownButtonArrow(graphics, rectangle, tempState);
                    return;
                }
                render.Draw(graphics, rectangle);
            }
        }
        /// <summary>
        /// Draws one half of a spin button on a newly created SpinRender. isUp selects the up or
        /// down part, which is given the state and padding before drawing; an empty rectangle draws
        /// nothing.
        /// </summary>
        private static void RenderSpinButton(Graphics graphics, SpinButtonInfo button, Rectangle rectangle,
            ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style, bool isUp, Padding padding)
        {
            if (rectangle.IsEmpty)
            {
                return;
            }
            SpinRender render = CreatButtonRender(button, state, flatStyle, office2007Style) as SpinRender;
            if (isUp)
            {
                render.UpButton.State = state;
                render.UpButton.Padding = padding;
                render.UpButton.Draw(graphics, rectangle);
            }
            else
            {
                render.DownButton.State = state;
                render.DownButton.Padding = padding;
                render.DownButton.Draw(graphics, rectangle);
            }
        }


        /// <summary>
        /// Maps the button type to a render: drop-down and unmatched types get a downward
        /// DropDownButtonRender, spin buttons a vertical SpinRender, and symbol and side buttons a
        /// ButtonRender. Callers cast the result, and RenderSpinButton relies on spin buttons
        /// producing a SpinRender.
        /// </summary>
        private static ComponentRender CreatButtonRender(SideButtonBaseInfo button, ComponentState state, FlatStyle flatStyle, Office2007Style office2007Style)
        {
            Theme theme = GetTheme(button, flatStyle, office2007Style);
            if (button is DropDownButtonInfo)
            {
                return new DropDownButtonRender(theme, state, DrawingSymbolDirection.Down);
            }
            else if (button is SpinButtonInfo)
            {
                SpinOrientation orientation = SpinOrientation.Vertical;
                return new SpinRender(theme, state, orientation);
            }
            else if (button is SymbolButtonInfo || button is SideButtonInfo)
            {
                return new ButtonRender(theme, state, false, false);
            }
            return new DropDownButtonRender(theme, state, DrawingSymbolDirection.Down);
        }

        /// <summary>
        /// Any Office2007 style takes priority over flatStyle. Otherwise Flat builds a FlatTheme
        /// from the button colours, and Popup builds a PopupTheme. Standard and System give the
        /// system theme when visual styles are on, or a classic theme in the button colours. Any
        /// other style gives the system theme.
        /// </summary>
        private static Theme GetTheme(SideButtonBaseInfo sideButton, FlatStyle flatStyle, Office2007Style office2007Style)
        {
            // The border colour is made fully opaque by rebuilding it with alpha 255 from its RGB.
            Color borderColor = sideButton.FlatAppearance.BorderColor == Color.Empty
                ? Color.Empty : Color.FromArgb(255, sideButton.FlatAppearance.BorderColor.R, sideButton.FlatAppearance.BorderColor.G, sideButton.FlatAppearance.BorderColor.B);

            switch (office2007Style)
            {
                case Office2007Style.Silver:
                    return new Office2007Theme(Office2007SilverSkin.Default);
                case Office2007Style.Blue:
                    return new Office2007Theme(Office2007BlueSkin.Default);
                case Office2007Style.Black:
                    return new Office2007Theme(Office2007BlackSkin.Default);
                default:
                    switch (flatStyle)
                    {
                        case FlatStyle.Flat:
                            // The foreground defaults to the system scheme foreground unless the
                            // button sets ForeColor.
                            Color foreColor = ColorScheme.System.Foreground;

                            var temp = sideButton;
                            if (temp != null && temp.ForeColor != Color.Empty)
                            {
                                foreColor = temp.ForeColor;
                            }

                            // Optional FlatAppearance colours replace scheme entries: BorderColor
                            // sets Frame, MouseDownBackColor sets DimLight and MouseOverBackColor
                            // sets DimBackground. FlatHelper.GetBackgroundColor falls back to
                            // DimLight and DimBackground when the pressed and hover colours come
                            // back empty.
                            ColorScheme scheme = ColorScheme.Systems[sideButton.BackColor, foreColor];
                            if (sideButton.FlatAppearance.BorderColor != Color.Empty)
                            {
                                scheme.Frame = borderColor;
                            }
                            if (sideButton.FlatAppearance.MouseDownBackColor != Color.Empty)
                            {
                                scheme.DimLight = sideButton.FlatAppearance.MouseDownBackColor;
                            }
                            if (sideButton.FlatAppearance.MouseOverBackColor != Color.Empty)
                            {
                                scheme.DimBackground = sideButton.FlatAppearance.MouseOverBackColor;
                            }
                            // Without a frame colour, the frame uses the foreground colour.
                            if (scheme.Frame == Color.Empty)
                            {
                                scheme.Frame = scheme.Foreground;
                            }
                            return new FlatTheme(scheme, sideButton.FlatAppearance.BorderSize);
                        case FlatStyle.Popup:
                            ColorScheme popup = ColorScheme.System;
                            popup.Background = sideButton.BackColor;

                            // Only SideButtonInfo instances add a fore colour to the popup theme.
                            SideButtonInfo popupSideButton = sideButton as SideButtonInfo;
                            if (popupSideButton != null && popupSideButton.ForeColor != Color.Empty)
                            {
                                var color = popupSideButton.ForeColor;
                                // 背景变黑由窗体导致，Alpha角度不对
                                // 比如变黑控件会在其中一个窗体，另一个窗体是OK的
                                if (color.A < 255)
                                {
                                    // Converting to a Win32 colour and back keeps only the RGB, so
                                    // the result is an opaque colour with the same RGB.
                                    color = ColorTranslator.FromWin32(ColorTranslator.ToWin32(color));
                                }
                                popup.Foreground = color;
                            }
                            return new PopupTheme(popup);
                        case FlatStyle.Standard:
                        case FlatStyle.System:
                            if (Application.RenderWithVisualStyles)
                            {
                                return new SystemTheme();
                            }
                            // When visual styles are off, a classic theme coloured with the
                            // button's back and fore colours is used.
                            Theme standardTheme = new ClassicTheme();
                            (standardTheme as ClassicTheme).ColorScheme.Background = sideButton.BackColor;
                            (standardTheme as ClassicTheme).ColorScheme.Foreground = sideButton.ForeColor;
                            return standardTheme;
                        default:
                            return new SystemTheme();
                    }
            }
        }



        #region 画其他箭头
        /// <summary>
        /// Draws a small downward triangle in ControlText when the rectangle is wider than 5 and
        /// taller than 3, after first widening it one pixel to the left. Example: (0,0,17,20)
        /// becomes (-1,0,18,20), giving a tip at (8,13) and top corners at (5,9) and (11,9). The
        /// tip is never less than 13 pixels below the top.
        /// </summary>
        private static void DrawPolygonForClassic(Graphics g, Rectangle drawButtonRect)
        {
            if (drawButtonRect.Width > 5 && drawButtonRect.Height > 3)
            {
                drawButtonRect.X--;
                drawButtonRect.Width++;
                Point bottomCenter = new Point(drawButtonRect.Left + (drawButtonRect.Width + 1) / 2,
                                                drawButtonRect.Top + Math.Max((drawButtonRect.Height + 6) / 2, 13));
                Point left = new Point(bottomCenter.X - 3, bottomCenter.Y - 4);
                Point right = new Point(bottomCenter.X + 3, bottomCenter.Y - 4);
                Point[] arrow = new Point[3] { left, right, bottomCenter };
                // just like classic
                g.FillPolygon(System.Drawing.SystemBrushes.ControlText, arrow);
                // The line across the two top corners draws the triangle's top edge over the fill.
                g.DrawLine(System.Drawing.SystemPens.ControlText, left.X, left.Y, right.X, right.Y);
            }
        }
        #endregion

        #endregion

        #region Office2007
        /// <summary>
        /// Starts with 2 pixels on every side and lowers a side to 1 when any button sits on that
        /// side; top and bottom always stay at 2.
        /// </summary>
        public static Padding GetOffice2007StyleBorderPadding(NamedObjectCollection<SideButtonBaseInfo> sideButtons)
        {
            Padding padding = new Padding(2);
            for (int i = 0; i < sideButtons.Count; i++)
            {
                if (sideButtons[i].Position == LeftRightAlignment.Right)
                {
                    padding.Right = 1;
                }
                if (sideButtons[i].Position == LeftRightAlignment.Left)
                {
                    padding.Left = 1;
                }
            }
            return padding;
        }
        /// <summary>
        /// Maps the state flags to one skin state, with Disabled taking priority over Pressed,
        /// Pressed over Hot, and Hot over Hover, else Normal; the drop-down background is then
        /// painted with the given skin.
        /// </summary>
        internal static void DrawOffice2007DropDownButtonBackground(Graphics g, Rectangle bounds, ComponentState state, Office2007Skin skin)
        {
            ThemeState themeState = ThemeState.Normal;
            if ((state & ComponentState.Disabled) == ComponentState.Disabled)
            {
                themeState = ThemeState.Disabled;
            }
            else if ((state & ComponentState.Pressed) == ComponentState.Pressed)
            {
                themeState = ThemeState.Pressed;
            }
            else if ((state & ComponentState.Hot) == ComponentState.Hot)
            {
                themeState = ThemeState.Hot;
            }
            else if ((state & ComponentState.Hover) == ComponentState.Hover)
            {
                themeState = ThemeState.Hover;
            }
            Office2007SkinPaint themeRenderer = new Office2007SkinPaint(skin);
            themeRenderer.DrawDropdownButtonBackground(g, bounds, themeState);
        }
        #endregion

        /// <summary>
        /// Colour helpers for flat-style buttons: they make shaded versions of a background and
        /// pick a background for each button state and check state.
        /// </summary>
        internal static class FlatHelper
        {
            /// <summary>
            /// Works out five colours from one background: face, low face, highlight, shadow and
            /// low highlight. The system control colour takes its shadow and highlight from the
            /// system dark and light-light colours, while other colours go through ControlPaint.
            /// When a Graphics is given, each colour is snapped to the nearest colour the device
            /// can show.
            /// </summary>
            internal static void GetBackgroundColors(Graphics graphics, Color backgroundColor, out Color buttonFaceColor,
                        out Color lowButtonFaceColor, out Color highlightButtonFaceColor, out Color buttonShadowColor,
                        out Color lowHighlightColor)
            {
                // 手动调整暗度 - Primitive Operation
                // Gamma correction calculation : Lum' = Alpha x Lum
                // Ref: http://technet.microsoft.com/en-us/library/aa970557.aspx
                buttonFaceColor = backgroundColor;

                //// Devide percentage, an arbitrary value
                float percentage = 0.9f;
                // Dark backgrounds (brightness below 0.5) are scaled channel by channel by 1.2 and
                // light ones by 0.9, so 200,200,200 becomes 180,180,180 and 60,60,60 becomes
                // 72,72,72.
                if (backgroundColor.GetBrightness() < 0.5)
                {
                    percentage = 1.2f;
                }
                lowButtonFaceColor = Color.FromArgb(Adjust255(percentage, backgroundColor.R),
                                                    Adjust255(percentage, backgroundColor.G),
                                                    Adjust255(percentage, backgroundColor.B));
                // 具体值是系统API GetSysColor返回值
                if (backgroundColor == SystemColors.Control)
                {
                    buttonShadowColor = SystemColors.ControlDark;
                    highlightButtonFaceColor = SystemColors.ControlLightLight;
                }
                else
                {
                    buttonShadowColor = ControlPaint.Dark(backgroundColor);
                    highlightButtonFaceColor = ControlPaint.LightLight(backgroundColor);
                }

                // Light Color
                percentage = 0.9f;
                // The highlight colour is shaded the same way to give lowHighlightColor.
                if (highlightButtonFaceColor.GetBrightness() < 0.5)
                {
                    percentage = 1.2f;
                }
                lowHighlightColor = Color.FromArgb(Adjust255(percentage, highlightButtonFaceColor.R),
                                                    Adjust255(percentage, highlightButtonFaceColor.G),
                                                    Adjust255(percentage, highlightButtonFaceColor.B));
                // 高对比度
                if (SystemInformation.HighContrast && backgroundColor != SystemColors.Control)
                {
                    highlightButtonFaceColor = lowHighlightColor;
                }

                // 调整色域
                if (graphics != null)
                {
                    buttonFaceColor = graphics.GetNearestColor(backgroundColor);
                    lowButtonFaceColor = graphics.GetNearestColor(lowButtonFaceColor);

                    highlightButtonFaceColor = graphics.GetNearestColor(highlightButtonFaceColor);
                    lowHighlightColor = graphics.GetNearestColor(lowHighlightColor);
                    buttonShadowColor = graphics.GetNearestColor(buttonShadowColor);
                }

            }

            /// <summary>
            /// Averages two colours channel by channel, alpha included, truncating the result: 255
            /// and 0 give 127.
            /// </summary>
            internal static Color MixedColor(Color colorA, Color colorB)
            {
                byte a1 = colorA.A;
                byte r1 = colorA.R;
                byte g1 = colorA.G;
                byte b1 = colorA.B;

                byte a2 = colorB.A;
                byte r2 = colorB.R;
                byte g2 = colorB.G;
                byte b2 = colorB.B;

                int alpha = (a1 + a2) / 2;
                int red = (r1 + r2) / 2;
                int green = (g1 + g2) / 2;
                int blue = (b1 + b2) / 2;
                return Color.FromArgb(alpha, red, green, blue);
            }

            /// <summary>
            /// Scales and truncates the value, clamping anything above 255; with the factors used
            /// here and byte inputs, the result never falls below 0. Example: 230 times 1.2 is 276,
            /// which becomes 255.
            /// </summary>
            internal static int Adjust255(float percentage, int value)
            {
                value = (int)(percentage * value);
                if (value > 255)
                {
                    return 255;
                }
                return value;
            }

            /// <summary>
            /// Returns Color.Empty when there is no Graphics. Pressed takes priority over Hover,
            /// and Hover over Hot, before the normal case is used. An empty result falls back to
            /// the theme's DimLight, DimBackground or Background.
            /// </summary>
            public static Color GetBackgroundColor(FlatTheme theme, Graphics graphics, FlatButtonAppearance flatAppearance, ComponentState state, CheckState checkState)
            {
                Color backColor = Color.Empty;
                if (graphics == null)
                {
                    return backColor;
                }

                Color color;
                Color color2;
                Color color3;
                Color color4;
                Color color5;
                // Out order: color is the face, color2 the low face, color3 the highlight, color4
                // the shadow and color5 the low highlight.
                GetBackgroundColors(graphics, theme.ColorScheme.Background, out color, out color2, out color3, out color4, out color5);
                if ((state & ComponentState.Pressed) == ComponentState.Pressed)
                {
                    backColor = GetPressedBackColor(theme.ColorScheme.Background, color, color4, color5, checkState, flatAppearance);
                    if (backColor.IsEmpty)
                    {
                        backColor = theme.ColorScheme.DimLight;
                    }
                }
                else if ((state & ComponentState.Hover) == ComponentState.Hover)
                {
                    backColor = GetHotBackColor(theme.ColorScheme.Background, color2, color, checkState, flatAppearance);
                    if (backColor.IsEmpty)
                    {
                        backColor = theme.ColorScheme.DimBackground;
                    }
                }
                else if ((state & ComponentState.Hot) == ComponentState.Hot)
                {
                    backColor = GetHotBackColor(theme.ColorScheme.Background, color2, color, checkState, flatAppearance);
                    if (backColor.IsEmpty)
                    {
                        backColor = theme.ColorScheme.DimBackground;
                    }
                }
                else
                {
                    backColor = GetNormalBackColor(theme.ColorScheme.Background, color, color3, checkState, flatAppearance);
                    if (backColor.IsEmpty)
                    {
                        backColor = theme.ColorScheme.Background;
                    }
                }

                return backColor;
            }

            /// <summary>
            /// A null appearance returns backColor, and Unchecked keeps the given back colour.
            /// Checked uses CheckedBackColor if it is set, else the highlight; Indeterminate mixes
            /// that same colour with the button face.
            /// </summary>
            private static Color GetNormalBackColor(Color backColor, Color buttonFaceColor, Color highlightButtonFaceColor, CheckState state, FlatButtonAppearance flatAppearance)
            {
                if (flatAppearance == null)
                {
                    return backColor;
                }
                if (!flatAppearance.CheckedBackColor.IsEmpty)
                {
                    switch (state)
                    {
                        case CheckState.Checked:
                            backColor = flatAppearance.CheckedBackColor;
                            break;
                        case CheckState.Indeterminate:
                            backColor = MixedColor(flatAppearance.CheckedBackColor, buttonFaceColor);
                            break;
                    }
                }
                else
                {
                    switch (state)
                    {
                        case CheckState.Checked:
                            backColor = highlightButtonFaceColor;
                            break;
                        case CheckState.Indeterminate:
                            backColor = MixedColor(highlightButtonFaceColor, buttonFaceColor);
                            break;
                    }
                }
                return backColor;
            }

            /// <summary>
            /// MouseOverBackColor wins when set. Otherwise, with CheckedBackColor set, Checked and
            /// Indeterminate mix it with the low face and Unchecked uses the low face. Without
            /// either colour, Indeterminate mixes the face with the low face, and other states use
            /// the low face.
            /// </summary>
            private static Color GetHotBackColor(Color backColor, Color lowButtonFaceColor, Color buttonFaceColor, CheckState state, FlatButtonAppearance flatAppearance)
            {
                if (flatAppearance == null)
                {
                    return backColor;
                }
                if (!flatAppearance.MouseOverBackColor.IsEmpty)
                {
                    backColor = flatAppearance.MouseOverBackColor;
                }
                else if (!flatAppearance.CheckedBackColor.IsEmpty)
                {
                    if (state == CheckState.Checked || state == CheckState.Indeterminate)
                    {
                        backColor = MixedColor(flatAppearance.CheckedBackColor, lowButtonFaceColor);
                    }
                    else
                    {
                        backColor = lowButtonFaceColor;
                    }
                }
                else if (state == CheckState.Indeterminate)
                {
                    backColor = MixedColor(buttonFaceColor, lowButtonFaceColor);
                }
                else
                {
                    backColor = lowButtonFaceColor;
                }
                return backColor;
            }

            /// <summary>
            /// MouseDownBackColor wins when set. Otherwise Checked and Unchecked use the shadow
            /// colour in high contrast mode and the low highlight outside it, and Indeterminate
            /// mixes that colour with the face.
            /// </summary>
            private static Color GetPressedBackColor(Color backColor, Color buttonFaceColor, Color buttonShadowColor, Color lowHighlightColor, CheckState state, FlatButtonAppearance flatAppearance)
            {
                if (!flatAppearance.MouseDownBackColor.IsEmpty)
                {
                    backColor = flatAppearance.MouseDownBackColor;
                }
                else
                {
                    switch (state)
                    {
                        case CheckState.Unchecked:
                        case CheckState.Checked:
                            backColor = SystemInformation.HighContrast ? buttonShadowColor : lowHighlightColor;
                            break;
                        case CheckState.Indeterminate:
                            backColor = MixedColor(SystemInformation.HighContrast ? buttonShadowColor : lowHighlightColor, buttonFaceColor);
                            break;
                    }
                }
                return backColor;
            }
        }
    }
}
