/*
 * Defines a range option holding lower and upper string values, and a value encoding of type
 * "range" that uses such options for its field and label, along with an aggregate and a
 * null-exclusion flag. Both classes reset their backing fields in the constructor and only then
 * call _buildOption with the JSON element, so values read from the option override those defaults.
 * The converter attributes on each property describe how that JSON member is read, and the
 * encoding's field and label are built as _RangeFieldOption through _OptionConverter.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _RangeFieldOption : _Option, IRangeFieldOption
    {
        private string _lower;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string lower
        {
            get => _lower;
            set
            {
                // Assigns whenever the stored value is null or differs, so the net effect matches
                // a plain assignment, and null may be stored.
                if (_lower == null || _lower != value)
                {
                    _lower = value;
                }
            }
        }

        private string _upper;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string upper
        {
            get => _upper;
            set
            {
                if ( _upper == null || _upper != value)
                {
                    _upper = value;
                }
            }
        }


        public _RangeFieldOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _lower = null;
            _upper = null;
            if (option != null) _buildOption(option, strictMode);
        }
    }

    public class _RangeFieldValueEncodingOption : _ValueEncodingOption, IRangeFieldValueEncodingOption
    {
        public override string type => "range";

        private IRangeFieldOption _field;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_RangeFieldOption")]
        public IRangeFieldOption field
        {
            get { return _field; }
            set {
                if (_field != value) {
                    _field = value;
                    // A range field is kept only when both bounds are present: assigning one whose
                    // upper or lower is null leaves field null, e.g. lower "a" with upper null
                    // gives null.
                    if (value != null && (value.upper == null || value.lower == null))
                    {
                        _field = null;
                    }
                }
            }
        }

        private IRangeFieldOption _label;
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_RangeFieldOption")]
        public IRangeFieldOption label
        {
            get { return _label; }
            set
            {
                if (_label != value) {
                    // Null is swapped for an empty range option, so assigning null to a label that
                    // already holds an option leaves an empty one there; while the label is still
                    // null from the constructor, assigning null changes nothing.
                    if (value == null) value = new _RangeFieldOption();
                    _label = value;                    
                }
            }
        }

        private Aggregate? _aggregate;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate))]
        public Aggregate? aggregate {
            get { return _aggregate; }
            set {
                if (_aggregate != value) {
                    _aggregate = value;
                }
            }
        }

        private bool _excludeNulls;
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
        public bool excludeNulls {
            get => _excludeNulls;
            set { if (_excludeNulls != value) {
                    _excludeNulls = value;
                } }
        }


        public _RangeFieldValueEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _field = null;
            _label = null;
            _aggregate = null;
            _excludeNulls = false;

            if (option != null) _buildOption(option, strictMode);
        }
    }
}
