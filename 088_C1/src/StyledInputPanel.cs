/*
 * Base panel that wraps one ImageTextPanel, docked to fill, and forwards its text, icon,
 * alignment, trimming and style properties to it. Focus is shown in one of two exclusive ways: a
 * drawn dotted focus rectangle when FocusBorderEnabled is false, or a styled "FocusedBorder"
 * border prepared by ApplyFocusedStyle when it is true. ComputeBorderPadding converts border
 * widths into padding that GetFocusRectangle uses to keep the focus rectangle inside the border.
 * Render draws the base panel first and the focus cue on top.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal abstract class StyledInputPanel : InputPanel, IStyledComponent, ITextPresentation, IStylable, IDisposable
{
    private bool allowStyling;

    private readonly ImageTextPanel content;

    private bool focusBorderEnabled;

    protected StyledInputPanel()
    {
        content = new ImageTextPanel();
        // The content fills the panel, so the panel's layout is the content's layout.
        AddChild(PanelContent, DockStyle.Fill);
        // Focusable and HitTestable let the panel take focus and mouse hits as a whole.
        Focusable = true;
        HitTestable = true;
    }

    protected ImageTextPanel PanelContent => content;

    public C1.Framework.Style AppliedStyle
    {
        get
        {
            return PanelContent.Style;
        }
        set
        {
            PanelContent.Style = value;
        }
    }

    public StringTrimming Trimming
    {
        get
        {
            return PanelContent.Trimming;
        }
        set
        {
            PanelContent.Trimming = value;
        }
    }

    public HotkeyPrefix Prefix
    {
        get
        {
            return PanelContent.Prefix;
        }
        set
        {
            PanelContent.Prefix = value;
        }
    }

    public bool AllowStyling
    {
        get
        {
            // Reads false whenever the focus border is enabled, whatever was stored.
            return allowStyling && !FocusBorderEnabled;
        }
        set
        {
            // Invalidates only on a real change, so setting the same value does not repaint.
            if (allowStyling != value)
            {
                allowStyling = value;
                Invalidate();
            }
        }
    }

    public bool ShowFocusCue
    {
        get
        {
            // True only when focus cues are shown, the panel has focus, and the focus border mode
            // is on.
            if (ShowFocusCues && base.Focused)
            {
                return FocusBorderEnabled;
            }

            return false;
        }
    }

    public bool FocusBorderEnabled
    {
        get
        {
            return focusBorderEnabled;
        }
        set
        {
            focusBorderEnabled = value;
        }
    }

    public string Text
    {
        get
        {
            return PanelContent.Text;
        }
        set
        {
            PanelContent.Text = value;
        }
    }

    public C1Icon Icon
    {
        get
        {
            return PanelContent.Icon;
        }
        set
        {
            PanelContent.Icon = value;
        }
    }

    public TextImageRelation ImageRelation
    {
        get
        {
            return PanelContent.ImageRelation;
        }
        set
        {
            PanelContent.ImageRelation = value;
        }
    }

    public ContentAlignment TextAlign
    {
        get
        {
            return PanelContent.TextAlign;
        }
        set
        {
            PanelContent.TextAlign = value;
        }
    }

    public new ContentAlignment ImageAlign
    {
        get
        {
            return PanelContent.ImageAlign;
        }
        set
        {
            PanelContent.ImageAlign = value;
        }
    }

    public void UpdateLayout(bool force)
    {
        PanelContent.UpdateLayout(force);
    }

    protected C1.Framework.Thickness ComputeBorderPadding(C1.Framework.Style style)
    {
        // Each non-zero border side gets one extra device pixel, and zero sides stay zero.
        // Example: left border 2 with a one-pixel scale gives left padding 3.
        int onePixel = ScaleToDeviceDPI(1);
        int left = (style.Border.Left != 0) ? (style.Border.Left + onePixel) : 0;
        int top = (style.Border.Top != 0) ? (style.Border.Top + onePixel) : 0;
        int right = (style.Border.Right != 0) ? (style.Border.Right + onePixel) : 0;
        int bottom = (style.Border.Bottom != 0) ? (style.Border.Bottom + onePixel) : 0;
        return new C1.Framework.Thickness(left, top, right, bottom);
    }

    protected virtual Rectangle GetFocusRectangle()
    {
        Rectangle bounds = base.Bounds;
        C1.Framework.Thickness thickness = ComputeBorderPadding(Style);
        // Inflate shrinks both horizontal sides by the left padding and both vertical sides by the
        // top padding. Example: bounds 100×30 with padding 3 and 2 give X+3, Y+2, size 94×26.
        bounds.Inflate(-thickness.Left, -thickness.Top);
        return bounds;
    }

    protected virtual void DrawFocusCue(Graphics graphics)
    {
        // Drawn only when the focus border mode is off, so the two focus indicators never show
        // together.
        if (base.Focused && ShowFocusCues && !FocusBorderEnabled)
        {
            Rectangle rectangle = GetFocusRectangle();
            if (!rectangle.IsEmpty)
            {
                // Colors come from the resolved style, so the rectangle contrasts with the actual
                // back color.
                C1.Framework.Style actualStyle = GetActualStyle(Style.Name);
                using Region clip = graphics.Clip;
                graphics.IntersectClip(rectangle);
                ControlPaint.DrawFocusRectangle(graphics, rectangle, actualStyle.ForeColor, actualStyle.BackColor);
                graphics.Clip = clip;
            }
        }
    }

    protected void ApplyFocusedStyle(BaseStyle baseStyle)
    {
        // Styles that are not FocusedBaseStyles leave the focus settings unchanged.
        FocusedBaseStyles focusedBaseStyles = baseStyle as FocusedBaseStyles;
        if (focusedBaseStyles != null)
        {
            FocusBorderEnabled = focusedBaseStyles.ShowFocusBorder;
            C1.Framework.Style style = CreateStyle("FocusedBorder");
            int onePixel = ScaleToDeviceDPI(1);
            // The focused border is the Default border widened by one device pixel, so it needs a
            // "Default" style.
            style.Border = GetStyle("Default").Border.Inflate(onePixel);
            style.BorderColor = focusedBaseStyles.FocusBorderColor;
        }
    }

    /// <summary>
    /// Empty override, so base focus handling does not run for this panel.
    /// </summary>
    public override void OnGotFocus(EventArgs e)
    {
    }

    /// <summary>
    /// Empty override, so base mouse-up handling does not run for this panel.
    /// </summary>
    public override void OnMouseUp(MouseEventArgs e)
    {
    }

    public override void Render(Graphics graphics, Rectangle clipRectangle)
    {
        base.Render(graphics, clipRectangle);
        DrawFocusCue(graphics);
    }

    bool IStyledComponent.UseThemeStyles
    {
        get
        {
            // This explicit interface member reads and writes IsPressed.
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
            // This explicit interface member reads and writes IsHot.
            return IsHot;
        }
        set
        {
            IsHot = value;
        }
    }

    void IStyledComponent.ResetStyle()
    {
        Invalidate();
    }
}
