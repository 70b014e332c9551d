/*
 * Builds and caches the points of one series in a Cartesian plot from the series' items, along
 * with totals and flags for whether all points share one color and one shape. `_points` fills its
 * list lazily through `_createPoints`. `_createPoints` picks a grouping scheme from the kind of
 * the plot's `xSite` and hands each group of items to the virtual `_createPoint`. `_totalValue`
 * and `_totalValueByCategoryValue` sum point values on first use and cache the result. Selection
 * is not stored here: it is read from, and written to, every point.
 */
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    class _CartesianSeries : _BaseData, ICartesianSeriesModel
    {
        public readonly Group _group;
        IShape _shape;
        _CartesianPlot @__plot;
        List<_CartesianPoint> @__points;
        _CartesianValueDefinition @__valueDefinition;
        int @__filtered;
        _DetailDimension @__detailDimension;
        _DataPointStyleOption @__style;
        string @__color;
        double? @__totalValue;
        /// <summary>
        /// Cache of per-category sums, keyed by `dimension._index()`, filled one key at a time by
        /// `_totalValueByCategoryValue`.
        /// </summary>
        Dictionary<double, double?> @__totalValueByCategoryValue = new Dictionary<double, double?>();
        /// <summary>
        /// Only `_points` sets these two flags, when it builds the list, so they read false until
        /// `_points()` has run at least once.
        /// </summary>
        bool @__isSameColor;
        bool @__isSameShape;
        public _CartesianSeries(_CartesianPlot plot, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, List<object> items, Group group) : base(items)
        {
            @__plot = plot;
            @__valueDefinition = valueDefinition;
            @__detailDimension = detailDimension;
            _group = group;
        }
        public virtual IShape Shape { get { return _shape; } internal set { _shape = value; } }
        public bool selected { get { return _selected(); } set { _selected(value); } }
        public double filtered
        {
            get
            {
                return @__filtered;
            }
            set
            {
                if (@__filtered != value)
                {
                    // The cast truncates, so setting 2.7 stores 2 and the getter then returns 2.0.
                    @__filtered = (int)value;
                }
            }
        }
        public string color
        {
            get
            {
                return @__color;
            }
            set
            {
                if (@__color != value)
                {
                    @__color = value;
                }
            }
        }
        public ElementType type { get { return ElementType.Series; } }
        IModel IModel.parent
        {
            get
            {
                return parent;
            }
        }
        public ICartesianPlotModel parent { get { return _plot(); } }
        public List<IPointModel> points
        {
            get
            {
                return _points().Select(p => (IPointModel)p).ToList();
            }
        }
        public IValueDefinition valueDefinition
        {
            get
            {
                return _valueDefinition();
            }
        }
        public MultiType detail
        {
            get
            {
                var definition = _detailDimension();
                if (definition != null)
                {
                    return definition._key();
                }

                return null;
            }
        }
        public _DataPointStyleOption style
        {
            get
            {
                if (@__style == null)
                {
                    // The style is built once from the plot option's config style and then reused
                    // on every later read.
                    @__style = new _DataPointStyleOption(_plot()._option().config.style);
                }
                return @__style;
            }
        }
        public virtual ISiteModel ySite
        {
            get
            {
                // Returns a new zero-argument empty site on each read; being virtual, it can be
                // replaced by a derived series.
                return new _EmptySiteModel(0);
            }
        }
        public bool _selected(params bool[] value)
        {
            // A call with no argument reads the state: it is true only if every point is selected,
            // so a series with no points counts as selected.
            if (value.Length == 0)
            {
                foreach (var point in _points())
                {
                    if (!point._selected())
                    {
                        return false;
                    }
                }
                return true;
            }
            else {
                foreach (var point in _points())
                {
                    // A call with an argument writes every point with the first value and returns
                    // that value.
                    point._selected(value.FirstOrDefault());
                }
                return value.FirstOrDefault();
            }
        }
        public _CartesianPlot _plot()
        {
            return @__plot;
        }
        public List<_CartesianPoint> _points()
        {
            // The list is rebuilt when it is null or empty, so a series that yields no points runs
            // `_createPoints` again on each call.
            if (@__points == null || @__points.Any() == false)
            {
                @__points = _createPoints();
                @__isSameColor = true;
                @__isSameShape = true;
                var shape = (string)null;
                var color = (string)null;
                foreach (var point in @__points)
                {
                    // The first non-null shape becomes the reference, and null shapes before it
                    // are passed over. For shapes "a", "a", "b", the flag ends false. Any null
                    // after the reference also counts as different.
                    if (shape == null)
                    {
                        shape = point.shape;
                    }
                    else if (shape != point.shape)
                    {
                        @__isSameShape = false;
                    }
                    if (color == null)
                    {
                        color = point.color;
                    }
                    else if (color != point.color)
                    {
                        @__isSameColor = false;
                    }
                    // Once both flags are false, no later point can change them, so the scan stops
                    // early.
                    if (!@__isSameColor && !@__isSameShape)
                    {
                        break;
                    }
                }
            }
            return @__points;
        }
        public virtual _CartesianValueDefinition _valueDefinition()
        {
            return @__valueDefinition;
        }
        public _DetailDimension _detailDimension()
        {
            return @__detailDimension;
        }
        public double _totalValue()
        {
            // The sum is computed on the first call and reused afterwards; nothing in this class
            // clears it. For values 3, null and 4, it returns 7.
            if (@__totalValue == null)
            {
                // Null point values are skipped, so they add nothing to the running sum.
                @__totalValue = 0;
                foreach (var point in _points())
                {
                    @__totalValue = @__totalValue + (point.value ?? 0);
                }
            }

            return (double)@__totalValue;
        }
        public bool _isNulls()
        {
            // Returns true when no point has a value, including when there are no points at all.
            foreach (var point in _points())
            {
                if (point.value != null)
                {
                    return false;
                }
            }

            return true;
        }
        public bool _containsNull()
        {
            // Returns false for a series with no points.
            foreach (var point in _points())
            {
                if (point.value == null)
                {
                    return true;
                }
            }

            return false;
        }
        public double _totalValueByCategoryValue(_Dimension dimension)
        {
            // Like _totalValue, a null point value in the matching category adds nothing to the
            // sum.
            if (@__totalValueByCategoryValue.ContainsKey(dimension._index()) == false)
            {
                // The key is seeded with 0 before the scan, and points whose dimension is null are
                // skipped. For points at indices 0 (value 2), 1 (value 5) and 0 (value 3), index 0
                // totals 5.
                @__totalValueByCategoryValue[dimension._index()] = 0;
                foreach (var point in _points())
                {
                    if (point.dimension != null && point.dimension._index() == dimension._index())
                    {
                        @__totalValueByCategoryValue[dimension._index()] = @__totalValueByCategoryValue[dimension._index()] + (point.value ?? 0);
                    }
                }
            }
            return (double)@__totalValueByCategoryValue[dimension._index()];
        }
        protected virtual List<_CartesianPoint> _createPoints()
        {
            var points = new List<_CartesianPoint>();
            var dimensions = _plot()._dimensions();
            // On a category axis, items are grouped per dimension. If dimension D0 contains items
            // a and c and D1 contains b, this yields one point for [a, c] and one for [b].
            if (_plot().xSite is _XCategorySiteModel)
            {
                var plot = _plot().xSite;
                var mapping = new Dictionary<double, tDimensionItems>();
                foreach (var item in _items())
                {
                    foreach (var dimension in dimensions)
                    {
                        if (dimension._contains(item))
                        {
                            tDimensionItems v = null;
                            if (mapping.ContainsKey(dimension._index()))
                            {
                                v = mapping[dimension._index()];
                            }
                            // `v` is still null here only when this dimension's index is not yet a
                            // key in `mapping`.
                            if (v == null)
                            {
                                v = new tDimensionItems()
                                {
                                    dimension = dimension,
                                    items = new List<object>()
                                };
                                mapping[dimension._index()] = v;
                            }
                            v.items.Add(item);
                            // An item joins only the first dimension that contains it, and an item
                            // that no dimension contains is dropped.
                            break;
                        }
                    }
                }
                // Points follow the order of the plot's dimensions, not the order of the items,
                // and a dimension that gathered no items gets no point.
                foreach (var dimension in dimensions)
                {
                    if (mapping.ContainsKey(dimension._index()))
                    {
                        points.Add(_createPoint(mapping[dimension._index()].items, dimension));
                    }
                }
            }
            else if (_plot().xSite is _XSiteModel)
            {
                // On this axis kind, each item becomes its own point with the first dimension that
                // contains it, in item order.
                foreach (var item in _items())
                {
                    foreach (var dimension in dimensions)
                    {
                        if (dimension._contains(item))
                        {
                            points.Add(_createPoint(new List<object> { item }, dimension));
                            break;
                        }
                    }
                }
            }
            else if (_plot().xSite is _EmptySiteModel)
            {
                // Without an x axis, an aggregate other than `List` collapses all items into a
                // single point, while a `List` aggregate or a non-aggregate definition gives one
                // point per item. Every point uses a zero dimension.
                if (valueDefinition is _AggregateCartesianValueDefinition aggregateDefinition && aggregateDefinition._aggregate != Aggregate.List)
                {
                    points.Add(_createPoint(_items(), new _ZeroDimension()));
                }
                else
                {
                    foreach (var item in _items())
                    {
                        points.Add(_createPoint(new List<object> { item }, new _ZeroDimension()));
                    }
                }
            }

            // If `xSite` is none of the three handled kinds, the series has no points.
            return points;
        }
        protected virtual _CartesianPoint _createPoint(List<object> items, _Dimension dimension)
        {
            // The base version returns null, and `_createPoints` adds that result to its list
            // unchanged.
            return null;
        }
        public bool _isSameColor()
        {
            return @__isSameColor;
        }
        public bool _isSameShape()
        {
            return @__isSameShape;
        }
    }
}
