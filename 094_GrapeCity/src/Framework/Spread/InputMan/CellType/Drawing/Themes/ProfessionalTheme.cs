/*
 * Paints theme elements in a gradient style whose colors come from an extended professional color
 * table: push, check, command, drop-down, spin and caption buttons, check boxes, radio buttons,
 * borders, sort arrows, symbols and status bar parts. Draw checks the element's runtime type and
 * hands it to a matching protected virtual method; a type it does not recognise is drawn by a
 * SystemTheme, or by a ClassicTheme when SystemTheme is not supported. GetEdgesSize and
 * GetPreferredSize give the insets and fixed sizes that callers use to place content inside the
 * same shapes. Several painters build on others: drop-down buttons reuse the command button
 * background, while check and caption buttons reuse the push button. When UseSystemColors is true,
 * the gradient fills become flat highlight fills.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// 实现对 Professional 样
    /// </summary>
    internal class ProfessionalTheme : Theme
    {

        /// <summary>
        /// Table passed to the second constructor; it stays null when the parameterless constructor
        /// is used, and ColorTable then falls back to the shared table.
        /// </summary>
        private ExtendedProfessionalColorTable _professionalColorTable;
        public ProfessionalTheme()
        { }
        public ProfessionalTheme(ExtendedProfessionalColorTable customColorTable)
        {
            _professionalColorTable = customColorTable;
        }

        #region Color Table

        /// <summary>
        /// True when the color table asks for system colors or when visual styles are not in use;
        /// each painter then picks flat highlight colors instead of gradients.
        /// </summary>
        public virtual bool UseSystemColors
        {
            get { return ColorTable.UseSystemColors || !Application.RenderWithVisualStyles; }
        }
        /// <summary>
        /// Gives the instance table when one was supplied and otherwise
        /// ExtendedProfessionalColors.ColorTable, so every painter reads colors through this
        /// property and never through the field.
        /// </summary>
        public ExtendedProfessionalColorTable ColorTable
        {
            get
            {
                if (_professionalColorTable == null)
                {
                    return ExtendedProfessionalColors.ColorTable;
                }
                return _professionalColorTable;
            }
        }

        #endregion

        /// <summary>
        /// Returns true for every call, so the IsSupported guards in GetEdgesSize, GetPreferredSize
        /// and Draw only take effect if a subclass reports false.
        /// </summary>
        public override bool IsSupported
        {
            get { return true; }
        }

        #region Thickness

        /// <summary>
        /// Returns the border thickness that content must be inset by for each element kind: 1
        /// pixel for push and check buttons, 2 for headers, scroll thumbs, caption buttons and
        /// borders, and 4 horizontally by 3 vertically for progress bars. Any other element gets
        /// Padding.Empty, meaning no inset. DrawDropDownButton and DrawCaptionButton call this to
        /// find the area left for their glyph.
        /// </summary>
        public override Padding GetEdgesSize(ThemeElement element, Rectangle bounds)
        {
            if (!this.IsSupported)
            {
                return Padding.Empty;
            }

            if (element is PushButtonThemeElement)
            {
                return new Padding(1);
            }
            if (element is CheckButtonThemeElement)
            {
                return new Padding(1);
            }
            if (element is HeaderThemeElement)
            {
                return new Padding(2);
            }
            // The check is against the nested thumb type only, so other scroll bar parts fall
            // through to Padding.Empty.
            if (element is ScrollBarThemeElement.ThumbButtonThemeElement)
            {
                return new Padding(2);
            }
            if (element is ProgressBarThemeElement)
            {
                return new Padding(4, 3, 4, 3);
            }
            if (element is CaptionButtonThemeElement)
            {
                return new Padding(2);
            }
            if (element is BorderThemeElement)
            {
                return new Padding(2);
            }
            return Padding.Empty;
        }

        #endregion

        #region PreferredSize

        /// <summary>
        /// Fixes check boxes at 13x13 and radio buttons at 12x12 before DPI scaling; for every
        /// other element the proposed size is returned unchanged.
        /// </summary>
        public override Size GetPreferredSize(ThemeElement element, Size proposedSize)
        {
            if (!this.IsSupported)
            {
                return proposedSize;
            }

            if (element is CheckBoxThemeElement)
            {
                return DpiHelper.Scale(new Size(13, 13));
            }
            if (element is RadioButtonThemeElement)
            {
                return DpiHelper.Scale(new Size(12, 12));
            }

            return proposedSize;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Bounds that ComponentRender.IsValidBounds rejects produce no drawing at all. The if/else
        /// chain is tested in order and the first type match wins, so an element that matches
        /// several of these types is drawn by the earliest branch.
        /// </summary>
        public override void Draw(Graphics graphics, ThemeElement element, Rectangle bounds)
        {
            if (!IsSupported || !ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            if (element is PushButtonThemeElement)
            {
                DrawPushButton(graphics, element as PushButtonThemeElement, bounds);
            }
            else if (element is CheckButtonThemeElement)
            {
                DrawCheckButton(graphics, element as CheckButtonThemeElement, bounds);
            }
            else if (element is HeaderThemeElement.SortArrowThemeElement)
            {
                DrawHeaderSortArrow(graphics, element as HeaderThemeElement.SortArrowThemeElement, bounds);
            }
            else if (element is CheckBoxThemeElement)
            {
                DrawCheckBox(graphics, element as CheckBoxThemeElement, bounds);
            }
            else if (element is RadioButtonThemeElement)
            {
                DrawRadioButton(graphics, element as RadioButtonThemeElement, bounds);
            }
            else if (element is BorderThemeElement)
            {
                DrawBorder(graphics, element as BorderThemeElement, bounds);
            }
            else if (element is StatusBarThemeElement)
            {
                DrawStatusBar(graphics, element as StatusBarThemeElement, bounds);
            }
            else if (element is StatusBarThemeElement.PaneThemeElement)
            {
                DrawStatusBarPane(graphics, element as StatusBarThemeElement.PaneThemeElement, bounds);
            }
            else if (element is StatusBarThemeElement.GripperThemeElement)
            {
                DrawStatusBarGripper(graphics, element as StatusBarThemeElement.GripperThemeElement, bounds);
            }
            else if (element is StatusBarThemeElement.GripperPaneThemeElement)
            {
                DrawStatusBarGripperPane(graphics, element as StatusBarThemeElement.GripperPaneThemeElement, bounds);
            }
            else if (element is CommandButtonThemeElement)
            {
                DrawCommandButton(graphics, element as CommandButtonThemeElement, bounds);
            }
            else if (element is SpinThemeElement.SpinButtonThemeElement)
            {
                DrawSpinButton(graphics, element as SpinThemeElement.SpinButtonThemeElement, bounds);
            }
            else if (element is SymbolThemeElement)
            {
                DrawSymbol(graphics, element as SymbolThemeElement, bounds);
            }
            else if (element is CaptionButtonThemeElement)
            {
                DrawCaptionButton(graphics, element as CaptionButtonThemeElement, bounds);
            }
            else if (element is DropDownButtonThemeElement)
            {
                DrawDropDownButton(graphics, element as DropDownButtonThemeElement, bounds);
            }
            else
            {
                // The fallback theme is created on each call for an unhandled element; nothing is
                // cached between calls.
                Theme systemTheme = new SystemTheme();
                if (!systemTheme.IsSupported)
                {
                    systemTheme = new ClassicTheme();
                }
                systemTheme.Draw(graphics, element, bounds);
            }
        }

        /// <summary>
        /// Draws a two-pixel frame: an outer line in a state-dependent color and an inner white
        /// line one pixel in. Width and Height are reduced first because DrawRectangle covers
        /// Width+1 by Height+1 pixels; for 20x10 bounds the outer rectangle becomes 19x9, so it
        /// ends on the last pixel column and row, and the inner one becomes 17x7.
        /// </summary>
        protected virtual void DrawBorder(Graphics graphics, BorderThemeElement element, Rectangle bounds)
        {
            bounds.Width--;
            bounds.Height--;
            using (Pen outBorderPen = new Pen(GetNormalBorderColor(element.State)))
            {
                graphics.DrawRectangle(outBorderPen, bounds);
            }
            bounds.Inflate(-1, -1);
            graphics.DrawRectangle(Pens.White, bounds);
        }



        /// <summary>
        /// The Disabled flag takes priority even when it is combined with other flags. Only the
        /// exact Normal value gives NormalBorderColor; Hot, Pressed or any combination of them
        /// gives the selected-button border color.
        /// </summary>
        private Color GetNormalBorderColor(ThemeState state)
        {
            if ((state & ThemeState.Disabled) == ThemeState.Disabled)
            {
                return ColorTable.NormalBorderDisabledColor;
            }
            if (state == ThemeState.Normal)
            {
                return ColorTable.NormalBorderColor;
            }
            return ColorTable.ButtonSelectedBorder;
        }

        /// <summary>
        /// 绘制 DropDownButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawDropDownButton(Graphics graphics, DropDownButtonThemeElement element, Rectangle bounds)
        {
            // The background is painted as a command button in the same state, and the arrow area
            // is then cut down by the edge size that GetEdgesSize reports for a command button.
            DrawCommandButton(graphics, new CommandButtonThemeElement(element.State), bounds);
            bounds = Alignmentor.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonThemeElement(element.State), bounds));

            Color color;
            // The mouse-down fore color is used only when both Pressed and Hot are set and system
            // colors are in effect; in gradient mode the normal drop-down fore color is kept even
            // while pressed.
            if ((element.State & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot) && UseSystemColors)
            {
                color = this.ColorTable.DropDownButtonMouseDownForeColor;
            }
            else
            {
                color = this.ColorTable.DropDownButtonForeColor;
            }
            // This exact-match test runs after the choice above and overrides it, but only when
            // the state is Disabled alone; a Disabled state combined with other flags keeps the
            // earlier color.
            if (element.State == ThemeState.Disabled)
            {
                color = this.ColorTable.ButtonDisabledForeColor;
            }
            // The element's own Padding is removed after the border inset, so the arrow sits
            // inside both. The disabled flag goes separately to SymbolRender along with the color.
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, SymbolDirection.Down, color, (element.State & ThemeState.Disabled) == ThemeState.Disabled);
        }

        /// <summary>
        /// 绘制 CommandButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawCommandButton(Graphics graphics, CommandButtonThemeElement element, Rectangle bounds)
        {
            // The Pressed branch tests a bit flag, so any normalized state that includes Pressed
            // draws as pressed. The Hot and Disabled branches below need exact values.
            ThemeState state = NormalizeThemeState(element.State);
            if ((state & ThemeState.Pressed) == ThemeState.Pressed)
            {
                if (!UseSystemColors)
                {
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ColorTable.ButtonPressedGradientBegin, ColorTable.ButtonPressedGradientEnd, LinearGradientMode.Vertical))
                    {
                        // TileFlipXY mirrors the gradient outside the brush rectangle instead of
                        // wrapping it, which avoids a hard color seam where fills extend past the
                        // rectangle's edges.
                        brush.WrapMode = WrapMode.TileFlipXY;
                        graphics.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    ComponentRender.FillRectangle(graphics, ColorTable.ButtonPressedHighlight, bounds);
                }
                using (Pen border = new Pen(ColorTable.ButtonSelectedBorder))
                {
                    // The border is drawn one pixel smaller than bounds because DrawRectangle
                    // paints Width+1 by Height+1 pixels.
                    graphics.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            else
            {
                if (state == ThemeState.Hot)
                {
                    if (!this.UseSystemColors)
                    {
                        using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd, LinearGradientMode.Vertical))
                        {
                            brush.WrapMode = WrapMode.TileFlipXY;
                            graphics.FillRectangle(brush, bounds);
                        }
                    }
                    else
                    {
                        ComponentRender.FillRectangle(graphics, ColorTable.ButtonSelectedHighlight, bounds);
                    }
                    ComponentRender.DrawBorder(graphics, ColorTable.ButtonSelectedBorder, bounds);
                }
                else
                {
                    // Normal and disabled buttons get a window-colored band with the top and
                    // bottom rows left unpainted, then a face inset two more pixels on each side
                    // and one more on top and bottom. For bounds (10,30,20,16) the band is
                    // (10,31,20,14) and the face is (12,32,16,12).
                    Rectangle innerBounds = new Rectangle(bounds.Location, bounds.Size);
                    innerBounds.Inflate(0, -1);
                    ComponentRender.FillRectangle(graphics, SystemColors.Window, innerBounds);
                    innerBounds.Inflate(-2, -1);
                    if (state == ThemeState.Disabled)
                    {
                        ComponentRender.FillRectangle(graphics, ColorTable.ButtonDisabledBackColor, innerBounds);
                    }
                    else
                    {
                        // The gradient rectangle is anchored at the origin with the button's size,
                        // not at the button's location, so colors are placed relative to the
                        // origin and continue in mirrored tiles across the face.
                        using (LinearGradientBrush backBrush = new LinearGradientBrush(new Rectangle(Point.Empty, bounds.Size), ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, LinearGradientMode.Vertical))
                        {
                            backBrush.WrapMode = WrapMode.TileFlipXY;
                            graphics.FillRectangle(backBrush, innerBounds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 绘制 PushButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawPushButton(Graphics graphics, PushButtonThemeElement element, Rectangle bounds)
        {
            // DrawPushButton can be called directly by DrawCheckButton and DrawCaptionButton, so
            // it checks bounds itself instead of relying on Draw.
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // Each branch matches one exact normalized state. A state that is none of Pressed, Hot
            // or Disabled on its own falls to the last branch and is painted as a normal button.
            ThemeState state = NormalizeThemeState(element.State);
            if (state == ThemeState.Pressed)
            {
                if (!UseSystemColors)
                {
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ColorTable.ButtonPressedGradientBegin, ColorTable.ButtonPressedGradientEnd, LinearGradientMode.Vertical))
                    {
                        brush.WrapMode = WrapMode.TileFlipXY;
                        graphics.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    ComponentRender.FillRectangle(graphics, ColorTable.ButtonPressedHighlight, bounds);
                }
            }
            else if (state == ThemeState.Hot)
            {
                if (!UseSystemColors)
                {
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd, LinearGradientMode.Vertical))
                    {
                        brush.WrapMode = WrapMode.TileFlipXY;
                        graphics.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    ComponentRender.FillRectangle(graphics, ColorTable.ButtonSelectedHighlight, bounds);
                }
            }
            else if (state == ThemeState.Disabled)
            {
                ComponentRender.FillRectangle(graphics, ColorTable.ButtonDisabledBackColor, bounds);
            }
            else
            {
                using (LinearGradientBrush backBrush = new LinearGradientBrush(bounds, ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, LinearGradientMode.Vertical))
                {
                    // A default button keeps the normal fill path but uses the hot gradient
                    // colors, so it looks highlighted without being hovered.
                    if (element.IsDefault)
                    {
                        backBrush.LinearColors = new Color[] { ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd };
                    }
                    backBrush.WrapMode = WrapMode.TileFlipXY;
                    graphics.FillRectangle(backBrush, bounds);
                }
            }
            // The selected border frames pressed, hot and default buttons. Disabled buttons get
            // the disabled border instead, and a plain normal button gets no border.
            if ((state == ThemeState.Pressed) || (state == ThemeState.Hot) || element.IsDefault)
            {
                ComponentRender.DrawBorder(graphics, ColorTable.ButtonSelectedBorder, bounds);
            }
            if (state == ThemeState.Disabled)
            {
                ComponentRender.DrawBorder(graphics, ColorTable.NormalBorderDisabledColor, bounds);
            }
        }

        /// <summary>
        /// 绘制 CheckButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawCheckButton(Graphics graphics, CheckButtonThemeElement element, Rectangle bounds)
        {
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            // Unchecked buttons are drawn as a non-default push button in the same state. Checked
            // and indeterminate buttons share a flat checked-highlight fill, which is replaced by
            // the disabled colors only when the state is exactly Disabled.
            if (element.CheckState == System.Windows.Forms.CheckState.Unchecked)
            {
                DrawPushButton(graphics, new PushButtonThemeElement(element.State, false), bounds);
            }
            else
            {
                if (element.State == ThemeState.Disabled)
                {
                    ComponentRender.FillRectangle(graphics, ColorTable.ButtonDisabledBackColor, bounds);
                    ComponentRender.DrawBorder(graphics, ColorTable.NormalBorderDisabledColor, bounds);
                }
                else
                {
                    ComponentRender.FillRectangle(graphics, ColorTable.ButtonCheckedHighlight, bounds);
                    ComponentRender.DrawBorder(graphics, ColorTable.ButtonSelectedBorder, bounds);
                }
            }
        }

        /// <summary>
        /// 绘制 SpinButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        public virtual void DrawSpinButton(Graphics graphics, SpinThemeElement.SpinButtonThemeElement element, Rectangle bounds)
        {
            // The first pass sets hotState and records either gradient colors or a flat highlight,
            // depending on UseSystemColors. The second pass paints the background, and the final
            // pass draws the border and arrow.
            ThemeState state = NormalizeThemeState(element.State);
            bool hotState = false;
            Color gradientColorStart = Color.Empty;
            Color gradientColorEnd = Color.Empty;
            Color highlight = Color.Empty;
            if (state == ThemeState.Hot) // 内部处理 ThemeState
            {
                hotState = true;
                if (!UseSystemColors)
                {
                    gradientColorStart = ColorTable.ButtonSelectedGradientBegin;
                    gradientColorEnd = ColorTable.ButtonSelectedGradientEnd;
                }
                else
                {
                    highlight = ColorTable.ButtonSelectedHighlight;
                }
            }
            else if (state == ThemeState.Pressed)
            {
                hotState = true;
                if (!UseSystemColors)
                {
                    gradientColorStart = ColorTable.ButtonPressedGradientBegin;
                    gradientColorEnd = ColorTable.ButtonPressedGradientEnd;
                }
                else
                {
                    highlight = ColorTable.ButtonPressedHighlight;
                }
            }
            else if ((state & ThemeState.Hot) == ThemeState.Hot && (state & ThemeState.Pressed) == ThemeState.Pressed)
            {
                hotState = true;
                if (!UseSystemColors)
                {
                    gradientColorStart = ColorTable.ButtonCheckedGradientBegin;
                    gradientColorEnd = ColorTable.ButtonCheckedGradientEnd;
                }
                else
                {
                    highlight = ColorTable.ButtonCheckedHighlight;
                }
            }
            else
            {
                hotState = false;
            }
            if (hotState)
            {
                if (!UseSystemColors)
                {
                    // The brush orientation depends on Align; see GetBackgroundGradientBrush. The
                    // using block disposes it after the fill.
                    using (Brush brush = GetBackgroundGradientBrush(bounds, gradientColorStart, gradientColorEnd, element.Align))
                    {
                        graphics.FillRectangle(brush, bounds);
                    }
                }
                else
                {
                    ComponentRender.FillRectangle(graphics, highlight, bounds);
                }
            }
            else
            {
                // The window-colored band leaves out one pixel row or column on the side where
                // this button meets its neighbour. Top drops its first row, Bottom its last row,
                // Left its first column and Right its last column. For a Top button at (0,0,15,10)
                // the band is (0,1,15,9) and the face after Inflate(-2,-1) is (2,2,11,7).
                Rectangle backBounds = bounds;
                if ((element.Align == SpinButtonAlign.Top) || (element.Align == SpinButtonAlign.Bottom))
                {
                    backBounds.Height -= 1;
                    if (element.Align == SpinButtonAlign.Top)
                    {
                        backBounds.Y += 1;
                    }
                    ComponentRender.FillRectangle(graphics, SystemColors.Window, backBounds);
                    backBounds.Inflate(-2, -1);
                }
                else
                {
                    backBounds.Width -= 1;
                    if (element.Align == SpinButtonAlign.Left)
                    {
                        backBounds.X += 1;
                    }
                    ComponentRender.FillRectangle(graphics, SystemColors.Window, backBounds);
                    backBounds.Inflate(-1, -2);
                }

                // Both possible brushes are disposed explicitly after the single fill, because the
                // brush is chosen by branch and not created inside a using block.
                Brush backBrush = null;
                if ((state & ThemeState.Disabled) == ThemeState.Disabled)
                {
                    backBrush = new SolidBrush(ColorTable.ButtonDisabledBackColor);
                }
                else
                {
                    // As in DrawCommandButton, the gradient rectangle starts at the origin with
                    // the button's size rather than at the button's location.
                    backBrush = GetBackgroundGradientBrush(new Rectangle(Point.Empty, bounds.Size), ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, element.Align);
                }
                graphics.FillRectangle(backBrush, backBounds);
                backBrush.Dispose();
            }

            // The selected border is drawn only for exact Hot or exact Pressed; the combined Hot
            // and Pressed state gets no border.
            if (state == ThemeState.Pressed || state == ThemeState.Hot)
            {
                ComponentRender.DrawBorder(graphics, ColorTable.ButtonSelectedBorder, bounds);
            }

            Color color;
            // Arrow color follows the same rules as DrawDropDownButton, except that exact Disabled
            // is tested as an else-branch. The arrow direction comes from element.Direction,
            // converted to a SymbolDirection below.
            if ((element.State & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot) && UseSystemColors)
            {
                color = this.ColorTable.DropDownButtonMouseDownForeColor;
            }
            else if (element.State == ThemeState.Disabled)
            {
                color = this.ColorTable.ButtonDisabledForeColor;
            }
            else
            {
                color = this.ColorTable.DropDownButtonForeColor;
            }
            bounds = Alignmentor.DeflateRectangle(bounds, element.Padding);
            SymbolRender.Draw(graphics, bounds, Symbols.Arrow, this.ConvertThemeDirectionToSymbolDirection(element.Direction), color, (element.State & ThemeState.Disabled) == ThemeState.Disabled);
        }

        /// <summary>
        /// 转换 ThemeDirection 至 SymbolDirection
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private SymbolDirection ConvertThemeDirectionToSymbolDirection(ThemeDirection direction)
        {
            // Maps each of the four ThemeDirection values to the SymbolDirection of the same name;
            // any other value throws ArgumentException, which aborts DrawSpinButton before the
            // arrow is drawn.
            switch (direction)
            {
                case ThemeDirection.Left:
                    return SymbolDirection.Left;
                case ThemeDirection.Up:
                    return SymbolDirection.Up;
                case ThemeDirection.Right:
                    return SymbolDirection.Right;
                case ThemeDirection.Down:
                    return SymbolDirection.Down;
                default:
                    throw new ArgumentException("direction can only be a member of ThemeDirection", "direction");
            }
        }

        /// <summary>
        /// 获取 SpinButton 样
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="align"></param>
        /// <returns></returns>
        private Brush GetBackgroundGradientBrush(Rectangle bounds, Color start, Color end, SpinButtonAlign align)
        {
            // Top, Left and Right buttons get a vertical gradient running from start to end.
            // Bottom gets the same gradient with the colors swapped, so the pair of spin buttons
            // is shaded in opposite directions. Any other align value throws ArgumentException.
            // The caller owns the returned brush and must dispose it.
            LinearGradientBrush brush = null;
            switch (align)
            {
                case SpinButtonAlign.Top:
                case SpinButtonAlign.Left:
                case SpinButtonAlign.Right:
                    brush = new LinearGradientBrush(bounds, start, end, LinearGradientMode.Vertical);
                    brush.WrapMode = WrapMode.TileFlipXY;
                    break;
                case SpinButtonAlign.Bottom:
                    brush = new LinearGradientBrush(bounds, end, start, LinearGradientMode.Vertical);
                    brush.WrapMode = WrapMode.TileFlipXY;
                    break;
                default:
                    throw new ArgumentException("direction can only be a member of ThemeDirection", "direction");
            }
            return brush;
        }

        /// <summary>
        /// 绘制 HeaderSortArrow
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawHeaderSortArrow(Graphics graphics, HeaderThemeElement.SortArrowThemeElement element, Rectangle bounds)
        {
            // The arrow is filled in ControlDark only when the state is exactly Disabled and in
            // WindowText otherwise; the brush is disposed once the polygon is drawn.
            using (Brush brush = new SolidBrush((element.State == ThemeState.Disabled) ? SystemColors.ControlDark : SystemColors.WindowText))
            {
                this.DrawArrowInternal(graphics, bounds, element.Direction, brush);
            }
        }

        /// <summary>
        /// Fills a small triangle around the centre of bounds. For odd widths the centre is moved
        /// one pixel right. For bounds (0,0,9,8) the centre is (4,4), shifted to (5,4), and the
        /// down arrow is (3,3),(8,3),(5,6). The default case handles Down and any value other than
        /// Left, Up or Right.
        /// </summary>
        private void DrawArrowInternal(Graphics g, Rectangle bounds, ThemeDirection direction, Brush brush)
        {
            // center the arrow
            Point arrowPoint = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

            // offset the odd bounds
            arrowPoint.X += bounds.Width % 2;
            Point[] polygon = null;
            switch (direction)
            {
                case ThemeDirection.Left:
                    polygon = new Point[]{
							new Point(arrowPoint.X+2,arrowPoint.Y-3),
							new Point(arrowPoint.X+2,arrowPoint.Y+3),
							new Point(arrowPoint.X-1,arrowPoint.Y)
						};
                    break;
                case ThemeDirection.Up:
                    polygon = new Point[]{
							new Point(arrowPoint.X-2,arrowPoint.Y+1),
							new Point(arrowPoint.X+3,arrowPoint.Y+1),
							new Point(arrowPoint.X,arrowPoint.Y-2)
						};
                    break;
                case ThemeDirection.Right:
                    polygon = new Point[]{
							new Point(arrowPoint.X-2,arrowPoint.Y-3),
							new Point(arrowPoint.X-2,arrowPoint.Y+3),
							new Point(arrowPoint.X+1,arrowPoint.Y)
						};
                    break;
                default:
                    polygon = new Point[]{
							new Point(arrowPoint.X-2,arrowPoint.Y-1),
							new Point(arrowPoint.X+3,arrowPoint.Y-1),
							new Point(arrowPoint.X,arrowPoint.Y+2)
						};
                    break;
            }
            g.FillPolygon(brush, polygon);
        }

        /// <summary>
        /// 绘制 CheckBox
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawCheckBox(Graphics graphics, CheckBoxThemeElement element, Rectangle bounds)
        {
            // The box is drawn one pixel inside bounds on each side; the rectangle is grown back
            // to full size before the check mark is placed.
            ThemeState state = NormalizeThemeState(element.State);
            bounds.Inflate(-1, -1);
            if (state == ThemeState.Disabled)
            {
                ComponentRender.FillRectangle(graphics, ColorTable.ButtonDisabledBackColor, bounds);
                using (Pen border = new Pen(ColorTable.NormalBorderDisabledColor))
                {
                    graphics.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            else
            {
                if (!UseSystemColors)
                {
                    // In gradient mode exact Pressed uses the selected background and exact Hot
                    // uses the pressed background; any other state uses the normal check
                    // background. Every non-disabled state gets the selected border.
                    Color checkedColor = (state == ThemeState.Pressed) ? ColorTable.CheckSelectedBackground : ColorTable.CheckBackground;
                    checkedColor = (state == ThemeState.Hot) ? ColorTable.CheckPressedBackground : checkedColor;
                    ComponentRender.FillRectangle(graphics, checkedColor, bounds);

                    using (Pen border = new Pen(ColorTable.ButtonSelectedBorder))
                    {
                        graphics.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }
                }
                else
                {
                    // In system-color mode Hot gets the pressed highlight and every other state
                    // gets the selected highlight, with the system highlight pen as the border.
                    // The Disabled test here cannot match, because exact Disabled was handled
                    // above.
                    if (state == ThemeState.Disabled)
                    {
                        ComponentRender.FillRectangle(graphics, ColorTable.ButtonDisabledBackColor, bounds);
                    }
                    else if (state == ThemeState.Hot)
                    {
                        ComponentRender.FillRectangle(graphics, ColorTable.ButtonPressedHighlight, bounds);
                    }
                    else
                    {
                        ComponentRender.FillRectangle(graphics, ColorTable.ButtonSelectedHighlight, bounds);
                    }
                    graphics.DrawRectangle(SystemPens.Highlight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            if (element.CheckState != System.Windows.Forms.CheckState.Unchecked) // CheckState.Checked || CheckState.Indeterminate
            {
                bounds.Inflate(1, 1);

                // The mark is laid out on a Square built from the full bounds: offset by about 23%
                // and 22% of its size and shrunk to about 54% below size 14 or 47% otherwise, with
                // each value truncated. For Size 13 this gives an offset of (2,2) and a mark of
                // size 7; for Size 16 it gives (3,3) and 7.
                Square boundsSquare = (Square)bounds;

                boundsSquare.Offset((int)(boundsSquare.Size * 0.229f), (int)(boundsSquare.Size * 0.219f));

                boundsSquare.Size = (int)(boundsSquare.Size * (boundsSquare.Size < 14 ? 0.539f : 0.474f));
                // Checked uses WindowText, or ControlDark when any Disabled flag is set.
                // Indeterminate draws the same check shape in ControlDark whatever the state, so
                // it appears dimmed.
                if (element.CheckState == CheckState.Checked)
                {
                    ClassicTheme.DrawCheckedMark(graphics, boundsSquare, (element.State & ThemeState.Disabled) != 0 ? SystemColors.ControlDark : SystemColors.WindowText);
                }
                else
                {
                    ClassicTheme.DrawCheckedMark(graphics, boundsSquare, SystemColors.ControlDark);
                }
            }
        }

        /// <summary>
        /// 绘制 RadioButton
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="element"></param>
        /// <param name="bounds"></param>
        protected virtual void DrawRadioButton(Graphics graphics, RadioButtonThemeElement element, Rectangle bounds)
        {
            ThemeState state = NormalizeThemeState(element.State);
            Color radioColor = ColorTable.CheckBackground;
            Color borderColor = ColorTable.ButtonSelectedBorder;
            // Pressed or Hot, even when combined with other flags, give the selected background.
            // Disabled changes both fill and border only when neither Pressed nor Hot is set.
            if ((state & ThemeState.Pressed) == ThemeState.Pressed || (state & ThemeState.Hot) == ThemeState.Hot)
            {
                radioColor = ColorTable.CheckSelectedBackground;
            }
            else if ((state & ThemeState.Disabled) == ThemeState.Disabled)
            {
                radioColor = ColorTable.ButtonDisabledBackColor;
                borderColor = ColorTable.NormalBorderDisabledColor;
            }

            // Shrinking by one pixel keeps the ellipse outline inside bounds, since DrawEllipse
            // paints Width+1 by Height+1 pixels.
            bounds.Width--;
            bounds.Height--;

            using (Brush outBrush = new SolidBrush(radioColor))
            {
                graphics.FillEllipse(outBrush, bounds);
            }
            using (Pen outPen = new Pen(borderColor))
            {
                // High-quality smoothing is turned on only for the outline, and the caller's mode
                // is restored afterwards so later drawing on the same Graphics is unaffected.
                SmoothingMode previousMode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.DrawEllipse(outPen, bounds);
                graphics.SmoothingMode = previousMode;
            }
            if (element.Checked)
            {
                // The checked dot is two overlapping bars forming a small rounded square. For
                // 12x12 bounds at (0,0) the ellipse box is 11x11, and after the offset and inflate
                // it is (3,4,5,5). The bars are then (5,4,2,4) and (4,5,4,2), a 4x4 cross with its
                // corners left empty.
                bounds.Offset(0, 1);
                bounds.Inflate(-3, -3);
                Color checkColor = (element.State == ThemeState.Disabled) ? SystemColors.ControlDark : SystemColors.WindowText;
                using (Brush backBrush = new SolidBrush(checkColor))
                {
                    graphics.FillRectangle(backBrush, new Rectangle(bounds.X + 2, bounds.Y, 2, 4));
                    graphics.FillRectangle(backBrush, new Rectangle(bounds.X + 1, bounds.Y + 1, 4, 2));
                }
            }
        }

        /// <summary>
        /// Fills the bar with the status strip's begin color as a flat color and draws a highlight
        /// line along the top edge from Left to Right.
        /// </summary>
        protected virtual void DrawStatusBar(Graphics graphics, StatusBarThemeElement element, Rectangle bounds)
        {
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            ComponentRender.FillRectangle(graphics, ColorTable.StatusStripGradientBegin, bounds);
            graphics.DrawLine(SystemPens.ButtonHighlight, bounds.Location, new Point(bounds.Right, bounds.Top));
        }

        protected virtual void DrawStatusBarPane(Graphics graphics, StatusBarThemeElement.PaneThemeElement element, Rectangle bounds)
        {
            // Each pane is only outlined in GrayText; its interior is left as the status bar
            // painted it.
            ComponentRender.DrawBorder(graphics, SystemColors.GrayText, bounds);
        }

        /// <summary>
        /// Six 2x2 dots laid out in a 10x10 cell: three down the right column, two in the middle
        /// column and one at the bottom left, forming a stepped triangle that is full along its
        /// right and bottom edges.
        /// </summary>
        private static Rectangle[] baseSizeGripRectangles =
			{
				new Rectangle(8,0,2,2), 
				new Rectangle(8,4,2,2),
				new Rectangle(8,8,2,2),
				new Rectangle(4,4,2,2),
				new Rectangle(4,8,2,2),
				new Rectangle(0,8,2,2)
			};

        /// <summary>
        /// The dot pattern is placed at bounds.X horizontally, with its top at Bottom-12, so its
        /// lowest dots end two pixels above Bottom. Each highlight dot gets a shadow copy one pixel
        /// up and to the left. The shadows are filled second and partly cover the highlights,
        /// leaving a highlight edge on the right and bottom of each dot.
        /// </summary>
        protected virtual void DrawStatusBarGripper(Graphics graphics, StatusBarThemeElement.GripperThemeElement element, Rectangle bounds)
        {
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            Rectangle[] grips = new Rectangle[baseSizeGripRectangles.Length];
            Rectangle[] gripsShadow = new Rectangle[baseSizeGripRectangles.Length];
            // Dock the grip to the bottom right of the StatusStrip
            for (int i = 0; i < baseSizeGripRectangles.Length; i++)
            {
                Rectangle offsetRect = baseSizeGripRectangles[i];
                offsetRect.Offset(bounds.X, bounds.Bottom - 12);
                grips[i] = offsetRect;

                offsetRect.Offset(-1, -1);
                gripsShadow[i] = offsetRect;
            }
            graphics.FillRectangles(SystemBrushes.ButtonHighlight, grips);
            graphics.FillRectangles(SystemBrushes.ButtonShadow, gripsShadow);
        }

        /// <summary>
        /// Draws nothing for the gripper pane, so that area keeps whatever was painted beneath it.
        /// </summary>
        protected virtual void DrawStatusBarGripperPane(Graphics graphics, StatusBarThemeElement.GripperPaneThemeElement element, Rectangle bounds)
        {
        }

        protected virtual void DrawSymbol(Graphics graphics, SymbolThemeElement element, Rectangle bounds)
        {
            // The state chooses between WindowText and GrayText, but a non-empty element.Color
            // replaces both, even when the symbol is disabled. The disabled flag passed to
            // SymbolRender is always false, so dimming comes only from the color.
            ThemeState state = NormalizeThemeState(element.State);
            Color color = SystemColors.WindowText;
            if (state == ThemeState.Disabled)
            {
                color = SystemColors.GrayText;
            }
            if (!element.Color.IsEmpty)
            {
                color = element.Color;
            }
            SymbolRender.Draw(graphics, bounds, element.Symbol, element.Direction, color, false);
        }

        /// <summary>
        /// The caption button reuses the non-default push button face for its state, then draws its
        /// glyph in black inside the two-pixel inset that GetEdgesSize gives caption buttons.
        /// </summary>
        protected virtual void DrawCaptionButton(Graphics graphics, CaptionButtonThemeElement element, Rectangle bounds)
        {
            DrawPushButton(graphics, new PushButtonThemeElement(element.State, false), bounds);
            ComponentRender.DrawCaptionButtonSymbol(graphics, Alignmentor.DeflateRectangle(bounds, GetEdgesSize(element, bounds)), element.ButtonType, Color.Black);
        }

        #endregion
    }
}
