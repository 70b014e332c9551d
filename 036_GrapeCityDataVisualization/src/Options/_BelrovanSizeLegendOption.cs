/*
 * Holds the minimum and maximum sizes for a size legend, each a double checked by _NumberValidator
 * on assignment. The constructor sets 1 and 5, the same numbers given to the converter attributes,
 * and then applies an optional JsonElement through _KnockoutHelper.JsonToModel.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BelrovanSizeLegendOption : _Option, IBelrovanSizeLegendOption
    {
        private double _minSize;
        private double _maxSize;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { false, 1 })]
        [Validator(typeof(_NumberValidator), new object[] { false, 0, null, true })]
        public double minSize
        {
            get { return _minSize; }
            set
            {
                // The value returned by validate replaces the argument, so the stored size is the
                // validated result. A new validator is built on every assignment, and maxSize uses
                // identical arguments.
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "", this);
                if (_minSize != value)
                {
                    _minSize = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { false, 5 })]
        [Validator(typeof(_NumberValidator), new object[] { false, 0, null, true })]
        public double maxSize
        {
            get { return _maxSize; }
            set
            {
                value = new _NumberValidator(false, 0, null, true, false).validate(value, "", this);
                if (_maxSize != value)
                {
                    _maxSize = value;
                }
            }
        }

        public _BelrovanSizeLegendOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {

            // These are set before the JSON step, so any value JsonToModel assigns comes after
            // them rather than being overwritten by them.
            minSize = 1;
            maxSize = 5;

            if (option.HasValue)
            {
                _KnockoutHelper.JsonToModel(this, option, strictMode);
            }

        }
    }
}
