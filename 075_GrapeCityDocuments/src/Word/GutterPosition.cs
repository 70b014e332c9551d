/*
 * Codes gutter sides. The default zero value is Left.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum GutterPosition
    {
        Left = 0,
        Right = 1,
        Top = 2,
    }
#pragma warning restore 1591
}
