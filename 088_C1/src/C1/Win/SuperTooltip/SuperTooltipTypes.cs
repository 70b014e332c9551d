using System;

// The enums, delegates and the interface of the super tooltip that its callers name (C1SuperTooltipBase, C1SuperLabelBase,
// TooltipPopup, XView): written from those callers, with the members they use.
namespace C1.Win.SuperTooltip
{
    /// <summary>The background gradient of a tooltip; Automatic picks one from the system's look.</summary>
    public enum BackgroundGradient
    {
        None,
        Automatic,
        Blue,
        Gold,
        Olive,
        Silver,
        Vista,
    }

    /// <summary>How the background image is laid out: those of Windows Forms' ImageLayout and TileStretch.</summary>
    public enum BackgroundImageLayout
    {
        None,
        Tile,
        Center,
        Stretch,
        Zoom,
        TileStretch,
    }

    /// <summary>When a shown tooltip stays open.</summary>
    public enum StaysOpenMode
    {
        Never,
        Hovered,
        HoldControl,
        HoldShift,
        HoldAlt,
        Always,
    }

    public delegate void PopupEventHandler(object sender, PopupEventArgs e);

    public delegate void C1SuperLabelLinkClickedEventHandler(object sender, C1SuperLabelLinkClickedEventArgs e);

    /// <summary>A control whose elements show super tooltips (XView).</summary>
    internal interface ISupportSuperTooltip
    {
    }
}
