/*
 * Flags for where a point hits a shape; corners combine two edges, so HitUpperLeft 3 is HitLeft 1
 * with HitTop 2, and HitLowerRight 12 is HitRight 4 with HitBottom 8.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    internal enum HitTestPoints
    {
        HitNull = 0,
        HitLeft = 1,
        HitTop = 2,
        HitRight = 4,
        HitBottom = 8,
        HitUpperLeft = 3,
        HitUpperRight = 6,
        HitLowerRight = 12,
        HitLowerLeft = 9,
        HitMove = 16,
        HitPointStart = 32,
        HitPointEnd = 64,
        HitBorder = 128
    }
}
