/*
 * Describes how stock data fields map to high, low, open and close values.
 * _StockValueEncodingOption holds the field names as plain strings.
 * _HlocStockValueDefinition._parse resolves an encoding given as a dictionary, a comma-separated
 * string or another object into number-field definitions plus an x dimension. The resulting
 * definition folds groups of source items into one financial value and reports the high-low range
 * as the point's value. It also supplies the minimum and maximum across its fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;

namespace DataVisualization.Financial.options
{
    /// <summary>
    /// Field names for x, high, low, open and close. The parameterless constructor sets each to an
    /// empty string, and each setter stores a value only when it differs from the current one.
    /// </summary>
    public class _StockValueEncodingOption : ___Option, IStockValueEncodingOption
    {
        public _StockValueEncodingOption()
        {
            this.___high = string.Empty;
            this.___low = string.Empty;
            this.___open = string.Empty;
            this.___close = string.Empty;
            this.___x = string.Empty;
        }

        string ___high;
        public string high
        {
            get => this.___high;
            set
            {
                if (this.___high != value)
                {
                    this.___high = value;
                }
            }
        }

        string ___low;
        public string low
        {
            get => this.___low;
            set
            {
                if (this.___low != value)
                {
                    this.___low = value;
                }
            }
        }

        string ___open;
        public string open
        {
            get => this.___open;
            set
            {
                if (this.___open != value)
                {
                    this.___open = value;
                }
            }
        }

        string ___close;
        public string close
        {
            get => this.___close;
            set
            {
                if (this.___close != value)
                {
                    this.___close = value;
                }
            }
        }

        string ___x;
        public string x
        {
            get => this.___x;
            set
            {
                if (this.___x != value)
                {
                    this.___x = value;
                }
            }
        }

        public _StockValueEncodingOption(MultiType field)
        {
        }
    }
}

namespace DataVisualization.Financial.models
{
    internal class _HlocStockValueDefinition : _StockValueDefinition
    {
        public _HlocStockValueDefinition(_DimensionDefinition dimensionDefinition, _NumberFieldDefinition highField,
            _NumberFieldDefinition lowField, _NumberFieldDefinition openField,
            _NumberFieldDefinition closeField) : base(dimensionDefinition)
        {
            this._highFieldDefinition = highField;
            this._lowFieldDefinition = lowField;
            this._openFieldDefinition = openField;
            this._closeFieldDefinition = closeField;
        }

        public _HlocStockValueDefinition(_DimensionDefinition dimensionDefinition) : base(dimensionDefinition)
        {
        }

        /// <summary>
        /// Name built once from the defined fields in high, low, open, close order, joined by "-".
        /// For example, fields High, Low and Close give "High-Low-Close". Caching on first read
        /// holds because the fields are readonly.
        /// </summary>
        string ___name;
        public override string name
        {
            get
            {
                if (this.___name == null)
                {
                    List<string> names = new List<string>();
                    if (_highFieldDefinition != null)
                        names.Add(_highFieldDefinition._name());
                    if (_lowFieldDefinition != null)
                        names.Add(_lowFieldDefinition._name());
                    if (_openFieldDefinition != null)
                        names.Add(_openFieldDefinition._name());
                    if (_closeFieldDefinition != null)
                        names.Add(_closeFieldDefinition._name());
                    this.___name = string.Join("-", names);
                }

                return this.___name;
            }
        }

        public readonly _NumberFieldDefinition _highFieldDefinition;
        public readonly _NumberFieldDefinition _lowFieldDefinition;
        public readonly _NumberFieldDefinition _openFieldDefinition;
        public readonly _NumberFieldDefinition _closeFieldDefinition;
        /// <summary>
        /// Returns null when the encoding cannot be resolved. In the dictionary and string forms,
        /// high and low must both resolve. A given dimension definition takes precedence over the
        /// parsed x field, and with neither of them the result is null.
        /// </summary>
        public static _HlocStockValueDefinition _parse(IValueAggregateEncodingOption option,
            Dictionary<string, _FieldInfo> fields, _CategoriedDimensionDefinition dimensionDefinition)
        {
            if (option.field.IsType<IDictionary<string, object>>())
            {
                var op = option.field.GetValue<IDictionary<string, object>>();
                _FieldDefinition ___xfield = null;
                _NumberFieldDefinition highField = null, lowField = null, openField = null, closeField = null;
                if (op.ContainsKey("x"))
                {
                    // x is tried first as a date field and falls back to a string field.
                    ___xfield = _DateFieldDefinition._parse(op["x"]?.ToString(), fields);
                    if (___xfield == null)
                        ___xfield = _StringFieldDefinition._parse(op["x"]?.ToString(), fields);
                }

                if (op.ContainsKey("high"))
                {
                    highField = _NumberFieldDefinition._parse(op["high"]?.ToString(), fields);
                }

                if (op.ContainsKey("low"))
                {
                    lowField = _NumberFieldDefinition._parse(op["low"]?.ToString(), fields);
                }

                if (op.ContainsKey("open"))
                {
                    openField = _NumberFieldDefinition._parse(op["open"]?.ToString(), fields);
                }

                if (op.ContainsKey("close"))
                {
                    closeField = _NumberFieldDefinition._parse(op["close"]?.ToString(), fields);
                }

                if (highField != null && lowField != null)
                {
                    if (dimensionDefinition != null)
                        return new _HlocStockValueDefinition(dimensionDefinition, highField, lowField, openField,
                            closeField);
                    if (___xfield != null)
                        return new _HlocStockValueDefinition(new _FieldDimensionDefinition(___xfield), highField,
                            lowField, openField, closeField);
                }
            }
            else if (option.field.IsType<string>())
            {
                _FieldDefinition ___xfield = null;
                _NumberFieldDefinition highField = null, lowField = null, openField = null, closeField = null;
                // Entries are split on commas without trimming, so spaces around names stay part
                // of them.
                var ops = option.field.GetValue<string>().Split(",", StringSplitOptions.None);
                var index = 0;
                if (ops.Length >= index + 1)
                {
                    ___xfield = _DateFieldDefinition._parse(ops[index], fields);
                    if (___xfield == null)
                        ___xfield = _StringFieldDefinition._parse(ops[index], fields);
                }

                // When the first entry resolves as an x field, the value fields shift one slot
                // right: "Date,H,L,O,C" gives x=Date, high=H, low=L, open=O, close=C. Entries past
                // the end leave fields null, so "Date,H" leaves low null and the result is null.
                index = ___xfield == null ? 0 : 1;
                if (ops.Length >= index + 1)
                {
                    highField = _NumberFieldDefinition._parse(ops[index], fields);
                }

                index = ___xfield == null ? 1 : 2;
                if (ops.Length >= index + 1)
                {
                    lowField = _NumberFieldDefinition._parse(ops[index], fields);
                }

                index = ___xfield == null ? 2 : 3;
                if (ops.Length >= index + 1)
                {
                    openField = _NumberFieldDefinition._parse(ops[index], fields);
                }

                index = ___xfield == null ? 3 : 4;
                if (ops.Length >= index + 1)
                {
                    closeField = _NumberFieldDefinition._parse(ops[index], fields);
                }

                if (highField != null && lowField != null)
                {
                    if (dimensionDefinition != null)
                        return new _HlocStockValueDefinition(dimensionDefinition, highField, lowField, openField,
                            closeField);
                    if (___xfield != null)
                        return new _HlocStockValueDefinition(new _FieldDimensionDefinition(___xfield), highField, lowField,
                            openField, closeField);
                }
            }
            else if (option.field.IsType<object>())
            {
                // Reads the names from an encoding option built from the value. Unlike the other
                // forms, this branch does not require high and low to resolve.
                var op = new options._StockValueEncodingOption(option.field);
                var highField = _NumberFieldDefinition._parse(op.high, fields);
                var lowField = _NumberFieldDefinition._parse(op.low, fields);
                var openField = _NumberFieldDefinition._parse(op.open, fields);
                var closeField = _NumberFieldDefinition._parse(op.close, fields);
                _FieldDefinition ___xfield = _DateFieldDefinition._parse(op.x, fields);
                if (___xfield == null)
                    ___xfield = _StringFieldDefinition._parse(op.x, fields);
                if (dimensionDefinition != null)
                    return new _HlocStockValueDefinition(dimensionDefinition, highField, lowField, openField,
                        closeField);
                if (___xfield != null)
                    return new _HlocStockValueDefinition(new _FieldDimensionDefinition(___xfield), highField,
                        lowField, openField, closeField);
            }

            return null;
        }

        /// <summary>
        /// Folds a group of items into one value: the highest high, the lowest low, the first
        /// non-null open and the last non-null close, each read by reflection using the field's
        /// name. For example, (O10,H12,L9,C11) then (O11,H15,L10,C14) give O10 H15 L9 C14. A part
        /// with no field, or with no non-null reading, stays NaN.
        /// </summary>
        public override MultiType _toItem(List<object> items)
        {
            double maxhigh = double.NaN;
            double minLow = double.NaN;
            double firstOpen = double.NaN;
            double lastClose = double.NaN;
            foreach (var item in items)
            {
                double? openValue, highValue, lowValue, closeValue;
                if (this._openFieldDefinition != null)
                {
                    openValue = ReflectionExtends.GetProperty<double?>(item, this._openFieldDefinition._name());
                    // Only the first non-null open is kept, while close keeps being overwritten so
                    // that the last one wins.
                    if (double.IsNaN(firstOpen) && openValue != null)
                    {
                        firstOpen = openValue.Value;
                    }
                }

                if (this._closeFieldDefinition != null)
                {
                    closeValue = ReflectionExtends.GetProperty<double?>(item, this._closeFieldDefinition._name());
                    if (closeValue != null)
                    {
                        lastClose = closeValue.Value;
                    }
                }

                if (this._highFieldDefinition != null)
                {
                    highValue = ReflectionExtends.GetProperty<double?>(item, this._highFieldDefinition._name());
                    if (highValue != null)
                    {
                        if (double.IsNaN(maxhigh) || maxhigh < highValue)
                            maxhigh = highValue.Value;
                    }
                }

                if (this._lowFieldDefinition != null)
                {
                    lowValue = ReflectionExtends.GetProperty<double?>(item, this._lowFieldDefinition._name());
                    if (lowValue != null)
                    {
                        if (double.IsNaN(minLow) || minLow > lowValue)
                            minLow = lowValue.Value;
                    }
                }
            }

            return new MultiType(new FinancailData { high = maxhigh, low = minLow, open = firstOpen, close = lastClose });
        }

        /// <summary>
        /// The point's scalar value is the high-low range, so high 15 and low 9 give 6. It is null
        /// when either end is NaN.
        /// </summary>
        public override double? _toValue(List<object> items)
        {
            var item = this._toItem(items);
            if (item.IsType<FinancailData>())
            {
                var _final = item.GetValue<FinancailData>();
                if (double.IsNaN(_final.high) || double.IsNaN(_final.low))
                    return null;
                return _final.high - _final.low;
            }

            return null;
        }

        /// <summary>
        /// Compares the four field definitions with ==. The dimension definition takes no part in
        /// the comparison.
        /// </summary>
        public bool _equals(_HlocStockValueDefinition obj)
        {
            return obj != null && this._highFieldDefinition == obj._highFieldDefinition &&
                   this._lowFieldDefinition == obj._lowFieldDefinition &&
                   this._openFieldDefinition == obj._openFieldDefinition &&
                   this._closeFieldDefinition == obj._closeFieldDefinition;
        }

        /// <summary>
        /// Largest of the field maxima across whichever of the four fields are defined. It is NaN
        /// when none is.
        /// </summary>
        public override double _max()
        {
            double max = double.NaN;
            if (this._highFieldDefinition != null)
            {
                if (double.IsNaN(max) || max < this._highFieldDefinition._field()._maximum())
                    max = this._highFieldDefinition._field()._maximum();
            }

            if (this._lowFieldDefinition != null)
            {
                if (double.IsNaN(max) || max < this._lowFieldDefinition._field()._maximum())
                    max = this._lowFieldDefinition._field()._maximum();
            }

            if (this._openFieldDefinition != null)
            {
                if (double.IsNaN(max) || max < this._openFieldDefinition._field()._maximum())
                    max = this._openFieldDefinition._field()._maximum();
            }

            if (this._closeFieldDefinition != null)
            {
                if (double.IsNaN(max) || max < this._closeFieldDefinition._field()._maximum())
                    max = this._closeFieldDefinition._field()._maximum();
            }

            return max;
        }

        /// <summary>
        /// Smallest of the field minima across whichever of the four fields are defined. It is NaN
        /// when none is.
        /// </summary>
        public override double _min()
        {
            double min = double.NaN;
            if (this._highFieldDefinition != null)
            {
                if (double.IsNaN(min) || min > this._highFieldDefinition._field()._minimum())
                    min = this._highFieldDefinition._field()._minimum();
            }

            if (this._lowFieldDefinition != null)
            {
                if (double.IsNaN(min) || min > this._lowFieldDefinition._field()._minimum())
                    min = this._lowFieldDefinition._field()._minimum();
            }

            if (this._openFieldDefinition != null)
            {
                if (double.IsNaN(min) || min > this._openFieldDefinition._field()._minimum())
                    min = this._openFieldDefinition._field()._minimum();
            }

            if (this._closeFieldDefinition != null)
            {
                if (double.IsNaN(min) || min > this._closeFieldDefinition._field()._minimum())
                    min = this._closeFieldDefinition._field()._minimum();
            }

            return min;
        }
    }
}
