/*
 * Codes font hints. The zero value, Default, is also the unset value.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontHintType
    {
        Default = 0,
        EastAsia = 1,
        ComplexScript = 2,
    }
#pragma warning restore 1591
}
