/*
 * Codes gradient path origins 0 to 4. Center is 2, not the zero default.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum GradientPathDirection
    {
        FromBottomRight = 0,
        FromBottomLeft = 1,
        Center = 2,
        FromTopRight = 3,
        FromTopLeft = 4,
    }
#pragma warning restore 1591
}
