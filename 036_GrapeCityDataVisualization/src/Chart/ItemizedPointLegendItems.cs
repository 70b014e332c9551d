/*
 * Turns itemized legend entries for chart data points into titles, keys and sort values. Value
 * items hold a key and a value. The text proxies answer template tokens: "value" for value items,
 * and "start" and "end" for range items, each wrapped with the item's string formatting. A value
 * item builds its title by parsing its template, evaluating it against a value proxy and the
 * plot's plugin collection, then either post-processing the result or falling back to the stored
 * title. The two data models pass their encoding definitions straight to the shared base.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedValuePointLegendItemTextProxy : _ItemizedLegendItemTextProxy
    {
        public _ItemizedValuePointLegendItemTextProxy(_ItemizedLegendItemDataModel item, string format, IStringFormatting stringFormatting) :
            base(item, format, stringFormatting)
        {
        }

        public _ItemizedValuePointLegendItem _itemizedValuePointLegendItem()
        {
            return _item as _ItemizedValuePointLegendItem;
        }

        /// <summary>
        /// Only the "value" token produces a result, and only when the item's value is non-null. A
        /// null token, any other token or a null value yields null, and path and index are ignored.
        /// </summary>
        public override IValue getTokenValue(string token, string path, double? index = null)
        {
            if (!(token is string))
                return null;

            if(token == "value")
            {
                var value = _itemizedValuePointLegendItem().value;
                if(value != null)
                    return new _DataValueInfo(value, _stringFormatting);
            }

            return null;
        }
    }

    public class _ValueDataPointItemizedLegendDataModel : _DataPointItemizedLegendDataModel
    {
        private ISymbolDefinitionIterator _symbolDefinitionIterator;
        /// <summary>
        /// Nothing here sets this field, so it stays null until a caller assigns it.
        /// </summary>
        public ISymbolDefinitionIterator __symbolDefinitionIterator
        {
            get { return _symbolDefinitionIterator; }
            set { _symbolDefinitionIterator = value; }
        }

        public _ValueDataPointItemizedLegendDataModel(_SingleDataFieldLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter = null)
            : base(encodingDefinition, legendOption, adopter)
        {
        }
    }

    public class _ItemizedValuePointLegendItem : _ItemizedPointLegendItemDataModel, IValueLegendItemDataModel
    {
        /// <summary>
        /// The key identifies the data point, and the value feeds both the "value" token and the
        /// default sort.
        /// </summary>
        public DataValueType key { get; private set; }
        public DataValueType value { get; private set; }

        /// <summary>
        /// Works on the model argument cast to a value item, not on this instance. A null
        /// evaluation result falls back to _title(), while any other result is passed through
        /// _parseText.
        /// </summary>
        protected override string _generateTitle(_ItemizedLegendItemDataModel model)
        {
            var item = model as _ItemizedValuePointLegendItem;
            string titleExp = _getTemplate(item);

            var ts = _TemplateSyntaxEngine._defaultSyntaxEngine();
            var expression = 
                ts.parse(titleExp);
            // The proxy carries the item's label format, so "value" is formatted the same way as
            // the item's label.
            var itemProxy = new _ItemizedValuePointLegendItemTextProxy(item, item._labelFormat(), _stringFormatting);
            string title = ts.evaluate(expression,
                new _TemplateProxyAgent(itemProxy, null, itemProxy),
                null,
                model._legend._getDefinition()._plotDefinition._pluginCollection);

            if (title == null)
            {
                title = _title();
            }
            else
            {
                title = _parseText(title);
            }

            return title;
        }

        public override List<IPointView> _getRelatedPointViews()
        {
            var res = base._getRelatedPointViews();

            // Keeps only the base class's point views whose models are not empty.
            return res.filter(a => !a._isEmptyModel());
        }

        public _ItemizedValuePointLegendItem(ILegendDataModel legend, string title, DataValueType key, DataValueType value, IStringFormatting stringFormatting) :
            base(legend, title, stringFormatting)
        {
            this.key = key;
            this.value = value;
        }

        public override DataValueType _dataPointKey()
        {
            return _generateKey(key);
        }

        /// <summary>
        /// Returns the key unchanged, so the data-point key equals the key passed to the
        /// constructor.
        /// </summary>
        public static DataValueType _generateKey(DataValueType key)
        {
            return key;
        }


        /// <summary>
        /// Default ordering uses the item's value rather than its key.
        /// </summary>
        protected override DataValueType _getDefaultSortValue()
        {
            return value;
        }
    }

    /// <summary>
    /// A range legend model built from a numeric encoding definition, adding no state of its own.
    /// </summary>
    public class _RangeDataPointItemizedLegendDataModel : _DataPointItemizedLegendDataModel
    {
        public _RangeDataPointItemizedLegendDataModel(_NumbericBaseLegendEncodingDefinition encodingDefinition, ILegendOption legendOption, ILegendAdopter adopter = null) :
            base(encodingDefinition, legendOption, adopter)
        {
        }
    }

    public class _ItemizedRangePointLegendItemTextProxy : _ItemizedLegendItemTextProxy
    {
        public _ItemizedRangePointLegendItemTextProxy(_ItemizedLegendItemDataModel item, string format, IStringFormatting stringFormatting) :
            base(item, format, stringFormatting)
        {
        }

        public _ItemizedRangePointLegendItem _itemizedRangePointLegendItem()
        {
            return _item as _ItemizedRangePointLegendItem;
        }

        /// <summary>
        /// "start" and "end" map to the range item's bounds, each wrapped with the string
        /// formatting. A null token or any other token yields null.
        /// </summary>
        public override IValue getTokenValue(string token, string path, double? index = null)
        {
            if (!(token is string))
                return null;

            if (token == "start")
            {
                return new _DataValueInfo(_itemizedRangePointLegendItem().start, _stringFormatting);
            }

            if (token == "end")
            {
                return new _DataValueInfo(_itemizedRangePointLegendItem().end, _stringFormatting);
            }

            return null;
        }
    }
}
