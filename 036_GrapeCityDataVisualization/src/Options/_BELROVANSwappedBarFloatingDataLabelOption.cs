/*
 * Holds the padding limits and the connecting line style for a floating swapped-bar data label.
 * Both padding setters route every value through a new _NumberValidator and store what it returns,
 * including the constructor's 0 defaults. After the defaults, any supplied JsonElement is handed
 * to _KnockoutHelper.JsonToModel along with strictMode.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BELROVANSwappedBarFloatingDataLabelOption : _DataLabelOption, IGCESSwappedBarFloatingDataLabelOption
    {
        private double _minPaddingInside;
        private double _paddingOutside;
        private IStyleOption _connectingLineStyle;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { true, 0 })]
        [Validator(typeof(_NumberValidator), new object[] { true, 0, null, true })]
        public double minPaddingInside
        {
            get { return _minPaddingInside; }
            set
            {
                // The incoming value is overwritten by validate's result before the comparison, so
                // the field holds the validated number, which may differ from the one assigned.
                // The arguments match those in the Validator attribute above, plus one extra
                // false; paddingOutside below does the same.
                value = new _NumberValidator(true, 0, null, true, false).validate(value, "", this);
                if (value != _minPaddingInside)
                {
                    _minPaddingInside = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { true, 0 })]
        [Validator(typeof(_NumberValidator), new object[] { true, 0, null, true })]
        public double paddingOutside
        {
            get { return _paddingOutside; }
            set
            {
                value = new _NumberValidator(true, 0, null, true, false).validate(value, "", this);
                if (value != _paddingOutside)
                {
                    _paddingOutside = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_LineStyleOptionConverter), new object[] { true })]
        public IStyleOption connectingLineStyle
        {
            get { return _connectingLineStyle; }
            set
            {
                if ((object)_connectingLineStyle != (object)value)
                {
                    _connectingLineStyle = value;
                }
            }
        }

        public _BELROVANSwappedBarFloatingDataLabelOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {

            // 0f is a float literal that widens to the double 0, and it passes through the
            // validator like any other assignment.
            minPaddingInside = 0f;
            paddingOutside = 0f;
            connectingLineStyle = null;

            if (option.HasValue)
            {
                _KnockoutHelper.JsonToModel(this, option, strictMode);
            }

        }
    }
}
