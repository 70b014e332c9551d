/*
 * Treats two doubles as equal when they differ by less than 0.005.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    static class FloatComparer
    {
        public static bool AlmostEqual(double x, double y)
        {
            return Math.Abs(x - y) < 0.005;
        }

    }
}
