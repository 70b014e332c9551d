/*
 * Codes image effects with contiguous values 0 to 16, assigned in alphabetical order of name.
 * AlphaBiLevel is 0, Tint is 16, and an unset value reads as AlphaBiLevel.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ImageEffectType
    {
        AlphaBiLevel = 0,
        AlphaCeiling = 1,
        AlphaFloor = 2,
        AlphaInverse = 3,
        AlphaModulation = 4,
        AlphaModulationComplex = 5,
        AlphaReplace = 6,
        BiLevel = 7,
        Blur = 8,
        ColorChange = 9,
        ColorReplacement = 10,
        Duotone = 11,
        FillOverlay = 12,
        Grayscale = 13,
        Hsl = 14,
        Luminance = 15,
        Tint = 16,
    }
#pragma warning restore 1591
}
