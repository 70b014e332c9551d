using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A segment of a figure (line, arc, Bézier) that adds its flattened points to a list,
    /// transformed or as they are, and knows where it ends.
    /// </summary>
    internal interface IPathSegment
    {
        PointF EndPoint { get; }

        void AddFlattenedPoints(List<PointF> points, Matrix3x2 transform);

        void AddFlattenedPoints(List<PointF> points);
    }
}
