using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static partial class _HiddenNames
    {
        public const string clsGridLine = "clsGridLine";
        public const string clsMinorGridLine = "clsMinorGridLine";
    }
}
