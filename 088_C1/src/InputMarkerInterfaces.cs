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
