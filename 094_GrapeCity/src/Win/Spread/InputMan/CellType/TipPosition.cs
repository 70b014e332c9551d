/*
 * Six anchor positions: three along the top edge, then three along the bottom.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal enum TipPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
