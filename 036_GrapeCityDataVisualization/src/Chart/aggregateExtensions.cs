using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class aggregateExtensions
    {
        public static string getLabel(Aggregate aggregate) => _AggregateText._of(aggregate);
        public static string getLabel(Aggregate? aggregate) => aggregate == null ? null : _AggregateText._of(aggregate.Value);
    }
}
