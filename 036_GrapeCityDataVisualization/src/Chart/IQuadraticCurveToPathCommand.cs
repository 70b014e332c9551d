/*
 * A path command for a quadratic curve that holds one control point, cpx and cpy, and an end
 * point, x and y, all read-only.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IQuadraticCurveToPathCommand : IPathCommand, ICloneable<IPathCommand>, IEquatable<IPathCommand>
    {
        double cpx { get; }
        double cpy { get; }
        double x { get; }
        double y { get; }
    }
}
