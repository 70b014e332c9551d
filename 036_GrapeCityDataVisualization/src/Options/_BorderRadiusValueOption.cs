/*
 * Holds the four corner radii of a border as value options, each read from JSON through a
 * pixel-or-percentage converter and passed through a matching validator on every assignment. The
 * constructor starts every corner at a zero pixel value and only then lets __Initialize apply the
 * JSON, if any was given. A setter that receives null, or gets null back from the validator,
 * stores a fresh zero pixel value instead. So a corner set through the constructor or a setter is
 * never null.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BorderRadiusValueOption : _Option, IBorderRadiusValueOption, IOption
    {
        /// <summary>
        /// Backing fields for the four corners; the constructor gives each its own zero pixel
        /// instance, so no two corners share one object.
        /// </summary>
        private IValueOption _topLeft;
        private IValueOption _topRight;
        private IValueOption _bottomRight;
        private IValueOption _bottomLeft;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, default, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, default)]
        public IValueOption topLeft
        {
            get
            {
                return _topLeft;
            }
            set
            {
                // The validator's return value replaces the incoming one, so whatever it yields,
                // null included, is what the rest of the setter works with.
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, default(double?), false, false).validate(value, @"p", this);
                if (@value == null)
                {
                    // A null after validation resets the corner rather than clearing it; for
                    // example, assigning null to topLeft leaves it reading as type Pixel with
                    // value 0.
                    _topLeft = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
                }
                else
                {
                    // IValueOption is an interface, so this compares references; assigning the
                    // instance already held changes nothing.
                    if (_topLeft != @value)
                    {
                        _topLeft = @value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, default, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, default)]
        public IValueOption topRight
        {
            get
            {
                return _topRight;
            }
            set
            {
                // Same steps as topLeft: validate, then fall back to a new zero pixel value when
                // the result is null.
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, default(double?), false, false).validate(value, @"p", this);
                if (@value == null)
                {
                    _topRight = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
                }
                else
                {
                    if (_topRight != @value)
                    {
                        _topRight = @value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, default, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, default)]
        public IValueOption bottomRight
        {
            get
            {
                return _bottomRight;
            }
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, default(double?), false, false).validate(value, @"p", this);
                if (@value == null)
                {
                    _bottomRight = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
                }
                else
                {
                    if (_bottomRight != @value)
                    {
                        _bottomRight = @value;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, default, true, false)]
        [Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, default)]
        public IValueOption bottomLeft
        {
            get
            {
                return _bottomLeft;
            }
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, default(double?), false, false).validate(value, @"p", this);
                if (@value == null)
                {
                    _bottomLeft = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
                }
                else
                {
                    if (_bottomLeft != @value)
                    {
                        _bottomLeft = @value;
                    }
                }
            }
        }
        /// <summary>
        /// base receives strictMode but not the JSON; the element is applied after the corner
        /// defaults below are in place, so anything __Initialize assigns replaces them instead of
        /// being overwritten.
        /// </summary>
        public _BorderRadiusValueOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            _topLeft = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
            _topRight = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
            _bottomRight = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
            _bottomLeft = new _ValueOption(default, default(bool?)) { type = ValueOptionType.Pixel, value = 0 };
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
