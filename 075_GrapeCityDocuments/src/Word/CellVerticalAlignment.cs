/*
 * Codes vertical cell alignment. Zero, the default value, is Top.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CellVerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
    }
#pragma warning restore 1591
}
