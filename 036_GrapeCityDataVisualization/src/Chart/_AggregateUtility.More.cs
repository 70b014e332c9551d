using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The name of an aggregated field: the aggregate's text and the field name.
    /// </summary>
    public partial class _AggregateUtility
    {
        public static string _aggregateNameForValue(Aggregate aggregate, string fieldName) => _AggregateText._of(aggregate) + "_" + fieldName;
        public static string toString(Aggregate aggregate) => _AggregateText._of(aggregate);
    }
}
