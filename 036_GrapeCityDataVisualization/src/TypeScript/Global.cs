using System.Collections.Generic;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// JavaScript's global functions and constants under the name the converted code imports.
    /// </summary>
    public static class Global
    {
        public const double PI = System.Math.PI;
        public const double EPSILON = 2.220446049250313e-16;
        public static bool isNaN(double? value) => Functions.isNaN(value);
        public static double cos(double value) => System.Math.Cos(value);
        public static double sin(double value) => System.Math.Sin(value);
    }
}
