/*
 * A colour defined as a radial gradient by a centre, a radius, a focus point, a focus radius and a
 * list of colour stops.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialGradientColor : IColor, IEquatable<IColor>
    {
        IPoint center { get; }

        double radius { get; }

        IPoint focus { get; }

        double focusRadius { get; }

        List<IColorStop> colorStops { get; }
    }
}
