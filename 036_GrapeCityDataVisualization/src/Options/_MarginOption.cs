/*
 * Stores four margin sides, left, top, right and bottom, as plain doubles with no validation. Each
 * starts at 0, matching the default in its converter attribute, and the constructor then applies
 * an optional JSON element over those zeros. The setters only skip the write when the value is
 * unchanged.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _MarginOption : _Option, IMarginOption
    {
        #region properties

        private double _left;

        /// <summary>
        /// No range check is applied, so negative numbers or NaN are stored as given; NaN compares
        /// unequal to itself and is therefore always written.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0)]
        public double left
        {
            get { return _left; }
            set
            {
                if (_left != value)
                {
                    _left = value;
                }
            }
        }

        private double _top;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0)]
        public double top
        {
            get { return _top; }
            set
            {
                if (_top != value)
                {
                    _top = value;
                }
            }
        }

        private double _right;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0)]
        public double right
        {
            get { return _right; }
            set
            {
                if (_right != value)
                {
                    _right = value;
                }
            }
        }

        private double _bottom;

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), true, 0)]
        public double bottom
        {
            get { return _bottom; }
            set
            {
                if (_bottom != value)
                {
                    _bottom = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _MarginOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Example: new _MarginOption() with no option yields left, top, right and bottom all
            // equal to 0.
            _left = 0;
            _top = 0;
            _right = 0;
            _bottom = 0;

            if (option != null)
            {
                // Fields are zeroed first so JSON values applied here are not overwritten
                // afterwards.
                _Serializer.FromJsonTo(this, option, strictMode);
            }
        }
    }
}
