using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stands for the converted code's decoder of hidden strings. The strings stay hidden, so it
    /// returns the key it was given.
    /// </summary>
    public static class QKsC
    {
        public static string RgYce8(string key)
        {
            return key;
        }
    }
}
