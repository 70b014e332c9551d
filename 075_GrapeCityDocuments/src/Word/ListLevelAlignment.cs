/*
 * Codes list number alignment. Zero, the default, is Left.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ListLevelAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
#pragma warning restore 1591
}
