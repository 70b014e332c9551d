/*
 * Nine anchors for rotated text, pairing top, bottom or middle with left, right or center.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum RotatedTextAlignment
    {
        TopLeft,
        TopRight,
        TopCenter,
        BottomLeft,
        BottomRight,
        BottomCenter,
        MiddleLeft,
        MiddleRight,
        MiddleCenter,
    }
}
