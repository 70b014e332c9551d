/*
 * Codes line joins. Zero, the default, is Miter.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineJoinType
    {
        Miter = 0,
        Round = 1,
        Bevel = 2
    }
#pragma warning restore 1591
}
