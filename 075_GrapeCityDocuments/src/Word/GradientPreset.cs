/*
 * Codes gradient presets 0 to 4, and an unset value reads as Light.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum GradientPreset
    {
        Light = 0,
        TopSpotlight = 1,
        Medium = 2,
        BottomSpotlight = 3,
        Radial = 4,
    }
#pragma warning restore 1591
}
