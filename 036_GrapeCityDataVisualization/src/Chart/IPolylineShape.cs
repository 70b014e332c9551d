/*
 * A shape built from a point list. Its width and stroke width are nullable doubles, so either may
 * be null.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolylineShape : IShape, IQueryInterface, IEquatable<IShape>, ICloneable<IShape>
    {
        List<IPoint> points { get; }
        double? width { get; }
        double? strokeWidth { get; }
    }
}
