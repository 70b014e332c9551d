using System.Collections.Generic;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// The value a fraction t of the way from a to b.
    /// </summary>
    public static partial class Functions
    {
        public static double lerp(double a, double b, double t) => a + (b - a) * t;
    }
}
