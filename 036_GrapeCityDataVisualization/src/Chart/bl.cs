/*
 * Static helper that passes three doubles straight to _Lerp.lerp and returns its result.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class bl
    {
        /// <summary>
        /// Arguments keep their order: a, b, then t.
        /// </summary>
        public static double a(double a, double b, double t) => _Lerp.lerp(a, b, t);
    }
}
