/*
 * Codes layout modes 0 to 3. Zero, the default, is Default.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LayoutMode
    {
        Default = 0,
        Lines = 1,
        LinesAndChars = 2,
        SnapToChars = 3,
    }
#pragma warning restore 1591
}
