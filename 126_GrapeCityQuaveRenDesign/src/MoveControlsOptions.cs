/*
 * Combinable options for moving controls; for example, Copy combined with NoSnap gives 3.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    internal enum MoveControlsOptions
    {
        None = 0,
        Copy = 1,
        NoSnap = 2,
        VolatileContainer = 4,
        Resize = 8
    }
}
