/*
 * Font stretch widths: Normal is zero, then values rise from UltraCondensed at 1 to UltraExpanded
 * at 8.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgFontStretch
    {
        Normal = 0,
        UltraCondensed = 1,
        ExtraCondensed = 2,
        Condensed = 3,
        SemiCondensed = 4,
        SemiExpanded = 5,
        Expanded = 6,
        ExtraExpanded = 7,
        UltraExpanded = 8,
    }
}
