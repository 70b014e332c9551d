namespace GrapeCity.Core
{
    /// <summary>
    /// A theme colour: the number a cell colour stores (theme="n"). Background1/Text1/Background2/Text2 are
    /// lt1/dk1/lt2/dk2, which Theme.ResolveColor swaps to the scheme's slot order.
    /// </summary>
    public enum ThemeColors
    {
        Background1 = 0,
        Text1 = 1,
        Background2 = 2,
        Text2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Hyperlink = 10,
        FollowedHyperlink = 11,
        // The colour scheme's slots in file order (dk1, lt1, dk2, lt2), as ThemeReader stores them.
        Dark1 = 0,
        Light1 = 1,
        Dark2 = 2,
        Light2 = 3,
    }
}
