/*
 * Holds small internal enums for chart objects: autoscale flags, axis direction, bar and base
 * shapes, draw and funnel modes and label side, plus the public LineJoin.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    /// <summary>
    /// With the Flags attribute, Min, Max and SmartLabels combine bit by bit, and None must stay
    /// zero.
    /// </summary>
    [Flags]
    internal enum AutoScaleType
    {
        None = 0,
        Min = 1,
        Max = 2,
        SmartLabels = 4,
        /// <summary>
        /// MinMax is 3 (1 | 2), and Full is 7, which adds SmartLabels (4) to both.
        /// </summary>
        MinMax = Min | Max,
        Full = MinMax | SmartLabels
    }

    internal enum AxisDirection
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 3
    }

    internal enum BarStyle
    {
        Bar = 0,
        Cylinder = 1,
        Cone = 2,
        Pyramid = 3,
        Custom = 4
    }

    internal enum BaseStyle
    {
        CircularBase = 0,
        SquareBase = 1
    }

    internal enum DrawType
    {
        None = 0,
        Auto = 1,
        Custom = 2
    }

    internal enum FunnelStyle
    {
        YIsWidth = 0,
        YIsHeight = 1
    }

    internal enum LabelsPlacement
    {
        Left = 0,
        Right = 1
    }

    public enum LineJoin
    {
        Miter = 0,
        Bevel = 1,
        Round = 2,
        MiterClipped = 3
    }
}
