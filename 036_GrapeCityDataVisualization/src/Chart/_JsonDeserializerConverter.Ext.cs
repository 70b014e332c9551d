using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Fills a new option from a JSON object and returns it.
    /// </summary>
    public abstract partial class _JsonDeserializerConverter<T>
    {
        protected TOption _fromJsonExt<TOption>(TOption option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);
    }
}
