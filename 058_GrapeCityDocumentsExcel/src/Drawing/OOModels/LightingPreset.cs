/*
 * Twenty-seven light presets numbered 0 to 26 by declaration order.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum LightingPreset
    {
        // Legacy LightRig types
        legacyFlat1,
        legacyFlat2,
        legacyFlat3,
        legacyFlat4,
        legacyNormal1,
        legacyNormal2,
        legacyNormal3,
        legacyNormal4,
        legacyHarsh1,
        legacyHarsh2,
        legacyHarsh3,
        legacyHarsh4,
        /// <summary>
        /// Non-legacy presets start here at 12, after three groups of four legacy ones, and end
        /// with brightRoom at 26.
        /// </summary>
        threePt,
        balanced,
        soft,
        harsh,
        flood,
        contrasting,
        morning,
        sunrise,
        sunset,
        chilly,
        freezing,
        flat,
        twoPt,
        glow,
        brightRoom
    }
}
