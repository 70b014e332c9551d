using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Value tests under their short names: f tells whether a value is missing, l gives its number.
    /// </summary>
    public static class av
    {
        public static bool f(DataValueType value) => value == null || value.Value == null;
        public static double l(DataValueType value) => _DataValueTypeUtil._asNumber(value);
    }
}
