/*
 * Describes a symbol shape by two strings, a name and a content; the constructor nulls both, then
 * lets the option loader fill them from JSON through the property setters.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _SymbolShapeOption : _Option, ISymbolShapeOption
    {
        private string _name;
        private string _content;

        public _SymbolShapeOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
        {
            _name = null;
            _content = null;
            if (option.HasValue)
            {
                _OptionLoader.load<_SymbolShapeOption>(this, option, strictMode);
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringValidator), true, false, true)]
        public string name
        {
            set
            {
                // Validator
                value = new _StringValidator(true, false, true).validate(value, "name", this);

                // The comparison uses the validator's result, so the stored name is whatever the
                // validator returns for the raw value, not necessarily the raw value itself.
                if (_name != value)
                {
                    _name = value;
                }
            }
            get => _name;
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string content
        {
            set
            {
                // Comparing through the content getter is the same as comparing the backing field,
                // because the getter only returns it.
                if (content != value)
                {
                    _content = value;
                }
            }
            get => _content;
        }
    }
}
