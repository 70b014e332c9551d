/*
 * Placements; the four lowercase side names are aliases of their capitalized forms, while outside
 * has no capitalized counterpart.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum Placement
    {
        Auto,
        Left,
        Top,
        Right,
        Bottom,
        BOTTOM_RIGHT,
        MIDDLE,
        TOP_LEFT,
        TOP_RIGHT,
        outside,
        bottom = Bottom,
        left = Left,
        right = Right,
        top = Top
    }
}
