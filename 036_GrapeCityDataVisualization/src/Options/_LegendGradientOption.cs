/*
 * Holds the gradient settings for a chart legend: an on/off flag, optional min and max bounds, an
 * optional unit and a list of palette strings. Values come either from the constructor, which
 * hands a JSON element to _JsonHelper.parse, or from direct assignment. The attribute on each
 * property names the converter used for its JSON member. The unit and palette setters first run
 * the incoming value through a validator and store what it returns.
 */
namespace GrapeCity.DataVisualization.Options
{
    using GrapeCity.DataVisualization.Chart;
    using System.Collections.Generic;
    using System.Text.Json;

    public class _LegendGradientOption : _Option, ILegendGradientOption, IOption
    {
        /// <summary>
        /// Starts true, so a gradient option built without JSON counts as enabled.
        /// </summary>
        private bool _enabled = true;

        [_JsonDeserializerConverter(typeof(_BooleanConverter), false, true)]
        public bool enabled 
        { 
            get => _enabled; 
            set 
            { 
                if (_enabled != value) 
                { 
                    _enabled = value; 
                } 
            } 
        }


        private double? _min;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? min 
        { 
            get => _min; 
            set 
            { 
                if (_min != value) 
                { 
                    _min = value; 
                } 
            }
        }


        private double? _max;
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? max 
        { 
            get => _max; 
            set 
            { 
                if (_max != value) 
                { 
                    _max = value; 
                } 
            } 
        }


        private double? _unit;
         
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), true, 0, null)]
        public double? unit 
        { 
            get => _unit; 
            set 
            { 
                // The validator's return value replaces the input before the change check, so the
                // stored unit is whatever the validator yields, not necessarily the raw value.
                value = new _NumberOrNullValidator(true, 0d, null, false, false, false, false).validate(value, "unit", this);
                if (_unit != value) 
                { 
                    _unit = value; 
                } 
            } 
        }


        /// <summary>
        /// Starts as an empty list rather than null, so an option built without JSON still has a
        /// palette to read.
        /// </summary>
        private List<string> _palette = new List<string>();
        [_JsonDeserializerConverter(typeof(_PaletteConverter), true)]
        [Validator(typeof(_PaletteValidator), true)]
        public List<string> palette 
        { 
            get => _palette; 
            set 
            { 
                value = new _PaletteValidator(true).validate(value, "palette", this);
                // This compares list references, not contents: assigning the same instance does
                // nothing, while an equal but separate list replaces the stored one.
                if (_palette != value) 
                { 
                    _palette = value; 
                } 
            } 
        }


        /// <summary>
        /// The base receives no element, so parsing happens here once with the given strictMode; a
        /// null option leaves every field at its initializer.
        /// </summary>
        public _LegendGradientOption(JsonElement? option = default, bool? strictMode = default)
            : base(default(JsonElement?), strictMode)
        {
            if (option != null)
            {
                _JsonHelper.parse(this, option.Value, strictMode);
            }
        }
    }
}
