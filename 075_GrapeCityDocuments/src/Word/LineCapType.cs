/*
 * Codes line caps. Zero, the default, is Round.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineCapType
    {
        Round = 0,
        Square = 1,
        Flat = 2
    }
#pragma warning restore 1591
}
