namespace C1.Win.Ribbon
{
    // The ribbon's enums that no part declared, with the members their callers use. The spreadsheet's
    // ribbon wrappers cast their own SupportedGroupSizing, TextImageRelation and ViewMode to these by
    // value (GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonEnums), so the shared members keep those values.

    /// <summary>Sizes a ribbon item may take when its group shrinks.</summary>
    public enum SupportedGroupSizing
    {
        /// <summary>Any size.</summary>
        Any = 0,
        /// <summary>The text stays visible.</summary>
        TextAlwaysVisible = 1,
        /// <summary>Only the large image is shown.</summary>
        LargeImageOnly = 2,
        /// <summary>Only the small image is shown.</summary>
        SmallImageOnly = 3,
        /// <summary>The name the gallery and menu elements use for <see cref="Any"/>.</summary>
        AnySize = Any,
        /// <summary>The name the button element uses for <see cref="Any"/>.</summary>
        Auto = Any,
        /// <summary>The name the gallery element uses for <see cref="Any"/>.</summary>
        Default = Any,
    }

    /// <summary>Places a ribbon item's text against its image.</summary>
    public enum TextImageRelation
    {
        /// <summary>Chosen from the item's size.</summary>
        Automatic = 0,
        /// <summary>The image above the text.</summary>
        ImageAboveText = 1,
        /// <summary>The image before the text.</summary>
        ImageBeforeText = 2,
        /// <summary>The text over the image.</summary>
        Overlay = 3,
        /// <summary>The text above the image.</summary>
        TextAboveImage = 4,
        /// <summary>The text before the image.</summary>
        TextBeforeImage = 5,
    }

    /// <summary>The ribbon's full or simplified (one row) view.</summary>
    public enum ViewMode
    {
        /// <summary>Groups show their items in full.</summary>
        Full = 0,
        /// <summary>Groups show one row of items.</summary>
        Simplified = 1,
    }

    /// <summary>The accent color of the Office 365 ribbon theme.</summary>
    public enum ThemeColor
    {
        /// <summary>Azure.</summary>
        Azure,
        /// <summary>Blue.</summary>
        Blue,
        /// <summary>Green.</summary>
        Green,
        /// <summary>Orange.</summary>
        Orange,
        /// <summary>Orchid.</summary>
        Orchid,
        /// <summary>Red.</summary>
        Red,
        /// <summary>Teal.</summary>
        Teal,
        /// <summary>Violet.</summary>
        Violet,
    }

    /// <summary>The background lightness of the Office 365 ribbon theme.</summary>
    public enum ThemeLightness
    {
        /// <summary>Colored header.</summary>
        Colorful,
        /// <summary>White.</summary>
        White,
        /// <summary>Dark gray.</summary>
        DarkGray,
        /// <summary>Black.</summary>
        Black,
    }

    /// <summary>Which color palette an item's images are tinted with.</summary>
    public enum StyleImagePalette
    {
        /// <summary>Items on the ribbon.</summary>
        RibbonItem,
        /// <summary>Items in the form's caption.</summary>
        FormItem,
        /// <summary>Items in drop-downs.</summary>
        DropDown,
        /// <summary>Items on the status bar.</summary>
        StatusBar,
        /// <summary>Gallery items.</summary>
        GalleryItem,
    }

    /// <summary>
    /// The ribbon's tooltip background; its values are cast to <see cref="C1.Win.SuperTooltip.BackgroundGradient"/>.
    /// </summary>
    public enum ToolTipGradient
    {
        /// <summary>No gradient.</summary>
        None = 0,
    }

    /// <summary>Which side of the ribbon a toolbar stands on.</summary>
    public enum ToolBarHorizontalAlignment
    {
        /// <summary>Left.</summary>
        Left,
        /// <summary>Right.</summary>
        Right,
    }
}
