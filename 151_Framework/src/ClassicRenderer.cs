/*
 * Paints a classic, bevelled look for themed UI elements with GDI+ and Windows Forms ControlPaint,
 * taking its colors from a ColorScheme fixed at construction. Draw checks the element's runtime
 * type and hands it to a protected virtual method per element kind, so a subclass can restyle
 * single parts. GetEdgesSize and GetPreferredSize report frame thickness and fixed glyph sizes for
 * layout. The drop-down, spin and scroll-arrow buttons draw a command-button frame first, then a
 * triangle symbol in the area left inside it. Static helpers build progress chunk regions, dither
 * brushes, check marks and radio glyphs, and need no instance.
 */
using AffineMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;
using System.Windows.Forms;
using System.Drawing;
using System.Security;
using System.Drawing.Drawing2D;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Drawing.Themes;

/// <summary>
/// Every color comes from ColorScheme or SystemColors, so one instance gives the same look wherever
/// it is used.
/// </summary>
internal class ClassicRenderer : ControlTheme
{
    /// <summary>
    /// Set only in the constructors and read through the ColorScheme property, so the colors cannot
    /// change after construction.
    /// </summary>
    private ColorScheme _colorScheme;

    public ClassicRenderer()
        : base()
    {
        // The public constructor always uses the system scheme; subclasses pick other colors
        // through the protected constructor.
        _colorScheme = ColorScheme.System;
    }

    protected ClassicRenderer(ColorScheme colorScheme)
    {
        // A null scheme falls back to ColorScheme.System, so ColorScheme is never null after
        // construction.
        _colorScheme = colorScheme ?? ColorScheme.System;
    }

    public ColorScheme ColorScheme
    {
        get { return _colorScheme; }
    }

    /// <summary>
    /// Always true here, so the IsSupported guards in the methods below only take effect in a
    /// subclass that overrides this to return false.
    /// </summary>
    public override bool IsSupported
    {
        get { return true; }
    }

    /// <summary>
    /// Returns the border thickness a caller deflates the bounds by to get the content area; the
    /// bounds argument is not used. Push and check buttons report 4 pixels, the largest frame
    /// DrawPushButton paints (default outline plus two bevel rings plus one spare pixel). Headers,
    /// progress bars and borders report 2; every other type, and an unsupported theme, reports
    /// Padding.Empty.
    /// </summary>
    public override Padding GetEdgesSize(RenderElement element, Rectangle bounds)
    {
        if (!IsSupported)
            return Padding.Empty;

        if (element is PushButtonElement)
        {
            return new Padding(4);
        }
        else if (element is CheckButtonElement)
        {
            return new Padding(4);
        }
        else if (element is HeaderElement)
        {
            return new Padding(2);
        }
        else if (element is ProgressBarElement)
        {
            return new Padding(2);
        }
        else if (element is BorderElement)
        {
            return new Padding(2);
        }
        else
            return Padding.Empty;
    }

    /// <summary>
    /// Check boxes and radio buttons get a fixed glyph size of 13×13 and 12×12 pixels, scaled by
    /// DpiScaler for the current DPI. Every other element keeps proposedSize unchanged.
    /// </summary>
    public override Size GetPreferredSize(RenderElement element, Size proposedSize)
    {
        if (!IsSupported)
            return proposedSize;

        if (element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            return DpiScaler.Scale(new Size(13, 13));
        }
        else if (element is RadioButtonElement)
        {
            return DpiScaler.Scale(new Size(12, 12));
        }
        return proposedSize;
    }

    /// <summary>
    /// The first matching type test wins, so if one element class derives from another, the more
    /// specific test must come first. Invalid bounds, an unsupported theme or an unmatched element
    /// type draw nothing.
    /// </summary>
    public override void Draw(Graphics graphics, RenderElement element, Rectangle bounds)
    {
        if (!IsSupported || !BoundsHelper.IsValidBounds(bounds))
            return;

        if (element is SymbolElement)
            DrawSymbol(graphics, element as SymbolElement, bounds);
        else if (element is PushButtonElement)
            DrawPushButton(graphics, element as PushButtonElement, bounds);
        else if (element is CheckButtonElement)
            DrawCheckButton(graphics, element as CheckButtonElement, bounds);
        else if (element is HeaderElement)
            DrawHeader(graphics, element as HeaderElement, bounds);
        else if (element is HeaderElement.HeaderSortArrowElement)
            DrawHeaderSortArrow(graphics, element as HeaderElement.HeaderSortArrowElement, bounds);
        else if (element is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
            DrawCheckBox(graphics, element as GrapeCity.Framework.Drawing.Themes.CheckBoxElement, bounds);
        else if (element is RadioButtonElement)
            DrawRadioButton(graphics, element as RadioButtonElement, bounds);
        else if (element is ScrollBarElement.ScrollBarArrowButton)
            DrawScrollBarArrowButton(graphics, element as ScrollBarElement.ScrollBarArrowButton, bounds);
        else if (element is ScrollBarElement.ScrollBarThumbButton)
            DrawScrollBarThumbButton(graphics, element as ScrollBarElement.ScrollBarThumbButton, bounds);
        else if (element is ScrollBarElement.ScrollBarGripper)
            DrawScrollBarGripper(graphics, element as ScrollBarElement.ScrollBarGripper, bounds);
        else if (element is ScrollBarElement.ScrollBarLowerTrack)
            DrawScrollBarLowerTrack(graphics, element as ScrollBarElement.ScrollBarLowerTrack, bounds);
        else if (element is ScrollBarElement.ScrollBarUpperTrack)
            DrawScrollBarUpperTrack(graphics, element as ScrollBarElement.ScrollBarUpperTrack, bounds);
        else if (element is ProgressBarElement)
            DrawProgressBar(graphics, element as ProgressBarElement, bounds);
        else if (element is ProgressBarElement.ProgressBarChunkElement)
            DrawProgressBarChunk(graphics, element as ProgressBarElement.ProgressBarChunkElement, bounds);
        else if (element is StatusBarElement)
            DrawStatusBar(graphics, element as StatusBarElement, bounds);
        else if (element is StatusBarElement.StatusBarPaneElement)
            DrawStatusBarPane(graphics, element as StatusBarElement.StatusBarPaneElement, bounds);
        else if (element is StatusBarElement.StatusBarGripperElement)
            DrawStatusBarGripper(graphics, element as StatusBarElement.StatusBarGripperElement, bounds);
        else if (element is StatusBarElement.StatusBarGripperPaneElement)
            DrawStatusBarGripperPane(graphics, element as StatusBarElement.StatusBarGripperPaneElement, bounds);
        else if (element is CommandButtonElement)
            DrawCommandButton(graphics, element as CommandButtonElement, bounds);
        else if (element is SpinButton2.SpinButtonElement)
            DrawSpinButton(graphics, element as SpinButton2.SpinButtonElement, bounds);
        else if (element is DropDownButtonElement)
            DrawDropDownButton(graphics, element as DropDownButtonElement, bounds);
        else if (element is CaptionButtonElement)
            DrawCaptionButton(graphics, element as CaptionButtonElement, bounds);
        else if (element is BorderElement)
            DrawBorder(graphics, element as BorderElement, bounds);
    }

    /// <summary>
    /// Only Unchecked, Checked and Indeterminate are drawn; any other value returns without
    /// painting.
    /// </summary>
    protected virtual void DrawCheckButton(Graphics graphics, CheckButtonElement element, Rectangle bounds)
    {
        var checkState = element.CheckState;
        switch (checkState)
        {
            default:
                return;
            case CheckState.Unchecked:
            case CheckState.Checked:
                var state = element.State;
                // An unchecked, unpressed button looks like a raised push button. Its Normal state
                // is hard-coded, so hot or disabled flags do not change that look.
                if (checkState == CheckState.Unchecked && (state & ThemeState.Pressed) != ThemeState.Pressed)
                {
                    DrawPushButton(graphics, new PushButtonElement(ThemeState.Normal, false), bounds);
                    break;
                }
                // A checked button, or an unchecked one held down, is drawn flat: background fill
                // plus a one-pixel Shade outline.
                BoundsHelper.FillRectangle(graphics, ColorScheme.Background, bounds);
                // DrawRectangle strokes one pixel past the right and bottom edges. Shrinking by
                // one keeps the outline inside the bounds. bounds is a struct copy, so the
                // caller's rectangle is unchanged.
                bounds.Width--;
                bounds.Height--;
                using (var pen = new Pen(ColorScheme.Shade))
                    graphics.DrawRectangle(pen, bounds);
                break;
            case CheckState.Indeterminate:
                // The indeterminate look tiles a 2×2 Light/Background checkerboard from
                // CreateDitherBrush; the using disposes the brush that method returns.
                using (var dither = CreateDitherBrush(ColorScheme.Light, ColorScheme.Background))
                    graphics.FillRectangle(dither, bounds);
                bounds.Width--;
                bounds.Height--;
                using (var pen = new Pen(ColorScheme.Shade))
                    graphics.DrawRectangle(pen, bounds);
                break;
        }
    }

    protected virtual void DrawBorder(Graphics graphics, BorderElement element, Rectangle bounds)
    {
        // Every border element gets the same sunken 3D frame from ControlPaint; the element's own
        // properties are not read.
        ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.Sunken);
    }

    protected virtual void DrawDropDownButton(Graphics graphics, DropDownButtonElement element, Rectangle bounds)
    {
        // The state is normalized once here and used for the frame, the press offset and the
        // disabled color alike.
        var state = ControlTheme.NormalizeThemeState(element.State);
        DrawCommandButton(graphics, new CommandButtonElement(state), bounds);
        // Content area is whatever GetEdgesSize reports for a command button, so changing that
        // mapping moves the arrow.
        bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(state), bounds));
        // A pressed button moves its arrow one pixel right and down, so the glyph looks pushed in
        // with the frame.
        if ((state & ThemeState.Pressed) == ThemeState.Pressed)
            bounds.Offset(1, 1);

        var disabled = (state & ThemeState.Disabled) == ThemeState.Disabled;
        bounds = AlignmentHelper.DeflateRectangle(bounds, element.Padding);
        // The element's direction is cast to SymbolDirection by numeric value, so both enums must
        // keep matching values.
        SymbolPainter.Draw(graphics, bounds, SymbolType.Triangle, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
    }

    protected virtual void DrawCaptionButton(Graphics graphics, CaptionButtonElement element, Rectangle bounds)
    {
        // Disabled and pressed flags pass through ToWindowsState; other flags are lost.
        ControlPaint.DrawCaptionButton(graphics, bounds, element.ButtonType, ToWindowsState(element.State));
    }

    /// <summary>
    /// Draws nested one-pixel rings, each Inflate(-1,-1) taking 2 from width and height, then fills
    /// the center. A 20×20 button has rings at 20×20 and 18×18 and a 16×16 fill. Once the shrinking
    /// rectangle fails IsValidBounds, the rest is skipped.
    /// </summary>
    protected virtual void DrawCommandButton(Graphics graphics, CommandButtonElement element, Rectangle bounds)
    {
        var state = ControlTheme.NormalizeThemeState(element.State);
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        // Only a state that normalizes to exactly Pressed gets the flat Shade/Background look; any
        // other value gets the raised double bevel.
        if (state == ThemeState.Pressed)
        {
            BoundsHelper.DrawBorder(graphics, ColorScheme.Shade, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
            BoundsHelper.DrawBorder(graphics, ColorScheme.Background, bounds);
        }
        else
        {
            // Unlike DrawPushButton, the outer bevel uses Background rather than Light as its
            // first color.
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.DarkShade, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.Shade, bounds);
        }

        bounds.Inflate(-1, -1);
        if (!BoundsHelper.IsValidBounds(bounds))
            return;
        BoundsHelper.FillRectangle(graphics, ColorScheme.Background, bounds);
    }

    /// <summary>
    /// Same layering as DrawCommandButton, but a default or pressed button first gets an extra
    /// Foreground outline. A pressed button can have up to three rings before the fill, which is
    /// why GetEdgesSize reports 4 for push buttons.
    /// </summary>
    protected virtual void DrawPushButton(Graphics graphics, PushButtonElement element, Rectangle bounds)
    {
        var state = ControlTheme.NormalizeThemeState(element.State);
        if (!BoundsHelper.IsValidBounds(bounds))
            return;

        // A default button keeps this dark outline in every state, so it stays marked as the
        // default even when not pressed.
        if (element.IsDefault || state == ThemeState.Pressed)
        {
            BoundsHelper.DrawBorder(graphics, ColorScheme.Foreground, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
        }

        // Pressing swaps the raised bevel for flat Shade and Background rings, matching the
        // command-button pressed look.
        if (state == ThemeState.Pressed)
        {
            BoundsHelper.DrawBorder(graphics, ColorScheme.Shade, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
            BoundsHelper.DrawBorder(graphics, ColorScheme.Background, bounds);
        }
        else
        {
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.DarkShade, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.Shade, bounds);
        }

        bounds.Inflate(-1, -1);
        if (!BoundsHelper.IsValidBounds(bounds))
            return;
        BoundsHelper.FillRectangle(graphics, ColorScheme.Background, bounds);
    }

    /// <summary>
    /// The background is filled first and the borders drawn on top, so the frame is never covered
    /// by the fill.
    /// </summary>
    protected virtual void DrawHeader(Graphics graphics, HeaderElement element, Rectangle bounds)
    {
        var state = ControlTheme.NormalizeThemeState(element.State);
        BoundsHelper.FillRectangle(graphics, ColorScheme.Background, bounds);

        // A pressed header gets a single Shade outline with no inset; otherwise two bevel rings
        // are drawn inward.
        if (state == ThemeState.Pressed)
        {
            BoundsHelper.DrawBorder(graphics, ColorScheme.Shade, bounds);
        }
        else
        {
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Light, ColorScheme.DarkShade, bounds);
            bounds.Inflate(-1, -1);
            if (!BoundsHelper.IsValidBounds(bounds))
                return;
            BoundsHelper.DrawBorder3D(graphics, ColorScheme.Background, ColorScheme.Shade, bounds);
        }
    }

    protected virtual void DrawHeaderSortArrow(Graphics graphics, HeaderElement.HeaderSortArrowElement element, Rectangle bounds)
    {
        // Sort arrows go through DrawSymbol, so they follow its color rules (disabled color,
        // explicit element color). The direction enum is cast by numeric value.
        DrawSymbol(graphics, new SymbolElement(element.State, SymbolType.Triangle, (SymbolDirection)element.Direction), bounds);
    }

    /// <summary>
    /// Maps only the Disabled and Pressed flags to ControlPaint flags; both set gives
    /// Inactive|Pushed, and hot or other flags yield Normal.
    /// </summary>
    private ButtonState ToWindowsState(ThemeState state)
    {
        var ret = ButtonState.Normal;
        if ((state & ThemeState.Disabled) != 0)
            ret |= ButtonState.Inactive;
        if ((state & ThemeState.Pressed) != 0)
            ret |= ButtonState.Pushed;
        return ret;
    }

    protected virtual void DrawCheckBox(Graphics graphics, GrapeCity.Framework.Drawing.Themes.CheckBoxElement element, Rectangle bounds)
    {
        if (element.CheckState == CheckState.Indeterminate)
        {
            // ControlPaint's mixed check box is given Checked as well, so the indeterminate mark
            // is drawn.
            ControlPaint.DrawMixedCheckBox(graphics, bounds, ToWindowsState(element.State) | ButtonState.Checked);
        }
        else if (element.CheckState == CheckState.Checked)
        {
            // Checked and unchecked differ only in the Checked flag added to the mapped state.
            ControlPaint.DrawCheckBox(graphics, bounds, ToWindowsState(element.State) | ButtonState.Checked);
        }
        else
        {
            ControlPaint.DrawCheckBox(graphics, bounds, ToWindowsState(element.State));
        }
    }

    protected virtual void DrawRadioButton(Graphics graphics, RadioButtonElement element, Rectangle bounds)
    {
        var state = ToWindowsState(element.State);
        // The Checked flag is added after mapping, since ToWindowsState knows only disabled and
        // pressed.
        if (element.Checked)
            state |= ButtonState.Checked;
        ControlPaint.DrawRadioButton(graphics, bounds, state);
    }

    protected virtual void DrawScrollBarArrowButton(Graphics graphics, ScrollBarElement.ScrollBarArrowButton element, Rectangle bounds)
    {
        // The raw state goes to the frame, which normalizes it itself. Unlike the drop-down and
        // spin buttons, the arrow is not moved when pressed and element padding is not applied.
        DrawCommandButton(graphics, new CommandButtonElement(element.State), bounds);
        bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(element.State), bounds));
        var disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;
        SymbolPainter.Draw(graphics, bounds, SymbolType.Triangle, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
    }

    protected virtual void DrawScrollBarThumbButton(Graphics graphics, ScrollBarElement.ScrollBarThumbButton element, Rectangle bounds)
    {
        // Only a state exactly equal to Disabled keeps the disabled frame; any other combination,
        // pressed included, is drawn as Normal, so the thumb never looks pushed in.
        if (element.State == ThemeState.Disabled)
        {
            DrawCommandButton(graphics, new CommandButtonElement(ThemeState.Disabled), bounds);
        }
        else
        {
            DrawCommandButton(graphics, new CommandButtonElement(ThemeState.Normal), bounds);
        }
    }

    /// <summary>
    /// Scroll bar grippers draw nothing in this renderer; a subclass can override to paint one.
    /// </summary>
    protected virtual void DrawScrollBarGripper(Graphics graphics, ScrollBarElement.ScrollBarGripper element, Rectangle bounds)
    {
    }

    protected virtual void DrawScrollBarLowerTrack(Graphics graphics, ScrollBarElement.ScrollBarLowerTrack element, Rectangle bounds)
    {
        // Both track halves share DrawScrollBarInnerTrack, so the areas above and below the thumb
        // look the same.
        DrawScrollBarInnerTrack(graphics, element.State, bounds);
    }

    protected virtual void DrawScrollBarUpperTrack(Graphics graphics, ScrollBarElement.ScrollBarUpperTrack element, Rectangle bounds)
    {
        DrawScrollBarInnerTrack(graphics, element.State, bounds);
    }

    /// <summary>
    /// Fills the track with a 50% checkerboard hatch. Normal and disabled states mix Background
    /// with white; any other normalized state (e.g. pressed) mixes the system ControlDarkDark with
    /// a darkened Shade.
    /// </summary>
    private void DrawScrollBarInnerTrack(Graphics graphics, ThemeState state, Rectangle bounds)
    {
        state = ControlTheme.NormalizeThemeState(state);
        Color backColor1;
        Color backColor2;
        if (state == ThemeState.Normal || state == ThemeState.Disabled)
        {
            backColor1 = ColorScheme.Background;
            backColor2 = Color.White;
        }
        else
        {
            backColor1 = SystemColors.ControlDarkDark;
            backColor2 = ControlPaint.Dark(ColorScheme.Shade);
        }
        using (var brush = new HatchBrush(HatchStyle.Percent50, backColor1, backColor2))
        {
            graphics.FillRectangle(brush, bounds);
        }
    }

    protected virtual void DrawProgressBar(Graphics graphics, ProgressBarElement element, Rectangle bounds)
    {
        // Both orientations draw the same one-pixel sunken bevel; an orientation value outside
        // these two draws nothing.
        switch (element.Orientation)
        {
            case ProgressBarOrientation.Horizontal:
                BoundsHelper.DrawBevel(graphics, SystemColors.ControlDark, SystemColors.ControlLightLight, bounds, 1);
                break;
            case ProgressBarOrientation.Vertical:
                BoundsHelper.DrawBevel(graphics, SystemColors.ControlDark, SystemColors.ControlLightLight, bounds, 1);
                break;
        }
    }

    protected virtual void DrawProgressBarChunk(Graphics graphics, ProgressBarElement.ProgressBarChunkElement element, Rectangle bounds)
    {
        // Instances use the system highlight color; the static overload lets callers pass any
        // chunk color.
        DrawProgressBarChunk(graphics, element, bounds, SystemColors.Highlight);
    }

    /// <summary>
    /// GetProgressBarChunkRegion supplies the area to paint: one rectangle for continuous style or
    /// a union of chunks for blocks.
    /// </summary>
    public static void DrawProgressBarChunk(Graphics graphics, ProgressBarElement.ProgressBarChunkElement element, Rectangle bounds, Color foreColor)
    {
        var region = GetProgressBarChunkRegion(element, bounds);
        // GetNearestColor snaps the color to one the target device can show before filling.
        using (var brush = new SolidBrush(graphics.GetNearestColor(foreColor)))
        {
            graphics.FillRegion(brush, region);
        }
    }

    protected virtual void DrawStatusBar(Graphics graphics, StatusBarElement element, Rectangle bounds)
    {
        // The status bar background is a plain fill; panes and gripper are drawn as separate
        // elements on top.
        BoundsHelper.FillRectangle(graphics, ColorScheme.Background, bounds);
    }

    protected virtual void DrawStatusBarPane(Graphics graphics, StatusBarElement.StatusBarPaneElement element, Rectangle bounds)
    {
        // Shade is passed first and Light second, the reverse of the raised buttons, giving the
        // pane a sunken look.
        BoundsHelper.DrawBorder3D(graphics, ColorScheme.Shade, ColorScheme.Light, bounds);
    }

    protected virtual void DrawStatusBarGripper(Graphics graphics, StatusBarElement.StatusBarGripperElement element, Rectangle bounds)
    {
        // The size grip uses the scheme background color so it matches the status bar fill.
        ControlPaint.DrawSizeGrip(graphics, ColorScheme.Background, bounds);
    }

    /// <summary>
    /// Gripper panes draw nothing here; only the gripper itself is painted.
    /// </summary>
    protected virtual void DrawStatusBarGripperPane(Graphics graphics, StatusBarElement.StatusBarGripperPaneElement element, Rectangle bounds)
    {
    }

    /// <summary>
    /// Color order: an explicit element color wins over the disabled color, which wins over the
    /// foreground color. The last argument to SymbolPainter is always false here, unlike the button
    /// glyph methods, which pass their disabled flag.
    /// </summary>
    protected virtual void DrawSymbol(Graphics graphics, SymbolElement element, Rectangle bounds)
    {
        var state = ControlTheme.NormalizeThemeState(element.State);
        var color = ColorScheme.Foreground;
        if (state == ThemeState.Disabled)
            color = ColorScheme.DisabledForeground;
        if (!element.Color.IsEmpty)
            color = element.Color;
        SymbolPainter.Draw(graphics, bounds, element.Symbol, element.Direction, color, false);
    }

    protected virtual void DrawSpinButton(Graphics graphics, SpinButton2.SpinButtonElement element, Rectangle bounds)
    {
        // The frame and the content area both follow the element state; the element padding then
        // insets the arrow further.
        DrawCommandButton(graphics, new CommandButtonElement(element.State), bounds);
        bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(element.State), bounds));
        bounds = AlignmentHelper.DeflateRectangle(bounds, element.Padding);
        // The pressed offset comes after both deflations; shifting by one pixel moves the glyph
        // and does not change its size.
        if ((element.State & ThemeState.Pressed) == ThemeState.Pressed)
            bounds.Offset(1, 1);
        var disabled = (element.State & ThemeState.Disabled) == ThemeState.Disabled;
        SymbolPainter.Draw(graphics, bounds, SymbolType.Triangle, (SymbolDirection)element.Direction, disabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, disabled);
    }

    public static void DrawCheckedMark(Graphics g, AlignedRectangle point, Color color)
    {
        // The default thickness is derived from the mark size and truncated to an int: a size of
        // 14 gives (int)6.006 = 6.
        DrawCheckedMark(g, point, color, (int)(point.Size * 0.429f));
    }

    /// <summary>
    /// Draws a check mark from stacked one-pixel lines. Start is the bottom vertex (X+thickness,
    /// Y+size). Each pass draws a short stroke up-left of thickness−1 pixels and a long stroke
    /// up-right of size−thickness pixels, then moves the vertex up one pixel. With X=Y=0, size 14
    /// and thickness 6, the first vertex is (6,14), the short stroke ends at (1,9) and the long one
    /// at (14,6). The last of the six passes starts at (6,9).
    /// </summary>
    public static void DrawCheckedMark(Graphics g, AlignedRectangle point, Color color, int thickness)
    {
        // A zero or negative thickness or size draws nothing, so callers may pass very small
        // boxes.
        if (thickness <= 0 || point.Size <= 0)
            return;

        // At 144 DPI or more the whole mark is shifted one pixel right and down.
        if (DpiScaler.DeviceDpiX >= 144.0f)
            point.Offset(1, 1);

        int x = point.X;
        int y = point.Y;
        int size = point.Size;
        int t = thickness;

        using (var pen = new Pen(color))
        {
            y += size;
            x += thickness;
            while (t > 0)
            {
                g.DrawLine(pen, x, y, x - thickness + 1, y - thickness + 1); // short
                g.DrawLine(pen, x, y, x + (size - thickness), y - (size - thickness)); // long
                t--;
                y--;
            }
        }
    }

    public static void DrawMixedMark(Graphics g, AlignedRectangle point, Color color)
    {
        // The mixed mark fills the whole aligned rectangle with one color.
        BoundsHelper.FillRectangle(g, color, (Rectangle)point);
    }

    /// <summary>
    /// Draws a radio button as single-character glyphs of one symbol font, all printed at the same
    /// location. Each later glyph paints over the earlier ones in its own scheme color, and the
    /// check glyph is added only when check is true. The font size is point.Size×0.75 divided by
    /// DeviceDpiX/96: a 24-pixel box at 192 DPI gives 24×0.75/192×96 = 9.
    /// </summary>
    public static void DrawRadio(Graphics g, AlignedRectangle point, bool check, ColorScheme scheme, Color checkColor)
    {
        using (var font = new GdiFont("Marlett", point.Size * 0.75f / DpiScaler.DeviceDpiX * 96f))
        using (var graphics = DeviceGraphics.FromGdiplusGraphics(g))
        {
            // The font, text alignment, background mode and text color are saved before drawing
            // and restored at the end, so the device context is left as it was found.
            var oldFont = graphics.DeviceContext.SelectObject(font.Handle);
            var oldTextAlign = graphics.DeviceContext.SetTextAlign(TextAlignment2.Default);
            // Transparent background mode keeps each glyph's cell from erasing the layers drawn
            // before it.
            var oldBackgroundMode = graphics.DeviceContext.SetBackgroundMode(TextBackgroundMode.Transparent);
            var oldColor = graphics.DeviceContext.ForegroundColor;

            graphics.DeviceContext.ForegroundColor = scheme.Shade;
            graphics.DeviceContext.TextOut("j", point.Location);

            graphics.DeviceContext.ForegroundColor = scheme.Light;
            graphics.DeviceContext.TextOut("k", point.Location);

            graphics.DeviceContext.ForegroundColor = checkColor;
            graphics.DeviceContext.TextOut("n", point.Location);

            graphics.DeviceContext.ForegroundColor = scheme.DarkShade;
            graphics.DeviceContext.TextOut("l", point.Location);

            graphics.DeviceContext.ForegroundColor = scheme.DimLight;
            graphics.DeviceContext.TextOut("m", point.Location);

            if (check)
            {
                graphics.DeviceContext.ForegroundColor = scheme.Foreground;
                graphics.DeviceContext.TextOut("i", point.Location);
            }
            // The transform is reset before the saved device-context settings are put back.
            graphics.Transform = new AffineMatrix();

            graphics.DeviceContext.ForegroundColor = oldColor;
            graphics.DeviceContext.BackgroundMode = oldBackgroundMode;
            graphics.DeviceContext.TextAlign = oldTextAlign;
            graphics.DeviceContext.SelectObject(oldFont);
        }
    }

    /// <summary>
    /// Draws only the single check glyph in the given color. Unlike DrawRadio, the font size here
    /// is point.Size×0.75 with no DPI division.
    /// </summary>
    public static void DrawRadioMark(Graphics g, AlignedRectangle point, Color color)
    {
        using (var font = new GdiFont("Marlett", point.Size * 0.75f))
        using (var graphics = DeviceGraphics.FromGdiplusGraphics(g))
        {
            // Same save-and-restore pattern as DrawRadio, so the caller's device context keeps its
            // font, alignment, mode and color.
            var oldFont = graphics.DeviceContext.SelectObject(font.Handle);
            var oldTextAlign = graphics.DeviceContext.SetTextAlign(TextAlignment2.Default);
            var oldBackgroundMode = graphics.DeviceContext.SetBackgroundMode(TextBackgroundMode.Transparent);
            var oldColor = graphics.DeviceContext.ForegroundColor;

            graphics.DeviceContext.ForegroundColor = color;
            graphics.DeviceContext.TextOut("i", point.Location);
            graphics.Transform = new AffineMatrix();

            graphics.DeviceContext.ForegroundColor = oldColor;
            graphics.DeviceContext.BackgroundMode = oldBackgroundMode;
            graphics.DeviceContext.TextAlign = oldTextAlign;
            graphics.DeviceContext.SelectObject(oldFont);
        }
    }

    /// <summary>
    /// Returns the area a progress chunk covers; the caller receives a new Region.
    /// </summary>
    public static Region GetProgressBarChunkRegion(ProgressBarElement.ProgressBarChunkElement element,
        Rectangle bounds)
    {
        // Invalid bounds give an empty region at the bounds location rather than null.
        if (!BoundsHelper.IsValidBounds(bounds))
            return new Region(new Rectangle(bounds.Location, Size.Empty));
        if (element.Style == ProgressBarElement.ProgressBarChunkStyle.Continuous)
            return new Region(bounds);

        // Left and Right directions lay chunks out horizontally; any other direction lays them out
        // vertically.
        var horizontal = element.Direction == ArrowDirection.Left || element.Direction == ArrowDirection.Right;
        int chunkSize;
        int chunkSpace;

        // In automatic mode a chunk is two thirds of the bar's thickness with 2 pixels between
        // chunks; otherwise the element supplies both values.
        if (element.SizeMode == ProgressBarChunkSizeMode.Automatic)
        {
            chunkSize = horizontal ? bounds.Height * 2 / 3 : bounds.Width * 2 / 3;
            chunkSpace = 2;
        }
        else
        {
            chunkSize = element.ChunkSize;
            chunkSpace = element.ChunkSpaceSize;
        }

        var totalValueWidth = horizontal ? bounds.Width : bounds.Height;

        // Chunk count is the length divided by the chunk pitch, rounded up. For a horizontal
        // 100×15 bar: size 10, pitch 12, 100/12 = 8 remainder 4, giving 9 chunks.
        var chunkCount = totalValueWidth / (chunkSize + chunkSpace);
        if (chunkCount >= 0)
        {
            if (totalValueWidth % (chunkSize + chunkSpace) > 0)
                chunkCount = chunkCount + 1;

            var chunkRectangles = new Rectangle[chunkCount];
            var chunkSizes = horizontal ? new Size(chunkSize, bounds.Height) : new Size(bounds.Width, chunkSize);

            // Chunks are laid out from the bounds origin one pitch apart, so in the example they
            // start at x = 0, 12, …, 96. The last spans 96–106 and runs 6 pixels past the right
            // edge.
            var chunkBounds = new Rectangle(bounds.Location, chunkSizes);
            chunkRectangles[0] = chunkBounds;
            for (var index = 1; index < chunkCount; index++)
            {
                var loc = chunkBounds.Location;
                if (horizontal) loc.Offset(chunkSize + chunkSpace, 0);
                else loc.Offset(0, chunkSize + chunkSpace);
                chunkBounds.Location = loc;
                chunkRectangles[index] = chunkBounds;
            }

            // For Left, every chunk shifts back by the overshoot so the last chunk ends flush with
            // bounds.Right. In the example each X drops by 6, and the first chunk then starts 6
            // pixels left of the bounds.
            if (element.Direction == ArrowDirection.Left)
            {
                var adjustOffset = chunkRectangles[chunkCount - 1].Right - bounds.Right;
                for (var index = 0; index < chunkCount; index++)
                {
                    chunkRectangles[index].X -= adjustOffset;
                }
            }
            else if (element.Direction == ArrowDirection.Up)
            {
                var adjustOffset = chunkRectangles[chunkCount - 1].Bottom - bounds.Bottom;
                for (var index = 0; index < chunkCount; index++)
                {
                    chunkRectangles[index].Y -= adjustOffset;
                }
            }

            // The region is the union of all chunk rectangles, so the gaps between chunks stay
            // unpainted.
            var region = new Region(chunkRectangles[0]);
            for (var index = 1; index < chunkCount; index++)
            {
                region.Union(chunkRectangles[index]);
            }

            return region;
        }
        else
        {
            return new Region(bounds);
        }
    }
    /// <summary>
    /// Builds a 2×2 checkerboard: color1 at (0,0) and (1,1), color2 at (0,1) and (1,0). Tiled by
    /// the TextureBrush, it gives an alternating-pixel dither. The caller owns the returned brush
    /// and must dispose it.
    /// </summary>
    public static Brush CreateDitherBrush(Color color1, Color color2)
    {
        using (var bmp = new Bitmap(2, 2))
        {
            bmp.SetPixel(0, 0, color1);
            bmp.SetPixel(0, 1, color2);
            bmp.SetPixel(1, 1, color1);
            bmp.SetPixel(1, 0, color2);
            return new TextureBrush(bmp);
        }
    }
}
