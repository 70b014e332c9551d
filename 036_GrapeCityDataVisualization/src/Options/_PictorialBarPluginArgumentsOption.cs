/*
 * Holds the arguments for drawing a pictorial bar chart: symbol shape, size, repeat flag, margin
 * and rotation. The constructor first sets a default for every field and then, only when a JSON
 * element is given, lets _FromJson.deserialize fill the properties from it. Each setter stores a
 * value only when it differs from the current one, and symbolSize alone passes through a validator
 * before that comparison.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the option of data processor arguments used to draw pictorial bar chart.
    /// </summary>
    public class _PictorialBarPluginArgumentsOption : _Option, IPictorialBarPluginArgumentsOption, IOption
    {
        /// <summary>
        /// Gets or sets the shape of symbols.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]   
        public string symbolShape
        {
            get
            {
                return this._symbolShape;
            }

            set
            {
                if (this._symbolShape != value)
                {
                    this._symbolShape = value;
                }
            }
        }

        private string _symbolShape;
        /// <summary>
        /// Gets or sets the symbol size of symbols.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageArrayConverter), false)]   
        [Validator(typeof(_ValueOptionWithPixelPercentageArrayValidator), false, 0, null, 2)]   
        public List<IValueOption> symbolSize
        {
            get
            {
                return this._symbolSize;
            }

            set
            {
                // The validator's return value replaces the incoming value, so the comparison and
                // the stored list use the validated result; its constructor arguments repeat those
                // in the Validator attribute above.
                value = new _ValueOptionWithPixelPercentageArrayValidator(false, 0, null, 2).validate(value, "symbolSize", this);
                if (this._symbolSize != value)
                {
                    this._symbolSize = value;
                }
            }
        }

        private List<IValueOption> _symbolSize;
        /// <summary>
        /// Gets or sets a value indicating whether to repeat symbols.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]   
        public bool symbolRepeat
        {
            get
            {
                return this._symbolRepeat;
            }

            set
            {
                if (this._symbolRepeat != value)
                {
                    this._symbolRepeat = value;
                }
            }
        }

        private bool _symbolRepeat;
        /// <summary>
        /// Gets or sets the gap between repeated symbols.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]   
        public double? symbolMargin
        {
            get
            {
                return this._symbolMargin;
            }

            set
            {
                double? current = this._symbolMargin;
                // The lifted nullable equality treats two nulls as equal, so null over null writes
                // nothing, while null over 4 or 4 over null writes; NaN never equals itself, so
                // assigning NaN always writes.
                if (!(current == value))
                {
                    this._symbolMargin = value;
                }
            }
        }

        private double? _symbolMargin;
        /// <summary>
        /// Gets or sets rotation angle of symbols.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]   
        public double? symbolRotate
        {
            get
            {
                return this._symbolRotate;
            }

            set
            {
                double? current = this._symbolRotate;
                if (!(current == value))
                {
                    this._symbolRotate = value;
                }
            }
        }

        private double? _symbolRotate;
        /// <summary>
        /// Defaults are set before deserialization, so any key missing from the JSON keeps the
        /// value assigned here.
        /// </summary>
        public _PictorialBarPluginArgumentsOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode) 
        {
            this._symbolShape = null;
            // The constructor assigns the field directly rather than through the property, so this
            // null default skips the validator.
            this._symbolSize = null;
            this._symbolRepeat = false;
            this._symbolMargin = null;
            this._symbolRotate = null;
            // With no option, the object keeps every default above.
            if (option != null)
            {
                _FromJson.deserialize<_PictorialBarPluginArgumentsOption>(this, option.Value, strictMode);
            }
        }
    }
}
