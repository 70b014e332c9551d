/*
 * Stroke patterns; None (0) is the default value and Solid is 1.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum LineStyle {
        None,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }
}
