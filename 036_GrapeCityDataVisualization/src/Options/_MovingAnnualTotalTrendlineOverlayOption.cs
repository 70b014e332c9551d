/*
 * Configures a moving annual total trendline overlay whose only added setting is a nullable
 * period. The type discriminator is the "movingAnnualTotalTrendline" value that the constructor
 * sets in __type. The type property returns it and ignores writes. Period starts as null and is
 * then read from an optional JSON element.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _MovingAnnualTotalTrendlineOverlayOption : _TrendlineOverlayOption, IMovingAnnualTotalTrendlineOverlayOption
    {
        #region properties

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }

            set
            {
                // noop
            }
        }

        private double? _period;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, null, true)]
        [Validator(typeof(_NumberOrNullValidator), true, 2, null, false, true)]
        public double? period
        {
            get { return _period; }
            set
            {
                var propName = "period";
                // A number-or-null validator lets null remain a legal period. Its arguments
                // include 2 and a null number, mirroring the Validator attribute, and its return
                // value replaces the input before the value is stored.
                value = (new _NumberOrNullValidator(1 == 1, 2, null as double?, 0 == 1, 1 == 1, 0 == 0, 0 == 0)).validate(value, propName, this);

                if (_period != value)
                {
                    _period = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _MovingAnnualTotalTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __type = "movingAnnualTotalTrendline";
            // Null is the default period, matching the null default in the converter attribute.
            _period = null;

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }

        }
    }
}
