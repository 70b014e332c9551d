/*
 * Holds a read-write radius and radian pair that can be cloned and compared for equality with
 * another polar value.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolarCoordinateValue : ICloneable<IPolarCoordinateValue>, IEquatable<IPolarCoordinateValue>
    {
        double _radius { get; set; }

        double _radian { get; set; }
    }
}
