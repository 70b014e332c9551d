/*
 * Reads one field's value out of a data item or an array of items. Bin fields are first unwrapped
 * to the field they wrap. _toValue returns a loose DataValueType and parses date strings. _toItem
 * dispatches on the field's type to a typed reader that returns the first non-null value found, or
 * null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _DataFieldExtension
    {
        public static IDataField _getDataField(this IDataField dataField)
        {
            // Unwrapping is recursive, so a bin of a bin resolves to the innermost original field.
            if ((object)dataField is IBinDataField) {
                return _getDataField(((object)dataField as IBinDataField).originalField());
            }
            return dataField;
        }

        public static DataValueType _toValue(this IDataField dataField, object items)
        {
            // The lookup uses the unwrapped field, so its name and type decide the result, not the
            // bin's.
            dataField = _getDataField(dataField);
            DataValueType value = null;
            if (items != null) {
                // For an array, items are read in order and the first non-null value stops the
                // scan. A non-array is read only when its typeof is object; anything else leaves
                // the value null.
                if (Array.isArray(items)) {
                    foreach (var item in items.asArray<object>()) {
                        var v = _DataItemExtension._dataValue(item, dataField._name);
                        if (v != null) {
                            value = v;
                            break;
                        }
                    }
                } else {
                    if (Functions.TypeOf(items) == "object") {
                        value = _DataItemExtension._dataValue(items, dataField._name);
                    }
                }
            }

            // Because the field was unwrapped, a bin over a date field also gets its strings
            // parsed. A string the parser rejects is returned unchanged.
            if (dataField is IDateDataField) {
                IDateDataField dateDataField = (IDateDataField)(object)dataField as IDateDataField;
                if (Functions.TypeOf(value) == "string") {
                    Date date = dateDataField._dateParser()._parseDate((string)value);
                    if (date != null) {
                        // A parsed date passes through _dateOrNull before it is returned.
                        return (DataValueType)((DataValueType)date)._dateOrNull();
                    }
                }
            }
            return value;
        }

        public static DataValueType _toItem(IDataField dataField, object items)
        {
            dataField = _getDataField(dataField);
            // Checks run in the order number, string, date, boolean, null. A field that matches
            // none of them gives null.
            if (dataField is INumberDataField) {
                return (DataValueType)_toItem((INumberDataField)(object)dataField as INumberDataField, items);
            }
            if (dataField is IStringDataField) {
                return (DataValueType)_toItem((IStringDataField)(object)dataField as IStringDataField, items);
            }
            if (dataField is IDateDataField) {
                return (DataValueType)_toItem((IDateDataField)(object)dataField as IDateDataField, items);
            }
            if (dataField is IBooleanDataField) {
                return (DataValueType)_toItem((IBooleanDataField)(object)dataField as IBooleanDataField, items);
            }
            if (dataField is INullDataField) {
                return _toItem((INullDataField)(object)dataField as INullDataField, items);
            }

            return null;
        }

        /// <summary>
        /// The typed readers share one shape. Null items give null, and an array returns the first
        /// item with a non-null value. A single object is read directly, and anything else gives
        /// null.
        /// </summary>
        private static string _toItem(IStringDataField field, object items)
        {
            if (items == null) {
                return null;
            }

            // Array items are tried in order, and the scan stops at the first non-null string.
            if (Array.isArray(items)) {
                foreach (var item in items.asArray<object>()) {
                    var v = _DataItemExtension._stringValueOrNull(item, field._name);
                    if (v != null) {
                        return v;
                    }
                }
            } else {
                if (Functions.TypeOf(items) == "object") {
                    return _DataItemExtension._stringValueOrNull(items, field._name);
                }
            }

            return null;
        }

        private static double? _toItem(INumberDataField field, object items)
        {
            if (items == null) {
                return null;
            }

            if (Array.isArray(items)) {
                foreach (var item in items.asArray<object>()) {
                    var v = _DataItemExtension._numberValueOrNull(item, field._name);
                    if (v != null) {
                        return v;
                    }
                }
            } else {
                if (Functions.TypeOf(items) == "object") {
                    return _DataItemExtension._numberValueOrNull(items, field._name);
                }
            }

            return null;
        }

        private static bool? _toItem(IBooleanDataField field, object items)
        {
            if (items == null) {
                return null;
            }

            if (Array.isArray(items)) {
                foreach (var item in items.asArray<object>()) {
                    var v = _DataItemExtension._boolValueOrNull(item, field._name);
                    if (v != null) {
                        return v;
                    }
                }
            } else {
                if (Functions.TypeOf(items) == "object") {
                    return _DataItemExtension._boolValueOrNull(items, field._name);
                }
            }

            return null;
        }

        /// <summary>
        /// Each item's value is read with the field's own date parser.
        /// </summary>
        private static Date _toItem(IDateDataField field, object items)
        {
            if (items == null) {
                return null;
            }

            if (Array.isArray(items)) {
                foreach (var item in items.asArray<object>()) {
                    var v = _DataItemExtension._dateValueOrNull(item, field._name, field._dateParser());
                    if (v != null) {
                        return v;
                    }
                }
            } else {
                if (Functions.TypeOf(items) == "object") {
                    return _DataItemExtension._dateValueOrNull(items, field._name, field._dateParser());
                }
            }

            return null;
        }

        /// <summary>
        /// A null-typed field has no values, so it reads nothing and always gives null.
        /// </summary>
        private static DataValueType _toItem(INullDataField field, object items)
        {

            return null;
        }
    }
}
