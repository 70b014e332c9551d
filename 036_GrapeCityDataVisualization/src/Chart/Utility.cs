/*
 * Holds one static helper that wraps an angle of any size in degrees into a single turn.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// An angle in degrees brought into (-180, 180].
    /// </summary>
    public static class Utility
    {
        public static double formatDegree(double degree)
        {
            // C# % keeps the dividend's sign, so -190 stays -190 here and then becomes 170, while
            // 540 gives 180 and is left as is.
            double value = degree % 360;
            if (value > 180) value -= 360;
            // -180 itself becomes 180, so the result is never -180.
            if (value <= -180) value += 360;
            return value;
        }
    }
}
