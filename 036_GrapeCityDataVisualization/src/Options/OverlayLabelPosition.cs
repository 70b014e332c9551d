/*
 * Overlay label anchors: nine top, middle and bottom positions, plus BestFit, BestMove, Circle,
 * Inside and Outside; TopLeft, at value 0, is the default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum OverlayLabelPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        MiddleLeft,
        MiddleRight,
        MiddleCenter,
        BestFit,
        BestMove,
        Circle,
        Inside,
        Outside
    }
}
