/*
 * A named gauge scale holding its pointers and ranges as lists, with minimum and maximum input
 * values.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.GaugePanel
{
    public interface IGaugeScale
    {
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; }

        IList<IGaugePointer> GaugePointers { get; }
        IList<IScaleRange> ScaleRanges { get; }

        IGaugeInputValue MaximumValue { get; }
        IGaugeInputValue MinimumValue { get; }
    }
}
