/*
 * A region described by a read-only list of points, comparable for equality with any IRegion.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolygonRegion : IRegion, IEquatable<IRegion>
    {
        List<IPoint> points { get; }
    }
}
