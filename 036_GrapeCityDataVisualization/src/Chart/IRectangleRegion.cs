/*
 * A region given by a read-only left, top, width and height, comparable for equality with any
 * IRegion.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleRegion : IRegion, IEquatable<IRegion>
    {
        double left { get; }

        double top { get; }

        double width { get; }

        double height { get; }
    }
}
