/*
 * Holds the sizing and spacing settings of a rankflow as nullable numbers read from JSON by
 * _NumberConverter: width, height, row space, column space and separation space. Every value
 * starts as null before _buildOption applies the JSON element, so a member absent from the JSON
 * stays null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _RankflowOption : _Option, IRankflowOption
    {
        private double? _width;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), true, 0)]
        public double? width
        {
            get => _width;
            set
            {
                // The validator's result, not the raw value, is what gets compared and stored, and
                // it runs in strict mode only when strictMode is true. Height goes through the
                // same step.
                value = new _NumberOrNullValidator(this.strictMode == true, null).validate(value);
                if (_width != value) { _width = value; } 
            }
        }

        private double? _height;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), true, 0)]
        public double? height
        {
            get => _height;
            set
            {
                value = new _NumberOrNullValidator(this.strictMode == true, null).validate(value);
                if (_height != value) { _height = value; }
            }
        }

        private double? _rowSpace;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? rowSpace
        {
            get => _rowSpace;
            set
            {
                // Unlike width and height, the three spacing values are stored as given, with no
                // validation, so negative numbers or null pass through unchanged.
                if (_rowSpace != value) { _rowSpace = value; }
            }
        }

        private double? _columnSpace;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? columnSpace
        {
            get => _columnSpace;
            set
            {
                if (_columnSpace != value) { _columnSpace = value; }
            }
        }

        private double? _separationSpace;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? separationSpace
        {
            get => _separationSpace;
            set
            {
                if (_separationSpace != value) { _separationSpace = value; }
            }
        }

        public _RankflowOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _width = null;
            _height = null;
            _rowSpace = null;
            _columnSpace = null;
            _separationSpace = null;

            if (option != null) _buildOption(option, strictMode);
        }
    }
}
