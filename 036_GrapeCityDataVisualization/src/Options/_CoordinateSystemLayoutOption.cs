/*
 * Carries a single optional padding, read through _CoordinateSystemPaddingOptionConverter rather
 * than the converter _ConfigOption uses for its padding. Padding starts null, and any value, null
 * included, is stored as given. A JSON element, when present, goes to _Option.expand.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _CoordinateSystemLayoutOption : _Option, ICoordinateSystemLayoutOption, IOption
    {
        private IPaddingOption? _padding;
        [_JsonDeserializerConverter(typeof(_CoordinateSystemPaddingOptionConverter), new object[] { false })]
        public IPaddingOption? padding
        {
            get
            {
                return this._padding;
            }
            set
            {
                if (this._padding != value)
                {
                    this._padding = value;
                }
            }
        }

        /// <summary>
        /// The base gets null, so the JSON is applied only by the expand call after padding holds
        /// its default.
        /// </summary>
        public _CoordinateSystemLayoutOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._padding = null!;
            if (option.HasValue)
            {
                _Option.expand(this, option, strictMode);
            }
        }
    }
}
