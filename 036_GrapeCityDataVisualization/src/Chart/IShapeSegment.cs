/*
 * A comparable segment that runs between a previous and a next cartesian point view.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IShapeSegment : IEquatable<IShapeSegment>
    {
        ICartesianPointView _prev { get; }

        ICartesianPointView _next { get; }
    }
}
