/*
 * Directions a gradient can run: horizontal, vertical, two diagonals, or outward from the center
 * or a corner.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
    public enum GradientType
    {
        Horizontal,
        Vertical,
        DiagonalUp,
        DiagonalDown,
        FromCenter,
        FromCorner
    }
}
