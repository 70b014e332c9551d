/*
 * Holds bar and funnel chart settings: five optional numbers, a border radius object and a funnel
 * type. All of them start unset, or at FunnelType.Default for the funnel type, and can then be
 * filled from a JSON element. Each numeric setter passes the incoming value through
 * _NumberOrNullValidator and stores the result only when it is non-null. The attributes above each
 * property name a converter type for that property. The constructor writes the defaults first and
 * only then hands the instance to _JsonDeserializer.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    public partial class _BarOption : _Option, IBarOption, IOption
    {
        private double? _width;
        private double? _bottomWidth;
        private double? _topWidth;
        private double? _neckHeight;
        private double? _overlap;
        private IBorderRadiusOption _borderRadius;
        private FunnelType _funnelType;

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? width
        {
            get { return _width; }
            set
            {
                // The validator's return value replaces value, so whatever validate yields is what
                // gets compared and stored below; each property passes its own path string.
                value = new _NumberOrNullValidator().validate(value, "[barOption][width]");
                // A null result is ignored rather than stored: after width = 0.5, setting width =
                // null leaves 0.5 in place, so this setter can never clear the field back to null.
                if (value != null)
                {
                    if (_width != value)
                    {
                        _width = value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? bottomWidth
        {
            get { return _bottomWidth; }
            set
            {
                value = new _NumberOrNullValidator().validate(value, "[barOption][bottomWidth]");
                // Same null-ignoring rule as width: a null here keeps the previous bottomWidth.
                if (value != null)
                {
                    if (_bottomWidth != value)
                    {
                        _bottomWidth = value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? topWidth
        {
            get { return _topWidth; }
            set
            {
                value = new _NumberOrNullValidator().validate(value, "[barOption][topWidth]");
                // Same null-ignoring rule as width applies to topWidth.
                if (value != null)
                {
                    if (_topWidth != value)
                    {
                        _topWidth = value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
        public double? neckHeight
        {
            get { return _neckHeight; }
            set
            {
                value = new _NumberOrNullValidator().validate(value, "[barOption][neckHeight]");
                // Same null-ignoring rule as width applies to neckHeight.
                if (value != null)
                {
                    if (_neckHeight != value)
                    {
                        _neckHeight = value;
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as width, except that the Validator attribute's second numeric argument is
        /// -1 rather than 0.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, -1, 1, true)]
        public double? overlap
        {
            get { return _overlap; }
            set
            {
                value = new _NumberOrNullValidator().validate(value, "[barOption][overlap]");
                if (value != null)
                {
                    if (_overlap != value)
                    {
                        _overlap = value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_BorderRadiusOptionConverter), false)]
        public IBorderRadiusOption borderRadius
        {
            get { return _borderRadius; }
            set
            {
                // Unlike the numeric options, null is accepted here and clears the stored radius.
                // The reference check skips the assignment when the same object is passed again.
                if (!object.ReferenceEquals(_borderRadius, value))
                {
                    if (value != null)
                    {
                        // The object is stored by reference, so later changes the caller makes to
                        // it show through borderRadius.
                        _borderRadius = value;
                    }
                    else
                    {
                        _borderRadius = null;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(FunnelType), FunnelType.Default)]
        public FunnelType funnelType
        {
            get { return _funnelType; }
            set
            {
                if (_funnelType != value)
                {
                    _funnelType = value;
                }
            }
        }

        /// <summary>
        /// Base is given null instead of option, so nothing is parsed before the defaults below are
        /// written; strictMode is passed both to base and to the deserializer.
        /// </summary>
        public _BarOption(JsonElement? option = default(JsonElement?), bool? strictMode = default(bool?)) : base(null, strictMode)
        {
            _width = null;
            _bottomWidth = null;
            _topWidth = null;
            _neckHeight = null;
            _overlap = null;
            _borderRadius = null;
            _funnelType = FunnelType.Default;

            // With no option (the default argument), the instance keeps its defaults: every number
            // and borderRadius is null and funnelType is Default.
            if (option != null)
            {
                _JsonDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
