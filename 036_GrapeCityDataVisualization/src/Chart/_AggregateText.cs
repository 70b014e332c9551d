using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// An aggregate's display text. The localized texts are hidden, so it is the aggregate's own
    /// name (its key).
    /// </summary>
    public static class _AggregateText
    {
        public static string _of(Aggregate aggregate)
        {
            return aggregate.ToString();
        }
        public static string _toAggregateText(this Aggregate aggregate) => _of(aggregate);
        public static string _toString(this Aggregate aggregate) => _of(aggregate);
        public static string ToEnumString(this Aggregate aggregate) => _of(aggregate);
    }
}
