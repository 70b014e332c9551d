/*
 * Rendering targets: SVG, which is the default at 0, or Canvas.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum RenderMethod
    {
        SVG,
        Canvas
    }
}
