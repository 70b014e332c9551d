/*
 * Describes a radial gradient colour option with a fixed type, an extent keyword, a list of colour
 * stops and a list of positions, each read from JSON through the converter named on its attribute.
 * The constructor seeds empty lists and FarthestCorner before _buildOption applies the JSON
 * element. The position setter passes values through _GradientPositionsValidator, whose strictness
 * follows strictMode.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _RadialGradientOption : _Option, IRadialGradientOption
    {
        public ColorOptionType type
        {
            get => ColorOptionType.radial;
            // The type is always radial, and assignments, including any made while building from
            // JSON, are ignored.
            set { }
        }

        private GradientExtentKeyword _ekeyword;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(GradientExtentKeyword), GradientExtentKeyword.FarthestCorner)]
        public GradientExtentKeyword extentKeyword
        {
            get => _ekeyword;
            set
            {
                if (_ekeyword != value)
                {
                    _ekeyword = value;
                }
            }
        }

        private List<IColorStopOption> _colorStops;
        [_JsonDeserializerConverter(typeof(_ColorStopOptionConverter), true)]
        public List<IColorStopOption> colorStops
        {
            set {
                if (_colorStops != value)
                {
                    _colorStops = value;
                } 
            }
            get => _colorStops;
        }

        private List<IGradientPositionOption> _position;
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), true, "_GradientPositionOption")]
        [Validator(typeof(_GradientPositionsValidator), true)]
        public List<IGradientPositionOption> position
        {
            get => _position;
            set
            {
                // Strict checking applies only when strictMode is exactly true, so a null
                // strictMode counts as lenient. A null result is then replaced by a new empty
                // list, so position is never null.
                value = new _GradientPositionsValidator(this.strictMode == true).validate(value);
                if (_position != value)
                {
                    if (value == null) value = new List<IGradientPositionOption>();
                    _position = value;
                }
            }
        }

        public _RadialGradientOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _colorStops = new List<IColorStopOption>();
            _position = new List<IGradientPositionOption>();
            _ekeyword = GradientExtentKeyword.FarthestCorner;
            if (option != null) _buildOption(option, strictMode);
        }
    }
}
