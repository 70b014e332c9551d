using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _StringExtension
    {
        public static string g(string content) => _Fingerprint._of(content);
        public static string normalize(string text) => text == null ? null : text.Normalize();
    }
}
