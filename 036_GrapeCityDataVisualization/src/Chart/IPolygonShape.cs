/*
 * A shape defined by a read-only point list, with IShape equality, cloning and queryInterface
 * support.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolygonShape : IShape, IQueryInterface, IEquatable<IShape>, ICloneable<IShape>
    {
        List<IPoint> points { get; }
    }
}
