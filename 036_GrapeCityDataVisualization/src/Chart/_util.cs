using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _util
    {
        public static T optionFromJsonParseTree<T>(T option, JsonElement json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        public static T optionFromJsonParseTreeAsync<T>(T option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);

        /// <summary>
        /// Fails with the message and the values that broke the expectation.
        /// </summary>
        public static void assert(bool condition, string message, object[] values = null)
        {
            if (!condition)
            {
                throw new AssertError(ErrorCode.AssertFailed, message, values);
            }
        }
    }
}
