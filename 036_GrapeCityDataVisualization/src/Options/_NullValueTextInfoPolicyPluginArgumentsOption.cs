/*
 * Wraps a single argument, value, for the null-value text info policy plugin, read with
 * _DataValueTypeConverter and starting at DataValueType's default. As in the sibling options, the
 * base receives null and the element is read here with this class as the type argument.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// The optional arguments relative to chart initialization.
    /// </summary>
    public class _NullValueTextInfoPolicyPluginArgumentsOption : _Option, INullValueTextInfoPolicyPluginArgumentsOption
    {
        /// <summary>
        /// Initializes a new instance of the _NullValueTextInfoPolicyPluginArgumentsOption class.
        /// </summary>
        public _NullValueTextInfoPolicyPluginArgumentsOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_NullValueTextInfoPolicyPluginArgumentsOption>(this, option, strictMode);
            }
        }

        #region #value:@DataValueType?(null)
        /// <summary>
        /// The setter stores whatever it receives without validation, so a null is kept as is
        /// wherever DataValueType allows it.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_DataValueTypeConverter), true)]
        public DataValueType value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                if (this.valueField != value)
                {
                    this.valueField = value;
                }
            }
        }

        private DataValueType valueField = default;
        #endregion
    }
}
