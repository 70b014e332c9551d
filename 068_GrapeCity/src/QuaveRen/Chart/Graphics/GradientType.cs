/*
 * Seven gradient directions, from Horizontal (0) through ToCenter (6).
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum GradientType {
        Horizontal,
        Vertical,
        DiagonalUp,
        DiagonalDown,
        FromCenter,
        FromCorner,
        ToCenter
    }
}
