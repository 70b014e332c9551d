/*
 * Holds an axis unit setting made of a numeric value and a date mode, both nullable so that null
 * means unset. The constructor clears both fields and, when a JSON element is given, hands it with
 * this instance to fromJson, while the base constructor gets null instead of the element. Only
 * value is checked when assigned; dateMode is stored as given.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _AxisUnitOption : _Option, IAxisUnitOption
    {
        private double? __value;
        private DateMode? __dateMode;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, null, false, ErrorCode.PositiveNumberExpected)]
        [Validator(typeof(_AxisUnitValidator), true)]
        public double? value
        {
            get
            {
                return __value;
            }
            set
            {
                // The validator's return value, not the raw input, is what gets compared and
                // stored, and any error message names the property as
                // __validationExceptionMessagePrefix followed by "value".
                value = new _AxisUnitValidator(true).validate(value, $"{__validationExceptionMessagePrefix}value", this);
                if (__value != value)
                {
                    __value = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(DateMode))]
        public DateMode? dateMode
        {
            get
            {
                return __dateMode;
            }
            set
            {
                if (__dateMode != value)
                {
                    __dateMode = value;
                }
            }
        }

        public _AxisUnitOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __value = null;
            __dateMode = null;
            if (option != null)
            {
                fromJson(this, option, strictMode);
            }
        }
    }
}
