/*
 * Holds three interval settings for a hidden-axis plugin: major tick, minor tick and label
 * interval. Each starts at 1. Each setter runs its value through a newly built _NumberValidator
 * before comparing and storing, so the stored number is the validator's result rather than the raw
 * input. The constructor assigns the defaults directly to the fields, bypassing the validators,
 * and then lets _OptionDeserializer apply any supplied JSON on top.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ExcelIntervalHiddenAxisPluginOption : _Option, IExcelIntervalHiddenAxisPluginOption
    {
        private double _majorTickInterval;
        private double _minorTickInterval;
        private double _labelInterval;

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 1, true)]
        [Validator(typeof(_NumberValidator), true, 1, null, true)]
        public double majorTickInterval
        {
            get => _majorTickInterval;
            set
            {
                // The arguments repeat those of the Validator attribute, plus a trailing false,
                // and a new validator is built on every assignment. Keep them in step with the
                // attribute when changing either.
                value = new _NumberValidator(true, 1, null, true, false).validate(value, nameof(majorTickInterval), this);
                
                if (_majorTickInterval != value)
                {
                    _majorTickInterval = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 1, true)]
        [Validator(typeof(_NumberValidator), true, 1, null, true)]
        public double minorTickInterval
        {
            get => _minorTickInterval;
            set
            {
                // Uses the same validator arguments as majorTickInterval, so the three properties
                // share identical rules.
                value = new _NumberValidator(true, 1, null, true, false).validate(value, nameof(minorTickInterval), this);
                
                if (_minorTickInterval != value)
                {
                    _minorTickInterval = value;
                }
            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 1, true)]
        [Validator(typeof(_NumberValidator), true, 1, null, true)]
        public double labelInterval
        {
            get => _labelInterval;
            set
            {
                value = new _NumberValidator(true, 1, null, true, false).validate(value, nameof(labelInterval), this);
                
                if (_labelInterval != value)
                {
                    _labelInterval = value;
                }
            }
        }

        public _ExcelIntervalHiddenAxisPluginOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // The value 1 matches the default passed to each _NumberConverter attribute, so an
            // absent key and a fresh object agree.
            this._majorTickInterval = 1D;
            this._minorTickInterval = 1D;
            this._labelInterval = 1D;

            if (option != null)
            {
                _OptionDeserializer.deserialize<_ExcelIntervalHiddenAxisPluginOption>(this, option, strictMode);
            }
        }
    }
}
