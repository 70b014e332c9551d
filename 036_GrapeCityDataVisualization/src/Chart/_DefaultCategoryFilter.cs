using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The category filter used when none is configured: the built-in one, which keeps the items
    /// whose value is not null.
    /// </summary>
    public static class _DefaultCategoryFilter
    {
        public static readonly IFilter _instance = new _ExcludeNullsFilter();
    }
}
