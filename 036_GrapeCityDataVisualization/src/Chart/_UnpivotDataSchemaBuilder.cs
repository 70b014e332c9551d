/*
 * Builds schema fields for items whose properties may differ from item to item, keyed by every
 * property name found on any item. Each property is typed by its value on the first item that
 * carries it, checked against the same property on all items.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Chart;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    public class _UnpivotDataSchemaBuilder : _DataSchemaBuilder
    {
        protected override Dictionary<string, IDataField> _analyseItems(List<object> items, IDateStringParser dateParser, IDataOption dataOption)
        {
            IDataField _field = default;
            object _value = default;
            Dictionary<string, IDataField> fields = new Dictionary<string, IDataField>();
            foreach (var item in items)
            {
                // A property whose analysis returned null is analysed again on the next item that
                // has it, because a null entry counts as not yet typed.
                foreach (string _property in _NativeExtension.properties(item, true, true, true))
                {
                    _field = fields.get(_property);
                    if (!(_field != null))
                    {
                        _value = _NativeExtension.getPropertyValue(item, _property);
                        fields.set(_property, _field = this._unpivotDataField(_value, items, _property, dateParser, dataOption));
                    }
                }
            }
            return fields;
        }
        private IDataField _unpivotDataField(object value, List<object> items, string property, IDateStringParser dateParser, IDataOption dataOption)
        {
            object defaultValue = value;
            string fieldName = property;
            // A null first value gives a null field only when no item has a value for the
            // property. Otherwise null is returned so that a later item with a value decides the
            // type. Example: with values null and 3, the first pass returns null and the second
            // gives a number field.
            if (defaultValue == null)
            {
                if (items.every(item => (_NativeExtension.getPropertyValue(item, fieldName) == null)))
                {
                    return new _NullDataField(fieldName, dataOption.name);
                }
                else
                {
                    return null;
                }
            }
            // Null values are ignored here. If any non-null value has a different typeof than the
            // reference value, the field is left untyped with DataType.NONE.
            if (items.some(item =>
            {
                object _val = _NativeExtension.getPropertyValue(item, fieldName);
                if (_val == null)
                {
                    return false;
                }
                return (Functions.TypeOf(_val) != Functions.TypeOf(defaultValue));
            }))
            {
                return new _BaseDataField(fieldName, DataType.NONE, dataOption.name);
            }
            if (Functions.TypeOf(defaultValue) == "number")
            {
                return new _NumberDataField(fieldName, dataOption.name);
            }
            else if (Functions.TypeOf(defaultValue) == "string")
            {
                // Strings that the date parser recognises become date fields. dateParser is
                // dereferenced here, so it must be supplied whenever a property holds strings.
                if ((dateParser._parseDate(_AnyTypeUtility._toStringOrNull(defaultValue)) != null))
                {
                    return new _DateDataField(fieldName, dataOption.name, dateParser);
                }
                else
                {
                    return new _StringDataField(fieldName, dataOption.name);
                }
            }
            else if (_AnyTypeExtension._isDate(defaultValue))
            {
                return new _DateDataField(fieldName, dataOption.name, dateParser);
            }
            else if (Functions.TypeOf(defaultValue) == "boolean")
            {
                return new _BooleanDataField(fieldName, dataOption.name);
            }
            // Any other type, such as a nested object, gets no field and so remains open to
            // analysis on later items.
            return null;
        }
    }
}
