using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Drawing.Themes;

/// <summary>
/// Paints SkinRenderer's render elements from a skin's palette: state-picked border colours, the
/// button gradients (ColorBlend, top to bottom) and arrow/symbol colours. A colour a skin leaves
/// Empty or a blend left null falls back to the system look for that part; the skins' bitmap strips
/// are drawn only for the single-glyph scroll bar arrows (their frame layout is not known here).
/// </summary>
internal class SkinPainter
{
    private readonly SkinBase skin;

    public SkinPainter(SkinBase skin)
    {
        this.skin = skin;
    }

    public SkinBase Skin => skin;

    private static Color Pick(Color color, Color fallback) => color.IsEmpty ? fallback : color;

    // Fills with a vertical blend; a null or one-stop blend fills solid with the fallback.
    private static void FillBlend(Graphics g, Rectangle bounds, ColorBlend blend, Color fallback)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (blend == null || blend.Colors == null || blend.Colors.Length < 2)
        {
            using (var brush = new SolidBrush(blend != null && blend.Colors != null && blend.Colors.Length == 1 ? blend.Colors[0] : fallback))
                g.FillRectangle(brush, bounds);
            return;
        }
        using (var brush = new LinearGradientBrush(new Rectangle(bounds.X, bounds.Y - 1, bounds.Width, bounds.Height + 2), Color.Black, Color.White, LinearGradientMode.Vertical))
        {
            brush.InterpolationColors = blend;
            g.FillRectangle(brush, bounds);
        }
    }

    private static void DrawFrame(Graphics g, Rectangle bounds, Color color)
    {
        if (color.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
            return;
        using (var pen = new Pen(color))
            g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
    }

    /// <summary>Edit border: an outer line in the state's border colour, an inner one in its background.</summary>
    public void DrawEditBorder(Graphics g, BorderElement element, Rectangle bounds)
    {
        Color border, back;
        switch (ControlTheme.NormalizeThemeState(element.State))
        {
            case ThemeState.Disabled: border = skin.EditBorderDisabled; back = skin.EditBackgroundDisabled; break;
            case ThemeState.Pressed: border = skin.EditBorderPressed; back = skin.EditBackgroundPressed; break;
            case ThemeState.Hovered:
            case ThemeState.Focused: border = skin.EditBorderHighlighted; back = skin.EditBackgroundHighlighted; break;
            default: border = skin.EditBorderNormal; back = skin.EditBackgroundNormal; break;
        }
        DrawFrame(g, bounds, Pick(border, SystemColors.ControlDark));
        var inner = bounds;
        inner.Inflate(-1, -1);
        DrawFrame(g, inner, Pick(back, SystemColors.Window));
    }

    private void DrawButtonFace(Graphics g, Rectangle bounds, ThemeState state, bool dropDown)
    {
        ColorBlend back;
        Color border;
        switch (ControlTheme.NormalizeThemeState(state))
        {
            case ThemeState.Disabled:
                back = dropDown ? skin.DropdownButtonBackgroundDisabled : skin.SpinButtonBackgroundDisabled;
                border = dropDown ? skin.DropdownButtonBorderDisabled : skin.SpinButtonBorderDisabled; break;
            case ThemeState.Pressed:
                back = dropDown ? skin.DropdownButtonBackgroundPressed : skin.SpinButtonBackgroundPressed;
                border = dropDown ? skin.DropdownButtonBorderPressed : skin.SpinButtonBorderPressed; break;
            case ThemeState.Hovered:
                back = dropDown ? skin.DropdownButtonBackgroundHovered : skin.SpinButtonBackgroundHovered;
                border = dropDown ? skin.DropdownButtonBorderHovered : skin.SpinButtonBorderHovered; break;
            case ThemeState.Selected:
            case ThemeState.Focused:
                back = dropDown ? skin.DropdownButtonBackgroundHighlighted : skin.SpinButtonBackgroundHighlighted;
                border = dropDown ? skin.DropdownButtonBorderHighlighted : skin.SpinButtonBorderHighlighted; break;
            default:
                back = dropDown ? skin.DropdownButtonBackgroundNormal : skin.SpinButtonBackgroundNormal;
                border = dropDown ? skin.DropdownButtonBorderNormal : skin.SpinButtonBorderNormal; break;
        }
        FillBlend(g, bounds, back, SystemColors.Control);
        DrawFrame(g, bounds, Pick(border, SystemColors.ControlDark));
    }

    private Color ArrowColor(ThemeState state, Color normal, Color disabled)
    {
        return (state & ThemeState.Disabled) != 0 ? Pick(disabled, SystemColors.GrayText) : Pick(normal, SystemColors.ControlText);
    }

    private static Rectangle Inner(Rectangle bounds, Padding padding)
    {
        bounds.Inflate(-1, -1);
        return AlignmentHelper.DeflateRectangle(bounds, padding);
    }

    public void DrawDropdownButton(Graphics g, DropDownButtonElement element, Rectangle bounds)
    {
        DrawButtonFace(g, bounds, element.State, true);
        var inner = Inner(bounds, element.Padding);
        if ((element.State & ThemeState.Pressed) != 0)
            inner.Offset(1, 1);
        var disabled = (element.State & ThemeState.Disabled) != 0;
        SymbolPainter.Draw(g, inner, SymbolType.Triangle, (SymbolDirection)element.Direction,
            ArrowColor(element.State, skin.DropdownButtonArrow, skin.DropdownButtonArrowDisabled), disabled);
    }

    public void DrawSpinButton(Graphics g, SpinButton2.SpinButtonElement element, Rectangle bounds)
    {
        DrawButtonFace(g, bounds, element.State, false);
        var inner = Inner(bounds, element.Padding);
        if ((element.State & ThemeState.Pressed) != 0)
            inner.Offset(1, 1);
        SymbolPainter.Draw(g, inner, SymbolType.Triangle, (SymbolDirection)element.Direction,
            ArrowColor(element.State, skin.CommonArrowStart, skin.CommonArrowDisabled), false);
    }

    /// <summary>Push buttons use the skin's drop-down button face; a default button gets a second border line.</summary>
    public void DrawPushButton(Graphics g, PushButtonElement element, Rectangle bounds)
    {
        DrawButtonFace(g, bounds, element.State, true);
        if (element.IsDefault)
        {
            var inner = bounds;
            inner.Inflate(-1, -1);
            DrawFrame(g, inner, Pick(skin.DropdownButtonBorderHighlighted, SystemColors.Highlight));
        }
    }

    public void DrawSymbol(Graphics g, SymbolElement element, Rectangle bounds)
    {
        var color = ArrowColor(element.State, skin.Symbol, skin.SymbolDisabled);
        if (!element.Color.IsEmpty)
            color = element.Color;
        SymbolPainter.Draw(g, bounds, element.Symbol, element.Direction, color, false);
    }

    /// <summary>A box in the edit colours with a tick (checked) or a filled square (indeterminate).</summary>
    public void DrawCheckBox(Graphics g, CheckBoxElement element, Rectangle bounds)
    {
        var state = ControlTheme.NormalizeThemeState(element.State);
        var disabled = state == ThemeState.Disabled;
        using (var brush = new SolidBrush(Pick(disabled ? skin.EditBackgroundDisabled : skin.EditBackgroundNormal, SystemColors.Window)))
            g.FillRectangle(brush, bounds);
        DrawFrame(g, bounds, Pick(disabled ? skin.EditBorderDisabled : state == ThemeState.Hovered || state == ThemeState.Pressed ? skin.EditBorderHighlighted : skin.EditBorderNormal, SystemColors.ControlDark));
        var mark = bounds;
        mark.Inflate(-3, -3);
        var color = disabled ? Pick(skin.SymbolDisabled, SystemColors.GrayText) : Pick(skin.EditForeground, SystemColors.ControlText);
        if (element.CheckState == CheckState.Checked)
            ClassicRenderer.DrawCheckedMark(g, (AlignedRectangle)mark, color);
        else if (element.CheckState == CheckState.Indeterminate)
            ClassicRenderer.DrawMixedMark(g, (AlignedRectangle)mark, color);
    }

    public void DrawScrollbarArrowButton(Graphics g, ScrollBarElement.ScrollBarArrowButton element, Rectangle bounds)
    {
        DrawButtonFace(g, bounds, element.State, false);
        Image image = null;
        switch ((SymbolDirection)element.Direction)
        {
            case SymbolDirection.Up: image = skin.ScrollbarUpArrowImage; break;
            case SymbolDirection.Down: image = skin.ScrollbarDownArrowImage; break;
            case SymbolDirection.Left: image = skin.ScrollbarLeftArrowImage; break;
            case SymbolDirection.Right: image = skin.ScrollbarRightArrowImage; break;
        }
        if (image != null && (element.State & ThemeState.Disabled) == 0)
        {
            g.DrawImage(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
            return;
        }
        var inner = bounds;
        inner.Inflate(-2, -2);
        SymbolPainter.Draw(g, inner, SymbolType.Triangle, (SymbolDirection)element.Direction,
            ArrowColor(element.State, skin.CommonArrowStart, skin.CommonArrowDisabled), false);
    }

    public void DrawScrollbarThumbButton(Graphics g, ScrollBarElement.ScrollBarThumbButton element, Rectangle bounds)
    {
        DrawButtonFace(g, bounds, element.State, false);
    }

    /// <summary>Three short grip lines across the middle of the thumb, in the arrow colour.</summary>
    public void DrawScrollbarGripper(Graphics g, ScrollBarElement.ScrollBarGripper element, Rectangle bounds)
    {
        if ((element.State & ThemeState.Disabled) != 0)
            return;
        var color = Pick(skin.CommonArrowStart, SystemColors.ControlDark);
        using (var pen = new Pen(color))
        {
            int cx = bounds.X + bounds.Width / 2, cy = bounds.Y + bounds.Height / 2;
            for (int i = -2; i <= 2; i += 2)
            {
                if (element.Orientation == ProgressBarOrientation.Horizontal)
                    g.DrawLine(pen, cx + i, cy - 3, cx + i, cy + 3);
                else
                    g.DrawLine(pen, cx - 3, cy + i, cx + 3, cy + i);
            }
        }
    }

    public void DrawScrollbarLowerTrack(Graphics g, ScrollBarElement.ScrollBarLowerTrack element, Rectangle bounds)
    {
        DrawTrack(g, element.State, bounds);
    }

    public void DrawScrollbarUpperTrack(Graphics g, ScrollBarElement.ScrollBarUpperTrack element, Rectangle bounds)
    {
        DrawTrack(g, element.State, bounds);
    }

    // The track takes the corner colour, darkened while pressed.
    private void DrawTrack(Graphics g, ThemeState state, Rectangle bounds)
    {
        var color = Pick(skin.ScrollbarCornerBackground, SystemColors.ScrollBar);
        if (ControlTheme.NormalizeThemeState(state) == ThemeState.Pressed)
            color = ControlPaint.Dark(color, 0.1f);
        using (var brush = new SolidBrush(color))
            g.FillRectangle(brush, bounds);
    }
}
