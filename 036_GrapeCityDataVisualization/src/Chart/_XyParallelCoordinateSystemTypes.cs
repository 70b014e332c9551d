/*
 * Holds the two type strings that choose between the horizontal and the vertical XY parallel
 * coordinate system view.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyParallelCoordinateSystemTypes
    {
        public const String _horizontalType = "HorizontalParallelXy";
        public const String _verticalType = "VerticalParallelXy";
    }
}
