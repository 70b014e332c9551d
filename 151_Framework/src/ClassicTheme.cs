/*
 * Paints flat, classic-style themed controls. Draw receives a render element and a rectangle,
 * tests the element against a fixed list of element types in order, and hands it to the matching
 * painter; an element that matches none goes to a ClassicTheme2 instance, or to a ClassicRenderer
 * when that theme reports no support. Most painters take their fills and borders from a
 * ButtonColorTable, whose properties recompute each color from SystemColors, the table's two
 * stored colors and ThemeState flags through piecewise per-channel formulas. GetEdgesSize supplies
 * the insets that the symbol-drawing painters remove before placing triangles and caption glyphs.
 * The nested ArrowSymbolPainter draws pixel-sized arrow shapes that shrink with the height of
 * their bounds.
 */
using GrapeCity.Framework.Drawing.Themes;
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;

internal class ClassicTheme : ControlTheme
{
    /// <summary>
    /// Color source for every ColorTable lookup. The constructor sets it once and it is never null
    /// afterward, because a null argument is replaced by the shared system-color table.
    /// </summary>
    private ButtonColorTable colorTable;

    /// <summary>
    /// Chains to the other constructor with null, so this theme uses ButtonColorTable.SystemColor.
    /// </summary>
    public ClassicTheme() : this(null)
    {
    }

    /// <summary>
    /// A caller-supplied table can carry a subclass that overrides the virtual color properties;
    /// passing null falls back to the shared SystemColor instance.
    /// </summary>
    public ClassicTheme(ButtonColorTable colorTable)
    {
        this.colorTable = colorTable != null ? colorTable : ButtonColorTable.SystemColor;
    }

    public ButtonColorTable ColorTable
    {
        get { return colorTable; }
    }

    /// <summary>
    /// Always true in this class, so the IsSupported guards in Draw, GetEdgesSize and
    /// GetPreferredSize only take effect when a subclass overrides this.
    /// </summary>
    public override bool IsSupported
    {
        get { return true; }
    }

    /// <summary>
    /// Dispatches on runtime type through a chain of is tests, and the first matching test wins. An
    /// element that satisfies more than one test is painted by the earlier handler, so a new
    /// element type must be tested before any broader type it derives from. Each handler receives
    /// the element already cast with as, so it is non-null there.
    /// </summary>
    public override void Draw(Graphics g, RenderElement style, Rectangle bounds)
    {
        // When BoundsHelper.IsValidBounds rejects the bounds, nothing is drawn and the fallback
        // themes below are skipped as well.
        if (!IsSupported || !BoundsHelper.IsValidBounds(bounds))
        {
            return;
        }

        if (style is PushButtonElement)
        {
            DrawPushButton(g, style as PushButtonElement, bounds);
            return;
        }

        if (style is CheckButtonElement)
        {
            DrawCheckButton(g, style as CheckButtonElement, bounds);
            return;
        }

        if (style is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            DrawCheckBox(g, style as GrapeCity.Framework.Drawing.Themes.CheckBoxElement, bounds);
            return;
        }

        if (style is RadioButtonElement)
        {
            DrawRadioButton(g, style as RadioButtonElement, bounds);
            return;
        }

        if (style is BorderElement)
        {
            DrawBorder(g, style as BorderElement, bounds);
            return;
        }

        if (style is SpinButton2.SpinButtonElement)
        {
            DrawSpinButton(g, style as SpinButton2.SpinButtonElement, bounds);
            return;
        }

        if (style is CaptionButtonElement)
        {
            DrawCaptionButton(g, style as CaptionButtonElement, bounds);
            return;
        }

        if (style is DropDownButtonElement)
        {
            DrawDropDownButton(g, style as DropDownButtonElement, bounds);
            return;
        }

        if (style is StatusBarElement)
        {
            DrawStatusBar(g, style as StatusBarElement, bounds);
            return;
        }

        if (style is StatusBarElement.StatusBarPaneElement)
        {
            DrawStatusBarPane(g, style as StatusBarElement.StatusBarPaneElement, bounds);
            return;
        }

        // Element types with no handler here are delegated. A fresh ClassicTheme2 is created on
        // every such call, and when it reports no support a ClassicRenderer paints instead.
        // Neither fallback is given this instance's ColorTable.
        ControlTheme theme = new ClassicTheme2();
        if (!theme.IsSupported) {
            theme = new ClassicRenderer();
        }
        theme.Draw(g, style, bounds);
    }

    /// <summary>
    /// Draws a one-pixel frame in a state-dependent color, then a white frame directly inside it.
    /// </summary>
    protected virtual void DrawBorder(Graphics g, BorderElement theBorderStyle, Rectangle bounds)
    {
        // Graphics.DrawRectangle with a one-pixel pen covers Width + 1 by Height + 1 pixels.
        // Shrinking by one keeps the right and bottom edges inside bounds, so a 20 by 10 rectangle
        // gets an outline of exactly 20 by 10 pixels.
        bounds.Width--;
        bounds.Height--;

        using (Pen p = new Pen(this.GetBorderColor(theBorderStyle.State)))
        {
            g.DrawRectangle(p, bounds);
        }
        // Inflating by -1 moves every edge one pixel in, which places the white frame directly
        // inside the colored one.
        bounds.Inflate(-1, -1);
        g.DrawRectangle(Pens.White, bounds);
    }

    /// <summary>
    /// Checks flags in priority order. Any state containing ThemeState.d returns GrayText even when
    /// b or c is also set. Otherwise b or c gives Highlight, and anything else gives Control.
    /// </summary>
    private Color GetBorderColor(ThemeState state)
    {
        if ((state & ThemeState.d) == ThemeState.d)
        {
            return SystemColors.GrayText;
        }

        if ((state & ThemeState.b) == ThemeState.b || (state & ThemeState.c) == ThemeState.c)
        {
            return SystemColors.Highlight;
        }

        return SystemColors.Control;
    }

    /// <summary>
    /// Fills the button face, then optionally outlines it. The fill color comes from the first
    /// matching test below. The border steps run after the fill, so they paint over its edge
    /// pixels.
    /// </summary>
    public virtual void DrawPushButton(Graphics g, PushButtonElement style, Rectangle bounds)
    {
        ThemeState state = style.State;

        Color backColor;
        // This branch and the next both give ButtonPressedBackColor, so any state with b set gets
        // the pressed fill whether or not c is set; c alone gets the selected fill.
        if (((state & ThemeState.c) == ThemeState.c) && ((state & ThemeState.b) == ThemeState.b))
        {
            backColor = this.ColorTable.ButtonPressedBackColor;
        }
        else if ((state & ThemeState.b) == ThemeState.b)
        {
            backColor = this.ColorTable.ButtonPressedBackColor;
        }
        else if ((state & ThemeState.c) == ThemeState.c)
        {
            backColor = this.ColorTable.ButtonSelectedBackColor;
        }
        else if (state == ThemeState.d)
        {
            // Only a state exactly equal to ThemeState.d gets this fill. A state combining d with
            // flags other than b or c falls through to the IsDefault or normal fill.
            backColor = this.ColorTable.ButtonDisabledBackColor;
        }
        else if (style.IsDefault)
        {
            // A default button with neither b nor c set is filled like a selected one, and it also
            // gets the border drawn below.
            backColor = this.ColorTable.ButtonSelectedBackColor;
        }
        else
        {
            backColor = this.ColorTable.ButtonNormalBackColor;
        }

        BoundsHelper.FillRectangle(g, backColor, bounds);
        // States with b or c, and default buttons, get the ButtonBorderColor outline; a plain
        // normal button gets only the fill and no border.
        if (((state & ThemeState.b) == ThemeState.b) || ((state & ThemeState.c) == ThemeState.c) || style.IsDefault)
        {
            BoundsHelper.DrawBorder(g, this.ColorTable.ButtonBorderColor, bounds);
        }

        // An exact d state draws the disabled border. When the element is also IsDefault, this
        // runs after the border above and paints over it.
        if (state == ThemeState.d)
        {
            BoundsHelper.DrawBorder(g, this.ColorTable.ButtonDisabledBorderColor, bounds);
        }
    }

    /// <summary>
    /// An unchecked check button is drawn as a non-default push button in the same state. Checked
    /// and Indeterminate share one fill and one border and look the same here.
    /// </summary>
    public virtual void DrawCheckButton(Graphics g, CheckButtonElement style, Rectangle bounds)
    {
        if (style.CheckState == CheckState.Unchecked)
        {
            this.DrawPushButton(g, new PushButtonElement(style.State, false), bounds);
            return;
        }

        BoundsHelper.FillRectangle(g, this.ColorTable.ButtonCheckedBackColor, bounds);
        // Only an exact d state gets the disabled border. Every other checked state, including d
        // combined with other flags, gets ButtonBorderColor.
        if (style.State == ThemeState.d)
        {
            BoundsHelper.DrawBorder(g, this.ColorTable.ButtonDisabledBorderColor, bounds);
            return;
        }

        BoundsHelper.DrawBorder(g, this.ColorTable.ButtonBorderColor, bounds);
    }

    /// <summary>
    /// Paints one half of a spin control in three steps: a background fill, an optional border,
    /// then a triangle pointing in style.Direction.
    /// </summary>
    public virtual void DrawSpinButton(Graphics g, SpinButton2.SpinButtonElement style, Rectangle bounds)
    {
        ThemeState state = style.State;
        Color c;
        Color textColor;
        // The exact-equality tests come first, so c alone and b alone are handled there, and only
        // combinations containing both c and b reach the third test. A combination such as c with
        // d matches none of the tests and uses the normal colors.
        if (state == ThemeState.c)
        {
            c = this.ColorTable.ButtonSelectedBackColor;
            textColor = this.ColorTable.ButtonSelectedForeColor;
        }
        else if (state == ThemeState.b)
        {
            c = this.ColorTable.ButtonPressedBackColor;
            textColor = this.ColorTable.ButtonPressedForeColor;
        }
        else if (((state & ThemeState.c) == ThemeState.c) && ((state & ThemeState.b) == ThemeState.b))
        {
            c = this.ColorTable.ButtonPressedBackColor;
            textColor = this.ColorTable.ButtonPressedBackColor;
        }
        else if (state == ThemeState.d)
        {
            c = this.ColorTable.ButtonDisabledBackColor;
            textColor = this.ColorTable.ButtonDisabledForeColor;
        }
        else
        {
            c = this.ColorTable.ButtonNormalBackColor;
            textColor = this.ColorTable.ButtonNormalForeColor;
        }

        // rect is the area the state color fills. bounds stays unchanged for the border and symbol
        // steps.
        Rectangle rect = bounds;
        // For states containing d, or an empty state, the face is drawn inset inside a
        // Window-colored margin instead of filling the whole bounds.
        if (((state & ThemeState.d) == ThemeState.d) || (state == 0))
        {
            // Align 0 and Bottom2 shrink vertically. For example, bounds of 16 by 10 with Bottom2
            // give a 16 by 9 rect filled with Window. Inflate(-2, -1) then leaves a 12 by 7 face,
            // two pixels in from the left and one pixel down.
            if ((style.Align == 0) || (style.Align == ButtonAlign.Bottom2))
            {
                // Height drops by one, and Align 0 also moves Y down by one. Align 0 therefore
                // loses its top row, while Bottom2 loses its bottom row.
                rect.Height -= 1;
                if (style.Align == 0)
                {
                    rect.Y += 1;
                }

                BoundsHelper.FillRectangle(g, SystemColors.Window, rect);
                rect.Inflate(-2, -1);
            }
            else
            {
                // Width drops by one, and Left2 also moves X right by one. Left2 therefore loses
                // its left column, while the other alignments lose their right column. Inflate(-1,
                // -2) then insets the face one pixel sideways and two pixels vertically.
                rect.Width -= 1;
                if (style.Align == ButtonAlign.Left2)
                {
                    rect.X += 1;
                }

                BoundsHelper.FillRectangle(g, SystemColors.Window, rect);
                rect.Inflate(-1, -2);
            }
        }

        BoundsHelper.FillRectangle(g, c, rect);
        // Only states containing c get the outline, and it is drawn on the full bounds rather than
        // on the inset face.
        if ((state & ThemeState.c) == ThemeState.c)
        {
            BoundsHelper.DrawBorder(g, this.ColorTable.ButtonBorderColor, bounds);
        }
        // The symbol area is bounds minus this theme's edge size for the element, then minus the
        // element's own Padding. The triangle color comes from GetPushButtonForeColor over fixed
        // Control and ControlText rather than from the theme's color table. Whether any d bit is
        // set is passed as SymbolPainter's last argument.
        Rectangle rect2 = AlignmentHelper.DeflateRectangle(bounds, this.GetEdgesSize(style, bounds));
        rect2 = AlignmentHelper.DeflateRectangle(rect2, style.Padding);
        SymbolPainter.Draw(g, rect2, SymbolType.Triangle, this.ToSymbolDirection(style.Direction), ButtonColorTable.GetPushButtonForeColor(SystemColors.Control, SystemColors.ControlText, style.State), ((style.State & ThemeState.d) == ThemeState.d));
    }

    protected virtual void DrawCheckBox(Graphics g, GrapeCity.Framework.Drawing.Themes.CheckBoxElement style, Rectangle bounds)
    {
        // The three assignments form a cascade in which a later exact match replaces an earlier
        // one: b gives the selected color, c the pressed color and d the disabled color. Any other
        // state, including combinations of flags, keeps ButtonCheckedBackColor.
        Color backColor = style.State == ThemeState.b ? this.ColorTable.ButtonSelectedBackColor : this.ColorTable.ButtonCheckedBackColor;
        backColor = (style.State == ThemeState.c) ? this.ColorTable.ButtonPressedBackColor : backColor;
        backColor = (style.State == ThemeState.d) ? this.ColorTable.ButtonDisabledBackColor : backColor;

        // The box is drawn one pixel inside bounds on every side, so a 13 by 13 bounds gets an 11
        // by 11 fill.
        bounds.Inflate(-1, -1);
        BoundsHelper.FillRectangle(g, backColor, bounds);

        using (Pen pen = new Pen(style.State == ThemeState.d ? this.ColorTable.ButtonDisabledBorderColor : this.ColorTable.ButtonBorderColor))
        {
            // Subtracting one from width and height keeps the outline on the same pixels as the
            // fill, because DrawRectangle extends one pixel past the given size.
            g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        if (style.CheckState != CheckState.Unchecked)
        {
            // The check mark is sized from the original bounds, so the earlier -1 inset is undone
            // first.
            bounds.Inflate(1, 1);
            AlignedRectangle s = (AlignedRectangle)bounds;
            // The offset and the new size are both scaled from the current Size, and the factor is
            // chosen before Size is replaced. For Size 13 the offset truncates to (2, 2) from
            // 2.977 and 2.847, and the mark size is (int)(13 × 0.539) = 7. From 14 upward the
            // 0.474 factor applies, so 14 gives a size of 6.
            s.Offset((int)(s.Size * 0.229f), (int)(s.Size * 0.219f));
            s.Size = (int)(s.Size * (s.Size < 14 ? 0.539f : 0.474f));
            // A checked box draws its mark in WindowText, or in ControlDark when any d bit is set.
            // An indeterminate box always draws the same check shape in ControlDark.
            if (style.CheckState == CheckState.Checked) {
                ClassicRenderer.DrawCheckedMark(g, s, ((style.State & ThemeState.d) != 0) ? SystemColors.ControlDark : SystemColors.WindowText);
                return;
            }
            ClassicRenderer.DrawCheckedMark(g, s, SystemColors.ControlDark);
        }
    }

    /// <summary>
    /// Paints a filled circle, an anti-aliased outline and, when checked, a small dot of fixed
    /// size.
    /// </summary>
    protected virtual void DrawRadioButton(Graphics g, RadioButtonElement style, Rectangle bounds)
    {
        // The b and c tests use the normalized state, but the d tests here and below compare the
        // raw style.State. A d state is therefore recognized only when style.State equals it
        // exactly.
        ThemeState state = ControlTheme.NormalizeThemeState(style.State);
        Color backColor = (state == ThemeState.b) ? this.ColorTable.ButtonSelectedBackColor : this.ColorTable.ButtonCheckedBackColor;
        backColor = (state == ThemeState.c) ? this.ColorTable.ButtonPressedBackColor : backColor;
        backColor = (style.State == ThemeState.d) ? this.ColorTable.ButtonDisabledBackColor : backColor;

        // Shrinking by one keeps the right and bottom edges of the ellipse outline inside bounds,
        // as with DrawRectangle.
        bounds.Width--;
        bounds.Height--;

        using (Brush brush = new SolidBrush(backColor))
        {
            g.FillEllipse(brush, bounds);
        }

        using (Pen pen = new Pen(style.State == ThemeState.d ? this.ColorTable.ButtonDisabledBorderColor : this.ColorTable.ButtonBorderColor))
        {
            // Saving and restoring the smoothing mode limits anti-aliasing to this outline. The
            // fill above and the dot below use the caller's mode.
            System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.DrawEllipse(pen, bounds);
            g.SmoothingMode = oldSmoothingMode;
        }

        if (style.Checked)
        {
            // After moving down one pixel and insetting three pixels on each side, two overlapping
            // rectangles form the dot. One is a 2 by 4 vertical bar at X + 2, the other a 4 by 2
            // horizontal bar at X + 1, Y + 1. Together they make a 4 by 4 square with its corners
            // cut, whatever the size of bounds.
            bounds.Offset(0, 1);
            bounds.Inflate(-3, -3);

            using (Brush brush = new SolidBrush(style.State == ThemeState.d ? SystemColors.ControlDark : SystemColors.WindowText))
            {
                g.FillRectangle(brush, new Rectangle(bounds.X + 2, bounds.Y, 2, 4));
                g.FillRectangle(brush, new Rectangle(bounds.X + 1, bounds.Y + 1, 4, 2));
            }
        }
    }

    /// <summary>
    /// Only the bounds are validated here, and IsSupported is not consulted. The color is
    /// ColorTable.ForeColor unless the element carries a non-empty Color.
    /// </summary>
    public virtual void DrawSymbol(Graphics g, SymbolElement style, Rectangle bounds)
    {
        if (!BoundsHelper.IsValidBounds(bounds))
        {
            return;
        }

        Color color = this.ColorTable.ForeColor;
        if (!style.Color.IsEmpty)
        {
            color = style.Color;
        }

        // Most symbol types map to one ArrowSymbolPainter method. DoubleTriangle and
        // DiamondRhombus go to SymbolPainter along with a flag for the d bit. Symbol values not
        // listed here draw nothing.
        switch (style.Symbol)
        {
            case SymbolType.Triangle:
                ArrowSymbolPainter.DrawSingleArrow(g, bounds, style.Direction, color);
                break;
            case SymbolType.ChevronEx:
                ArrowSymbolPainter.DrawArrowUnderline(g, bounds, style.Direction, color);
                break;
            case SymbolType.AngleArrow:
                ArrowSymbolPainter.DrawArrowDoubleUnderline(g, bounds, style.Direction, color);
                break;
            case SymbolType.DoubleAngleArrow:
                ArrowSymbolPainter.DrawArrowThickUnderline(g, bounds, style.Direction, color);
                break;
            case SymbolType.SingleAngle:
                ArrowSymbolPainter.DrawArrowOverline(g, bounds, style.Direction, color);
                break;
            case SymbolType.SingleAngleHalf:
                ArrowSymbolPainter.DrawArrowDoubleOverline(g, bounds, style.Direction, color);
                break;
            case SymbolType.DoubleAngle:
                ArrowSymbolPainter.DrawArrowThickOverline(g, bounds, style.Direction, color);
                break;
            case SymbolType.Chevron:
                ArrowSymbolPainter.DrawDoubleArrow(g, bounds, style.Direction, color);
                break;
            case SymbolType.Circle:
                ArrowSymbolPainter.DrawDot(g, bounds, color);
                break;
            case SymbolType.DoubleTriangle:
            case SymbolType.DiamondRhombus:
                SymbolPainter.Draw(g, bounds, style.Symbol, style.Direction, color, ((style.State & ThemeState.d) == ThemeState.d));
                break;
        }
    }

    /// <summary>
    /// Uses the same fill-color rules as DrawPushButton minus the default case. States with b get
    /// the pressed color, c alone gets the selected color and an exact d gets the disabled color.
    /// Every other state keeps ButtonNormalBackColor.
    /// </summary>
    protected virtual void DrawDropDownButton(Graphics g, DropDownButtonElement style, Rectangle bounds)
    {
        Rectangle fillRect = bounds;
        // For an empty or exact d state the face is inset inside a Window-colored band. For
        // example, bounds of 17 by 20 become 17 by 18 one pixel down after Inflate(0, -1), and
        // that area is filled with Window. Inflate(-2, -1) then leaves a 13 by 16 face at offset
        // (2, 2).
        if ((style.State == 0) || (style.State == ThemeState.d))
        {
            fillRect.Inflate(0, -1);
            BoundsHelper.FillRectangle(g, SystemColors.Window, fillRect);
            fillRect.Inflate(-2, -1);
        }

        ThemeState state = style.State;
        Color c = this.ColorTable.ButtonNormalBackColor;
        if (((state & ThemeState.c) == ThemeState.c) && ((state & ThemeState.b) == ThemeState.b))
        {
            c = this.ColorTable.ButtonPressedBackColor;
        }
        else if ((state & ThemeState.b) == ThemeState.b)
        {
            c = this.ColorTable.ButtonPressedBackColor;
        }
        else if ((state & ThemeState.c) == ThemeState.c)
        {
            c = this.ColorTable.ButtonSelectedBackColor;
        }
        else if (state == ThemeState.d)
        {
            c = this.ColorTable.ButtonDisabledBackColor;
        }

        BoundsHelper.FillRectangle(g, c, fillRect);
        // Only states containing c add the outline, and it is drawn on the full bounds.
        if ((state & ThemeState.c) == ThemeState.c)
        {
            BoundsHelper.DrawBorder(g, this.ColorTable.ButtonBorderColor, bounds);
        }

        // bounds is reused as the symbol area. The theme's edge size for the element is removed
        // first, then the element's Padding, and the triangle is drawn there.
        bounds = AlignmentHelper.DeflateRectangle(bounds, this.GetEdgesSize(style, bounds));
        bounds = AlignmentHelper.DeflateRectangle(bounds, style.Padding);
        SymbolPainter.Draw(g, bounds, SymbolType.Triangle, this.ToSymbolDirection(style.Direction), ButtonColorTable.GetPushButtonForeColor(SystemColors.Control, SystemColors.ControlText, style.State), ((style.State & ThemeState.d) == ThemeState.d));
    }

    /// <summary>
    /// Maps the four arrow directions one to one. Any other value throws ArgumentException, which
    /// leaves DrawSpinButton or DrawDropDownButton after their fill has already been drawn.
    /// </summary>
    private SymbolDirection ToSymbolDirection(ArrowDirection themeDirection)
    {
        switch (themeDirection)
        {
            case ArrowDirection.Left:
                return SymbolDirection.Left;
            case ArrowDirection.Up:
                return SymbolDirection.Up;
            case ArrowDirection.Right:
                return SymbolDirection.Right;
            case ArrowDirection.Down:
                return SymbolDirection.Down;
        }

        throw new ArgumentException("direction can only be a member of ThemeDirection", "direction");
    }

    /// <summary>
    /// Reuses DrawPushButton with IsDefault false for the face, then draws the caption glyph in
    /// black inside the edge size. GetEdgesSize gives caption buttons 2 pixels on every side.
    /// </summary>
    protected virtual void DrawCaptionButton(Graphics g, CaptionButtonElement style, Rectangle bounds)
    {
        this.DrawPushButton(g, new PushButtonElement(style.State, false), bounds);
        BoundsHelper.DrawCaptionButtonSymbol(g, AlignmentHelper.DeflateRectangle(bounds, this.GetEdgesSize(style, bounds)), style.ButtonType, Color.Black);
    }

    /// <summary>
    /// The status bar is a flat fill with the table's stored BackColor rather than one of the
    /// state-derived colors.
    /// </summary>
    protected virtual void DrawStatusBar(Graphics g, StatusBarElement style, Rectangle bounds)
    {
        BoundsHelper.FillRectangle(g, this.ColorTable.BackColor, bounds);
    }

    /// <summary>
    /// A pane is only an outline in GrayText; its interior keeps whatever was painted there before.
    /// </summary>
    protected virtual void DrawStatusBarPane(Graphics g, StatusBarElement.StatusBarPaneElement style, Rectangle bounds)
    {
        BoundsHelper.DrawBorder(g, SystemColors.GrayText, bounds);
    }

    /// <summary>
    /// These are the insets the symbol-drawing painters remove from bounds. Push and check buttons
    /// get 1 pixel on every side. Headers, progress bars, caption buttons and borders get 2. Any
    /// element matching none of these tests gets none.
    /// </summary>
    public override Padding GetEdgesSize(RenderElement style, Rectangle bounds)
    {
        if (!this.IsSupported)
        {
            return Padding.Empty;
        }

        if (style is PushButtonElement)
        {
            return new Padding(1);
        }

        if (style is CheckButtonElement)
        {
            return new Padding(1);
        }

        if (style is HeaderElement)
        {
            return new Padding(2);
        }

        if (style is ProgressBarElement)
        {
            return new Padding(2);
        }

        if (style is CaptionButtonElement)
        {
            return new Padding(2);
        }

        if (style is BorderElement)
        {
            return new Padding(2);
        }

        return Padding.Empty;
    }

    /// <summary>
    /// Only check boxes and radio buttons have fixed sizes: 13 by 13 and 12 by 12 logical pixels,
    /// run through DpiScaler.Scale. Every other element, and any call on an unsupported theme, gets
    /// proposedSize back unchanged.
    /// </summary>
    public override Size GetPreferredSize(RenderElement style, Size proposedSize)
    {
        if (!this.IsSupported)
        {
            return proposedSize;
        }

        if (style is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            return DpiScaler.Scale(new Size(13, 13));
        }

        if (style is RadioButtonElement)
        {
            return DpiScaler.Scale(new Size(12, 12));
        }

        return proposedSize;
    }

    /// <summary>
    /// Converts ThemeState flags to a WinForms ButtonState one bit at a time. d adds Inactive and b
    /// adds Pushed; other flags are ignored, and with neither bit set the result stays Normal.
    /// </summary>
    private ButtonState ToButtonState(ThemeState themeState)
    {
        ButtonState state = ButtonState.Normal;
        if ((themeState & ThemeState.d) != 0)
        {
            state |= ButtonState.Inactive;
        }

        if ((themeState & ThemeState.b) != 0)
        {
            state |= ButtonState.Pushed;
        }

        return state;
    }

    /// <summary>
    /// Holds a back color and a fore color, and derives every per-state button color from them and
    /// from SystemColors on each property read. The results therefore follow the current system
    /// colors and high-contrast setting without rebuilding the table. The properties are virtual,
    /// so a subclass can replace any single color.
    /// </summary>
    internal class ButtonColorTable
    {
        private Color backColor;
        private Color foreColor;
        /// <summary>
        /// Shared default table built from Control and ControlText; the theme's parameterless
        /// constructor and null arguments resolve to it.
        /// </summary>
        private static readonly ButtonColorTable systemColor = new ButtonColorTable(SystemColors.Control, SystemColors.ControlText);

        public ButtonColorTable(Color backColor, Color foreColor)
        {
            this.backColor = backColor;
            this.foreColor = foreColor;
        }

        public Color BackColor
        {
            get { return backColor; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
        }

        public static ButtonColorTable SystemColor
        {
            get { return systemColor; }
        }

        /// <summary>
        /// The back colors pair states this way: pressed uses c and b together, selected uses c
        /// alone and checked uses b alone. The fore colors pair differently: pressed fore uses b
        /// alone and checked fore uses c and b together.
        /// </summary>
        public virtual Color ButtonPressedBackColor
        {
            get { return GetPushButtonBackColor(backColor, foreColor, ThemeState.c | ThemeState.b); }
        }

        public virtual Color ButtonPressedForeColor
        {
            get
            {
                return GetPushButtonForeColor(backColor, foreColor, ThemeState.b);
            }
        }

        public virtual Color ButtonSelectedBackColor
        {
            get { return GetPushButtonBackColor(backColor, foreColor, ThemeState.c); }
        }

        public virtual Color ButtonSelectedForeColor
        {
            get
            {
                return GetPushButtonForeColor(backColor, foreColor, ThemeState.c);
            }
        }

        public virtual Color ButtonCheckedBackColor
        {
            get { return GetPushButtonBackColor(backColor, foreColor, ThemeState.b); }
        }

        public virtual Color ButtonCheckedForeColor
        {
            get
            {
                return GetPushButtonForeColor(backColor, foreColor, ThemeState.c | ThemeState.b);
            }
        }

        /// <summary>
        /// Unlike the other back colors, the disabled one blends from SystemColors.Control rather
        /// than from the stored backColor.
        /// </summary>
        public virtual Color ButtonDisabledBackColor
        {
            get
            {
                return GetPushButtonBackColor(SystemColors.Control, foreColor, ThemeState.d);
            }
        }

        public virtual Color ButtonDisabledForeColor
        {
            get
            {
                return GetPushButtonForeColor(backColor, foreColor, ThemeState.d);
            }
        }

        /// <summary>
        /// Both border colors, this one and ButtonBorderColor, are fixed system colors that ignore
        /// the stored pair.
        /// </summary>
        public virtual Color ButtonDisabledBorderColor
        {
            get { return SystemColors.ControlDark; }
        }

        public virtual Color ButtonNormalBackColor
        {
            get { return GetPushButtonBackColor(backColor, foreColor, ThemeState.a); }
        }

        public virtual Color ButtonNormalForeColor
        {
            get { return GetPushButtonForeColor(backColor, foreColor, ThemeState.a); }
        }

        public virtual Color ButtonBorderColor
        {
            get { return SystemColors.Highlight; }
        }

        public virtual Color EditBorderColor
        {
            get { return SystemColors.Window; }
        }

        /// <summary>
        /// Gets the color to fill the specified push button state...
        /// </summary>
        /// <param name="backColor">The back color.</param>
        /// <param name="text">The text.</param>
        /// <param name="state">The state.</param>
        /// <returns>System.Drawing.Color.</returns>
        internal static Color GetPushButtonBackColor(Color backColor, Color text, ThemeState state)
        {
            // Checks run in priority order: d first, then b and c together, c alone, b alone and
            // finally the normal state. Only the d branch reads backColor, blending each channel
            // of Window with it through GetBackComponent. For example, with a Window channel of
            // 255 and a backColor channel of 240, the test 240 > 255 + 137 fails, so Blend(240,
            // 255, 214) gives 242.
            if ((state & ThemeState.d) == ThemeState.d)
            {
                Color window = SystemColors.Window;
                Color controlDark = backColor;
                int red = GetBackComponent(window.R, controlDark.R, 0, state);
                int green = GetBackComponent(window.G, controlDark.G, 0, state);
                int blue = GetBackComponent(window.B, controlDark.B, 0, state);
                return Color.FromArgb(red, green, blue);
            }

            if ((((state & ThemeState.b) == ThemeState.b) && ((state & ThemeState.c) == ThemeState.c)))
            {
                // In high-contrast mode each of the b and c branches returns plain Highlight.
                // Otherwise this branch returns the color halfway between Highlight and Window.
                if (SystemInformation.HighContrast)
                {
                    return SystemColors.Highlight;
                }
                return Interpolate(SystemColors.Highlight, SystemColors.Window, 0.5f);
            }
            if ((state & ThemeState.c) == ThemeState.c)
            {
                if (SystemInformation.HighContrast)
                {
                    return SystemColors.Highlight;
                }
                // For c alone, the result is Highlight moved 70% toward Window. EnsureContrast
                // darkens it 14% toward black when its brightness is not at least 0.05 below the
                // normal face color computed on the line before.
                Color tmp = Interpolate(SystemColors.Control, SystemColors.Window, 0.15f);
                Color tmp2 = Interpolate(SystemColors.Highlight, SystemColors.Window, 0.7f);
                return EnsureContrast(tmp, tmp2, 0.05f);
            }
            if ((state & ThemeState.b) == ThemeState.b)
            {
                if (SystemInformation.HighContrast)
                {
                    return SystemColors.Highlight;
                }
                // b alone gives the palest tint, Highlight moved 85% of the way toward Window.
                return Interpolate(SystemColors.Highlight, SystemColors.Window, 0.85f);
            }
            if (SystemInformation.HighContrast)
            {
                return SystemColors.Control;
            }
            // The normal face is Control moved 15% toward Window. With Control at 240 and Window
            // at 255 on a channel, that is 240 + 15 × 0.15 = 242.25, which rounds to 242.
            return Interpolate(SystemColors.Control, SystemColors.Window, 0.15f);
        }

        /// <summary>
        /// Gets the fore color to draw the specified push button state
        /// </summary>
        /// <param name="backColor">The back color.</param>
        /// <param name="text">The text.</param>
        /// <param name="state">The state.</param>
        /// <returns>System.Drawing.Color.</returns>
        internal static Color GetPushButtonForeColor(Color backColor, Color text, ThemeState state)
        {
            // Follows the same priority as the back color: d, then b with c, then b or c, then the
            // rest. Each branch builds the color one channel at a time with GetForeComponent, from
            // the same channel of three colors. The d branch blends Window with ControlDark and
            // reads neither parameter.
            if ((state & ThemeState.d) == ThemeState.d)
            {
                Color window = SystemColors.Window;
                Color controlDark = SystemColors.ControlDark;

                int red = GetForeComponent(window.R, controlDark.R, 0, state);
                int green = GetForeComponent(window.G, controlDark.G, 0, state);
                int blue = GetForeComponent(window.B, controlDark.B, 0, state);
                return Color.FromArgb(red, green, blue);
            }

            // The b-with-c branch feeds Window, Highlight and HighlightText into the formula. The
            // checks that follow replace the computed result with a fixed color for two exact
            // combinations of those system colors; every other combination keeps the computed
            // value.
            if ((state & ThemeState.b) == ThemeState.b && ((state & ThemeState.c) == ThemeState.c))
            {
                Color window = SystemColors.Window;
                Color highlight = SystemColors.Highlight;
                Color highlightText = SystemColors.HighlightText;
                int red = GetForeComponent(window.R, highlight.R, highlightText.R, state);
                int green = GetForeComponent(window.G, highlight.G, highlightText.G, state);
                int blue = GetForeComponent(window.B, highlight.B, highlightText.B, state);
                // if window color is white, highlight color is 10,36,106, highlight text color is white, making text of the pressed button white
                if (window.R == 255 && window.G == 255 && window.B == 255)
                {
                    if (highlight.B == 106 && highlight.G == 36 && highlight.R == 10)
                    {
                        if (highlightText.B == 255 && highlightText.G == 255 && highlightText.R == 255)
                        {
                            return Color.FromArgb(255, 255, 255);
                        }
                    }
                    else if (highlight.B == 112 && highlight.G == 160 && highlight.R == 147)
                    {
                        if (highlightText.B == 255 && highlightText.G == 255 && highlightText.R == 255)
                        {
                            return Color.FromArgb(102, 102, 102);
                        }
                    }
                }
                return Color.FromArgb(red, green, blue);
            }
            // b or c alone draws on Window, MenuText and Highlight as the three inputs.
            if ((((state & ThemeState.b) == ThemeState.b) || ((state & ThemeState.c) == ThemeState.c)))
            {
                Color window = SystemColors.Window;
                Color controlText = SystemColors.MenuText;
                Color highlight = SystemColors.Highlight;
                int red = GetForeComponent(window.R, controlText.R, highlight.R, state);
                int green = GetForeComponent(window.G, controlText.G, highlight.G, state);
                int blue = GetForeComponent(window.B, controlText.B, highlight.B, state);
                return Color.FromArgb(red, green, blue);
            }
            {
                // Only this final case reads the parameters, using Window, backColor and text as
                // the three inputs. For a channel with Window 255, backColor 240 and text 0,
                // GetForeComponent's last branch (a state with none of d, b or c) yields 30.
                Color window = SystemColors.Window;
                int red = GetForeComponent(window.R, backColor.R, text.R, state);
                int green = GetForeComponent(window.G, backColor.G, text.G, state);
                int blue = GetForeComponent(window.B, backColor.B, text.B, state);
                return Color.FromArgb(red, green, blue);
            }
        }

        /// <summary>
        /// Returns a weighted average that gives first the weight alpha/255 and second the rest,
        /// rounded half up. For example, Blend(200, 100, 128) = 200 × 0.502 + 100 × 0.498 = 150.2,
        /// returned as 150. With both inputs and alpha all within 0–255 the result stays in range,
        /// so the exception can only fire when an input lies outside those ranges.
        /// </summary>
        private static int Blend(int first, int second, int alpha)
        {
            var num = first * alpha / 255d + second * (1d - alpha / 255d);
            if (num < -0.5 || num > 255.5)
            {
                throw new Exception("Out of range!");
            }
            return (int)(num + 0.5);
        }

        /// <summary>
        /// The locals named dark, bright, red, green and blue each hold the same color channel
        /// taken from three different colors (the first, second and third arguments), not the
        /// channels of one color. A state with d, or an empty state, blends second over first.
        /// States with b and c, or with b or c, run piecewise tests on the three values. A nonzero
        /// state with none of these flags returns 0.
        /// </summary>
        private static int GetBackComponent(int first, int second, int third, ThemeState state)
        {
            int result = 0;
            if ((state & ThemeState.d) == ThemeState.d || state == 0)
            {
                int dark = first;
                int bright = second;
                if (bright > dark + 137)
                {
                    result = Blend(bright, dark, 230);
                }
                else
                {
                    result = Blend(bright, dark, 214);
                }
            }
            else if (((state & ThemeState.b) == ThemeState.b) && ((state & ThemeState.c) == ThemeState.c))
            {
                // flag records whether one of the region tests matched, and a match selects the
                // +35.5 offset formula. Values that match no region use the same slope with a +0.5
                // offset. In both cases, a spread above the threshold switches to an even Blend of
                // second and first; the spread is the sum of the halved-then-squared pairwise
                // differences, times 1.5, compared with 768.
                bool flag = false;
                int red = first;
                int green = second;
                int blue = third;
                double num = ((red - green) * (red - green)) / 4d;
                double num2 = ((red - blue) * (red - blue)) / 4d;
                double num3 = ((blue - green) * (blue - green)) / 4d;
                if (red < 60)
                {
                    if (((-37 * red) - (185 * blue)) + 6845 <= 0 && 0.4588235294117647 * red + 0.65841 * green - 1.1411765 * blue + 1 <= 0)
                    {
                        flag = true;
                        if ((num + num2 + num3) * 1.5 <= 768)
                        {
                            // Adding the fractional .5 before the (int) truncation rounds 0.8706 ×
                            // third + 35 to the nearest integer.
                            result = (int)(0.8705882352941177 * blue + 35.5);
                        }
                        else
                        {
                            result = Blend(green, red, 128);
                        }
                    }
                }
                else
                {
                    if ((3 * red + 16 * blue - 4541) < 0 && 0.4588235294117647 * red + 0.65841 * green - 1.1411765 * blue + 1 > 0)
                    {
                        flag = true;
                        if ((num + num2 + num3) * 1.5 <= 768)
                        {
                            result = (int)(0.8705882352941177 * blue + 35.5);
                        }
                        else
                        {
                            result = Blend(green, red, 128);
                        }
                    }
                }

                if (!flag)
                {
                    if ((num + num2 + num3) * 1.5 <= 768)
                    {
                        result = (int)(0.8705882352941177 * blue + 0.5);
                    }
                    else
                    {
                        result = Blend(green, red, 128);
                    }
                }
            }
            else if ((state & ThemeState.b) == ThemeState.b || (state & ThemeState.c) == ThemeState.c)
            {
                // Has the same structure as the b-with-c branch with different constants. A
                // matched region uses 0.776 × third + 57.5, and an unmatched one uses the same
                // slope plus 0.5. A spread above 1728 switches to Blend(second, first, 77), which
                // gives second a weight of 77/255.
                bool flag = false;
                int red = first;
                int green = second;
                int blue = third;
                double num = ((red - green) * (red - green)) / 4d;
                double num2 = ((red - blue) * (red - blue)) / 4d;
                double num3 = ((blue - green) * (blue - green)) / 4d;
                if (green < 160)
                {
                    if (!(-3.75 * blue + 2.411764705882353 * red + 1.353125 * green + 1 <= 0)
                        || 34 * blue + 7 * red - 1972 < 0)
                    {
                        flag = true;
                        if ((num + num2 + num3) * 1.5 <= 1728)
                        {
                            result = (int)(0.7764705882352941 * blue + 57.5);
                        }
                        else
                        {
                            result = Blend(green, red, 77);
                        }
                    }
                }
                else
                {
                    if (-1.357143 * blue + 1.0026 * red + 0.4857 * green + 1 > 0
                        && -0.505 * blue + 0.075 * red + 100 > 0)
                    {
                        flag = true;
                        if ((num + num2 + num3) * 1.5 <= 1728)
                        {
                            result = (int)(0.7764705882352941 * blue + 57.5);
                        }
                        else
                        {
                            result = Blend(green, red, 77);
                        }
                    }
                }

                if (!flag)
                {
                    if ((num + num2 + num3) * 1.5 <= 1728)
                    {
                        result = (int)(0.7764705882352941 * blue + 0.5);
                    }
                    else
                    {
                        result = Blend(green, red, 77);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one channel of a fore color. As in GetBackComponent, first, second and third are
        /// the same channel taken from three colors. Each branch returns one of a few fixed levels,
        /// or a Blend, chosen by linear tests on those values.
        /// </summary>
        private static int GetForeComponent(int first, int second, int third, ThemeState state)
        {
            int result = 0;
            // Example for the d branch with first 255 and second 160. The first test fails because
            // 255 > 212. The second test fails because 160 − 0.103 × 255 − 140.73 ≈ −7. The result
            // is therefore Blend(160, 255, 230) = 169.
            if ((state & ThemeState.d) == ThemeState.d)
            {
                int dark = first;
                int bright = second;
                if (dark <= 212 && bright + 0.1 * dark - 209 > 0 && bright - 0.07377 * dark - 193.361 > 0)
                {
                    result = 235;
                }
                else if (bright + 0.12222222222222222 * dark - 161 > 0 && bright - 0.10303030303030303 * dark - 140.7273 > 0)
                {
                    result = 142;
                }
                else
                {
                    result = Blend(bright, dark, 230);
                }
            }
            else if (((state & ThemeState.b) == ThemeState.b) && ((state & ThemeState.c) == ThemeState.c))
            {
                // flag is set when one of the four region tests on third and on first + second
                // matches, and that yields 239. Otherwise flag2 marks values past a line in first
                // and second, which yield third when third is below 75 and 120 otherwise. With
                // neither flag, the result is third below 75 and 60 otherwise. For example, first
                // 255, second 0 and third 255 give third ≥ 115 and a sum of 255 < 304, so the
                // result is 239.
                bool flag = false;
                bool flag2 = false;
                int red = first;
                int green = second;
                int blue = third;
                if (blue < 115 && red + green < 230)
                {
                    flag = true;
                    result = 239;
                }
                else if (blue >= 115 && red + green < 304)
                {
                    flag = true;
                    result = 239;
                }
                else if (blue >= 115 && blue < 128 && red + green < (1.9231 * blue + 8.8462))
                {
                    flag = true;
                    result = 239;
                }
                else if (blue >= 128 && blue < 151 && red + green < (2.174 * blue + 150.261))
                {
                    flag = true;
                    result = 239;
                }

                if (!flag && red > (520.844 - 1.4935064935064934 * green))
                {
                    flag2 = true;
                    if (blue < 75)
                    {
                        result = blue;
                    }
                    else
                    {
                        result = 120;
                    }
                }

                if (!flag && !flag2)
                {
                    if (blue < 75)
                    {
                        result = blue;
                    }
                    else
                    {
                        result = 60;
                    }
                }
            }
            else if ((state & ThemeState.b) == ThemeState.b || (state & ThemeState.c) == ThemeState.c)
            {
                // Region tests on second and first, with limits that move with third, yield 220.
                // Failing those, second above 86 together with first above a line in third yields
                // 128. Anything else yields 40.
                bool flag = false;
                bool flag2 = false;
                int red = first;
                int green = second;
                int blue = third;
                if (green < 115 && red < (164 - 0.42353 * blue))
                {
                    flag = true;
                    result = 220;
                }
                else if (green >= 152 && red < (218 - 0.43137254901960786 * blue))
                {
                    flag = true;
                    result = 220;
                }
                else if (green >= 115 && green < 152)
                {
                    // Between second values of 115 and 152, the limit on first is interpolated
                    // linearly. The slope and intercept make the line equal 164 − 0.42353 × third
                    // at 115 and 218 − 0.4314 × third at 152, joining the two outer rules.
                    double slope = (54 - 0.007842549019607847 * blue) / 37;
                    double intercept = (164 - 0.42353 * blue) - 115 * slope;
                    if (red < (slope * green + intercept))
                    {
                        flag = true;
                        result = 220;
                    }
                }

                if (!flag && green > 86 && red > (328.5748 - 0.5748 * blue))
                {
                    flag2 = true;
                    result = 128;
                }

                if (!flag && !flag2)
                {
                    result = 40;
                }
            }
            else
            {
                // In this branch, first selects a table of limits on third and second: first up to
                // 48, first from 248, or an interpolated band in between. Matching any limit
                // yields 220. Otherwise, third above 70 with second above 155 yields 100, and
                // anything else yields 30. For example, first 255, second 240 and third 0 match no
                // limit and third is at most 70, so the result is 30.
                bool flag = false;
                bool flag2 = false;
                int red = first;
                int green = second;
                int blue = third;
                if (red <= 48)
                {
                    if ((blue <= 115 && green < 135) || ((blue > 115) && (blue <= 152) && (blue > (green - 20))) || ((blue > 152) && (green < 172)))
                    {
                        flag = true;
                        result = 220;
                    }
                }
                else if (red >= 248)
                {
                    if ((blue <= 115 && green < 89) || ((blue > 115) && (blue <= 152) && (blue > (0.8605 * green + 38.4186))) || ((blue > 152) && (green < 132)))
                    {
                        flag = true;
                        result = 220;
                    }
                }
                else
                {
                    // In the middle band the limits shift with first. For third between 115 and
                    // 152, the slope and intercept place the limit on second at −0.23 × first +
                    // 146.04 when third is 115.
                    double slope = (35.56 + 0.03 * red) / 37;
                    double intercept = 146.04 - 0.23 * red - 115 * slope;
                    if ((blue <= 115 && green < (-0.23 * red + 146.04)) || ((blue > 115) && (blue <= 152) && (green < (slope * blue + intercept))) || ((blue > 152) && (green < (-0.2 * red + 181.6))))
                    {
                        flag = true;
                        result = 220;
                    }
                }

                if (!flag && blue > 70 && green > 155)
                {
                    flag2 = true;
                    result = 100;
                }

                if (!flag && !flag2)
                {
                    result = 30;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns c2 unchanged when its brightness is at least ratio below that of c1. Otherwise
        /// it returns c2 moved 14% toward black, once, without checking the contrast again.
        /// </summary>
        private static Color EnsureContrast(Color c1, Color c2, float ratio)
        {
            if (c2.GetBrightness() > (c1.GetBrightness() - ratio))
            {
                c2 = Interpolate(c2, Color.Black, 0.14f);
            }

            return c2;
        }

        /// <summary>
        /// Moves each channel of a the fraction ratio of the way toward b. Convert.ToByte rounds
        /// the float to the nearest integer, with halves going to the even value, and throws
        /// OverflowException outside 0–255. A ratio between 0 and 1 on valid channels stays inside
        /// that range. Alpha is dropped, so the result is opaque.
        /// </summary>
        private static Color Interpolate(Color a, Color b, float ratio)
        {
            int aR = a.R;
            int aG = a.G;
            int aB = a.B;

            byte r = System.Convert.ToByte((float)(aR + ((b.R - aR) * ratio)));
            byte g = System.Convert.ToByte((float)(aG + ((b.G - aG) * ratio)));
            byte bb = System.Convert.ToByte((float)(aB + ((b.B - aB) * ratio)));

            return Color.FromArgb(r, g, bb);
        }
    }

    /// <summary>
    /// Draws small arrow glyphs pixel by pixel with one-pixel lines. Each method first picks adj
    /// from bounds.Height: 3 below 8, 2 for 8–11, 1 for 12–14, and 0 from 15 up or for a negative
    /// height. A head then spans 2 × (4 − adj) − 1 rows, so smaller bounds give smaller heads. len
    /// is the glyph's extent along the arrow axis and is used to center it.
    /// </summary>
    private static class ArrowSymbolPainter
    {
        /// <summary>
        /// Draws a four-row blob when bounds are at least 8 by 8, and a single two-pixel line
        /// otherwise. mid is shifted up and left by one so that the four-pixel-wide blob straddles
        /// the center.
        /// </summary>
        public static void DrawDot(Graphics g, Rectangle bounds, Color color)
        {
            int n = 4;
            if (bounds.Width < 8 || bounds.Height < 8)
            {
                n = 1;
            }
            Point mid = new Point(bounds.Left + bounds.Width / 2 - 1, bounds.Top + bounds.Height / 2 - 1);
            using (System.Drawing.Pen pen = new System.Drawing.Pen(color))
            {
                if (n == 4)
                {
                    // The rows span 3, 5, 5 and 3 pixels, because DrawLine with a one-pixel pen
                    // includes both end points; the result is a rounded dot.
                    g.DrawLine(pen, mid.X, mid.Y, mid.X + 2, mid.Y);
                    g.DrawLine(pen, mid.X - 1, mid.Y + 1, mid.X + 3, mid.Y + 1);
                    g.DrawLine(pen, mid.X - 1, mid.Y + 2, mid.X + 3, mid.Y + 2);
                    g.DrawLine(pen, mid.X, mid.Y + 3, mid.X + 2, mid.Y + 3);
                }
                else
                {
                    g.DrawLine(pen, mid.X, mid.Y, mid.X + 1, mid.Y);
                }
            }
        }

        /// <summary>
        /// Draws a filled triangle head with no shaft. Left and Up measure the start from the left
        /// or top edge. Right and Down measure back from Right or Bottom, so their head is mirrored
        /// rather than shifted.
        /// </summary>
        public static void DrawSingleArrow(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 4;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        // Example with height 13 and width 13, pointing Left. adj is 1 and
                        // center.X = Left + (13 − 4 + 1) / 2 = Left + 5. i runs from 0 to 2,
                        // drawing rows Y, Y ± 1 and Y ± 2 from X + 5 + i to X + 8. The tip
                        // therefore sits at X + 5 on the center row, and the head is five rows
                        // tall.
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + 4 - adj, center.Y - i);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - i, center.Y + len - adj);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + i, center.Y + len - adj);
                        }
                        break;
                    case SymbolDirection.Right:
                        // center.X counts back from bounds.Right, and the lines run from the tip
                        // to center.X − 4 + adj, mirroring the Left case.
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - 4 + adj, center.Y - i);
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - 4 + adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Down:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - i, center.Y - 4 + adj);
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + i, center.Y - 4 + adj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a bar across the tip with a head behind it; the head's rows start two pixels past
        /// the bar. Right and Down use len 5 and start the head only one pixel behind the bar.
        /// </summary>
        public static void DrawArrowOverline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 6;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        // The bar runs from center.Y − 3 + adj to center.Y + 4 − adj, which is
                        // eight pixels at adj 0 and two at adj 3. It reaches one pixel further
                        // below the center than above it.
                        g.DrawLine(pen, center.X, center.Y - 3 + adj, center.X, center.Y + 4 - adj);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + 2 + i, center.Y - i, center.X + len - adj, center.Y - i);
                            g.DrawLine(pen, center.X + 2 + i, center.Y + i, center.X + len - adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y, center.X + 4 - adj, center.Y);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + 2 + i, center.X - i, center.Y + len - adj);
                            g.DrawLine(pen, center.X + i, center.Y + 2 + i, center.X + i, center.Y + len - adj);
                        }
                        break;
                    case SymbolDirection.Right:
                        len = 5;
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        g.DrawLine(pen, center.X, center.Y - 3 + adj, center.X, center.Y + 4 - adj);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - 1 - i, center.Y - i, center.X - len + adj, center.Y - i);
                            g.DrawLine(pen, center.X - 1 - i, center.Y + i, center.X - len + adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Down:
                        len = 5;
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y, center.X + 4 - adj, center.Y);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - 1 - i, center.X - i, center.Y - len + adj);
                            g.DrawLine(pen, center.X + i, center.Y - 1 - i, center.X + i, center.Y - len + adj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws two bars followed by a head. The first loop steps i by 2 up to len / 2, which puts
        /// bars at offsets 0 and 2 for len 8, and the head starts at offset 4. Right and Down use
        /// len 7 and draw their two bars explicitly at 0 and −2.
        /// </summary>
        public static void DrawArrowDoubleOverline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 8;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < len / 2; i += 2)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - 3 + adj, center.X + i, center.Y + 4 - adj);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + 4 + i, center.Y - i, center.X + len - adj, center.Y - i);
                            g.DrawLine(pen, center.X + 4 + i, center.Y + i, center.X + len - adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < len / 2; i += 2)
                        {
                            g.DrawLine(pen, center.X - 3 + adj, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + 4 + i, center.X - i, center.Y + len - adj);
                            g.DrawLine(pen, center.X + i, center.Y + 4 + i, center.X + i, center.Y + len - adj);
                        }
                        break;
                    case SymbolDirection.Right:
                        len = 7;
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        g.DrawLine(pen, center.X, center.Y - 3 + adj, center.X, center.Y + 4 - adj);
                        g.DrawLine(pen, center.X - 2, center.Y - 3 + adj, center.X - 2, center.Y + 4 - adj);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - 3 - i, center.Y - i, center.X - len + adj, center.Y - i);
                            g.DrawLine(pen, center.X - 3 - i, center.Y + i, center.X - len + adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Down:
                        len = 7;
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y, center.X + 4 - adj, center.Y);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - 2, center.X + 4 - adj, center.Y - 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - 3 - i, center.X - i, center.Y - len + adj);
                            g.DrawLine(pen, center.X + i, center.Y - 3 - i, center.X + i, center.Y - len + adj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Two adjacent bars at offsets 0 and 1 form a two-pixel-thick bar, and the head starts at
        /// offset 3. Right and Down use len 6 and start their head at −2.
        /// </summary>
        public static void DrawArrowThickOverline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 7;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 2; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - 3 + adj, center.X + i, center.Y + 4 - adj);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + 3 + i, center.Y - i, center.X + len - adj, center.Y - i);
                            g.DrawLine(pen, center.X + 3 + i, center.Y + i, center.X + len - adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 2; i++)
                        {
                            g.DrawLine(pen, center.X - 3 + adj, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + 3 + i, center.X - i, center.Y + len - adj);
                            g.DrawLine(pen, center.X + i, center.Y + 3 + i, center.X + i, center.Y + len - adj);
                        }
                        break;
                    case SymbolDirection.Right:
                        len = 6;
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        g.DrawLine(pen, center.X, center.Y - 3 + adj, center.X, center.Y + 4 - adj);
                        g.DrawLine(pen, center.X - 1, center.Y - 3 + adj, center.X - 1, center.Y + 4 - adj);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - 2 - i, center.Y - i, center.X - len + adj, center.Y - i);
                            g.DrawLine(pen, center.X - 2 - i, center.Y + i, center.X - len + adj, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Down:
                        len = 6;
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y, center.X + 4 - adj, center.Y);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - 1, center.X + 4 - adj, center.Y - 1);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - 2 - i, center.X - i, center.Y - len + adj);
                            g.DrawLine(pen, center.X + i, center.Y - 2 - i, center.X + i, center.Y - len + adj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the head at the tip first, then a single bar at the far end. For Left the bar sits
        /// at X + len − 1 − adj; with len 6 and adj 1 that is X + 4, directly after the head's last
        /// column at X + 3.
        /// </summary>
        public static void DrawArrowUnderline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 6;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + 4 - adj, center.Y - i);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        g.DrawLine(pen, center.X + len - 1 - adj, center.Y - 3 + adj, center.X + len - 1 - adj, center.Y + 4 - adj);
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - i, center.Y + 4 - adj);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + i, center.Y + 4 - adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y + len - 1 - adj, center.X + 4 - adj, center.Y + len - 1 - adj);
                        break;
                    case SymbolDirection.Right:
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - 4 + adj, center.Y - i);
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - 4 + adj, center.Y + i);
                        }
                        g.DrawLine(pen, center.X - len + adj, center.Y - 3 + adj, center.X - len + adj, center.Y + 4 - adj);
                        break;
                    case SymbolDirection.Down:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - i, center.Y - 4 + adj);
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + i, center.Y - 4 + adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - len + adj, center.X + 4 - adj, center.Y - len + adj);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the head followed by two bars two pixels apart. The Left loop puts the bars at len
        /// − 3 − adj and len − 1 − adj, which is X + 4 and X + 6 at adj 1.
        /// </summary>
        public static void DrawArrowDoubleUnderline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 8;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + 4 - adj, center.Y - i);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        for (int i = len - 3; i < len; i += 2)
                        {
                            g.DrawLine(pen, center.X + i - adj, center.Y - 3 + adj, center.X + i - adj, center.Y + 4 - adj);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - i, center.Y + 4 - adj);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + i, center.Y + 4 - adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y + 5 - adj, center.X + 4 - adj, center.Y + 5 - adj);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y + 7 - adj, center.X + 4 - adj, center.Y + 7 - adj);
                        break;
                    case SymbolDirection.Right:
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - 4 + adj, center.Y - i);
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - 4 + adj, center.Y + i);
                        }
                        g.DrawLine(pen, center.X - len + adj, center.Y - 3 + adj, center.X - len + adj, center.Y + 4 - adj);
                        g.DrawLine(pen, center.X - len + 2 + adj, center.Y - 3 + adj, center.X - len + 2 + adj, center.Y + 4 - adj);
                        break;
                    case SymbolDirection.Down:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - i, center.Y - 4 + adj);
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + i, center.Y - 4 + adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - len + adj, center.X + 4 - adj, center.Y - len + adj);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - len + adj + 2, center.X + 4 - adj, center.Y - len + adj + 2);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the head followed by two adjacent bars. For Left they sit at len − 2 − adj and len
        /// − 1 − adj, which is X + 4 and X + 5 at adj 1.
        /// </summary>
        public static void DrawArrowThickUnderline(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 7;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + 4 - adj, center.Y - i);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        for (int i = len - 2; i < len; i += 1)
                        {
                            g.DrawLine(pen, center.X + i - adj, center.Y - 3 + adj, center.X + i - adj, center.Y + 4 - adj);
                        }
                        break;
                    case SymbolDirection.Up:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - i, center.Y + 4 - adj);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + i, center.Y + 4 - adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y + 5 - adj, center.X + 4 - adj, center.Y + 5 - adj);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y + 6 - adj, center.X + 4 - adj, center.Y + 6 - adj);
                        break;
                    case SymbolDirection.Right:
                        center = new Point(bounds.Right - (bounds.Width - len + adj) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - 4 + adj, center.Y - i);
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - 4 + adj, center.Y + i);
                        }
                        g.DrawLine(pen, center.X - len + adj, center.Y - 3 + adj, center.X - len + adj, center.Y + 4 - adj);
                        g.DrawLine(pen, center.X - len + 1 + adj, center.Y - 3 + adj, center.X - len + 1 + adj, center.Y + 4 - adj);
                        break;
                    case SymbolDirection.Down:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - i, center.Y - 4 + adj);
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + i, center.Y - 4 + adj);
                        }
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - len + adj, center.X + 4 - adj, center.Y - len + adj);
                        g.DrawLine(pen, center.X - 3 + adj, center.Y - len + adj + 1, center.X + 4 - adj, center.Y - len + adj + 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws two heads in a row, and the centering subtracts adj twice because both heads
        /// shrink with it. For Left at adj 1 the first head ends at X + 3. The second head's rows
        /// run from X + 3 + i to X + len − 2 = X + 6, so the two heads touch.
        /// </summary>
        public static void DrawDoubleArrow(Graphics g, Rectangle bounds, SymbolDirection direction, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                Point center = Point.Empty;
                int len = 8;
                int adj = 0;
                if (bounds.Height >= 12 && bounds.Height < 15) // normal
                {
                    adj = 1;
                }
                else if (bounds.Height >= 8 && bounds.Height < 12) // medium
                {
                    adj = 2;
                }
                else if (bounds.Height >= 0 && bounds.Height < 8) // small
                {
                    adj = 3;
                }
                switch (direction)
                {
                    case SymbolDirection.Left:
                        center = new Point(bounds.Left + (bounds.Width - len + adj * 2) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + 4 - adj, center.Y - i);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + 4 - adj, center.Y + i);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X + 4 + i - adj, center.Y - i, center.X + len - adj * 2, center.Y - i);
                            g.DrawLine(pen, center.X + 4 + i - adj, center.Y + i, center.X + len - adj * 2, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Up:

                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Top + (bounds.Height - len + adj * 2) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - i, center.Y + 4 - adj);
                            g.DrawLine(pen, center.X + i, center.Y + i, center.X + i, center.Y + 4 - adj);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y + 4 + i - adj, center.X - i, center.Y + len - adj * 2);
                            g.DrawLine(pen, center.X + i, center.Y + 4 + i - adj, center.X + i, center.Y + len - adj * 2);
                        }
                        break;
                    case SymbolDirection.Right:
                        center = new Point(bounds.Right - (bounds.Width - len + adj * 2) / 2, bounds.Top + bounds.Height / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - 4 + adj, center.Y - i);
                            g.DrawLine(pen, center.X - i, center.Y + i, center.X - 4 + adj, center.Y + i);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - 4 - i + adj, center.Y - i, center.X - len + adj * 2, center.Y - i);
                            g.DrawLine(pen, center.X - 4 - i + adj, center.Y + i, center.X - len + adj * 2, center.Y + i);
                        }
                        break;
                    case SymbolDirection.Down:
                        center = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - (bounds.Height - len + adj * 2) / 2);
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - i, center.X - i, center.Y - 4 + adj);
                            g.DrawLine(pen, center.X + i, center.Y - i, center.X + i, center.Y - 4 + adj);
                        }
                        for (int i = 0; i < 4 - adj; i++)
                        {
                            g.DrawLine(pen, center.X - i, center.Y - 4 - i + adj, center.X - i, center.Y - len + adj * 2);
                            g.DrawLine(pen, center.X + i, center.Y - 4 - i + adj, center.X + i, center.Y - len + adj * 2);
                        }
                        break;
                }
            }
        }
    }
}
