/*
 * Describes a bar group through a value field, a key, a width and a cluster, each null until set.
 * The constructor resets all four and, if a JSON element is supplied, passes it to fromJson along
 * with this instance, giving the base constructor null. Width is the only property whose setter
 * validates; the other three store whatever differs from the current value.
 */
using static GrapeCity.DataVisualization.Chart._HiddenNames;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BarGroupOption : _Option, IBarGroupOption
    {
        private string __valueField;
        private DataValueType __key;
        private double? __width;
        private string __cluster;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public string valueField
        {
            get
            {
                return __valueField;
            }
            set
            {
                if (__valueField != value)
                {
                    __valueField = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_DataValueTypeConverter), true)]
        public DataValueType key
        {
            get
            {
                return __key;
            }
            set
            {
                if (__key != value)
                {
                    __key = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof( _NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? width
        {
            get
            {
                return __width;
            }
            set
            {
                // The validator gets the same leading arguments the Validator attribute lists
                // (false, 0, 1, true), and whatever validate returns, possibly altered, is what is
                // compared with __width and stored.
                value = new _NumberOrNullValidator(false, 0, 1, true, false, false, false).validate(value, $"{__validationExceptionMessagePrefix}width", this);
                if (__width != value)
                {
                    __width = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public string cluster
        {
            get
            {
                return __cluster;
            }
            set
            {
                if (__cluster != value)
                {
                    __cluster = value;
                }
            }
        }

        public _BarGroupOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __valueField = null;
            // Key is set to null here even though the property type is DataValueType and not a
            // nullable wrapper.
            __key = null;
            __width = null;
            __cluster = null;
            if (option != null)
            {
                fromJson(this, option, strictMode);
            }
        }
    }
}
