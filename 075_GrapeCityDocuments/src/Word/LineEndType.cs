/*
 * Codes line-end shapes 0 to 5, and an unset value is None.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineEndType
    {
        None = 0,
        Triangle = 1,
        Stealth = 2,
        Diamond = 3,
        Oval = 4,
        Arrow = 5,
    }
#pragma warning restore 1591
}
