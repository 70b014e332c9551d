/*
 * Legend placements; Float is another name for Floating and has the same value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum LegendPosition {
        Left,
        Top,
        Right,
        Bottom,
        None,
        Floating,
        Auto,
        Float = Floating,
        Relative
    }
}
