/*
 * Provides a check-box-style input panel that draws either as content plus glyph (Normal) or as a
 * push button, depending on ButtonAppearance. ApplyStyle turns a CheckBoxBaseStyles theme into a
 * set of named styles: button states, text, and checked and unchecked glyph states. GetActualStyle
 * picks one of those names from the enabled, hot, pressed and IsChecked flags. UpdateStyle copies
 * the chosen colors, borders and brushes into each dynamic style by name. A StackPanel holds the
 * content element. ContentAlign re-docks and re-aligns that panel, and SetIcon replaces what it
 * holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

/// <summary>
/// Derived classes supply IsChecked, which decides both the pressed look in button mode and whether
/// the checked or unchecked glyph styles are used.
/// </summary>
internal abstract class CheckBoxBase : StyledInputPanel, IStyledButton, IStyledComponent, ITextPresentation, IStylable, IDisposable
{
    /// <summary>
    /// Starts at zero, which is none of the nine ContentAlignment members, so the constructor's
    /// left dock stays until ContentAlign is first set.
    /// </summary>
    private ContentAlignment _textAlign;

    /// <summary>
    /// Defaults to Appearance.Normal, the enum's zero value, so a new control shows its content
    /// panel.
    /// </summary>
    private Appearance _appearance;

    /// <summary>
    /// Created once in the constructor and torn down in Dispose; SetIcon refills it and
    /// GetChildBounds measures its first child.
    /// </summary>
    private readonly StackPanel _spContent;

    protected abstract bool IsChecked { get; }

    /// <summary>
    /// Builds the content panel with a padding of 2, inserts it at index 0 of Children and docks it
    /// left.
    /// </summary>
    protected CheckBoxBase()
    {
        _spContent = new StackPanel
        {
            Style = new Style
            {
                Padding = new Thickness(2)
            }
        };
        Children.Insert(0, ContentPanel);
        SetDock(ContentPanel, DockStyle.Left);
    }

    /// <summary>
    /// Returns early when already disposed, so repeated calls do nothing; on an explicit dispose it
    /// clears the content panel's children and disposes its Style before the base cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (IsDisposed)
        {
            return;
        }

        if (disposing)
        {
            ElementExtensions.ClearChildren(ContentPanel);
            ContentPanel.Style?.Dispose();
        }

        base.Dispose(disposing);
    }

    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
        base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        // Padding is recomputed from the unscaled base of 2 rather than by rescaling the current
        // value, so repeated DPI changes do not compound.
        ContentPanel.Style.Padding = ScaleToDeviceDPI(new Thickness(2));
    }

    /// <summary>
    /// In button mode the base focus rectangle is used. With no text, the focus outlines the
    /// shrunken first content child. Otherwise it wraps PanelContent's bounds, grown by one scaled
    /// pixel on each side.
    /// </summary>
    protected override Rectangle GetFocusRectangle()
    {
        if (ButtonAppearance == Appearance.Button)
        {
            return base.GetFocusRectangle();
        }

        if (string.IsNullOrEmpty(Text))
        {
            return GetChildBounds();
        }

        Rectangle bounds = base.PanelContent.GetBounds(this, true, true);
        int inflater = ScaleToDeviceDPI(1);
        bounds.Inflate(inflater, inflater);
        return bounds;
    }

    protected StackPanel ContentPanel => _spContent;

    /// <summary>
    /// Only a changed value re-docks and re-aligns the content panel and marks the layout dirty.
    /// </summary>
    public ContentAlignment ContentAlign
    {
        get
        {
            return _textAlign;
        }
        set
        {
            if (_textAlign != value)
            {
                _textAlign = value;
                AlignContent(value);
                SetDirty(true, true);
            }
        }
    }

    /// <summary>
    /// Unlike ContentAlign, every set runs. The content panel is visible only in Normal mode. When
    /// a Style exists, its name switches between "Button" and "Normal", and GetActualStyle keys on
    /// that name.
    /// </summary>
    public Appearance ButtonAppearance
    {
        get
        {
            return _appearance;
        }
        set
        {
            _appearance = value;
            ContentPanel.Visible = _appearance == Appearance.Normal;

            if (Style != null)
            {
                Style.Name = (ButtonAppearance == Appearance.Button ? "Button" : "Normal");
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Works in two passes: the column (left, center, right) picks the dock side, then the full
    /// value sets vertical and horizontal alignment. For example, TopCenter docks at Top with Near
    /// vertical and Center horizontal alignment, and MiddleCenter is the only value that fills. A
    /// value outside the nine members changes nothing.
    /// </summary>
    private void AlignContent(ContentAlignment align)
    {
        switch (align)
        {
            case ContentAlignment.TopLeft:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.BottomLeft:
                SetDock(ContentPanel, DockStyle.Left);
                break;
            case ContentAlignment.MiddleCenter:
                SetDock(ContentPanel, DockStyle.Fill);
                break;
            case ContentAlignment.TopCenter:
                SetDock(ContentPanel, DockStyle.Top);
                break;
            case ContentAlignment.BottomCenter:
                SetDock(ContentPanel, DockStyle.Bottom);
                break;
            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.BottomRight:
                SetDock(ContentPanel, DockStyle.Right);
                break;
        }

        switch (align)
        {
            case ContentAlignment.TopLeft:
                ContentPanel.Style.VerticalAlignment = Alignment.Near;
                ContentPanel.Style.HorizontalAlignment = Alignment.Near;
                break;
            case ContentAlignment.TopCenter:
                ContentPanel.Style.VerticalAlignment = Alignment.Near;
                ContentPanel.Style.HorizontalAlignment = Alignment.Center;
                break;
            case ContentAlignment.TopRight:
                ContentPanel.Style.VerticalAlignment = Alignment.Near;
                ContentPanel.Style.HorizontalAlignment = Alignment.Far;
                break;
            case ContentAlignment.MiddleLeft:
                ContentPanel.Style.VerticalAlignment = Alignment.Center;
                ContentPanel.Style.HorizontalAlignment = Alignment.Near;
                break;
            case ContentAlignment.MiddleCenter:
                ContentPanel.Style.VerticalAlignment = Alignment.Center;
                ContentPanel.Style.HorizontalAlignment = Alignment.Center;
                break;
            case ContentAlignment.MiddleRight:
                ContentPanel.Style.VerticalAlignment = Alignment.Center;
                ContentPanel.Style.HorizontalAlignment = Alignment.Far;
                break;
            case ContentAlignment.BottomLeft:
                ContentPanel.Style.VerticalAlignment = Alignment.Far;
                ContentPanel.Style.HorizontalAlignment = Alignment.Near;
                break;
            case ContentAlignment.BottomCenter:
                ContentPanel.Style.VerticalAlignment = Alignment.Far;
                ContentPanel.Style.HorizontalAlignment = Alignment.Center;
                break;
            case ContentAlignment.BottomRight:
                ContentPanel.Style.VerticalAlignment = Alignment.Far;
                ContentPanel.Style.HorizontalAlignment = Alignment.Far;
                break;
        }
    }

    /// <summary>
    /// Copied into Style.Ellipse by ApplyStyle; derived classes override it to change that flag.
    /// </summary>
    protected virtual bool UseEllipse => false;

    public override void ApplyStyle(BaseStyle newBaseStyle)
    {
        base.ApplyStyle(newBaseStyle);
        // The cast uses as, so newBaseStyle must be a CheckBoxBaseStyles; any other type leaves
        // baseStyle null and the next member access throws.
        CheckBoxBaseStyles baseStyle = newBaseStyle as CheckBoxBaseStyles;
        Style.Padding = baseStyle.Padding;
        Style.Margins = baseStyle.Margins;
        Style.Font = baseStyle.Font;
        Style.Corners = baseStyle.Corners;
        Style.Ellipse = UseEllipse;
        // Button mode takes border and corners from the Button section and drops AppliedStyle.
        // Normal mode keeps or creates an AppliedStyle named "Content" whose left padding is 2
        // only when there is text, so an empty label adds no gap.
        if (ButtonAppearance == Appearance.Button)
        {
            Style.Name = "Button";
            Style.Border = baseStyle.Button.Border;
            Style.Corners = baseStyle.Button.Corners;
            AppliedStyle?.Dispose();
            AppliedStyle = null;
        }
        else
        {
            Style.Name = "Normal";
            Style.Border = baseStyle.Normal.Border;
            if (AppliedStyle == null)
            {
                AppliedStyle = new Style();
            }

            AppliedStyle.Name = "Content";
            AppliedStyle.Padding = new Thickness(string.IsNullOrEmpty(Text) ? 0 : 2, 0, 0, 0);
            ScaleToDeviceDPI(AppliedStyle);
        }

        ScaleToDeviceDPI(Style);
        // The named state styles are rebuilt on every call in both modes, so a later
        // ButtonAppearance change, which only invalidates, still finds them.
        Style style = CreateStyle("Default");
        baseStyle.Button.Default.ApplyToStyle(style);
        style.Border = baseStyle.Button.Border;
        ScaleToDeviceDPI(style);
        Style style2 = CreateStyle("Hot");
        baseStyle.Button.Hot.ApplyToStyle(CreateStyle("Hot"));
        style2.Border = baseStyle.Button.Border;
        ScaleToDeviceDPI(style2);
        Style style3 = CreateStyle("Pressed");
        baseStyle.Button.Pressed.ApplyToStyle(CreateStyle("Pressed"));
        style3.Border = baseStyle.Button.Border;
        ScaleToDeviceDPI(style3);
        Style style4 = CreateStyle("HotPressed");
        baseStyle.Button.HotPressed.ApplyToStyle(CreateStyle("HotPressed"));
        style4.Border = baseStyle.Button.Border;
        ScaleToDeviceDPI(style4);
        Style style5 = CreateStyle("Disabled");
        baseStyle.Button.Disabled.ApplyToStyle(CreateStyle("Disabled"));
        style5.Border = baseStyle.Button.Border;
        ScaleToDeviceDPI(style5);
        // IsDefault starts from the Default colors but takes its border from the padding computed
        // for Style and its border color from Hot; GetActualStyle returns it for an idle button
        // when AllowStyling is set.
        Style style6 = CreateStyle("IsDefault");
        baseStyle.Button.Default.ApplyToStyle(style6);
        ScaleToDeviceDPI(style6);
        style6.Border = base.ComputeBorderPadding(Style);
        style6.BorderColor = GetStyle("Hot").BorderColor;
        // Text styles serve Normal mode. The ten glyph styles cover checked and unchecked in five
        // states each, and the unchecked names carry an "Unchecked" prefix so GetActualStyle can
        // build them by concatenation.
        baseStyle.Normal.Text.Default.ApplyToStyle(CreateStyle("Text"));
        baseStyle.Normal.Text.Disabled.ApplyToStyle(CreateStyle("TextDisabled"));
        baseStyle.Normal.Glyph.Checked.Default.ApplyToStyle(CreateStyle("Glyph"));
        baseStyle.Normal.Glyph.Checked.Hot.ApplyToStyle(CreateStyle("GlyphHot"));
        baseStyle.Normal.Glyph.Checked.Pressed.ApplyToStyle(CreateStyle("GlyphPressed"));
        baseStyle.Normal.Glyph.Checked.HotPressed.ApplyToStyle(CreateStyle("GlyphHotPressed"));
        baseStyle.Normal.Glyph.Checked.Disabled.ApplyToStyle(CreateStyle("GlyphDisabled"));
        baseStyle.Normal.Glyph.Unchecked.Default.ApplyToStyle(CreateStyle("UncheckedGlyph"));
        baseStyle.Normal.Glyph.Unchecked.Hot.ApplyToStyle(CreateStyle("UncheckedGlyphHot"));
        baseStyle.Normal.Glyph.Unchecked.Pressed.ApplyToStyle(CreateStyle("UncheckedGlyphPressed"));
        baseStyle.Normal.Glyph.Unchecked.HotPressed.ApplyToStyle(CreateStyle("UncheckedGlyphHotPressed"));
        baseStyle.Normal.Glyph.Unchecked.Disabled.ApplyToStyle(CreateStyle("UncheckedGlyphDisabled"));
        ApplyFocusedStyle(newBaseStyle);
    }

    /// <summary>
    /// Maps a dynamic style name and the current state to one of the styles named in ApplyStyle,
    /// returning null for names it does not handle. For Button, disabled wins, then pressed or
    /// checked (HotPressed when also hot), then hot, then IsDefault or Default.
    /// </summary>
    protected override Style GetActualStyle(string styleName)
    {
        if (styleName == "Button")
        {
            if (!IsEnabled)
            {
                return GetStyle("Disabled");
            }

            if (IsPressed || IsChecked)
            {
                return GetStyle(IsHot ? "HotPressed" : "Pressed");
            }

            if (IsHot)
            {
                return GetStyle("Hot");
            }

            if (AllowStyling)
            {
                return GetStyle("IsDefault");
            }

            return GetStyle("Default");
        }

        if (styleName == "Normal")
        {
            return GetStyle(IsEnabled ? "Text" : "TextDisabled");
        }

        // The glyph parts check disabled, then pressed and hot together, then pressed, then hot.
        // For example, an unchecked, enabled, hot box that is not pressed yields
        // "UncheckedGlyphHot".
        if (styleName == "BackIcon" || styleName == "FrontIcon" || styleName == "BorderIcon")
        {
            string text = (IsChecked ? "" : "Unchecked");
            if (!IsEnabled)
            {
                return GetStyle(text + "GlyphDisabled");
            }

            if (IsPressed && IsHot)
            {
                return GetStyle(text + "GlyphHotPressed");
            }

            if (IsPressed)
            {
                return GetStyle(text + "GlyphPressed");
            }

            if (IsHot)
            {
                return GetStyle(text + "GlyphHot");
            }

            return GetStyle(text + "Glyph");
        }

        return null;
    }

    /// <summary>
    /// With ShowFocusCue set, the border and border brush come from the FocusedBorder style while
    /// the back brush and fore color still follow the state style.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle dynamic, Element element)
    {
        if (dynamic.Name == "Button" || dynamic.Name == "Normal")
        {
            Style actualStyle = GetActualStyle(dynamic.Name);
            Style style = (base.ShowFocusCue ? GetStyle("FocusedBorder") : actualStyle);
            dynamic.BackBrushProvider = actualStyle.BackBrushProvider;
            dynamic.Border = style.Border;
            dynamic.BorderBrush = style.BorderBrush;
            dynamic.ForeColor = actualStyle.ForeColor;
            dynamic.BackImage = HostControl?.BackgroundImage;
            return true;
        }

        // Each of the three glyph layers takes a single color from its state style into ForeColor:
        // back color for BackIcon, fore color for FrontIcon, border color for BorderIcon.
        if (dynamic.Name == "BackIcon")
        {
            Style actualStyle2 = GetActualStyle(dynamic.Name);
            dynamic.ForeColor = actualStyle2.BackColor;
            return true;
        }

        if (dynamic.Name == "FrontIcon")
        {
            Style actualStyle3 = GetActualStyle(dynamic.Name);
            dynamic.ForeColor = actualStyle3.ForeColor;
            return true;
        }

        if (dynamic.Name == "BorderIcon")
        {
            Style actualStyle4 = GetActualStyle(dynamic.Name);
            dynamic.ForeColor = actualStyle4.BorderColor;
            return true;
        }

        return base.UpdateStyle(dynamic, element);
    }

    /// <summary>
    /// Replaces whatever the content panel held with a single element built from the icon, so
    /// GetChildBounds then measures that element.
    /// </summary>
    protected void SetIcon(C1Icon icon)
    {
        ElementExtensions.ClearChildren(ContentPanel);
        IconElement iconElement = IconExtensions.ToIconElement(icon);
        ContentPanel.Children.Add(iconElement);
    }

    /// <summary>
    /// Returns the first content child's bounds relative to Root, shrunk by 2 scaled pixels per
    /// side, or Rectangle.Empty when the panel has no children.
    /// </summary>
    protected virtual Rectangle GetChildBounds()
    {
        if (ContentPanel.HasChildren)
        {
            Rectangle bounds = ContentPanel.Children[0].GetBounds(Root, true, true);
            int inflater = ScaleToDeviceDPI(-2);
            bounds.Inflate(inflater, inflater);
            return bounds;
        }

        return Rectangle.Empty;
    }

    /// <summary>
    /// Both IStyledComponent flags are routed to this control's state: UseThemeStyles reads and
    /// writes IsPressed, and IsThemed reads and writes IsHot, so setting them changes which state
    /// style GetActualStyle picks.
    /// </summary>
    bool IStyledComponent.UseThemeStyles
    {
        get
        {
            return IsPressed;
        }
        set
        {
            IsPressed = value;
        }
    }

    bool IStyledComponent.IsThemed
    {
        get
        {
            return IsHot;
        }
        set
        {
            IsHot = value;
        }
    }

    /// <summary>
    /// Only repaints; the named styles are not rebuilt.
    /// </summary>
    void IStyledComponent.ResetStyle()
    {
        Invalidate();
    }
}
