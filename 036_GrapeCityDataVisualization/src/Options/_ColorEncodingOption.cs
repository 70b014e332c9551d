/*
 * Extends the shared encoding options with an optional aggregate, a sort option and a list of
 * legend items for a color encoding. The items list is created empty in the constructor, and a
 * null assignment swaps in a new empty list, so after the constructor or a setter call it is never
 * null.
 */
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ColorEncodingOption : _EncodingOption, IColorEncodingOption, IEncodingOption, IOption
    {
        private Aggregate? _aggregate;
        private ISortEncodingOption _sort;
        private List<ILegendItemEncodingOption> _items;
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate))]
        public Aggregate? aggregate
        {
            get
            {
                return _aggregate;
            }
            set
            {
                if (_aggregate != @value)
                {
                    _aggregate = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_SortEncodingOptionConverter), true)]
        public ISortEncodingOption sort
        {
            get
            {
                return _sort;
            }
            set
            {
                if (_sort != @value)
                {
                    _sort = @value;
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_LegendItemEncodingOption")]
        public List<ILegendItemEncodingOption> items
        {
            get
            {
                return _items;
            }
            set
            {
                // Reference comparison: assigning the list already held does nothing, while any
                // other value, null included, is stored first.
                if (_items != @value)
                {
                    _items = @value;
                    // Null becomes a new empty list; for example, items = null followed by reading
                    // items.Count yields 0.
                    if (@value == null)
                    {
                        _items = new List<ILegendItemEncodingOption>();
                    }
                }
            }
        }
        public _ColorEncodingOption(JsonElement? option = default, bool? strictMode = default) : base(default, strictMode)
        {
            // aggregate and sort start null, meaning neither was given.
            _aggregate = default;
            _sort = default;
            _items = new List<ILegendItemEncodingOption>();
            if (option != null)
            {
                __Initialize(this, option, strictMode);
            }
        }
    }
}
