/*
 * A word-wrapping image-and-text panel that neither takes focus nor answers hit tests, used as a
 * label. ApplyStyle creates the normal style and its Disabled style on first use. Each call then
 * gives both the same padding, margins, font and border from LabelStyles, applies the
 * state-specific settings on top, scales both to device DPI and marks the element dirty. The
 * ILabelElement members map the label's property names onto the panel's Prefix, ImageRelation and
 * UpdateLayout.
 */
using System;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class LabelElement : ImageTextPanel, ILabelElement, ITextPresentation, IStylable, IDisposable
{
    private bool _isDisposed;


    public LabelElement()
    {
        this.Focusable = false;
        this.HitTestable = false;
        this.WordWrap = true;
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed) return;
        if (disposing)
        {
            ElementExtensions.ClearChildren(this);
            this.Style?.Dispose();
        }
        _isDisposed = true;
    }

    public void ApplyStyle(BaseStyle baseStyle)
    {

        if (this.Style == null)
        {
            this.Style = new Style("LabelDefault");
        }
        if (this.Style.Disabled == null)
        {
            this.Style.Disabled = new Style("LabelDisabled");
        }

        LabelStyles styles = baseStyle as LabelStyles;
        // The shared metrics are reassigned from LabelStyles before ApplyToStyle, so state
        // settings can override them, and before scaling.
        this.Style.Padding = styles.Padding;
        this.Style.Margins = styles.Margins;
        this.Style.Font = styles.Font;
        this.Style.Border = styles.Border;
        styles.Default.ApplyToStyle(this.Style);
        ScaleToDeviceDPI(this.Style);

        this.Style.Disabled.Padding = styles.Padding;
        this.Style.Disabled.Margins = styles.Margins;
        this.Style.Disabled.Font = styles.Font;
        this.Style.Disabled.Border = styles.Border;
        styles.Disabled.ApplyToStyle(this.Style.Disabled);
        ScaleToDeviceDPI(this.Style.Disabled);

        // Marks the label dirty so the next layout uses the new metrics.
        this.SetDirty(true);
    }

    // The label control's names for the panel's text presentation settings.
    System.Drawing.Text.HotkeyPrefix ILabelElement.HotkeyPrefix { get => Prefix; set => Prefix = value; }

    System.Windows.Forms.TextImageRelation ILabelElement.TextImageRelation { get => ImageRelation; set => ImageRelation = value; }

    /// <summary>
    /// Forwards the flag to UpdateLayout.
    /// </summary>
    void ILabelElement.UseAutoHeightWidth(bool value) => UpdateLayout(value);
}
