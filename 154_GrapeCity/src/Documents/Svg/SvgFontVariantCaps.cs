/*
 * Font capital variants; Normal is zero, the others numbered one to six.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgFontVariantCaps
    {
        Normal = 0,
        SmallCaps = 1,
        AllSmallCaps = 2,
        PetiteCaps = 3,
        AllPetiteCaps = 4,
        Unicase = 5,
        TitlingCaps = 6,
    }
}
