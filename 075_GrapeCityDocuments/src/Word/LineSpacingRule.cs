/*
 * Codes line spacing rules. Zero, the default, is Auto.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineSpacingRule
    {
        Auto = 0,
        Exact = 1,
        AtLeast = 2,
    }
#pragma warning restore 1591
}
