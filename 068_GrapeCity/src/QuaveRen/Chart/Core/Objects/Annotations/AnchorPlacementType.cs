/*
 * Internal twin of the public chart anchor enum with identical members and order, so casting
 * between them keeps the name.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations {
    internal enum AnchorPlacementType {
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
