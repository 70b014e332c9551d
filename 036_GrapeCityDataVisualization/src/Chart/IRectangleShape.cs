/*
 * A shape described by a centre, a size and an angle, with IShape equality, cloning and
 * queryInterface support.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleShape : IShape, IQueryInterface, IEquatable<IShape>, ICloneable<IShape>
    {
        IPoint center { get; }

        ISize size { get; }

        double angle { get; }
    }
}
