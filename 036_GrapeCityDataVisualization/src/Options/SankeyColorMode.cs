/*
 * Sankey coloring modes, with None at 0 as the default.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum SankeyColorMode
    {
        None,
        Source,
        Target,
        Gradient,
        Default,
        Palette
    }
}
