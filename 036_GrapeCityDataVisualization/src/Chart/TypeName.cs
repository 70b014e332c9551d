using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The type names Functions.TypeOf reports.
    /// </summary>
    public static class TypeName
    {
        public const string @object = "object";
    }
}
