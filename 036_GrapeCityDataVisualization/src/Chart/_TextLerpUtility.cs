using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Text does not blend: the start text until the end of the move, then the end text.
    /// </summary>
    public static class _TextLerpUtility
    {
        public static string _lerp(string start, string end, double t) => t >= 1 ? end : start;
    }
}
