/*
 * Codes font pitch. Default is 2, while an unset value means Fixed.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontPitch
    {
        Fixed = 0,
        Variable = 1,
        Default = 2,
    }
#pragma warning restore 1591
}
