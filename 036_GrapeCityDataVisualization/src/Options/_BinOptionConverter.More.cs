using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _BinOptionConverter
    {
        public static T fillOptions<T>(T option, JsonElement json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
    }
}
