using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// The converted option classes fill themselves from JSON under these names.
    /// </summary>
    public partial class _Option
    {
        public static T init<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        public static T expand<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        public static T _construct<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        protected static T __Initialize<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        protected static T fromJson<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        public void _setFromJson<T>(T option, JsonElement json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        protected void _buildOption(JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(this, json, strictMode);
        protected void __init(JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(this, json, strictMode);
        protected void FromJson(JsonElement json, bool? strictMode) => _OptionJsonReader._readJsonObject(this, json, strictMode);
        protected void _fromJsonObject(JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(this, json, strictMode);
        public void _fromJsonObject(JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(this, json, settings);

        /// <summary>
        /// The strict mode the option was created with (strict: invalid values are errors).
        /// </summary>
        public bool? strictMode => _strictMode;
    }
}
