/*
 * Flag values for auto-scaling; Middle (3) equals Minimum|Maximum, and All (7) sets the 1, 2 and 4
 * bits.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    [Flags]
    internal enum AutoScaleType {
        Off = 0,
        Minimum = 1,
        Maximum = 2,
        Both = 4,
        Middle = 3,
        All = 7
    }
}
