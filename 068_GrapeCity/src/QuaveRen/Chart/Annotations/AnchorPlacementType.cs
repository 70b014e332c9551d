/*
 * Names nine anchor positions, implicitly numbered 0 to 8 row by row from the top-left.
 */
namespace GrapeCity.QuaveRen.Chart.Annotations {
    public enum AnchorPlacementType {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
