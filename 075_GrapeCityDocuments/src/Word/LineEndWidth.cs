/*
 * Codes line-end widths. Zero, the default, is Small.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineEndWidth
    {
        Small = 0,
        Medium = 1,
        Large = 2,
    }
#pragma warning restore 1591
}
