/*
 * Codes number spacing. Zero, the default, is Default.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum NumberSpacing
    {
        Default = 0,
        Proportional = 1,
        Tabular = 2,
    }
#pragma warning restore 1591
}
