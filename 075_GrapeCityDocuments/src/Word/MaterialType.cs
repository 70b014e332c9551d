/*
 * Codes surface materials. Mixed is -2, NoMaterial is -1, and the rest run from 0 to 14 with the
 * legacy materials first, so an unset value is LegacyMatte.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum MaterialType
    {
        Mixed = -2,
        NoMaterial = -1,
        LegacyMatte = 0,
        LegacyPlastic = 1,
        LegacyMetal = 2,
        LegacyWireframe = 3,
        Matte = 4,
        Plastic = 5,
        Metal = 6,
        WarmMatte = 7,
        TranslucentPowder = 8,
        Powder = 9,
        DarkEdge = 10,
        SoftEdge = 11,
        Clear = 12,
        Flat = 13,
        SoftMetal = 14,
    }
#pragma warning restore 1591
}
