/*
 * Codes directions with multiples of 45, such as Right 0, Down 90, Left 180 and Up 270. The
 * members are declared out of numeric order.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum GradientLinearDirection
    {
        TopLeftToBottomRight = 45,
        Down = 90,
        TopRightToBottomLeft = 135,
        Right = 0,
        Left = 180,
        BottomLeftToTopRight = 315,
        Up = 270,
        BottomRightToTopLeft = 225,
    }
#pragma warning restore 1591
}
