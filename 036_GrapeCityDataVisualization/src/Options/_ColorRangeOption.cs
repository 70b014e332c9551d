/*
 * Pairs a number, to, with a color; both start null, and color passes through
 * _PiecewiseColorValidator on every assignment before being stored.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ColorRangeOption : _Option, IColorRangeOption, IOption
    {
        private double? _to;
        private IColorOption _color;
        [_JsonDeserializerConverter(typeof(_NumberConverter), false)]
        public double? to
        {
            get
            {
                return _to;
            }
            set
            {
                // Lifted comparison on double?: null and a number differ while two nulls are
                // equal, so clearing an already null value does nothing.
                if (_to != @value)
                {
                    _to = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_ColorOptionConverter), false)]
        [Validator(typeof(_PiecewiseColorValidator), false)]
        public IColorOption color
        {
            get
            {
                return _color;
            }
            set
            {
                // Whatever the validator returns is what gets stored, not the raw input; a null
                // from _ColorOptionConverter reaches it like any other value.
                value = new _PiecewiseColorValidator(false).validate(value, @"p", this);
                if (_color != @value)
                {
                    _color = @value;
                }
            }
        }
        public _ColorRangeOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            _to = default;
            _color = default;
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
