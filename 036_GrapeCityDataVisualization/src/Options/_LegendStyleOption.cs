/*
 * Extends the style option with an icon color. The constructor resets the color to null and then
 * populates it from an optional JSON element via the shared serializer.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LegendStyleOption : _StyleOption, ILegendStyleOption
    {
        #region properties

        private IColorOption _iconColor;

        [_JsonDeserializerConverterAttribute(typeof(_ColorOptionConverter), true)]
        public IColorOption iconColor
        {
            get { return _iconColor; }
            set
            {
                // When the stored color is null, any value is written. Otherwise the write happens
                // only if the new reference differs, so in every case the field ends up holding
                // the assigned value.
                if (_iconColor == null || _iconColor != value)
                {
                    _iconColor = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LegendStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            _iconColor = null;


            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
