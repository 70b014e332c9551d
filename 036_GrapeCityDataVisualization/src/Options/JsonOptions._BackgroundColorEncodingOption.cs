/*
 * Adds aggregate and sort settings for a background color encoding to what _EncodingOption holds.
 * Both start as null in the constructor, and a supplied JSON element goes to fromJson together
 * with this instance rather than to the base constructor. Neither setter validates its input.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BackgroundColorEncodingOption : _EncodingOption, IBackgroundColorEncodingOption
    {
        private Aggregate? __aggregate;
        private ISortEncodingOption __sort;

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), true, typeof(Aggregate))]
        public Aggregate? aggregate
        {
            get
            {
                return __aggregate;
            }
            set
            {
                if (__aggregate != value)
                {
                    __aggregate = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_SortEncodingOptionConverter), true)]
        public ISortEncodingOption sort
        {
            get
            {
                return __sort;
            }
            set
            {
                // Assigning null stores null here, since sort has no default object.
                if (__sort != value)
                {
                    __sort = value;
                }
            }
        }

        public _BackgroundColorEncodingOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            __aggregate = null;
            __sort = null;
            if (option != null)
            {
                fromJson(this, option, strictMode);
            }
        }
    }
}
