/*
 * Flags for decoration overlays; All is 3, which is DimensionLines 1 combined with Boundaries 2.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    internal enum DecorationViewOptions
    {
        None = 0,
        DimensionLines = 1,
        Boundaries = 2,
        All = 3
    }
}
