/*
 * Comparable, cloneable transform state that can copy another instance and interpolate between a
 * start and an end by t.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITransformInfo : IEquatable<ITransformInfo>,ICloneable<ITransformInfo>
    {
        void assign(ITransformInfo info);
        void lerp(ITransformInfo start, ITransformInfo end, double t);
    }
}
