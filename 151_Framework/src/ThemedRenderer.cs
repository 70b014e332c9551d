/*
 * Paints themed UI elements such as push, check, command, drop-down, spin and caption buttons,
 * check boxes, radio buttons, borders, status bars, sort arrows and symbols, taking its colors
 * from an OfficeBlackColorTable. Draw tests the element's runtime type and hands it to one
 * protected virtual painter; elements it does not recognise go to a classic fallback theme.
 * GetEdgesSize and GetPreferredSize report insets and sizes for some element types, and the
 * caption and drop-down painters reuse GetEdgesSize to shrink the area where their glyph goes.
 * UseSystemColors is read on every paint and chooses between gradient fills and flat highlight
 * fills.
 */
using GrapeCity.Framework.Drawing.Themes;
using GrapeCity.Framework.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Derives from ControlTheme and overrides its sizing and drawing entry points; the individual
/// painters are virtual, so a subclass can restyle one element type without changing the dispatch
/// in Draw.
/// </summary>
class ThemedRenderer : ControlTheme
{
    /// <summary>
    /// Stays null when the parameterless constructor is used; ColorTable then reads
    /// ColorTableHolder.ColorTable each time it is accessed, so every paint uses whatever shared
    /// table is current at that moment.
    /// </summary>
    private OfficeBlackColorTable customColorTable;

    #region Constructors

    public ThemedRenderer()
    {
    }

    /// <summary>
    /// The table is stored as given; passing null gives the same behaviour as the parameterless
    /// constructor.
    /// </summary>
    public ThemedRenderer(OfficeBlackColorTable colorTable)
    {
        customColorTable = colorTable;
    }

    #endregion

    #region ThemeProvider

    /// <summary>
    /// Six 2x2 squares inside a 10x10 cell, forming a stepped triangle whose right angle is at the
    /// bottom-right (three dots in the right column, three in the bottom row). DrawStatusBarGripper
    /// shifts each square by the gripper's left edge and its bottom minus 12.
    /// </summary>
    static System.Drawing.Rectangle[] gripperRectangles = new System.Drawing.Rectangle[]{
        new System.Drawing.Rectangle(8, 0, 2, 2), 
        new System.Drawing.Rectangle(8, 4, 2, 2), 
        new System.Drawing.Rectangle(8, 8, 2, 2), 
        new System.Drawing.Rectangle(4, 4, 2, 2), 
        new System.Drawing.Rectangle(4, 8, 2, 2), 
        new System.Drawing.Rectangle(0, 8, 2, 2)
        };

    /// <summary>
    /// True when the table asks for system colors or when visual styles are off. In that case the
    /// painters use flat highlight fills instead of gradients, and the drop-down and spin glyphs
    /// use the mouse-down fore color while both the Pressed and Selected bits are set.
    /// </summary>
    public virtual bool UseSystemColors
    {
        get { return ColorTable.UseSystemColors || !System.Windows.Forms.Application.RenderWithVisualStyles; }
    }

    public OfficeBlackColorTable ColorTable
    {
        // A custom table, when one was given, always wins over the shared table.
        get { return (customColorTable == null) ? ColorTableHolder.ColorTable : customColorTable; }
    }

    /// <summary>
    /// Always true here, so the IsSupported guards in GetEdgesSize, GetPreferredSize and Draw only
    /// matter for subclasses that override this property again.
    /// </summary>
    public override bool IsSupported
    {
        get { return true; }
    }

    /// <summary>
    /// The type tests run in order and the first match wins; because they use "is", subclasses of
    /// the listed types match too. Progress bars get 4 pixels left and right and 3 top and bottom;
    /// the other listed types get 1 or 2 on every side; anything else gets Padding.Empty.
    /// </summary>
    public override Padding GetEdgesSize(RenderElement element, System.Drawing.Rectangle bounds)
    {
        if (!IsSupported)
            return Padding.Empty;

        if (element is PushButtonElement)
            return new Padding(1);

        if (element is CheckButtonElement)
            return new Padding(1);

        if (element is HeaderElement)
            return new Padding(2);

        if (element is ScrollBarElement.ScrollBarThumbButton)
            return new Padding(2);

        if (element is ProgressBarElement)
            return new Padding(4, 3, 4, 3);

        if (element is CaptionButtonElement)
            return new Padding(2);

        if (element is BorderElement)
            return new Padding(2);

        return Padding.Empty;
    }

    /// <summary>
    /// Check boxes report a 13x13 box and radio buttons 12x12, both passed through DpiScaler; every
    /// other element gets back the size the caller supplied.
    /// </summary>
    public override System.Drawing.Size GetPreferredSize(RenderElement element, System.Drawing.Size preferredSize)
    {
        if (!IsSupported)
            return preferredSize;

        if (element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
            return DpiScaler.Scale(new System.Drawing.Size(13, 13));

        if (element is RadioButtonElement)
            return DpiScaler.Scale(new System.Drawing.Size(12, 12));

        return preferredSize;
    }

    /// <summary>
    /// Zero-sized or otherwise invalid bounds draw nothing. Each test uses "is", so an element
    /// whose type derives from an earlier-tested type goes to that earlier painter; the order of
    /// these blocks is therefore part of the behaviour.
    /// </summary>
    public override void Draw(System.Drawing.Graphics g, RenderElement element, System.Drawing.Rectangle bounds)
    {
        if (!IsSupported || !BoundsHelper.IsValidBounds(bounds))
            return;

        if (element is PushButtonElement)
        {
            DrawPushButton(g, element as PushButtonElement, bounds);
            return;
        }

        if (element is CheckButtonElement)
        {
            DrawCheckButton(g, element as CheckButtonElement, bounds);
            return;
        }

        if (element is HeaderElement.HeaderSortArrowElement)
        {
            DrawHeaderSortArrow(g, element as HeaderElement.HeaderSortArrowElement, bounds);
            return;
        }

        if (element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            DrawCheckBox(g, element as GrapeCity.Framework.Drawing.Themes.CheckBoxElement, bounds);
            return;
        }

        if (element is RadioButtonElement)
        {
            DrawRadioButton(g, element as RadioButtonElement, bounds);
            return;
        }

        if (element is BorderElement)
        {
            DrawBorder(g, element as BorderElement, bounds);
            return;
        }

        if (element is StatusBarElement)
        {
            DrawStatusBar(g, element as StatusBarElement, bounds);
            return;
        }

        if (element is StatusBarElement.StatusBarPaneElement)
        {
            DrawStatusBarPane(g, element as StatusBarElement.StatusBarPaneElement, bounds);
            return;
        }

        if (element is StatusBarElement.StatusBarGripperElement)
        {
            DrawStatusBarGripper(g, element as StatusBarElement.StatusBarGripperElement, bounds);
            return;
        }

        if (element is StatusBarElement.StatusBarGripperPaneElement)
        {
            DrawStatusBarGripperPane(g, element as StatusBarElement.StatusBarGripperPaneElement, bounds);
            return;
        }

        if (element is CommandButtonElement)
        {
            DrawCommandButton(g, element as CommandButtonElement, bounds);
            return;
        }

        if (element is SpinButton2.SpinButtonElement)
        {
            DrawSpinButton(g, element as SpinButton2.SpinButtonElement, bounds);
            return;
        }

        if (element is SymbolElement)
        {
            DrawSymbol(g, element as SymbolElement, bounds);
            return;
        }

        if (element is CaptionButtonElement)
        {
            DrawCaptionButton(g, element as CaptionButtonElement, bounds);
            return;
        }

        if (element is DropDownButtonElement)
        {
            DrawDropDownButton(g, element as DropDownButtonElement, bounds);
            return;
        }

        // Fallback for every element type not matched above: a new ClassicTheme2 is built on each
        // call, and ClassicRenderer is used instead when ClassicTheme2 reports that it is not
        // supported.
        ControlTheme manager = new ClassicTheme2();
        if (!manager.IsSupported)
            manager = new ClassicRenderer();

        manager.Draw(g, element, bounds);
    }
    #endregion

    #region VsThemeManager

    /// <summary>
    /// Width and height are reduced first because Graphics.DrawRectangle with a 1-pixel pen covers
    /// width+1 by height+1 pixels. For bounds (0,0,20,10) the outer outline covers pixels 0..19 by
    /// 0..9, and after Inflate(-1,-1) the white outline covers 1..18 by 1..8, so both stay inside
    /// the element.
    /// </summary>
    protected virtual void DrawBorder(Graphics g, BorderElement border, Rectangle bounds)
    {
        bounds.Width--;
        bounds.Height--;

        using (Pen pen = new Pen(GetColor(border.State)))
        {
            g.DrawRectangle(pen, bounds);
        }

        // draw a white chroming for the inner border
        bounds.Inflate(-1, -1);
        g.DrawRectangle(System.Drawing.Pens.White, bounds);
    }

    /// <summary>
    /// A set Disabled bit wins over any other bits; only an exact Normal state gets the normal
    /// border, and every other combination, such as Selected or Pressed, gets ButtonSelectedBorder.
    /// </summary>
    private Color GetColor(ThemeState state)
    {
        if ((state & ThemeState.Disabled) == ThemeState.Disabled)
        {
            return ColorTable.NormalBorderDisabledColor;
        }
        else if (state == ThemeState.Normal)
        {
            return ColorTable.NormalBorderColor;
        }

        return ColorTable.ButtonSelectedBorder;
    }

    /// <summary>
    /// Paints the backdrop by building a CommandButtonElement with the same state, then shrinks the
    /// bounds by GetEdgesSize for that element, so changing GetEdgesSize's cases moves the arrow.
    /// </summary>
    protected virtual void DrawDropDownButton(Graphics g, DropDownButtonElement button, Rectangle bounds)
    {
        DrawCommandButton(g, new CommandButtonElement(button.State), bounds);
        bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(button.State), bounds));

        Color color;
        // The mouse-down fore color needs both the Pressed and Selected bits and system colors;
        // any other state starts with DropDownButtonForeColor.
        if ((button.State & (ThemeState.Pressed | ThemeState.Selected)) == (ThemeState.Pressed | ThemeState.Selected) && UseSystemColors)
        {
            color = ColorTable.DropDownButtonMouseDownForeColor;
        }
        else
        {
            color = ColorTable.DropDownButtonForeColor;
        }

        // Only an exact Disabled state switches to the disabled fore color. The dimming flag
        // passed to SymbolPainter uses a bit test instead, so it is also set when Disabled is
        // combined with other bits.
        if (button.State == ThemeState.Disabled)
        {
            color = ColorTable.ButtonDisabledForeColor;
        }

        // The element's own Padding is applied after the edge inset, and the down-pointing
        // triangle is drawn in what remains.
        bounds = AlignmentHelper.DeflateRectangle(bounds, button.Padding);
        SymbolPainter.Draw(g, bounds, SymbolType.Triangle, SymbolDirection.Down, color, (button.State & ThemeState.Disabled) == ThemeState.Disabled);
    }

    /// <summary>
    /// The state is normalised first and then takes one of three paths. Any state with the Pressed
    /// bit gets the pressed fill and an outline. Exactly Selected gets the selected fill and a
    /// BoundsHelper border. Everything else gets a Window-colored band with a smaller inner fill.
    /// </summary>
    protected virtual void DrawCommandButton(Graphics g, CommandButtonElement button, Rectangle bounds)
    {
        ThemeState state = ControlTheme.NormalizeThemeState(button.State);

        if ((state & ThemeState.Pressed) == ThemeState.Pressed)
        {
            if (!UseSystemColors)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds,
                                                                           ColorTable.ButtonPressedGradientBegin,
                                                                           ColorTable.ButtonPressedGradientEnd,
                                                                           LinearGradientMode.Vertical))
                {
                    // Tile makes the gradient repeat past its rectangle, so any pixels of the fill
                    // that fall outside it are still painted.
                    brush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(brush, bounds);
                }
            }
            else
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonPressedHighlight, bounds);
            }

            using (Pen pen = new Pen(ColorTable.ButtonSelectedBorder))
            {
                // The outline is drawn one pixel narrower and shorter so the 1-pixel pen stays
                // inside bounds.
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
        else if (state == ThemeState.Selected)
        {
            if (!UseSystemColors)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds,
                                                                           ColorTable.ButtonSelectedGradientBegin,
                                                                           ColorTable.ButtonSelectedGradientEnd,
                                                                           LinearGradientMode.Vertical))
                {
                    brush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(brush, bounds);
                }
            }
            else
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonSelectedHighlight, bounds);
            }

            BoundsHelper.DrawBorder(g, ColorTable.ButtonSelectedBorder, bounds);
        }
        else
        {
            // For bounds (10,5,30,20), the Window band is (10,6,30,18), one row in from the top
            // and bottom. The inner fill is then (12,7,26,16), two columns and one further row in.
            Rectangle tmpRect = bounds;
            tmpRect.Inflate(0, -1);
            BoundsHelper.FillRectangle(g, System.Drawing.SystemColors.Window, tmpRect);
            tmpRect.Inflate(-2, -1);

            if (state == ThemeState.Disabled)
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonDisabledBackColor, tmpRect);
            }
            else
            {
                // The gradient rectangle is placed at (0,0) with the button's size, not at bounds,
                // so the gradient's phase follows the Graphics origin rather than the button's
                // position; Tile keeps it repeating across tmpRect.
                using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(System.Drawing.Point.Empty, bounds.Size),
                                                                           ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd,
                                                                           LinearGradientMode.Vertical))
                {
                    brush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(brush, tmpRect);
                }
            }
        }
    }

    /// <summary>
    /// Unlike DrawCommandButton, the normalised state is compared as a whole value, so any state
    /// not exactly equal to Pressed, Selected or Disabled is painted with the normal gradient.
    /// </summary>
    protected virtual void DrawPushButton(Graphics g, PushButtonElement button, Rectangle bounds)
    {
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        ThemeState state = ControlTheme.NormalizeThemeState(button.State);

        if (state == ThemeState.Pressed)
        {
            if (!UseSystemColors)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds,
                                                                           ColorTable.ButtonPressedGradientBegin,
                                                                           ColorTable.ButtonPressedGradientEnd,
                                                                           LinearGradientMode.Vertical))
                {
                    brush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(brush, bounds);
                }
            }
            else
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonPressedHighlight, bounds);
            }
        }
        else if (state == ThemeState.Selected)
        {
            if (!UseSystemColors)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds,
                                                                           ColorTable.ButtonSelectedGradientBegin,
                                                                           ColorTable.ButtonSelectedGradientEnd,
                                                                           LinearGradientMode.Vertical))
                {
                    brush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(brush, bounds);
                }
            }
            else
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonSelectedHighlight, bounds);
            }
        }
        else if (state == ThemeState.Disabled)
        {
            BoundsHelper.FillRectangle(g, ColorTable.ButtonDisabledBackColor, bounds);
        }
        else
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, LinearGradientMode.Vertical))
            {
                // A default button swaps the normal toolbar gradient for the selected gradient
                // and, in the switch below, also gets the selected border.
                if (button.IsDefault)
                {
                    brush.LinearColors = new Color[] { ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd };
                }
                brush.WrapMode = WrapMode.Tile;
                g.FillRectangle(brush, bounds);
            }
        }


        // Pressed and Selected always get the selected border; in any other state only a default
        // button gets it.
        switch (state)
        {
            case ThemeState.Pressed:
            case ThemeState.Selected:
                BoundsHelper.DrawBorder(g, ColorTable.ButtonSelectedBorder, bounds);
                break;
            default:
                if (button.IsDefault)
                    BoundsHelper.DrawBorder(g, ColorTable.ButtonSelectedBorder, bounds);
                break;
        }

        // This runs after the switch, so a disabled default button gets the selected border first
        // and then the disabled border on top.
        if (state == ThemeState.Disabled)
        {
            BoundsHelper.DrawBorder(g, ColorTable.NormalBorderDisabledColor, bounds);
        }
    }

    /// <summary>
    /// An unchecked check button looks exactly like a non-default push button. Checked and
    /// indeterminate buttons are both filled with the checked highlight, and an exactly Disabled
    /// state replaces that with the disabled fill and border.
    /// </summary>
    protected virtual void DrawCheckButton(Graphics g, CheckButtonElement button, System.Drawing.Rectangle bounds)
    {
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        if (button.CheckState == System.Windows.Forms.CheckState.Unchecked)
        {
            DrawPushButton(g, new PushButtonElement(button.State, false), bounds);
            return;
        }

        if (button.State == ThemeState.Disabled)
        {
            BoundsHelper.FillRectangle(g, ColorTable.ButtonDisabledBackColor, bounds);
            BoundsHelper.DrawBorder(g, ColorTable.NormalBorderDisabledColor, bounds);
            return;
        }

        BoundsHelper.FillRectangle(g, ColorTable.ButtonCheckedHighlight, bounds);
        BoundsHelper.DrawBorder(g, ColorTable.ButtonSelectedBorder, bounds);
    }

    /// <summary>
    /// Picks the fill from exact comparisons: exactly Selected or exactly Pressed get those colors,
    /// and a state with both bits set gets the checked colors. Any other state, including Disabled,
    /// takes the unfilled path, which paints a Window band and an inset fill. The triangle is then
    /// drawn in the direction given by button.Direction.
    /// </summary>
    public virtual void DrawSpinButton(System.Drawing.Graphics g, SpinButton2.SpinButtonElement button, System.Drawing.Rectangle bounds)
    {
        ThemeState state = ControlTheme.NormalizeThemeState(button.State);
        bool useColor = false;
        Color start = Color.Empty;
        Color end = Color.Empty;
        Color flat = Color.Empty;

        if (state == ThemeState.Selected)
        {
            useColor = true;
            if (!UseSystemColors)
            {
                start = ColorTable.ButtonSelectedGradientBegin;
                end = ColorTable.ButtonSelectedGradientEnd;
            }
            else
            {
                flat = ColorTable.ButtonSelectedHighlight;
            }
        }
        else if (state == ThemeState.Pressed)
        {
            useColor = true;
            if (!UseSystemColors)
            {
                start = ColorTable.ButtonPressedGradientBegin;
                end = ColorTable.ButtonPressedGradientEnd;
            }
            else
            {
                flat = ColorTable.ButtonPressedHighlight;
            }
        }
        else if ((state & ThemeState.Selected) == ThemeState.Selected && (state & ThemeState.Pressed) == ThemeState.Pressed)
        {
            useColor = true;
            if (!UseSystemColors)
            {
                start = ColorTable.ButtonCheckedGradientBegin;
                end = ColorTable.ButtonCheckedGradientEnd;
            }
            else
            {
                flat = ColorTable.ButtonCheckedHighlight;
            }
        }
        else
        {
            useColor = false;
        }

        Color foreColor;
        if (useColor)
        {
            if (!UseSystemColors)
            {
                // GetRadialGradientBrush throws ArgumentException for any ButtonAlign other than
                // Top2, Bottom2, Left2 and Right2, and that exception escapes from this method.
                using (Brush brush = GetRadialGradientBrush(bounds, start, end, button.Align))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
            else
            {
                BoundsHelper.FillRectangle(g, flat, bounds);
            }
        }
        else
        {
            Brush back;
            Rectangle rect = bounds;

            // Top2 and Bottom2 lose one row: Top2 shifts down so its top row is left unpainted,
            // and Bottom2 leaves its bottom row unpainted. The inner fill is then inset 2 pixels
            // horizontally and 1 vertically. The else branch does the same with one column, and
            // with Left2 shifting right, then insets 1 horizontally and 2 vertically.
            if (button.Align == ButtonAlign.Top2 || button.Align == ButtonAlign.Bottom2)
            {
                rect.Height -= 1;
                if (button.Align == ButtonAlign.Top2)
                    rect.Y += 1;

                BoundsHelper.FillRectangle(g, System.Drawing.SystemColors.Window, rect);
                rect.Inflate(-2, -1);
            }
            else
            {
                rect.Width -= 1;
                if (button.Align == ButtonAlign.Left2)
                    rect.X += 1;

                BoundsHelper.FillRectangle(g, System.Drawing.SystemColors.Window, rect);
                rect.Inflate(-1, -2);
            }

            // A Disabled bit selects a flat disabled fill. Otherwise the toolbar gradient is
            // anchored at (0,0) with the button's size, as in DrawCommandButton, and reversed for
            // Bottom2 by GetRadialGradientBrush.
            if ((state & ThemeState.Disabled) == ThemeState.Disabled)
                back = new SolidBrush(ColorTable.ButtonDisabledBackColor);
            else
                back = GetRadialGradientBrush(new Rectangle(System.Drawing.Point.Empty, bounds.Size), ColorTable.ToolStripGradientBegin, ColorTable.ToolStripGradientEnd, button.Align);

            g.FillRectangle(back, rect);
            back.Dispose();
        }

        // The border is drawn only for exactly Pressed or exactly Selected, not for the combined
        // checked state.
        if (state == ThemeState.Pressed || state == ThemeState.Selected)
            BoundsHelper.DrawBorder(g, ColorTable.ButtonSelectedBorder, bounds);

        // Uses the same fore-color rules as DrawDropDownButton: the mouse-down color needs both
        // bits and system colors, and the disabled color needs an exact Disabled state.
        if ((button.State & (ThemeState.Pressed | ThemeState.Selected)) == (ThemeState.Pressed | ThemeState.Selected) && UseSystemColors)
        {
            foreColor = ColorTable.DropDownButtonMouseDownForeColor;
        }
        else if (button.State == ThemeState.Disabled)
        {
            foreColor = ColorTable.ButtonDisabledForeColor;
        }
        else
        {
            foreColor = ColorTable.DropDownButtonForeColor;
        }

        bounds = AlignmentHelper.DeflateRectangle(bounds, button.Padding);
        SymbolPainter.Draw(g, bounds, SymbolType.Triangle, ToSymbolDirection(button.Direction), foreColor, (button.State & ThemeState.Disabled) == ThemeState.Disabled);
    }

    /// <summary>
    /// Maps the four arrow directions one-to-one onto symbol directions; any other value throws
    /// ArgumentException.
    /// </summary>
    private SymbolDirection ToSymbolDirection(ArrowDirection direction)
    {
        switch (direction)
        {
            case ArrowDirection.Left:
                return SymbolDirection.Left;
            case ArrowDirection.Up:
                return SymbolDirection.Up;
            case ArrowDirection.Right:
                return SymbolDirection.Right;
            case ArrowDirection.Down:
                return SymbolDirection.Down;
            default:
                throw new ArgumentException("direction can only be a member of ThemeDirection", "direction");
        }
    }

    /// <summary>
    /// Returns a vertical LinearGradientBrush that the caller owns and must dispose. Top2, Left2
    /// and Right2 run from start at the top to end at the bottom; Bottom2 swaps the colors so end
    /// is at the top; any other alignment throws.
    /// </summary>
    private Brush GetRadialGradientBrush(Rectangle rectangle, Color start, Color end, ButtonAlign align)
    {
        LinearGradientBrush b = null;

        switch (align)
        {
            case ButtonAlign.Top2:
            case ButtonAlign.Left2:
            case ButtonAlign.Right2:
                b = new LinearGradientBrush(rectangle, start, end, LinearGradientMode.Vertical);
                b.WrapMode = WrapMode.Tile;
                break;
            case ButtonAlign.Bottom2:
                b = new LinearGradientBrush(rectangle, end, start, LinearGradientMode.Vertical);
                b.WrapMode = WrapMode.Tile;
                break;
            default:
                throw new ArgumentException("direction can only be a member of ThemeDirection", "direction");
        }

        return b;
    }

    protected virtual void DrawHeaderSortArrow(Graphics g, HeaderElement.HeaderSortArrowElement arrow, Rectangle bounds)
    {
        // An exactly Disabled state draws the arrow in ControlDark; every other state uses
        // WindowText. The brush lives only for this call.
        using (Brush foreBrush = new SolidBrush(arrow.State == ThemeState.Disabled ? System.Drawing.SystemColors.ControlDark : System.Drawing.SystemColors.WindowText))
        {
            DrawSortArrow(g, bounds, arrow.Direction, foreBrush);
        }
    }

    /// <summary>
    /// Integer division puts the center at the left-of-middle pixel, and adding Width % 2 moves odd
    /// widths one pixel right. For bounds (0,0,9,8) the center is (4,4) and then (5,4). An Up arrow
    /// there fills (3,5), (8,5) and (5,2). The default case covers Down and any other direction
    /// value.
    /// </summary>
    private void DrawSortArrow(Graphics g, Rectangle bounds, ArrowDirection direction, Brush brush)
    {
        Point center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
        center.X += bounds.Width % 2;

        Point[] points;
        switch (direction)
        {
            case ArrowDirection.Left:
                points = new Point[] { new Point(center.X + 2, center.Y - 3), new Point(center.X + 2, center.Y + 3), new Point(center.X - 1, center.Y) };
                break;
            case ArrowDirection.Up:
                points = new Point[] { new Point(center.X - 2, center.Y + 1), new Point(center.X + 3, center.Y + 1), new Point(center.X, center.Y - 2) };
                break;
            case ArrowDirection.Right:
                points = new Point[] { new Point(center.X - 2, center.Y - 3), new Point(center.X - 2, center.Y + 3), new Point(center.X + 1, center.Y) };
                break;
            default:
                points = new Point[] { new Point(center.X - 2, center.Y - 1), new Point(center.X + 3, center.Y - 1), new Point(center.X, center.Y + 2) };
                break;
        }

        g.FillPolygon(brush, points);
    }

    /// <summary>
    /// Bounds are shrunk by one pixel on each side before painting, so a 13x13 request gives an
    /// 11x11 box. An exactly Disabled state gets the disabled fill and border. Otherwise the colors
    /// depend on UseSystemColors, and the outline is drawn one pixel short so it stays inside the
    /// box.
    /// </summary>
    protected virtual void DrawCheckBox(Graphics g, GrapeCity.Framework.Drawing.Themes.CheckBoxElement check, Rectangle bounds)
    {
        ThemeState state = ControlTheme.NormalizeThemeState(check.State);

        bounds.Inflate(-1, -1);

        if (state == ThemeState.Disabled)
        {
            BoundsHelper.FillRectangle(g, ColorTable.ButtonDisabledBackColor, bounds);

            using (Pen pen = new Pen(ColorTable.NormalBorderDisabledColor))
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
        else if (!UseSystemColors)
        {
            // Pressed uses CheckSelectedBackground and Selected uses CheckPressedBackground; any
            // other state keeps CheckBackground.
            Color back = state == ThemeState.Pressed ? ColorTable.CheckSelectedBackground : ColorTable.CheckBackground;
            back = state == ThemeState.Selected ? ColorTable.CheckPressedBackground : back;
            BoundsHelper.FillRectangle(g, back, bounds);

            using (Pen pen = new Pen(ColorTable.ButtonSelectedBorder))
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
        else
        {
            if (state == ThemeState.Disabled)
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonDisabledBackColor, bounds);
            }
            else if (state == ThemeState.Selected)
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonPressedHighlight, bounds);
            }
            else
            {
                BoundsHelper.FillRectangle(g, ColorTable.ButtonSelectedHighlight, bounds);
            }

            g.DrawRectangle(System.Drawing.SystemPens.Highlight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        // handles each drawn check state, draw those checks
        if (check.CheckState != System.Windows.Forms.CheckState.Unchecked)
        {
            // Restores the box to the original bounds before placing the mark. The mark is offset
            // by about 23% and 22% of Size and then scaled to 53.9% below 14 or 47.4% from 14 up.
            // With a Size of 13, both offsets are 2 pixels and the mark's Size becomes 7.
            bounds.Inflate(1, 1);
            AlignedRectangle check_r = (AlignedRectangle)bounds;
            check_r.Offset((int)(check_r.Size * 0.229f), (int)(check_r.Size * 0.219f));
            check_r.Size = (int)(check_r.Size * (check_r.Size < 14 ? 0.539f : 0.474f));

            // A checked box uses WindowText, or ControlDark when the Disabled bit is set. An
            // indeterminate box draws the same mark, always in ControlDark.
            if (check.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                ClassicRenderer.DrawCheckedMark(g, check_r, ((check.State & ThemeState.Disabled) != 0) ? System.Drawing.SystemColors.ControlDark : System.Drawing.SystemColors.WindowText);
            }
            else
            {
                ClassicRenderer.DrawCheckedMark(g, check_r, System.Drawing.SystemColors.ControlDark);
            }
        }
    }

    /// <summary>
    /// A Selected or Pressed bit takes priority, so a disabled but selected button still gets the
    /// selected background with the normal border. Only when neither bit is set does the Disabled
    /// bit switch both the background and the border to the disabled colors.
    /// </summary>
    protected virtual void DrawRadioButton(Graphics g, RadioButtonElement button, Rectangle bounds)
    {
        ThemeState state = ControlTheme.NormalizeThemeState(button.State);

        Color back = ColorTable.CheckBackground;
        Color border = ColorTable.ButtonSelectedBorder;

        if ((state & ThemeState.Selected) == ThemeState.Selected ||
            (state & ThemeState.Pressed) == ThemeState.Pressed)
        {
            back = ColorTable.CheckSelectedBackground;
        }
        else if ((state & ThemeState.Disabled) == ThemeState.Disabled)
        {
            back = ColorTable.ButtonDisabledBackColor;
            border = ColorTable.NormalBorderDisabledColor;
        }

        // Reduced by one so the ellipse outline stays inside bounds, as in DrawBorder.
        bounds.Width--;
        bounds.Height--;

        using (SolidBrush brush = new SolidBrush(back))
        {
            g.FillEllipse(brush, bounds);
        }

        using (Pen pen = new Pen(border))
        {
            // Anti-aliasing is turned on for the outline only and the caller's mode is restored
            // afterwards; the fill above is drawn in whatever mode the caller set.
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawEllipse(pen, bounds);
            g.SmoothingMode = mode;
        }

        // The dot is two overlapping rectangles, 2x4 and 4x2, which form a 4x4 square without its
        // corners. For a 12x12 button the ellipse is (0,0,11,11), the shifted and inset box is
        // (3,4,5,5), and the dot covers x 4..7 and y 4..7.
        if (button.Checked)
        {
            bounds.Offset(0, 1);
            bounds.Inflate(-3, -3);

            using (SolidBrush brush = new SolidBrush((button.State == ThemeState.Disabled) ? System.Drawing.SystemColors.ControlDark : System.Drawing.SystemColors.WindowText))
            {
                g.FillRectangle(brush, new Rectangle(bounds.X + 2, bounds.Y, 2, 4));
                g.FillRectangle(brush, new Rectangle(bounds.X + 1, bounds.Y + 1, 4, 2));
            }
        }
    }


    /// <summary>
    /// Invalid bounds draw nothing. Otherwise the bar is filled flat with only the begin color of
    /// the status strip gradient, and a ButtonHighlight line runs along the top edge from left to
    /// right.
    /// </summary>
    protected virtual void DrawStatusBar(Graphics g, StatusBarElement statusBar, Rectangle bounds)
    {
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        // draw the background
        BoundsHelper.FillRectangle(g, ColorTable.StatusStripGradientBegin, bounds);

        // draw the top line
        g.DrawLine(System.Drawing.SystemPens.ButtonHighlight, bounds.Location, new System.Drawing.Point(bounds.Right, bounds.Top));
    }

    /// <summary>
    /// Only an outline is drawn, in GrayText, and the bounds are not checked first.
    /// </summary>
    protected virtual void DrawStatusBarPane(Graphics g, StatusBarElement.StatusBarPaneElement statusBarPane, Rectangle bounds)
    {
        BoundsHelper.DrawBorder(g, System.Drawing.SystemColors.GrayText, bounds);
    }

    /// <summary>
    /// Each template square is moved to the gripper's left edge and to 12 pixels above its bottom,
    /// giving the highlight copy. The shadow copy is one pixel up and to the left. The shadows are
    /// filled after the highlights, so each highlight square shows only its right and bottom
    /// pixels. For bounds (100,0,16,20) the first square lands at (108,8), with its shadow at
    /// (107,7).
    /// </summary>
    protected virtual void DrawStatusBarGripper(Graphics g, StatusBarElement.StatusBarGripperElement gripper, Rectangle bounds)
    {
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        System.Drawing.Rectangle[] highlight = new System.Drawing.Rectangle[gripperRectangles.Length];
        System.Drawing.Rectangle[] shadow = new System.Drawing.Rectangle[gripperRectangles.Length];

        for (int i = 0; i < gripperRectangles.Length; i++)
        {
            System.Drawing.Rectangle preliminary = gripperRectangles[i];
            preliminary.Offset(bounds.X, bounds.Bottom - 12);
            highlight[i] = preliminary;
            preliminary.Offset(-1, -1);
            shadow[i] = preliminary;
        }

        g.FillRectangles(System.Drawing.SystemBrushes.ButtonHighlight, highlight);
        g.FillRectangles(System.Drawing.SystemBrushes.ButtonShadow, shadow);
    }

    /// <summary>
    /// Paints nothing, so gripper pane elements sent here by Draw leave their area untouched.
    /// </summary>
    protected virtual void DrawStatusBarGripperPane(Graphics g, StatusBarElement.StatusBarGripperPaneElement gripperPane, Rectangle bounds)
    {
    }

    protected virtual void DrawSymbol(Graphics g, SymbolElement symbol, Rectangle bounds)
    {
        // The symbol defaults to WindowText, or GrayText when exactly Disabled. A non-empty
        // symbol.Color overrides both, even when disabled. SymbolPainter is always told the symbol
        // is not disabled, so any dimming comes from the color alone.
        ThemeState state = ControlTheme.NormalizeThemeState(symbol.State);
        System.Drawing.Color color = System.Drawing.SystemColors.WindowText;

        if (state == ThemeState.Disabled)
        {
            color = System.Drawing.SystemColors.GrayText;
        }

        if (!symbol.Color.IsEmpty)
        {
            color = symbol.Color;
        }

        SymbolPainter.Draw(g, bounds, symbol.Symbol, symbol.Direction, color, false);
    }

    /// <summary>
    /// Paints a non-default push-button backdrop, then draws the caption glyph in black inside
    /// bounds shrunk by the caption button's edge size of 2 per side. A 16x14 button therefore gets
    /// a 12x10 glyph area starting 2 pixels in from its top-left corner.
    /// </summary>
    protected virtual void DrawCaptionButton(Graphics g, CaptionButtonElement themeButton, Rectangle bounds)
    {
        DrawPushButton(g, new PushButtonElement(themeButton.State, false), bounds);

        BoundsHelper.DrawCaptionButtonSymbol(g, AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(themeButton, bounds)), themeButton.ButtonType, Color.Black);
    }

    #endregion
}
