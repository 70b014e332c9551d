/*
 * Nine anchor points for text, ordered row by row from top-left to bottom-right.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
    public enum TextAnchor
    {
        TopLeft,
        TopMiddle,
        TopRight,
        MiddleLeft,
        Center,
        MiddleRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }
}
