/*
 * Describes one plugin entry by name, type and optional arguments, and _ConfigOption keeps a list
 * of these. The constructor writes its defaults straight into the fields. It then passes the JSON
 * element, if any, to _Option.expand. The name setter falls back to "dvplugin" for null or empty
 * input, and the type setter stores whatever _StringValidator returns.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ConfigPluginOption : _Option, IConfigPluginOption, IOption
    {
        private string _name;
        [_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Null and the empty string both map to "dvplugin", the value the constructor
                // assigns, so the setter never leaves name empty.
                if (value == null || value == "") value = "dvplugin";
                if (this._name != value)
                {
                    this._name = value;
                }
            }
        }

        private string _type;
        [_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
        [Validator(typeof(_StringValidator), new object[] { true, false, false })]
        public string type
        {
            get
            {
                return this._type;
            }
            set
            {
                // The stored value is the validator's result for "type", not the raw argument. The
                // constructor's empty string is written to the field directly and never passes
                // through this call.
                value = new _StringValidator(true, false, false).validate(value, "type", this)!;
                if (this._type != value)
                {
                    this._type = value;
                }
            }
        }

        /// <summary>
        /// Accepts any IOption. It starts null, and null is stored as given.
        /// </summary>
        private IOption? _arguments;
        [_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_Option" })]
        public IOption? arguments
        {
            get
            {
                return this._arguments;
            }
            set
            {
                if (this._arguments != value)
                {
                    this._arguments = value;
                }
            }
        }

        public _ConfigPluginOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._name = "dvplugin";
            this._type = "";
            this._arguments = null!;
            if (option.HasValue)
            {
                _Option.expand(this, option, strictMode);
            }
        }
    }
}
