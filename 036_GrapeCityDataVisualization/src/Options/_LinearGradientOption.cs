/*
 * Represents a linear gradient color as a list of color stops plus an angle. Its type property
 * reports linearGradient whatever is assigned, so the kind always matches the class. The
 * constructor starts with an empty stop list and an angle of 180, the default also carried by the
 * angle converter attribute, then applies an optional JSON element.
 */
using GrapeCity.DataVisualization.Chart;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LinearGradientOption : _Option, ILinearGradientOption
    {
        #region properties

        public ColorOptionType type
        {
            get
            {
                return ColorOptionType.linearGradient;
            }
            // Assignments are ignored, and the value comes only from the getter's constant.
            set
            {
                // noop
            }
        }

        private List<IColorStopOption> _colorStops;

        [_JsonDeserializerConverterAttribute(typeof(_ColorStopOptionConverter), true)]
        public List<IColorStopOption> colorStops
        {
            get { return _colorStops; }
            set
            {
                // Unlike the constructor, the setter does not substitute an empty list, so
                // assigning null leaves colorStops null.
                if (_colorStops != value)
                {
                    _colorStops = value;
                }
            }
        }

        private double _angle;

        /// <summary>
        /// The angle is read with its own converter type rather than the plain number converter
        /// used elsewhere.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_LinearGradientAngleOptionConverter), true, 180)]
        public double angle
        {
            get { return _angle; }
            set
            {
                if (_angle != value)
                {
                    _angle = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LinearGradientOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _colorStops = new List<IColorStopOption>();
            _angle = 180;

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }
        }
    }
}
