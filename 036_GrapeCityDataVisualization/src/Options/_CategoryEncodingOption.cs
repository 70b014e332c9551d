/*
 * Describes how a category is encoded: a field name, a label, a sort option, two flags and an
 * optional date mode. Each property is read from JSON by its own converter attribute, and no
 * setter here runs a validator, so each stores whatever it is given. The constructor clears every
 * field, sets both flags to false and only then applies JSON through __Initialize. Unlike the
 * color encoding, this class derives directly from _Option.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _CategoryEncodingOption : _Option, ICategoryEncodingOption, IEncodingOption, IOption
    {
        private string _field;
        private string _label;
        private ISortEncodingOption _sort;
        /// <summary>
        /// Plain bools, so these two default to false rather than being unset like the other
        /// members.
        /// </summary>
        private bool _excludeNulls;
        private bool _onlySortBeforeGrouping;
        /// <summary>
        /// Nullable, so null stands for no date mode chosen, apart from every DateMode value.
        /// </summary>
        private DateMode? _dateMode;
        /// <summary>
        /// Unlike every other member here, field's converter attribute passes false as its first
        /// argument.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), false)]
        public string field
        {
            get
            {
                return _field;
            }
            set
            {
                if (_field != value)
                {
                    _field = value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string label
        {
            get
            {
                return _label;
            }
            set
            {
                if (_label != value)
                {
                    _label = value;
                }
            }
        }
        /// <summary>
        /// Stored as given with no replacement on null; null is also the constructor's default.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_SortEncodingOptionConverter), true)]
        public ISortEncodingOption sort
        {
            get
            {
                return _sort;
            }
            set
            {
                if (_sort != @value)
                {
                    _sort = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
        public bool excludeNulls
        {
            get
            {
                return _excludeNulls;
            }
            set
            {
                if (_excludeNulls != @value)
                {
                    _excludeNulls = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
        public bool onlySortBeforeGrouping
        {
            get
            {
                return _onlySortBeforeGrouping;
            }
            set
            {
                if (_onlySortBeforeGrouping != @value)
                {
                    _onlySortBeforeGrouping = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(DateMode))]
        public DateMode? dateMode
        {
            get
            {
                return _dateMode;
            }
            set
            {
                if (_dateMode != @value)
                {
                    _dateMode = @value;
                }
            }
        }
        /// <summary>
        /// strictMode goes to base but the JSON does not; it is applied only after the defaults
        /// below are set.
        /// </summary>
        public _CategoryEncodingOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            _field = default;
            _label = default;
            _sort = default;
            _excludeNulls = false;
            _onlySortBeforeGrouping = false;
            _dateMode = default;
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
