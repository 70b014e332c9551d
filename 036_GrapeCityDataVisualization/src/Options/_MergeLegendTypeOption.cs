/*
 * Pairs a plot name with a legend type, and each passes through its own validator before it is
 * stored. The legend type is exposed under the property name type but backed by the field
 * _legendType. Both start as null, then an optional JSON element is applied through the shared
 * serializer.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _MergeLegendTypeOption : _Option, IMergeLegendTypeOption
    {
        #region properties

        private string _plotName;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        [Validator(typeof(_StringValidator), true, false, true)]
        public string plotName
        {
            get { return _plotName; }
            set
            {
                var propName = "plotName";
                // The string validator receives three flags matching the Validator attribute. Its
                // returned value, not the raw input, is stored.
                value = (new _StringValidator(1 == 1, 0 == 1, 1 == 1)).validate(value, propName, this);

                if (_plotName != value)
                {
                    _plotName = value;
                }
            }
        }

        private LegendType? _legendType;

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(LegendType))]
        [Validator(typeof(_MergeLegendTypeValidator), true)]
        public LegendType? type
        {
            get { return this._legendType; }
            set
            {
                var propName = "type";
                // The validator receives the property name and this instance, and the value it
                // returns is what ends up in _legendType.
                value = (new _MergeLegendTypeValidator(1 == 1)).validate(value, propName, this);

                if (_legendType != value)
                {
                    _legendType = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _MergeLegendTypeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Both fields are cleared before deserialization so that JSON values take precedence.
            _plotName = null;
            _legendType = null;

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
