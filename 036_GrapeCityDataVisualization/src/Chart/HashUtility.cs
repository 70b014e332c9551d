using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class HashUtility
    {
        public static string StringToHashString(string content) => _Fingerprint._of(content);
    }
}
