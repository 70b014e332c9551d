/*
 * Extends an arc path command with the integer large-arc and sweep flags of SVG arc syntax, plus
 * two coordinate values.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISvgArcPathCommand : IArcPathCommand, IPathCommand
    {
        int largeArcFlag { get; }
        int sweepFlag { get; }
        double x { get; }

        double y { get; }
    }
}
