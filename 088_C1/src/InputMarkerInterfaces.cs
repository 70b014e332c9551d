using System;

// Interfaces of the input controls' elements that no part declares; the members are the ones their implementers and
// callers use.

/// <summary>
/// An element panel whose selection can be picked: its Selected event (SelectionPanel raises it when an element is
/// chosen; the color picker listens to its color lists through it).
/// </summary>
internal interface IComponentBase
{
    event EventHandler Selected;
}

/// <summary>
/// Marks a child element that is kept when its parent's element list is cleared (see _NullHelper).
/// </summary>
internal interface IPreservedElement
{
}

/// <summary>
/// The font list of a font picker (a drop-down view or an inline panel): Label is the family name it highlights.
/// </summary>
internal interface IFontPickerView
{
    string Label { get; set; }
}

/// <summary>
/// An element that holds a color (a swatch, a color panel, the color picker's drop-down): the color it reports when picked.
/// </summary>
internal interface IColorValue
{
    System.Drawing.Color SelectedColor { get; }
}

/// <summary>
/// The element that draws a label control (LabelElement): its text and icon, their placement, and its auto-size mode.
/// </summary>
internal interface ILabelElement : IDisposable
{
    string Text { get; set; }
    C1.Framework.C1Icon Icon { get; set; }
    System.Drawing.ContentAlignment TextAlign { get; set; }
    System.Drawing.ContentAlignment ImageAlign { get; set; }
    System.Windows.Forms.TextImageRelation TextImageRelation { get; set; }
    System.Drawing.StringTrimming Trimming { get; set; }
    System.Drawing.Text.HotkeyPrefix HotkeyPrefix { get; set; }
    void UseAutoHeightWidth(bool value);
    void ApplyStyle(C1.Win.Themes.BaseStyle baseStyle);
}

/// <summary>
/// A control that draws through a button element (C1ButtonBase); nothing calls through it.
/// </summary>
internal interface IButtonBaseHost
{
}

/// <summary>
/// A button that its form tells whether it is the default button (C1ButtonControl.NotifyDefault).
/// </summary>
internal interface IDefaultNotifiable
{
    void NotifyDefault(bool value);
}

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// An error provider that shows its messages as super tooltips; the application hands one to the input controls
    /// (ErrorProviderHolder.SetSuperErrorProvider).
    /// </summary>
    internal interface ISuperErrorProvider
    {
        System.Windows.Forms.ContainerControl ContainerControl { get; set; }
        void SetError(System.Windows.Forms.Control control, string value);
    }
}
