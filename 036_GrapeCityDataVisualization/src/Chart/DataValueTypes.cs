using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The type names a DataValueType reports in its Type property.
    /// </summary>
    public static class DataValueTypes
    {
        public const string Number = "number";
        public const string String = "string";
        public const string Boolean = "boolean";
        public const string Date = "datetime";
        public const string Object = "object";
    }
}
