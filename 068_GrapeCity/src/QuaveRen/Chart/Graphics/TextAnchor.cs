/*
 * Nine text anchor points, valued 0 to 8 in the same order as the AnchorPlacementType positions.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum TextAnchor {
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
