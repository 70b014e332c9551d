/*
 * Base model for Cartesian plots. It turns the plot's encoding options into category, value,
 * detail, colour, size, shape, text and tooltip definitions, then groups the data items into
 * series through a subclass's _createSeries. The constructor runs _analyseEncodings before
 * _createSeriesList, because series creation reads the value and detail definitions that parsing
 * fills. X and Y sites and dimensions are built lazily on first access and cached; inside a
 * trellis cell layout, sites and field sets come from the cell view instead of the plot's own
 * fields. Totals per value definition and per category are likewise computed once and cached.
 */
using DataVisualization.core.collections;
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    /// <summary>
    /// Its one abstract member is _createSeries; the rest of this class is shared by every
    /// Cartesian plot, with most steps left virtual.
    /// </summary>
    internal abstract class _CartesianPlot : _PlotData, ICartesianPlotModel
    {
        /// <summary>
        /// Ordered list of value definitions; a definition's position here is the key used by the
        /// total caches.
        /// </summary>
        private List<_CartesianValueDefinition> ___valueDefinitions = new List<_CartesianValueDefinition>();
        private _CategoriedDimensionDefinition ___categoriedDimensionDefinition;
        private _FieldDefinition ___xFieldDefinition;
        private List<_FieldDetailDefinition> ___detailDefinitions;
        private _LegendDefinition ___colorDefinition;
        private _LegendDefinition ___shapeDefinition;
        private _LegendDefinition ___sizeDefinition;
        private List<_ContentDefinition> ___textDefinitions = new List<_ContentDefinition>();
        private List<_ContentDefinition> ___tooltipDefinitions = new List<_ContentDefinition>();
        private List<_Dimension> ___dimensions;

        private List<_CartesianSeries> ___seriesList = new List<_CartesianSeries>();

        private ISiteModel ___xSite;
        private ISiteModel ___ySite;

        /// <summary>
        /// Both caches are keyed by the value definition's index in ___valueDefinitions, stored as
        /// a double; they are filled on first request and never cleared in this class.
        /// </summary>
        private readonly Dictionary<double, double> ___totalValue = new Dictionary<double, double>();
        private readonly Dictionary<double, Dictionary<double, double>> ___totalValueByCategory = new Dictionary<double, Dictionary<double, double>>();

        /// <summary>
        /// Encodings must be analysed first, since _createSeriesList reads ___valueDefinitions and
        /// ___detailDefinitions; the created list replaces the empty one from the field
        /// initializer.
        /// </summary>
        public _CartesianPlot(_CartesianPlotView plotView, _DataSource dataSource, IPlotOption option) : base(plotView, dataSource, option)
        {
            _analyseEncodings(_option().encodings);
            ___seriesList = _createSeriesList(_items());
        }

        private IAxisModel __axisX;
        private IAxisModel __axisY;

        public override IAxisModel axisX { get => __axisX; internal set => __axisX = value; }
        public override IAxisModel axisY { get => __axisY; internal set => __axisY = value; }

        public List<ICartesianSeriesModel> seriesList => _seriesList().Select(series => series as ICartesianSeriesModel).ToList();

        /// <summary>
        /// Builds a new flat list on each read, series by series in list order, leaving out null
        /// points.
        /// </summary>
        public override List<IPointModel> points
        {
            get
            {
                var points = new List<IPointModel>();
                foreach (var series in _seriesList())
                {
                    foreach (var point in series._points())
                    {
                        if (point != null)
                        {
                            points.Add(point);
                        }
                    }
                }
                return points;
            }
        }

        /// <summary>
        /// Computed on first read and cached. A trellis cell takes its X site from the cell view;
        /// otherwise the site is built from this plot's items. A null result is recomputed on the
        /// next read.
        /// </summary>
        public virtual ISiteModel xSite
        {
            get
            {
                if (___xSite == null)
                {
                    if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
                    {
                        ___xSite = trellisCellLayoutView._cellView()._getXSite(this);
                    }
                    else
                    {
                        ___xSite = _createXSite(_items());
                    }
                }
                return ___xSite;
            }
        }

        /// <summary>
        /// Same lazy caching as xSite. Outside a trellis cell, the Y site is built from the series
        /// list with the plot view's showNulls setting, so it reflects the series that exist at
        /// first read.
        /// </summary>
        public virtual ISiteModel ySite
        {
            get
            {
                if (___ySite == null)
                {
                    if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
                    {
                        ___ySite = trellisCellLayoutView._cellView()._getYSite(this);
                    }
                    else
                    {
                        ___ySite = _createYSite(_seriesList(), _plotView()._option().config.showNulls);
                    }
                }
                return ___ySite;
            }
        }

        /// <summary>
        /// Only the first detail definition counts; the result is null when the list is empty or
        /// null, as after analysing no encodings.
        /// </summary>
        public _FieldInfo detail
        {
            get
            {
                var detailDefinitions = _detailDefinitions();
                if (detailDefinitions != null && detailDefinitions.Count > 0)
                {
                    return detailDefinitions[0]._fieldDefinition._field();
                }
                return null;
            }
        }

        // method

        public override _PlotView _plotView()
        {
            return PlotView();
        }

        /// <summary>
        /// Returns null through `as` when the base view is not a _CartesianPlotView.
        /// </summary>
        public _CartesianPlotView PlotView()
        {
            return base._plotView() as _CartesianPlotView;
        }

        public List<_CartesianSeries> _seriesList()
        {
            return ___seriesList;
        }

        /// <summary>
        /// Built from the plot items on first call and cached.
        /// </summary>
        public List<_Dimension> _dimensions()
        {
            if (___dimensions == null)
            {
                ___dimensions = _createDimensions(_items());
            }
            return ___dimensions;
        }

        public void _sort(__KeyBuilder keyBuilder, OrderType orderType)
        {
        }

        public _CategoriedDimensionDefinition _categoriedDimensionDefinition()
        {
            return ___categoriedDimensionDefinition;
        }

        public _FieldDefinition _xFieldDefinition()
        {
            return ___xFieldDefinition;
        }

        public List<_FieldDetailDefinition> _detailDefinitions()
        {
            return ___detailDefinitions;
        }

        public _LegendDefinition _colorDefinition()
        {
            return ___colorDefinition;
        }

        public _LegendDefinition _shapeDefinition()
        {
            return ___shapeDefinition;
        }

        public _LegendDefinition _sizeDefinition()
        {
            return ___sizeDefinition;
        }

        public List<_ContentDefinition> _textDefinitions()
        {
            return ___textDefinitions;
        }

        public List<_ContentDefinition> _tooltipDefinitions()
        {
            return ___tooltipDefinitions;
        }

        public virtual void _layout()
        {
            var layout = new _CartesianPlotLayout();
            layout._layout(this);
        }

        /// <summary>
        /// Reads the colour from the plot area's series legend item; returns null for a null series
        /// or when the series has no legend item.
        /// </summary>
        public string _getSeriesColor(_CartesianSeries series)
        {
            if (series != null)
            {
                var legendItem = _plotView()._plotAreaView()._legendManager()._findSeriesLegendItem(series);
                if (legendItem != null)
                {
                    return legendItem._color();
                }
            }
            return null;
        }

        /// <summary>
        /// Sums _totalValue of every series whose value definition is this one, compared with ==,
        /// and caches the sum under the definition's index. Example: series totals 10 and 15 for
        /// one definition give 25. A definition missing from the list gets index -1.
        /// </summary>
        public double _totalValue(_CartesianValueDefinition valueDefinition)
        {
            var index = ___valueDefinitions.IndexOf(valueDefinition);
            if (!___totalValue.ContainsKey(index))
            {
                ___totalValue[index] = 0;
                foreach (var series in _seriesList())
                {
                    if (series._valueDefinition() == valueDefinition)
                    {
                        ___totalValue[index] += series._totalValue();
                    }
                }
            }
            return ___totalValue[index];
        }

        /// <summary>
        /// Two-level cache: the outer key is the value definition's index and the inner key is the
        /// dimension's _index(). Example: two series of one definition contributing 3 and 5 in the
        /// category with index 2 store 8 under that key, and later calls for that pair return 8
        /// without recomputing.
        /// </summary>
        public double _totalValueByCategoryValue(_CartesianValueDefinition valueDefinition, _Dimension dimension)
        {
            var index = ___valueDefinitions.IndexOf(valueDefinition);
            if (!___totalValueByCategory.ContainsKey(index))
            {
                ___totalValueByCategory[index] = new Dictionary<double, double>();
            }
            var totalValue = ___totalValueByCategory[index];
            if (!totalValue.ContainsKey(dimension._index()))
            {
                totalValue[dimension._index()] = 0;
                foreach (var series in _seriesList())
                {
                    if (series._valueDefinition() == valueDefinition)
                    {
                        totalValue[dimension._index()] += series._totalValueByCategoryValue(dimension);
                    }
                }
            }
            return totalValue[dimension._index()];
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the plot's own list.
        /// </summary>
        protected _CartesianValueDefinition[] _valueDefinitions()
        {
            return ___valueDefinitions.ToArray();
        }

        /// <summary>
        /// The category definition is parsed first, because _createValueDefinition chooses its
        /// parsers by whether ___categoriedDimensionDefinition is set.
        /// </summary>
        protected void _analyseEncodings(IPlotEncodingsOption option)
        {
            if (option != null)
            {
                ___categoriedDimensionDefinition = _createCategoriedDimensionDefinition(option.category);
                ___valueDefinitions.Clear();
                var valueDefinitions = _createValueDefinitions(option.values).Select(p => p as _CartesianValueDefinition);
                if (valueDefinitions != null)
                {
                    foreach (var valueDefinition in valueDefinitions)
                    {
                        // The first value definition with a _FieldDimensionDefinition supplies the
                        // X field; later ones do not replace it, and an X field already set is
                        // kept.
                        if (___xFieldDefinition == null)
                        {
                            var dimensionDefinition = valueDefinition._dimensionDefinition();
                            if (dimensionDefinition != null)
                            {
                                if (dimensionDefinition is _FieldDimensionDefinition fieldDimensionDefinition)
                                {
                                    ___xFieldDefinition = fieldDimensionDefinition._fieldDefinition;
                                }
                            }
                        }
                        ___valueDefinitions.Add(valueDefinition);
                    }
                }

                ___detailDefinitions = _createDetailDefinitions(option.details);

                // The colour and shape parsers return a MultiType, and their field changes only
                // when it holds a _LegendDefinition; size is assigned directly, null included.
                var colorDefinition = _createColorDefinition(option.color, _legendOption(LegendType.Color));
                if (colorDefinition != null && colorDefinition.IsType<_LegendDefinition>())
                {
                    ___colorDefinition = colorDefinition.GetValue<_LegendDefinition>();
                }
                ___sizeDefinition = _createSizeDefinition(option.size);
                var shapeDefinition = _createShapeDefinition(option.shape);
                if (shapeDefinition != null && shapeDefinition.IsType<_LegendDefinition>())
                {
                    ___shapeDefinition = shapeDefinition.GetValue<_LegendDefinition>();
                }

                ___textDefinitions = _createContentDefinitions(option.text);

                ___tooltipDefinitions = _createContentDefinitions(option.tooltip);

                // In a trellis cell without a category encoding, the raw value options are parsed
                // again against the cell's category fields to find an X field when none was found
                // above.
                if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView && ___categoriedDimensionDefinition == null)
                {
                    var valuesOptions = _option().encodings.values;
                    var categoryFields = trellisCellLayoutView._cellView()._getCategoryFields(this);
                    for (int i = 0; i < valuesOptions.Count; i++)
                    {
                        if (___xFieldDefinition == null)
                        {
                            var dimensionDefinition = _SingleCartesianValueDefinition._parse(valuesOptions[i], categoryFields)?.DimensionDefinition();
                            if (dimensionDefinition != null)
                            {
                                ___xFieldDefinition = dimensionDefinition._fieldDefinition;
                            }
                        }
                    }
                    return;
                }
            }
            else
            {
                // With no encodings, every list except ___valueDefinitions is set to null.
                // ___valueDefinitions is read later without a null check, so it is left empty.
                ___xFieldDefinition = null;
                ___valueDefinitions = new List<_CartesianValueDefinition>();
                ___detailDefinitions = null;
                ___colorDefinition = null;
                ___sizeDefinition = null;
                ___shapeDefinition = null;
                ___textDefinitions = null;
                ___tooltipDefinitions = null;
            }
        }

        /// <summary>
        /// Trellis cells resolve the category against the cell's category fields; other layouts use
        /// the plot's own fields.
        /// </summary>
        protected virtual _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            Dictionary<string, _FieldInfo> categoryFields;
            if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
            {
                categoryFields = trellisCellLayoutView._cellView()._getCategoryFields(this);
            }
            else
            {
                categoryFields = fields;
            }
            return _CategoriedDimensionDefinition._parse(option, categoryFields);
        }

        /// <summary>
        /// Options whose definition cannot be built are skipped, so the result can be shorter than
        /// the option list; each kept definition takes excludeNulls from its option.
        /// </summary>
        protected virtual List<IValueDefinition> _createValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            var valueDefinitions = new List<IValueDefinition>();
            if (options != null)
            {
                foreach (var option in options)
                {
                    var valueDefinition = _createValueDefinition(option);
                    if (valueDefinition != null)
                    {
                        valueDefinition._excludeNulls = option.excludeNulls;
                        valueDefinitions.Add(valueDefinition);
                    }
                }
            }
            return valueDefinitions;
        }

        /// <summary>
        /// With a category encoding, the aggregate, number range and date range parsers are tried
        /// in that order; the first non-null result wins, and the method returns null if none
        /// accepts the option. Without a category, an option with an aggregate becomes an aggregate
        /// definition with no category, and any other option becomes a single-value definition.
        /// </summary>
        protected virtual _CartesianValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            if (___categoriedDimensionDefinition != null)
            {
                _CartesianValueDefinition valueDefinition = null;
                valueDefinition = _AggregateCartesianValueDefinition._parse(option, fields, ___categoriedDimensionDefinition);
                if (valueDefinition != null)
                {
                    return valueDefinition;
                }

                valueDefinition = _AggregateNumberRangeCartesianValueDefinition._parse(option, fields, ___categoriedDimensionDefinition);
                if (valueDefinition != null)
                {
                    return valueDefinition;
                }

                valueDefinition = _AggregateDateRangeCartesianValueDefinition._parse(option, fields, ___categoriedDimensionDefinition);
                if (valueDefinition != null)
                {
                    return valueDefinition;
                }

                return null;
            }
            else if (option.aggregate.HasValue)
            {
                return _AggregateCartesianValueDefinition._parse(option, fields, null);
            }
            else
            {
                return _SingleCartesianValueDefinition._parse(option, fields);
            }
        }

        /// <summary>
        /// Only the first detail option is used and further options are ignored. The result is
        /// never null, but it is empty when there is no usable option.
        /// </summary>
        protected virtual List<_FieldDetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {
            var detailDefinitions = new List<_FieldDetailDefinition>();
            if (options != null && options.Count > 0)
            {
                var detailDefinition = _createDetailDefinition(options[0]);
                if (detailDefinition != null)
                {
                    if (detailDefinition != null)
                    {
                        detailDefinitions.Add(detailDefinition);
                    }
                }
            }
            return detailDefinitions;
        }

        protected virtual _FieldDetailDefinition _createDetailDefinition(IDetailEncodingOption option)
        {
            Dictionary<string, _FieldInfo> detailFields;
            if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
            {
                detailFields = trellisCellLayoutView._cellView()._getDetailFields();
            }
            else
            {
                detailFields = fields;
            }
            return _FieldDetailDefinition._parse(option, detailFields);
        }

        /// <summary>
        /// Parsers are tried in order of precedence: _ValuesNameLegendDefinition, then
        /// _ItemizedRangeLegendDefinition (only when the legend option defines at least one range),
        /// then _BinItemizedRangeLegendDefinition, then _ItemizedValueLegendDefinition. The first
        /// non-null result is wrapped; when none matches, a MultiType of null is returned.
        /// </summary>
        protected virtual MultiType _createColorDefinition(IColorEncodingOption option, ILegendOption legendOption)
        {
            // 필드가 color1, color2일때 color1 혹은 color2의 명칭을 가져오기 위한 코드
            Dictionary<string, _FieldInfo> detailFields;
            if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
            {
                detailFields = trellisCellLayoutView._cellView()._getColorFields();
            }
            else
            {
                detailFields = fields;
            }

            var colorValuesNameDefinition = _ValuesNameLegendDefinition._parse(new MultiType(option), detailFields);
            if (colorValuesNameDefinition != null)
            {
                return new MultiType(colorValuesNameDefinition);
            }

            _LegendDefinition definition = null;
            if (legendOption != null && legendOption.ranges != null && legendOption.ranges.Count > 0)
            {
                definition = _ItemizedRangeLegendDefinition._parse(new MultiType(option), detailFields);
                if (definition != null)
                {
                    return new MultiType(definition);
                }
            }

            definition = _BinItemizedRangeLegendDefinition._parse(option, detailFields);
            if (definition != null)
            {
                return new MultiType(definition);
            }

            var valueDefinition = _ItemizedValueLegendDefinition._parse(new MultiType(option), detailFields);
            if (valueDefinition != null)
            {
                return new MultiType(valueDefinition);
            }

            return new MultiType(null);
        }

        /// <summary>
        /// A _ValuesNameLegendDefinition takes precedence; otherwise the
        /// _ItemizedValueLegendDefinition parse result is wrapped, null included.
        /// </summary>
        protected virtual MultiType _createShapeDefinition(IShapeEncodingOption option)
        {
            Dictionary<string, _FieldInfo> detailFields;
            if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
            {
                detailFields = trellisCellLayoutView._cellView()._getShapeFields();
            }
            else
            {
                detailFields = fields;
            }

            var typesNameDefinition = _ValuesNameLegendDefinition._parse(new MultiType(option), detailFields);
            if (typesNameDefinition != null)
            {
                return new MultiType(typesNameDefinition);
            }

            return new MultiType(_ItemizedValueLegendDefinition._parse(new MultiType(option), detailFields));
        }

        /// <summary>
        /// Size supports only an _ItemizedRangeLegendDefinition, parsed from the trellis cell's
        /// size fields or from the plot's fields.
        /// </summary>
        protected internal virtual _ItemizedRangeLegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            Dictionary<string, _FieldInfo> detailFields;
            if (_plotView()._layoutView() is _TrellisCellLayoutView trellisCellLayoutView)
            {
                detailFields = trellisCellLayoutView._cellView()._getSizeFields();
            }
            else
            {
                detailFields = fields;
            }
            return _ItemizedRangeLegendDefinition._parse(new MultiType(option), detailFields);
        }

        /// <summary>
        /// With a category, the dimensions come from the category definition's analysis across all
        /// value definitions; otherwise they are analysed from the X field alone.
        /// </summary>
        protected virtual List<_Dimension> _createDimensions(List<object> items)
        {
            if (_categoriedDimensionDefinition() != null)
            {
                return _categoriedDimensionDefinition()._analyse(items, ___valueDefinitions.ToArray()).dimensions;
            }
            else
            {
                var dimensionDefinition = new _FieldDimensionDefinition(_xFieldDefinition());
                return dimensionDefinition._analyse(items);
            }
        }

        /// <summary>
        /// Uses the same precedence as the dimensions: a category site, then an X field site, then
        /// an empty site that carries the padding.
        /// </summary>
        public virtual ISiteModel _createXSite(List<object> items, double padding = 0)
        {
            if (_categoriedDimensionDefinition() != null)
            {
                return new _XCategorySiteModel(_categoriedDimensionDefinition(), ___valueDefinitions.ToArray(), items, padding);
            }
            else if (_xFieldDefinition() != null)
            {
                return new _XSiteModel(_xFieldDefinition(), padding);
            }
            else
            {
                return new _EmptySiteModel(padding);
            }
        }

        /// <summary>
        /// No series, whether the list is null or empty, yields an empty site with zero padding.
        /// </summary>
        public virtual ISiteModel _createYSite(List<_CartesianSeries> seriesList, ShowNulls showNulls)
        {
            if (seriesList != null && seriesList.Count > 0)
            {
                return new _YSiteModel(seriesList, showNulls);
            }
            else
            {
                return new _EmptySiteModel(0);
            }
        }

        /// <summary>
        /// Series are created in value definition order, and within one definition in group order.
        /// </summary>
        public virtual List<_CartesianSeries> _createSeriesList(List<object> items)
        {
            var seriesList = new List<_CartesianSeries>();
            var detailDefinitions = _detailDefinitions();
            foreach (var valueDefinition in ___valueDefinitions)
            {
                var valueItems = valueDefinition._items(items);
                // Items are sorted by the detail definition and grouped by its field; for a
                // _FieldSortDefinition, the groups are then reordered by that sort.
                if (detailDefinitions != null && detailDefinitions.Count > 0)
                {
                    var detailDefinition = detailDefinitions[0];
                    var collectionView = new CollectionView(detailDefinition._sort(valueItems));
                    var groupDescription = new _FieldDefinitionGroupDescription(detailDefinition._fieldDefinition);
                    collectionView.groupDescriptions.Add(groupDescription);
                    // Within one value definition the first kept series is always a cluster, and
                    // later ones use the detail definition's group. A series dropped by
                    // excludeNulls leaves the flag set: if group A holds only nulls and is
                    // dropped, B becomes the cluster and C takes the detail group.
                    bool isClusterGroupSet = true;
                    var groups = detailDefinition._sortDefinition() is _FieldSortDefinition fieldSort ? fieldSort._sortGroups(collectionView.groups) : collectionView.groups;
                    foreach (var group in groups)
                    {
                        var series = _createSeries(group.items, valueDefinition, new _DetailDimension(detailDefinition, new MultiType(group.name)), isClusterGroupSet ? Group.Cluster : detailDefinition._group());
                        if (series != null)
                        {
                            if (!detailDefinition._excludeNulls || !series._isNulls())
                            {
                                seriesList.Add(series);
                                isClusterGroupSet = false;
                            }
                        }
                    }
                }
                else
                {
                    // Without details, each value definition yields at most one series, grouped as
                    // a cluster.
                    var series = _createSeries(valueItems, valueDefinition, null, Group.Cluster);
                    if (series != null)
                    {
                        seriesList.Add(series);
                    }
                }
            }
            return seriesList;
        }

        /// <summary>
        /// Subclasses build the concrete series; returning null skips that group or value
        /// definition.
        /// </summary>
        protected abstract _CartesianSeries _createSeries(List<object> items, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, Group group);
    }
}
