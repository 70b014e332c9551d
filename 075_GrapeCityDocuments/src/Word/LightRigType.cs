/*
 * Codes lighting rigs. NoLight is -1 and the rest run without gaps from 0 to 26: legacy rigs 0 to
 * 11 in four-member groups, then named rigs 12 to 26.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LightRigType
    {
        /// <summary>
        /// A zero-initialised value reads as LegacyFlat1, so NoLight must be set explicitly.
        /// </summary>
        NoLight = -1,
        LegacyFlat1 = 0,
        LegacyFlat2 = 1,
        LegacyFlat3 = 2,
        LegacyFlat4 = 3,
        LegacyNormal1 = 4,
        LegacyNormal2 = 5,
        LegacyNormal3 = 6,
        LegacyNormal4 = 7,
        LegacyHarsh1 = 8,
        LegacyHarsh2 = 9,
        LegacyHarsh3 = 10,
        LegacyHarsh4 = 11,
        ThreePoints = 12,
        Balanced = 13,
        Soft = 14,
        Harsh = 15,
        Flood = 16,
        Contrasting = 17,
        Morning = 18,
        Sunrise = 19,
        Sunset = 20,
        Chilly = 21,
        Freezing = 22,
        Flat = 23,
        TwoPoints = 24,
        Glow = 25,
        BrightRoom = 26,
    }
#pragma warning restore 1591
}
