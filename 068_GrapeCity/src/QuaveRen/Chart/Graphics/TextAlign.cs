/*
 * Horizontal text alignment: Left (0), Center (1) or Right (2).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum TextAlign {
        Left,
        Center,
        Right
    }
}
