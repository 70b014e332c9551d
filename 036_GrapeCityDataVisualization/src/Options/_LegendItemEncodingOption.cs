/*
 * Holds two optional strings for a legend item's encoding, a title and a rule type, filled from
 * JSON by the constructor or by assignment.
 */
namespace GrapeCity.DataVisualization.Options
{
    using GrapeCity.DataVisualization.Chart;
    using System.Text.Json;

    public class _LegendItemEncodingOption : _Option, ILegendItemEncodingOption, IOption
    {
        private string _title = null;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string title 
        { 
            get => _title; 
            set 
            { 
                // String inequality compares text, and null is accepted, so assigning null clears
                // a previously set title.
                if (_title != value) 
                { 
                    _title = value; 
                } 
            } 
        }


        private string _ruleType = null;

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string ruleType 
        { 
            get => _ruleType; 
            set 
            { 
                if (_ruleType != value) 
                { 
                    _ruleType = value; 
                } 
            } 
        }


        /// <summary>
        /// Parses only when an element is given; otherwise both strings stay null.
        /// </summary>
        public _LegendItemEncodingOption(JsonElement? option = default, bool? strictMode = default)
            : base(default(JsonElement?), strictMode)
        {
            if (option != null)
            {
                _JsonHelper.parse(this, option.Value, strictMode);
            }
        }
    }
}
