/*
 * Codes font families 0 to 5. The zero default is Decorative, not Auto.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontFamily
    {
        Decorative = 0,
        Modern = 1,
        Roman = 2,
        Script = 3,
        Swiss = 4,
        Auto = 5,
    }
#pragma warning restore 1591
}
