/*
 * Names nine anchor positions on a three-by-three grid, numbered row by row from TopLeft at zero
 * to BottomRight at eight.
 */
namespace GrapeCity.QuaveRen.Chart.Annotations
{
    public enum AnchorPlacementType
    {
        TopLeft = 0,
        Top = 1,
        TopRight = 2,
        Left = 3,
        Center = 4,
        Right = 5,
        BottomLeft = 6,
        Bottom = 7,
        BottomRight = 8
    } 
}
