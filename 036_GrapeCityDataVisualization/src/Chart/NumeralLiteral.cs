using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Numbers the converted code reads by key; each holds the number its key names.
    /// </summary>
    public static class NumeralLiteral
    {
        public const double n0 = 0;
        public const double n80 = 80;
    }
}
