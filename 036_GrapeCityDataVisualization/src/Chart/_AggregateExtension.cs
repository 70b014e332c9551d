using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _AggregateExtension
    {
        public static string toAggregateString(Aggregate aggregate) => _AggregateText._of(aggregate);
    }
}
