/*
 * Path command that carries the elliptical arc radii rx and ry plus a rotation.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface */
    public interface IArcPathCommand : IPathCommand
    {
        double rx { get; }

        double ry { get; }

        double rotation { get; }
    }
}
