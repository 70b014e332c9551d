/*
 * Internal set of nine anchor positions whose names and values match the public
 * AnchorPlacementType one for one, so a cast between the two keeps the position.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{  
    internal enum AnchorPlacementType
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
