/*
 * Codes emphasis marks 0 to 4. The default zero value is None.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EmphasisMark
    {
        None = 0,
        Dot = 1,
        Comma = 2,
        Circle = 3,
        UnderDot = 4,
    }
#pragma warning restore 1591
}
