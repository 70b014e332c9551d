/*
 * Value definition for a stock series built from single transaction prices. _parse picks a date
 * field and a number field from a comma-separated field option. _toItem folds the transaction
 * prices of a point's items, in order, into one open/high/low/close record, and _toValue reduces
 * that record to the high-low spread. The axis range comes from the transaction field's own
 * minimum and maximum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using DataVisualization.options;
using DataVisualization.plugins;
using DataVisualization.models;

namespace DataVisualization.Financial.models
{
    internal class _TransactionStockValueDefinition : _StockValueDefinition
    {
        public readonly _NumberFieldDefinition ___transactionFieldDefinition;

        public _TransactionStockValueDefinition(_DimensionDefinition dimensionDefinition, _NumberFieldDefinition transactionFieldDefinition) 
            : base(dimensionDefinition)
        {
            ___transactionFieldDefinition = transactionFieldDefinition;
        }

        public _TransactionStockValueDefinition(_DimensionDefinition dimensionDefinition)
            : base(dimensionDefinition)
        {
        }

        public override string name
        {
            get {
                return ___transactionFieldDefinition._name();
            }
        }

        public static _TransactionStockValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields, _CategoriedDimensionDefinition dimensionDefinition)
        {
            if (option.field.IsType<string>()) {
                _DateFieldDefinition date = null;
                _NumberFieldDefinition transaction = null;
                // Each field is tried as a date until one date is found; a field taken as the date
                // is never tried as a number, and only the first number field is kept. E.g.
                // "Date,Price" gives date Date and transaction Price.
                foreach (string field in StringExtends.Split(option.field.GetValue<string>(), ",", StringSplitOptions.None)) {
                    if (date == null) {
                        date = _DateFieldDefinition._parse(field, fields);
                        if (date != null) {
                            continue;
                        }
                    }
                    if (transaction == null) {
                        transaction = _NumberFieldDefinition._parse(field, fields);
                    }
                }
                // A transaction field is required; an existing dimension definition is preferred,
                // else one is built from the date field, and with neither the result is null.
                if (transaction != null) {
                    if (dimensionDefinition != null) {
                        return new _TransactionStockValueDefinition(dimensionDefinition, transaction);
                    }
                    if (date != null) {
                        return new _TransactionStockValueDefinition(new _FieldDimensionDefinition(date), transaction);
                    }
                }
            }
            return null;
        }

        public override MultiType _toItem(List<object> items)
        {
            double high = double.NaN;
            double low = double.NaN;
            double open = double.NaN;
            double close = double.NaN;
            // Items are taken in list order, so the first price is the open and the last is the
            // close. E.g. prices 10, 14, 8, 12 give open 10, high 14, low 8, close 12; with no
            // items, or no transaction field, all four stay NaN.
            foreach (object item in items) {
                if (___transactionFieldDefinition != null) {                    
                    double price = item.GetProperty<double>(___transactionFieldDefinition._name());
                    if (double.IsNaN(open)) {
                        open = price;
                    }
                    close = price;
                    if (double.IsNaN(high) || high < price) {
                        high = price;
                    }
                    if (double.IsNaN(low) || low > price) {
                        low = price;
                    }
                }
            }
            return new MultiType(new FinancailData { high = high , low = low , open = open, close = close });
        }

        public override double? _toValue(List<object> items)
        {
            MultiType data = _toItem(items);
            if (data.IsType<FinancailData>()) {
                FinancailData financailData = data.GetValue<FinancailData>();
                // E.g. high 14 and low 8 give 6; NaN bounds, such as those from an empty item
                // list, give null.
                if (double.IsNaN(financailData.high) || double.IsNaN(financailData.low)) {
                    return null;
                }
                return financailData.high - financailData.low;
            }
            return null;
        }

        public bool _equals(_TransactionStockValueDefinition obj)
        {
            // Two definitions match when their transaction field definitions are equal under ==.
            return obj != null && ___transactionFieldDefinition == obj.___transactionFieldDefinition;
        }

        public override double _max()
        {
            return ___transactionFieldDefinition._field()._maximum();
        }

        public override double _min()
        {
            return ___transactionFieldDefinition._field()._minimum();
        }
    }
}
