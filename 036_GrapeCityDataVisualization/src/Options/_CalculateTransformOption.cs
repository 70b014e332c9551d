/*
 * Describes a transform whose type is fixed to Calculate and which carries two strings, calculate
 * and outputAs. Both setters pass the incoming string through a _StringValidator built with the
 * same arguments and store what it returns. The constructor sets the type before applying any JSON
 * through __Initialize.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _CalculateTransformOption : _TransformOption, ICalculateTransformOption, ITransformOption, IOption
    {
        private string _calculate;
        private string _outputAs;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringValidator), true, false, true)]
        public string calculate
        {
            get
            {
                return _calculate;
            }
            set
            {
                // The validated result, not the raw input, is stored; string != compares contents,
                // so an equal string leaves the field as it is.
                value = new _StringValidator(true, false, true).validate(value, @"p", this);
                if (_calculate != @value)
                {
                    _calculate = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringValidator), true, false, true)]
        public string outputAs
        {
            get
            {
                return _outputAs;
            }
            set
            {
                value = new _StringValidator(true, false, true).validate(value, @"p", this);
                if (_outputAs != @value)
                {
                    _outputAs = @value;
                }
            }
        }
        public _CalculateTransformOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            _calculate = default;
            _outputAs = default;
            // type is set before __Initialize runs, so the transform reports Calculate even when
            // no JSON is passed.
            type = TransformType.Calculate;
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
