/*
 * Codes numeral forms. Zero, the default, is Default.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum NumberForm
    {
        Default = 0,
        Lining = 1,
        OldStyle = 2,
    }
#pragma warning restore 1591
}
