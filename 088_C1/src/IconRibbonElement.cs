using C1.Framework;
using C1.Win.Ribbon;
using System.Drawing;

internal abstract class IconRibbonElement : XRibbonElement
{
    internal IconRibbonElement(IRibbonItem ribbonItem)
        : base(ribbonItem)
    {
        this.SetSuppressed(true, false);
    }

    protected override void Initialize()
    {
        base.Initialize();
        iconElement = new IconElementWithStates(RibbonItem);
        // Stays hidden until UpdateIconElement decides visibility.
        iconElement.Visible = false;
    }

    internal override void Dispose()
    {
        base.Dispose();
    }

    public override bool SupportsImageProperty()
    {
        return true;
    }

    internal override bool IsMeasureOnly()
    {
        return true;
    }

    protected bool HasCustomizedImages
    {
        get
        {
            return !iconElement.IsDefaultImage;
        }
    }

    protected IconElementWithStates iconElement { get; private set; }

    // Editing state of the text box items built on this element (FormatContext, RibbonTextBoxElement); each item sets
    // and reads its own.
    internal bool IsTextBoxFocused;     // the item's text box has the focus
    internal bool IsEnteringFocus;      // the focus handler is running (no reentry)
    internal bool IsSettingText;        // the item writes the text itself: no shared-state update
    internal bool HasImageCell;         // the icon sits in the image cell panel (menu layout)
    internal bool SelectAllOnMouseUp;   // the next mouse up selects the whole text
    internal bool HasGeneratedToolTip;  // the tooltip was generated from the label
    internal bool HasPendingEdit;       // the text changed since the last commit
    internal bool IsUpdatingText;       // the text is being rebuilt: no per-character binding

    internal override Image GetImage2()
    {
        return iconElement.CreateImage();
    }

    protected virtual void UpdateIconElement()
    {
        iconElement.Visible = HasCustomizedImages || IsInTabItems || IsInItemList;

        // Inside an extra owner, only a customized image makes the icon visible, even in tab items
        // or item lists.
        if (IsInExtraOwner && HasCustomizedImages == false)
        {
            iconElement.Visible = false;
        }
    }

    internal override void ResetLayout()
    {
        // 16 logical pixels scaled for the current DPI, e.g. 24 device pixels at 150%.
        var iconSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
        iconElement.UpdateSize(new Size(iconSize, iconSize));
        UpdateIconElement();
    }

    internal virtual void ApplyLargeIconSize()
    {
        // 20 logical pixels, e.g. 30 device pixels at 150%.
        var iconSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
        iconElement.UpdateSize(new Size(iconSize, iconSize));
        UpdateIconElement();
    }

    protected virtual void UpdateImages(RibbonThemeStyle colorAdapter, StyleImagePalette imagePalette = StyleImagePalette.RibbonItem)
    {
        if (IsHostedInQAT)
        {
            // On the quick access toolbar the theme tint is skipped and the icon is always drawn
            // in monochrome.
            iconElement.ShowAsMonochrome = ShowAsMonochrome.Always;
        }
        else
        {
            // Clear any earlier tint first, so a theme that now gives no colour leaves the icon
            // untinted rather than keeping the last one.
            Color themeColor = Color.Transparent;
            iconElement.Style.ForeColor = themeColor;
            if (colorAdapter != null)
            {
                themeColor = colorAdapter.GetImageRecolor(imagePalette);
            }
            // A fully transparent recolor means the theme gives no tint, so the cleared colour
            // stays.
            if (themeColor.A != 0)
            {
                iconElement.Style.ForeColor = themeColor;
            }
            iconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
        }

        var iconSet = GetIconSet();
        if (iconSet != null)
        {
            iconElement.SetIconSet(IconVisualState.Normal, iconSet);
            UpdateIconElement();
        }
        iconElement.AllowImageScaling = IsHitTestEnabled;
    }
}
