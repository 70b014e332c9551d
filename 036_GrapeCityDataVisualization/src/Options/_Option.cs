using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// _Option is base class of all options, to support serializing/deserializing/validating feature.
    /// </summary>
    public partial class _Option : IOptionStrictMode, IOption
    {
        /// <summary>
        /// Initializes a new instance of the _Option class.
        /// </summary>
        public _Option(JsonElement? option = null, bool? strictMode = null)
        {
            _strictModeField = strictMode;
            _setOption(option);
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_Option>(this, option, strictMode);
            }
        }

        private JsonElement? optionField;

        private bool? _strictModeField;

        /// <summary>
        /// Stores the JSON element the option was created from.
        /// </summary>
        public void _setOption(JsonElement? option)
        {
            optionField = option;
        }

        /// <inherit />
        public JsonElement? option()
        {
            return optionField;
        }

        /// <summary>
        /// Gets the strict mode the option was created with.
        /// </summary>
        [JsonIgnore]
        public bool? _strictMode
        {
            get
            {
                return _strictModeField;
            }
        }
    }
}
