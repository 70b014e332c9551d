/*
 * Gives the four chart paddings, each an IValueOption that starts at 0 pixels. All four properties
 * share one pattern. The value passes through _ValueOptionWithPixelValidator. A null result falls
 * back to a new 0 px _ValueOption, and any other result replaces the field when it is a different
 * object. Every fallback and initializer creates its own _ValueOption, so no two sides, and no two
 * instances, share one padding object.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// The style configuration for the paddings of the chart.
    /// </summary>
    public class _PaddingOption : _Option, IPaddingOption
    {
        /// <summary>
        /// Initializes a new instance of the _PaddingOption class.
        /// </summary>
        public _PaddingOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_PaddingOption>(this, option, strictMode);
            }
        }

        #region #left:ValueOption.ValueOption(null)
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter), false)]
        [Validator(typeof(_ValueOptionWithPixelValidator), false)]
        public IValueOption left
        {
            get
            {
                return this.leftField;
            }
            set
            {
                // Validation runs before the null check. A null argument, or any value the
                // validator turns into null, ends up as 0 px: setting left = null leaves left as
                // type px, value 0.
                value = new _ValueOptionWithPixelValidator(false).validate(value, "left", this);
                if (value == null)
                {
                    // A fresh object per fallback, so later changes to this side's value object do
                    // not reach another side.
                    this.leftField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
                    return;
                }
                // Reference comparison only: the same instance reassigned is a no-op, and an equal
                // but distinct one is stored.
                if ((object)this.leftField != (object)value)
                {
                    this.leftField = value;
                }
            }
        }

        /// <summary>
        /// Starting at 0 px means a padding read before any assignment is never null.
        /// </summary>
        private IValueOption leftField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
        #endregion

        #region #top:ValueOption.ValueOption(null)
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter), false)]
        [Validator(typeof(_ValueOptionWithPixelValidator), false)]
        public IValueOption top
        {
            get
            {
                return this.topField;
            }
            set
            {
                // top, right and bottom repeat the left logic step for step, each passing its own
                // property name to the validator.
                value = new _ValueOptionWithPixelValidator(false).validate(value, "top", this);
                if (value == null)
                {
                    this.topField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
                    return;
                }
                if ((object)this.topField != (object)value)
                {
                    this.topField = value;
                }
            }
        }

        private IValueOption topField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
        #endregion

        #region #right:ValueOption.ValueOption(null)
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter), false)]
        [Validator(typeof(_ValueOptionWithPixelValidator), false)]
        public IValueOption right
        {
            get
            {
                return this.rightField;
            }
            set
            {
                value = new _ValueOptionWithPixelValidator(false).validate(value, "right", this);
                if (value == null)
                {
                    this.rightField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
                    return;
                }
                if ((object)this.rightField != (object)value)
                {
                    this.rightField = value;
                }
            }
        }

        private IValueOption rightField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
        #endregion

        #region #bottom:ValueOption.ValueOption(null)
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter), false)]
        [Validator(typeof(_ValueOptionWithPixelValidator), false)]
        public IValueOption bottom
        {
            get
            {
                return this.bottomField;
            }
            set
            {
                value = new _ValueOptionWithPixelValidator(false).validate(value, "bottom", this);
                if (value == null)
                {
                    this.bottomField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
                    return;
                }
                if ((object)this.bottomField != (object)value)
                {
                    this.bottomField = value;
                }
            }
        }

        private IValueOption bottomField = new _ValueOption() { type = ValueOptionType.px, value = 0 };
        #endregion
    }
}
