/*
 * Builds and stores a chart's itemized legends: numeric range legends, distinct-value legends and
 * per-series legends, along with their items and the symbol drawn beside each item. Range and
 * value legends collect data through _add. Then _applyColor, _applySize or _applyShape turn that
 * data into items with colors, sizes or shapes. Color assignment reads the plot area's palette
 * offset and writes back the advanced offset, so legends colored one after another take successive
 * palette entries. Items reach their style and legend symbol back through their legend, its
 * manager and the plot view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using DataVisualization.options;
using DataVisualization.core;
using DataVisualization.plugins;

namespace DataVisualization.models
{
    /// <summary>
    /// Legend that splits a numeric field into ranges. _add must see the data first, so that the
    /// ranges built later span the observed minimum and maximum.
    /// </summary>
    class _ItemizedRangePointLegend : _ItemizedPointLegend
    {
        //Fields
        double ___minimum = Double.NaN;
        /// <summary>
        /// Together with ___minimum, this starts as NaN, meaning no number has been seen yet. _add
        /// replaces NaN with the first number it receives.
        /// </summary>
        double ___maximum = Double.NaN;

        //Constructors

        public _ItemizedRangePointLegend(_PlotLegendManager parent, MultiType definition, ILegendOption option, bool? visible = null)
        : base(parent, definition.GetValue<_LegendDefinition>(), option, visible)
        {}

        //Methods

        public override MultiType _definition()
        {
            return new MultiType(base._definition());
        }
        public override List<_LegendItem> _items()
        {
            return base._items();
        }

        public List<_RangePointLegendItem> Items()
        {
            return this._items().Select(p => p as _RangePointLegendItem).ToList();
        }

        protected double _minimum()
        {
            return ___minimum;
        }

        protected double _maximum()
        {
            return ___maximum;
        }
        
        public void _add(MultiType value)
        {
            // Non-numeric values are ignored and leave the bounds unchanged. Example: adding 7,
            // then 3, then 12 leaves minimum 3 and maximum 12.
            if (value.IsNumber())
            {
                double num = value.GetValue<double>();
                if (Double.IsNaN(this._maximum()) || this._maximum() < num)
                {
                    this.___maximum = num;
                }
                if (Double.IsNaN(this._minimum()) || this._minimum() > num)
                {
                    this.___minimum = num;
                }
            }
        }

        public void _applyColor()
        {
            // _items() returns the stored list itself, so the Add calls below put the new range
            // items into the legend.
            var items = this._items();
            foreach (var item in this._createItems())
            {
                items.Add(item);
            }
            if (this._definition().IsType<_DetailDefinition>())
            {
                var order = this._definition().GetValue<_DetailDefinition>()._sortDefinition();
                // Only a simple sort definition with descending order flips the list. Because the
                // reversal happens before colors are handed out, the first palette color goes to
                // the highest range.
                if (order is _SimpleSortDefinition && (order as _SimpleSortDefinition)._order() == OrderType.Descending)
                {
                    items.Reverse();
                }
            }

            var colorProvider = this.LegendManager()._plotView()._plotAreaView()._dvView()._colorProvider();
            // The offset is shared state on the plot area. Starting from it and storing the
            // advanced value at the end makes the next legend or series continue in the palette.
            // Example: offset 2 and three items give colors 2, 3 and 4 and leave the offset at 5.
            var offset = this.LegendManager()._plotView()._plotAreaView()._paletteOffset();
            foreach (var item in items)
            {
                item._color(colorProvider.getColor(offset));
                offset++;
            }
            this.LegendManager()._plotView()._plotAreaView()._paletteOffset(offset);
        }

        public void _applySize()
        {
            var items = this._items();
            foreach (var item in this._createItems())
            {
                items.Add(item);
            }
            // Sizes grow by 10 in creation order, which is ascending by range: three items get 10,
            // 20 and 30. Sizes are set before the descending reversal, so the highest range keeps
            // the largest size whatever the display order.
            items.Select((p, i) => new { Value = p, Index = i }).ToList().ForEach(p => { p.Value._size(10 + p.Index * 10); });
            if (this._definition().IsType<_DetailDefinition>())
            {
                var order = this._definition().GetValue<_DetailDefinition>()._sortDefinition();
                if (order is _SimpleSortDefinition && (order as _SimpleSortDefinition)._order() == OrderType.Descending)
                {
                    items.Reverse();
                }
            }
        }

        public _LegendItem _findLegendItem(MultiType value)
        {
            var items = this.Items();
            // Returns null when there are no items or the value is not a number. Example with
            // ranges 0-10 and 10-20: 10 matches the second range in the loop, 20 matches only
            // through the closed check below, and 25 gets null.
            if (items.Count > 0 && value.IsNumber())
            {
                double num = value.GetValue<double>();
                foreach (var item in items)
                {
                    if (item._range.lower <= num && num < item._range.upper)
                    {
                        return item;
                    }
                }
                // Values equal to the upper bound of the last range fall through the half-open
                // test above, so the highest range is also checked as closed at the top, which keeps
                // the data maximum inside the legend.
                var lastItem = items.OrderByDescending(p => p._range.upper).First();
                if (lastItem._range.lower <= num && num <= lastItem._range.upper)
                {
                    return lastItem;
                }
            }
            return null;
        }

        protected List<_RangePointLegendItem> _createItems()
        {
            // Chooses how ranges are cut, in priority order: explicit ranges from the legend
            // option, then bin steps of a binned number field, then automatically generated ticks.
            // Both itemized range definition types follow the same path, and any other definition
            // type throws.
            var option = this._option();

            if (option != null && option.ranges != null && option.ranges.Count > 0)
            {
                return this._createItemsByLegendRanges(this._minimum(), this._maximum(), option.ranges);
            }
            else if (this._definition().IsType<_ItemizedRangeLegendDefinition>())
            {
                var definition = this._definition().GetValue<_ItemizedRangeLegendDefinition>();
                _BinNumberFieldInfo binInfo;
                if ((binInfo = definition._fieldDefinition()._field() as _BinNumberFieldInfo) != null)
                {
                    // The bin field turns the observed bounds into step boundaries, which
                    // _createItemsBySteps extends to cover the whole data range.
                    var steps = binInfo._toSteps(this._minimum(), this._maximum());
                    return this._createItemsBySteps(this._minimum(), this._maximum(), steps);
                }
                else
                {
                    return this._createItemsAutomatically(this._minimum(), this._maximum());
                }
            }
            else if (this._definition().IsType<_BinItemizedRangeLegendDefinition>())
            {
                var definition = this._definition().GetValue<_BinItemizedRangeLegendDefinition>();
                _BinNumberFieldInfo binInfo;
                if ((binInfo = definition._fieldDefinition()._field() as _BinNumberFieldInfo) != null)
                {
                    var steps = binInfo._toSteps(this._minimum(), this._maximum());
                    return this._createItemsBySteps(this._minimum(), this._maximum(), steps);
                }
                else
                {
                    return this._createItemsAutomatically(this._minimum(), this._maximum());
                }
            }
            else
            {
                throw new System.Exception("Not Support.");
            }
        }

        protected _RangePointLegendItem _createItem(string title, NumberRange range)
        {
            // Untitled ranges are labelled from their bounds with default number formatting; for
            // example, lower 0 and upper 10 give "0-10".
            if (title == null)
            {
                title = range.lower + "-" + range.upper;
            }
            return new _RangePointLegendItem(this, title, range);
        }

        private List<_RangePointLegendItem> _createItemsBySteps(double minimum, double maximum, List<double> steps)
        {
            var items = new List<_RangePointLegendItem>();
            // Starting at the smaller of the minimum and the first step lets the first range reach
            // down to data below the first step. steps[0] is read, so the list needs at least one
            // entry. If no number was added, the minimum is NaN, Math.Min returns NaN, every
            // comparison below is false and no item is made.
            double start = Math.Min(minimum, steps[0]);
            foreach (double stop in steps)
            {
                // Steps not above the current start are skipped, which drops duplicates and
                // out-of-order steps. Example: minimum 3, maximum 27 and steps 0, 10, 20 give 0-10
                // and 10-20 here, and 20-27 from the tail check below.
                if (stop > start)
                {
                    items.Add(this._createItem(null, new NumberRange() { lower = start, upper = stop }));
                    start = stop;
                }
            }
            // A final range closes the gap between the last step and the data maximum. Nothing is
            // added when the steps already reach it.
            if (start < maximum)
            {
                items.Add(this._createItem(null, new NumberRange() { lower = start, upper = maximum }));
            }
            return items;
        }

        private List<_RangePointLegendItem> _createItemsAutomatically(double minimum, double maximum)
        {
            var items = new List<_RangePointLegendItem>();

            var generator = new _NumberTicksGenerator(minimum, maximum, true, 4);
            var ticks = generator._ticks();
            // Each pair of neighbouring ticks forms one range, so ticks 0, 5, 10 give 0-5 and
            // 5-10. A single tick gives one zero-width range at that value, and no ticks give an
            // empty list.
            if (ticks.Count > 0)
            {
                double start = ticks[0];
                if (ticks.Count > 1)
                {
                    for (int i = 1; i < ticks.Count; i++)
                    {
                        var stop = ticks[i];
                        items.Add(this._createItem(null, new NumberRange() { lower = start, upper = stop }));
                        start = stop;
                    }
                }
                else
                {
                    items.Add(this._createItem(null, new NumberRange() { lower = start, upper = start }));
                }
            }

            return items;
        }

        private List<_RangePointLegendItem> _createItemsByLegendRanges(double minimum, double maximum, List<TitleRangeInfo> options)
        {
            var items = new List<_RangePointLegendItem>();

            // Sorting a copy leaves the option's own list order untouched.
            var ranges = options.ToList();
            // The loop walks the sorted copy, in ascending order of upper bounds.
            ranges.Sort((a, b) => { if (a.to > b.to) return 1; else if (a.to < b.to) return -1; else return 0; });
            // Ranges chain from the data minimum, each starting where the previous one ended.
            // Example: minimum 5, maximum 42 and option ends 10, 20, 30 give 5-10, 10-20, 20-30
            // and an untitled 30-42 from the tail check.
            double start = minimum;
            foreach (var option in ranges)
            {
                if (!Double.IsNaN(option.to))
                {
                    // Options ending at or below the minimum would give an empty or inverted range
                    // and are skipped. The break tests start rather than option.to, so the last
                    // bounded range may run past the maximum: ends 10 and 50 with minimum 5 and
                    // maximum 42 give 5-10 and 10-50 and nothing more.
                    if (option.to <= minimum) continue;
                    if (start > maximum) break;
                    items.Add(this._createItem(option.title, new NumberRange() { lower = start, upper = option.to }));
                    start = option.to;
                }
                else
                {
                    // An option without an end (NaN) takes everything left up to the maximum.
                    // After that, start equals the maximum and the tail check below adds nothing.
                    if (start >= maximum) break;
                    items.Add(this._createItem(option.title, new NumberRange() { lower = start, upper = maximum }));
                    start = maximum;
                }
            }
            // Covers data above the last option end with an untitled range.
            if (start < maximum)
            {
                items.Add(this._createItem(null, new NumberRange() { lower = start, upper = maximum }));
            }

            return items;
        }
    }

    /// <summary>
    /// Legend with one item per distinct value of a field. _add collects the values, and
    /// _applyColor or _applyShape sort the items before styling them.
    /// </summary>
    class _ItemizedValuePointLegend : _ItemizedPointLegend
    {
        //Constructors

        public _ItemizedValuePointLegend(_PlotLegendManager parent, _ItemizedValueLegendDefinition definition, ILegendOption option, bool? visible = null)
        : base(parent, definition, option, visible)
        {}

        //Methods

        public _ItemizedValueLegendDefinition Definition()
        {
            return this._definition().GetValue<_ItemizedValueLegendDefinition>();
        }

        public override MultiType _definition()
        {
            return base._definition();
        }

        public override List<_LegendItem> _items()
        {
            return base._items();
        }

        public List<_ValuePointLegendItem> Items()
        {
            return this._items().Select(p => p as _ValuePointLegendItem).ToList();
        }

        public void _add(MultiType value)
        {
            // Values already matched by _findLegendItem are skipped, so each distinct key gets one
            // item.
            if (this._findLegendItem(value) == null)
            {
                var formatter = _Plugins._stringFormatting("Default");
                // The title comes from the "Default" string formatting plugin with the field's
                // format when that plugin is registered. Otherwise it comes from the value's own
                // ToString.
                var title = formatter != null ? formatter.format(this.Definition()._fieldDefinition()._format(), value) : value.ToString();
                var item = new _ValuePointLegendItem(this, title, value);
                // Contains goes through _ValuePointLegendItem.Equals, which compares keys, so this
                // is a second duplicate check by key.
                if (!this._items().Contains(item))
                {
                    this._items().Add(item);
                }
            }
        }

        public void _applyColor()
        {
            // Sorting first means palette colors follow the sorted item order, reversed when the
            // sort is descending.
            this._sortItems();
            var plotArea = this._plotAreaView();
            var colorProvider = plotArea._dvView()._colorProvider();
            // Uses the same shared palette offset as the range legend: read it, advance once per
            // item, store it back.
            var offset = plotArea._paletteOffset();
            foreach (var item in this._items())
            {
                item._color(colorProvider.getColor(offset));
                offset++;
            }
            plotArea._paletteOffset(offset);
        }

        public void _applyShape()
        {
            this._sortItems();
            // Unlike colors, shapes start at symbol index 0 for every legend, so two shape legends
            // give their first items the same symbol.
            int offset = 0;
            var symbolProvider = this._plotAreaView()._dvView()._symbolProvider();
            foreach (var item in this._items())
            {
                item._shape(symbolProvider.getSymbol(offset));
                offset++;
            }
        }

        public _LegendItem _findLegendItem(MultiType value)
        {
            var items = this.Items();
            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    // Date keys are matched by their valueOf result, so two separate date objects
                    // with the same value match. All other keys are compared with ==.
                    if (item.key != null && item.key.IsType<DataVisualization.core.DateTime>() && value.IsType<DataVisualization.core.DateTime>())
                    {
                        var kye0 = item.key.GetValue<DataVisualization.core.DateTime>();
                        var key1 = value.GetValue<DataVisualization.core.DateTime>();
                        if (kye0.valueOf() == key1.valueOf())
                            return item;

                    }
                    else
                    if (item.key == value)
                        return item;

                }
            }
            return null;
        }

        private void _sortItems()
        {
            // Items() builds a new list, so the sort and reverse below leave the stored list alone
            // until it is refilled at the end.
            var items = this.Items();

            items.Sort((a, b) =>
            {
                // A null key sorts after a non-null one. Dates sort by valueOf, numbers
                // numerically, strings case-insensitively through ToLower, booleans with true
                // before false, and keys holding a null value after the rest. Keys of differing
                // kinds compare as equal.
                if (a.key == b.key) return 0;
                if (a.key == null) return 1;
                if (b.key == null) return -1;

                if (a.key.IsType<DataVisualization.core.DateTime>() && b.key.IsType<DataVisualization.core.DateTime>())
                {
                    var aTime = a.key.GetValue<DataVisualization.core.DateTime>();
                    var bTime = b.key.GetValue<DataVisualization.core.DateTime>();
                    return aTime.valueOf().CompareTo(bTime.valueOf());
                }
                else if (a.key.IsType<double>() && b.key.IsType<double>())
                {
                    var aTime = a.key.GetValue<double>();
                    var bTime = b.key.GetValue<double>();
                    return aTime.CompareTo(bTime);
                }
                else if (a.key.IsType<string>() && b.key.IsType<string>())
                {
                    var aTime = a.key.GetValue<string>();
                    var bTime = b.key.GetValue<string>();
                    return aTime.ToLower().CompareTo(bTime.ToLower());
                }
                else if (a.key.IsType<bool>() && b.key.IsType<bool>())
                {
                    var aKey = a.key.GetValue<bool>();
                    var bKey = b.key.GetValue<bool>();
                    if (aKey == false) return 1;
                    return -1;

                }
                else if (a.key.IsNull() || b.key.IsNull())
                {

                    if (!b.key.IsNull()) return 1;
                    return -1;
                }
                return 0;
            });
            var order = this.Definition()._sortDefinition();
            if (order is _SimpleSortDefinition && (order as _SimpleSortDefinition)._order() == OrderType.Descending)
            {
                items.Reverse();
            }

            // Clearing and refilling keeps the same list instance that _items() returns, so
            // holders of that list see the new order.
            var valueItems = this._items();
            valueItems.Clear();
            valueItems.AddRange(items);
        }
    }

    /// <summary>
    /// Item of a range legend. _range is fixed at construction and is what _findLegendItem tests
    /// values against.
    /// </summary>
    class _RangePointLegendItem : _PointLegendItem
    {
        //Fields
        public readonly NumberRange _range;

        //Constructors

        public _RangePointLegendItem(_ItemizedPointLegend legend, string title, NumberRange range)
        : base(legend, title)
        {
            this._range = range;
        }
    }

    /// <summary>
    /// Item of a value legend, identified by its key.
    /// </summary>
    class _ValuePointLegendItem : _PointLegendItem
    {
        //Fields
        public MultiType key;

        //Constructors

        public _ValuePointLegendItem(_ItemizedValuePointLegend legend, string title, MultiType key)
        : base(legend, title)
        {
            this.key = key;
        }

        //Methods

        public override bool Equals(object obj)
        {
            // Two items are equal when their keys compare equal with ==. Titles, colors and the
            // owning legend are not compared.
            var item = obj as _ValuePointLegendItem;
            if (item != null)
            {
                return this.key == item.key;
            }

            return false;
        }
    }

    /// <summary>
    /// Base for legends owned by a plot's legend manager. It holds the legend definition that the
    /// manager matches against when reusing legends.
    /// </summary>
    class _ItemizedPointLegend : _ItemizedLegend
    {
        //Fields
        _LegendDefinition ___definition;

        //Constructors

        public _ItemizedPointLegend(_PlotLegendManager legendManager, _LegendDefinition definition, ILegendOption option, bool? visible = null)
        :base(new MultiType(legendManager), option)
        {
            this.___definition = definition;
            // visible only overrides the hidden state when it is given. A null value leaves it to
            // the option chain in _Legend._hidden.
            if (visible != null)
            {
                this._hidden(!visible.Value);
            }
        }

        //Methods

        public override string _title()
        {
            // An explicit title on the legend option wins; otherwise the definition's label is
            // used.
            var title = this._option()?.title;
            if (title == null)
            {
                return this.Definition()._label();
            }
            return title;
        }

        public override MultiType _legendManager()
        {
            return base._legendManager();
        }

        public _PlotLegendManager LegendManager()
        {
            // Returns null when the legend was created under a manager other than
            // _PlotLegendManager.
            if (base._legendManager().IsType<_PlotLegendManager>())
            {
                return this._legendManager().GetValue<_PlotLegendManager>();
            }
            return null;
        }

        public IDataPointStyleOption _style()
        {
            // Point legend items share the plot view's configured style through this method.
            return this.LegendManager()._plotView()._option().config.style;
        }

        public _LegendDefinition Definition()
        {
            return ___definition;
        }

        public virtual MultiType _definition()
        {
            return new MultiType(this.___definition);
        }
    }

    class _PointLegendItem : _LegendItem
    {
        //Constructors

        public _PointLegendItem(_ItemizedPointLegend legend, string title)
            : base(legend, title)
        {
        }

        //Methods

        public override IDataPointStyleOption _style()
        {
            return this.Legend()._style();
        }

        public override _ItemizedLegend _legend()
        {
            return base._legend();
        }

        public _ItemizedPointLegend Legend()
        {
            return this._legend() as _ItemizedPointLegend;
        }
        
        public override _LegendSymbol _symbol()
        {
            // Starts from the plot view's legend symbol, or a new default symbol when there is
            // none, then copies this item's color and shape onto it.
            var legendSymbol = this.Legend().LegendManager()._plotView()._legendSymbol();
            if (legendSymbol == null) legendSymbol = new _LegendSymbol();
            legendSymbol.color = this._color();
            legendSymbol._shape(this._shape());
            return legendSymbol;
        }
    }

    /// <summary>
    /// Legend with one item per cartesian series, owned by the plot area's legend manager. Its
    /// title comes only from the option and is null when none is set.
    /// </summary>
    class _ItemizedSeriesLegend : _ItemizedLegend
    {
        //Constructors

        public _ItemizedSeriesLegend(_PlotAreaLegendManager legendManager, ILegendOption option)
            : base(new MultiType(legendManager), option)
        {}

        //Methods

        public override string _title()
        {
            return this._option()?.title;
        }

        public override List<_LegendItem> _items()
        {
            return base._items();
        }

        public List<_SeriesLegendItem> Items()
        {
            return this._items().Select(p => p as _SeriesLegendItem).ToList();
        }

        public void _applySeries(_CartesianSeries series)
        {
            var items = this._items();

            // A series that already has an item in this legend is not added again.
            foreach (var item in items)
            {
                var seriesItem = item as _SeriesLegendItem;
                if (seriesItem != null && seriesItem._series() == series) return;
            }

            var legendItem = new _SeriesLegendItem(this, series);
            items.Add(legendItem);

            // A series without a color takes the palette entry at the plot area's shared offset,
            // and the offset advances by one. A series that already has a color keeps it and uses
            // no palette entry; either way the item shows the series color.
            if (series.color == null)
            {
                var plotArea = this._plotAreaView();
                series.color = plotArea._dvView()._colorProvider().getColor(plotArea._paletteOffset());
                plotArea._paletteOffset(plotArea._paletteOffset() + 1);
            }
            legendItem._color(series.color);
        }

        public _LegendItem _findLegendItem(_CartesianSeries series)
        {
            foreach (var item in this.Items())
            {
                // Matches by series reference; returns null when no item holds the series.
                if (item._series() == series) return item;
            }
            return null;
        }
    }

    /// <summary>
    /// Item that stands for one series and takes its title from the name of the series' value
    /// definition.
    /// </summary>
    class _SeriesLegendItem : _LegendItem
    {
        //Fields
        _CartesianSeries ___series;

        //Constructors

        public _SeriesLegendItem(_ItemizedSeriesLegend legend, _CartesianSeries series)
            : base(legend, series._valueDefinition().name)
        {
            this.___series = series;
        }

        //Methods

        public override IDataPointStyleOption _style()
        {
            // Style and symbol are reached through the series' plot view rather than through the
            // legend.
            return this.___series._plot()._plotView()._option().config.style;
        }

        public _CartesianSeries _series()
        {
            return this.___series;
        }
        
        public override _LegendSymbol _symbol()
        {
            var legendSymbol = this.___series._plot()._plotView()._legendSymbol();
            if (legendSymbol == null) legendSymbol = new _LegendSymbol();
            legendSymbol.color = this._color();
            legendSymbol._shape(this._shape());
            return legendSymbol;
        }
    }

    class _ItemizedLegend : _Legend
    {
        //Fields
        List<_LegendItem> ___items = new List<_LegendItem>();

        //Constructors

        public _ItemizedLegend(MultiType legendManager, ILegendOption option) : base(legendManager, option)
        {
        }

        //Methods

        public virtual List<_LegendItem> _items()
        {
            // Returns the stored list itself, not a copy, so callers add to, reverse or refill it
            // in place.
            return this.___items;
        }
    }

    /// <summary>
    /// Base for all legend items. It keeps the title plus the color, shape, size and series color
    /// set while the legend is styled.
    /// </summary>
    abstract class _LegendItem
    {
        //Fields
        _ItemizedLegend ___legend;
        string ___title;
        string ___color;
        string ___shape;
        /// <summary>
        /// NaN until _applySize sets a value.
        /// </summary>
        double ___size = Double.NaN;
        string ___seriesColor;

        //Constructors

        public _LegendItem(_ItemizedLegend legend, string title)
        {
            this.___legend = legend;
            this.___title = title;
        }

        //Methods

        public virtual string _title()
        {
            return this.___title;
        }

        public double _size(params double[] value)
        {
            // Called without arguments it reads; with arguments it stores and returns the first
            // one. The other accessors below follow the same pattern.
            if (value.Length == 0)
            {
                return this.___size;
            }
            else
            {
                this.___size = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public string _color(params string[] value)
        {
            if (value.Length == 0)
            {
                return this.___color;
            }
            else
            {
                this.___color = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public string _shape(params string[] value)
        {
            if (value.Length == 0)
            {
                return this.___shape;
            }
            else
            {
                this.___shape = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public string _seriesColor(params string[] value)
        {
            if (value.Length == 0)
            {
                return this.___seriesColor;
            }
            else
            {
                this.___seriesColor = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public virtual _ItemizedLegend _legend()
        {
            return this.___legend;
        }
        
        public abstract IDataPointStyleOption _style();

        public abstract _LegendSymbol _symbol();
    }

    /// <summary>
    /// Symbol drawn next to a legend item: a plugin symbol when a shape is known and registered,
    /// otherwise a filled circle.
    /// </summary>
    class _LegendSymbol : ISymbol
    {
        //Fields
        string ___color;
        string ___shape;
        string ___seriesColor;

        //Fields
        public string color { get; set; }
        public IDataPointStyleOption _style;

        //Methods
        public string _shape(params string[] value)
        {
            if (value.Length == 0)
            {
                return this.___shape;
            }
            else
            {
                this.___shape = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public string _seriesColor(params string[] value)
        {
            if (value.Length == 0)
            {
                return this.___seriesColor;
            }
            else
            {
                this.___seriesColor = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
        }

        public virtual bool _showSymbol()
        {
            return true;
        }

        public virtual void render(IRender render, RectangleF rectangle, object style = null)
        {
            // Without a style, a default style option is used. With one, its symbol opacity, fill,
            // stroke, stroke width and dash pattern are copied.
            var styleOption = this._style == null ? new _DataPointStyleOption() : new _DataPointStyleOption()
            {
                opacity = this._style.symbolOpacity,
                fill = this._style.symbolFill,
                stroke = this._style.symbolStroke,
                strokeWidth = this._style.symbolStrokeWidth,
                strokeDasharray = this._style.symbolStrokeDasharray
            };

            string definedShape = null;
            // A non-empty symbol shape in the style wins over the shape set on this symbol.
            if (this._style != null && !String.IsNullOrEmpty(this._style.symbolShape))
            {
                definedShape = this._style.symbolShape;
            }
            if(definedShape == null)
            {
                definedShape = this._shape();
            }
            

            if (!string.IsNullOrEmpty(definedShape))
            {
                // A shape name with no registered plugin symbol falls through to the default
                // circle.
                var symbol = _Plugins._symbol(definedShape);
                if (symbol != null)
                {
                    symbol.color = this.color;
                    // The base style fills and strokes with the symbol color at zero stroke width
                    // and is merged with the style option before the plugin symbol draws.
                    Utils._applyStyle(render, core.Utils.merge(
                        new _DataPointStyleOption() { fill = this.color, stroke = this.color, strokeWidth = 0 },
                        styleOption
                    ));
                    symbol.render(render, rectangle, styleOption);
                    return;
                }
            }

            //Default Symbol
            float minEdge = rectangle.Width < rectangle.Height ? rectangle.Width / 2 : rectangle.Height / 2;
            Utils._applyStyle(render, core.Utils.merge(
                new _DataPointStyleOption() { fill = this.color, stroke = this.color, strokeWidth = 0 },
                styleOption
            ));
            render.drawEllipse((rectangle.Right + rectangle.Left) / 2, (rectangle.Top + rectangle.Bottom) / 2, minEdge, minEdge);
        }
    }
}
