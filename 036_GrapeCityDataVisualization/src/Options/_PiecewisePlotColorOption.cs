using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the piecewise color mapping rule of plot properties.
    /// </summary>
    public class _PiecewisePlotColorOption : _Option, IPiecewisePlotColorOption, IOption
    {
        /// <summary>
        /// Gets or sets the color ranges of a piecewise color option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ColorRangeOptionConverter), false)]
        public List<IColorRangeOption> ranges
        {
            get
            {
                return this._ranges;
            }

            set
            {
                if (this._ranges != value)
                {
                    this._ranges = value;
                }
            }
        }

        private List<IColorRangeOption> _ranges;
        /// <summary>
        /// Gets or sets the out of range color. When a color value is not in the color ranges, this out of range color is applied.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_ColorOptionConverter), false)]
        [Validator(typeof(_PiecewiseColorValidator), false)]
        public IColorOption outOfRangeColor
        {
            get
            {
                return this._outOfRangeColor;
            }

            set
            {
                value = new _PiecewiseColorValidator(false).validate(value, "outOfRangeColor", this);
                if (this._outOfRangeColor != value)
                {
                    this._outOfRangeColor = value;
                }
            }
        }

        private IColorOption _outOfRangeColor;
        public _PiecewisePlotColorOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._ranges = new List<IColorRangeOption>();
            if (option != null)
            {
                _FromJson.deserialize<_PiecewisePlotColorOption>(this, option.Value, strictMode);
            }
        }
    }
}
