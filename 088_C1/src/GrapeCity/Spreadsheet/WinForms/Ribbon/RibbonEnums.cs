/*
 * Public enums that choose ribbon menu layout, tab colors, alignment, palettes, sizing and tab
 * kinds. All but RibbonTabType number their members from 0 in declaration order.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public enum AppMenuAppearance
    {
        Default = 0,
        Compact = 1,
    }

    public enum ContextualTabColor
    {
        Blue = 0,
        Cyan = 1,
        Green = 2,
        Orange = 3,
        Red = 4,
        Violet = 5,
        Yellow = 6,
    }

    public enum DropDownAlignment
    {
        Default = 0,
        Left = 1,
        Center = 2,
        Right = 3,
    }

    /// <summary>
    /// ImageAboveText is 0 here but 1 in TextImageRelation, so a numeric cast between the two enums
    /// does not keep the name: ImageAboveText (0) here becomes Automatic there.
    /// </summary>
    public enum GalleryItemTextImageRelation
    {
        ImageAboveText = 0,
        ImageBeforeText = 1,
        ImageAfterText = 2,
    }

    public enum ItemSize
    {
        Auto = 0,
        Large = 1,
    }

    public enum OfficeColorPalette
    {
        Standard = 0,
        Highlight = 1,
        Office = 2,
        GrayScale = 3,
        Apex = 4,
        Aspect = 5,
        Civic = 6,
        Concourse = 7,
        Equity = 8,
        Flow = 9,
        Foundry = 10,
        Median = 11,
        Metro = 12,
        Module = 13,
        Opulent = 14,
        Oriel = 15,
        Origin = 16,
        Paper = 17,
        Solstice = 18,
        Technic = 19,
        Trek = 20,
        Urban = 21,
        Verve = 22,
    }

    public enum RibbonComboBoxStyle
    {
        DropDown = 0,
        DropDownList = 1,
    }

    /// <summary>
    /// No member has the value 0, so default(RibbonTabType) names no tab.
    /// </summary>
    public enum RibbonTabType
    {
        Home = 1,
        Insert = 2,
        PageLayout = 3,
        Formulas = 4,
        Data = 5,
        Review = 6,
        View = 7,
        Developer = 8,
        Settings = 9,
        /// <summary>A tab made by the user (the public RibbonTab constructor); it survives a rebuild of the built-in tabs.</summary>
        Custom = 10,
        /// <summary>
        /// The contextual tabs from here on each use a single power of two, from 32 (2^5) to 32768
        /// (2^15), listed out of numeric order. No two of them share a bit, and all lie above the
        /// built-in range of 1 to 10.
        /// </summary>
        ChartDesign = 32,
        ChartDesignEnhanced = 16384,
        TableDesign = 128,
        Sparkline = 512,
        PictureFormat = 256,
        DrawingTools = 2048,
        Slicer = 1024,
        PivotTableDesign = 4096,
        ShapeFormat = 32768,
    }

    public enum SupportedGroupSizing
    {
        Any = 0,
        TextAlwaysVisible = 1,
        LargeImageOnly = 2,
    }

    public enum TextImageRelation
    {
        Automatic = 0,
        ImageAboveText = 1,
        ImageBeforeText = 2,
    }

    public enum ViewMode
    {
        Full = 0,
        Simplified = 1,
    }
}
