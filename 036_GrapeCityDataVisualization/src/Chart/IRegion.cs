/*
 * The base region type: each region reports its RegionType and can be compared for equality.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRegion : IEquatable<IRegion>
    {
        RegionType type { get; }
    }
}
