/*
 * Codes font effect presets with zero-based values, so PresetN holds N - 1; for example, Preset10
 * is 9 and Preset15 is 14.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontEffectsPreset
    {
        Preset1 = 0,
        Preset2 = 1,
        Preset3 = 2,
        Preset4 = 3,
        Preset5 = 4,
        Preset6 = 5,
        Preset7 = 6,
        Preset8 = 7,
        Preset9 = 8,
        Preset10 = 9,
        Preset11 = 10,
        Preset12 = 11,
        Preset13 = 12,
        Preset14 = 13,
        Preset15 = 14,
    }
#pragma warning restore 1591
}
