/*
 * Specializes the Cartesian plot for stock charts. The category encoding is kept only when its
 * first field is a date or a string field, and a date field is rewrapped as a
 * _DateFieldDefinition. The value encoding is parsed as an _HlocStockValueDefinition or, failing
 * that, a _TransactionStockValueDefinition, and each series becomes a _StockSeries built with
 * "Day". The x site is built with padding 0.5 in the category and x field cases, and the y site is
 * taken from the first series. Detail, content, shape, size and legend hooks contribute only empty
 * lists or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Financial.models
{
    internal class _StockPlot : _CartesianPlot, IStockPlotModel
    {
        private _DateFieldInfo ___categoryField;
        public _StockPlot(_CartesianPlotView plotView, _DataSource dataSource, IPlotOption option) : base(plotView, dataSource, option)
        {
        }

        /// <summary>
        /// Parses against the plot fields and looks only at the first category field definition. A
        /// date field is replaced by a date definition with the same field and format, and a string
        /// field is kept as parsed. Any other field type, or a failed parse, returns null, so the
        /// plot then has no category dimension.
        /// </summary>
        protected override _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            _CategoriedDimensionDefinition categoriedDimensionDefinition = _CategoriedDimensionDefinition._parse(option, fields);
            if (categoriedDimensionDefinition != null)
            {
                _FieldDefinition ___categoryFieldDefinition = categoriedDimensionDefinition._categoryFieldDefinitions[0];
                if (___categoryFieldDefinition._field() is _DateFieldInfo)
                {
                    _DateFieldDefinition fieldDefinition = new _DateFieldDefinition(___categoryFieldDefinition._field(), ___categoryFieldDefinition._format());
                    // The replacement is made in place, so every later reader of the first
                    // category field gets the date definition.
                    categoriedDimensionDefinition._categoryFieldDefinitions[0] = fieldDefinition;
                    return categoriedDimensionDefinition;
                }
                else if (___categoryFieldDefinition._field() is _StringFieldInfo)
                {
                    return categoriedDimensionDefinition;
                }
            }
            return null;
        }
        /// <summary>
        /// Detail encodings are dropped; the result is an empty list whatever the options are.
        /// </summary>
        protected override List<_FieldDetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {
            return new List<_FieldDetailDefinition>();
        }
        /// <summary>
        /// Color always comes from one values-name legend definition wrapped in a MultiType; the
        /// legend option argument is not read.
        /// </summary>
        protected override MultiType _createColorDefinition(IColorEncodingOption option, ILegendOption legendOption)
        {
            return new MultiType(CreateColorDefinition(option));
        }
        /// <summary>
        /// Inside a trellis cell layout, the color fields come from that cell view's
        /// _getColorFields(); in any other layout the plot's own fields are parsed.
        /// </summary>
        protected _ValuesNameLegendDefinition CreateColorDefinition(IColorEncodingOption option)
        {
            Dictionary<string, _FieldInfo> fields = new Dictionary<string, _FieldInfo>();
            _TrellisCellLayoutView cellView;
            if ((cellView = (_plotView()._layoutView() as _TrellisCellLayoutView)) != null)
            {
                fields = cellView._cellView()._getColorFields();
            }
            else
            {
                fields = this.fields;
            }
            return _ValuesNameLegendDefinition._parse(new MultiType(option), fields);
        }

        /// <summary>
        /// Shape encoding is ignored, and the result wraps null.
        /// </summary>
        protected override MultiType _createShapeDefinition(IShapeEncodingOption option)
        {
            return new MultiType(null);
        }
        /// <summary>
        /// Size encoding yields no legend definition.
        /// </summary>
        protected internal override _ItemizedRangeLegendDefinition _createSizeDefinition(ISizeEncodingOption option)
        {
            return null;
        }
        protected List<_AggregateValueDefinition> _createContentDefinitions(List<IAggregateEncodingOption> options)
        {
            return new List<_AggregateValueDefinition>();
        }
        /// <summary>
        /// A category dimension goes to the base site with padding 0.5. A date x field gets an
        /// _XStockSiteModel with padding 0.5: for example, dates 10, 20 and 40 give a smallest gap
        /// of 10 and a range of 5 to 45. A non-date x field uses the base site with 0.5, and only
        /// when neither definition exists is the caller's padding passed through.
        /// </summary>
        public override ISiteModel _createXSite(System.Collections.Generic.List<object> items, double padding = 0)
        {
            if (_categoriedDimensionDefinition() != null)
            {
                return base._createXSite(items, 0.5);
            }
            else if (_xFieldDefinition() != null)
            {
                _DateFieldDefinition dateFieldDefinition;
                if ((dateFieldDefinition = (_xFieldDefinition() as _DateFieldDefinition)) != null)
                {
                    return new _XStockSiteModel(dateFieldDefinition, 0.5);
                }
                else
                {
                    return base._createXSite(items, 0.5);
                }
            }
            return base._createXSite(items, padding);
        }
        /// <summary>
        /// Only the first series supplies the y site, so later series never widen it; a null or
        /// empty list gets an _EmptySiteModel(0).
        /// </summary>
        public override ISiteModel _createYSite(List<_CartesianSeries> seriesList, ShowNulls showNulls)
        {
            if (seriesList == null || seriesList.Count <= 0)
            {
                return new _EmptySiteModel(0);
            }
            return seriesList[0].ySite;
        }
        protected override _CartesianSeries _createSeries(System.Collections.Generic.List<object> items, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, Group group)
        {
            return CreateSeries(items, valueDefinition, detailDimension, group);
        }
        /// <summary>
        /// A series is built only when a value definition exists and there is either a category
        /// dimension or an x field definition. HLOC definitions are tried before transaction ones,
        /// both with "Day", and any other definition type returns null.
        /// </summary>
        protected _StockSeries CreateSeries(System.Collections.Generic.List<object> items,
                                            IValueDefinition valueDefinition,
                                            _DetailDimension detailDimension,
                                            Group group)
        {
            if (valueDefinition != null)
            {
                if (_categoriedDimensionDefinition() != null || _xFieldDefinition() != null)
                {
                    _HlocStockValueDefinition hlocValueDef;
                    if ((hlocValueDef = (valueDefinition as _HlocStockValueDefinition)) != null)
                    {
                        return new _StockSeries(this, hlocValueDef, detailDimension, items, "Day");
                    }
                    else
                    {
                        _TransactionStockValueDefinition stockValueDef;
                        if ((stockValueDef = (valueDefinition as _TransactionStockValueDefinition)) != null)
                        {
                            return new _StockSeries(this, stockValueDef, detailDimension, items, "Day");
                        }
                    }
                }
            }
            return null;
        }
        protected override List<IValueDefinition> _createValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            return CreateValueDefinitions(options).Select(i => (IValueDefinition)i).ToList();
        }
        /// <summary>
        /// Only the first option is parsed, and further options are ignored. A null or empty list,
        /// or a failed parse, gives an empty list.
        /// </summary>
        protected List<_CartesianValueDefinition> CreateValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            List<_CartesianValueDefinition> valueDefinitions = new List<_CartesianValueDefinition>();
            if (options != null && options.Count > 0)
            {
                _CartesianValueDefinition valueDefinition = _createValueDefinition(options[0]);
                if (valueDefinition != null)
                {
                    valueDefinitions.Add(valueDefinition);
                }
            }
            return valueDefinitions;
        }
        /// <summary>
        /// The HLOC parse runs first, against the plot fields and the current category dimension,
        /// so an option that both parsers accept is read as HLOC.
        /// </summary>
        protected override _CartesianValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            if (option == null) return null;
            _HlocStockValueDefinition hlocStockValueDef = _HlocStockValueDefinition._parse(option, fields, _categoriedDimensionDefinition());
            if (hlocStockValueDef != null)
            {
                return hlocStockValueDef;
            }
            return _TransactionStockValueDefinition._parse(option, fields, _categoriedDimensionDefinition());
        }
        /// <summary>
        /// Returns null for every legend type.
        /// </summary>
        public object _getLegendModel(LegendType type)
        {
            return null;
        }



    }
}
