using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class Translate
    {
        public static class Common
        {
            public static string _getFriendlyAggregateType(Aggregate aggregate) => _AggregateText._of(aggregate);
        }
    }
}
