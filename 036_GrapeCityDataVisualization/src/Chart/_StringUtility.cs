using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _StringUtility
    {
        public static string _fromObject(object value) => _Fingerprint._of(value == null ? null : value.ToString());
    }
}
