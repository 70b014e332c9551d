using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The value a fraction t of the way from a to b.
    /// </summary>
    public static class _Lerp
    {
        public static double lerp(double a, double b, double t) => a + (b - a) * t;
    }
}
