/*
 * Turns a value encoding into one field read straight from each record, with an optional second
 * field acting as its dimension. _parse splits the comma-separated field and label strings and
 * pairs them by position. The resulting definition reads values through the field info and reports
 * NaN when a field gives none. It counts a record as null when the record's property named after
 * the field is null.
 */
using DataVisualization.options;

namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Collections.Generic;
    internal class _SingleCartesianValueDefinition : _CartesianValueDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;

        public _SingleCartesianValueDefinition(_FieldDimensionDefinition dimensionDefinition, _FieldDefinition fieldDefinition) : base(dimensionDefinition)
        {
            _fieldDefinition = fieldDefinition;
        }

        public override string name => _fieldDefinition._name();

        public override bool _isNull(object item)
        {
            // Reads the property named after the field from the record; a null there marks the
            // record as having no value.
            return ReflectionExtends.GetProperty(item, this._fieldDefinition._field()._name) == null;
        }

        public override string _label()
        {
            return _fieldDefinition._label();
        }

        public static _SingleCartesianValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields)
        {
            if (option.field.IsType<string>())
            {
                // Example: field "year,sales" with label "Year,Sales" makes year the dimension
                // field labelled Year and sales the value field labelled Sales; names after the
                // second are not read.
                string[] fieldNames = StringExtends.Split(option.field.ToString(), ",", System.StringSplitOptions.None);
                string[] valueNames = new string[] { };
                if (option.label != null && option.label.IsType<string>())
                {
                    valueNames = StringExtends.Split(option.label.GetValue<string>(), ",", System.StringSplitOptions.None);
                }
                if (fieldNames.Length > 1)
                {
                    // The dimension stays null when the first name matches no field, but a known
                    // value field still yields a definition without a dimension.
                    _FieldDimensionDefinition dimensionDefinition = null;
                    _FieldDefinition dimensionFieldDefinition = _FieldDefinition._parse(fieldNames[0], fields);
                    if (dimensionFieldDefinition != null)
                    {
                        if (valueNames.Length > 0)
                        {
                            dimensionFieldDefinition._label(valueNames[0]);
                        }
                        dimensionDefinition = new _FieldDimensionDefinition(dimensionFieldDefinition);
                    }
                    _FieldDefinition valueFieldDefinition = _FieldDefinition._parse(fieldNames[1], fields);
                    if (valueFieldDefinition != null)
                    {
                        if (valueNames.Length > 1)
                        {
                            valueFieldDefinition._label(valueNames[1]);
                        }
                        return new _SingleCartesianValueDefinition(dimensionDefinition, valueFieldDefinition);
                    }
                }
                else
                {
                    // A single name has no dimension, and its label comes from the first label
                    // entry.
                    _FieldDefinition valueFieldDefinition = _FieldDefinition._parse(fieldNames[0], fields);
                    if (valueFieldDefinition != null)
                    {
                        if (valueNames.Length > 0)
                        {
                            valueFieldDefinition._label(valueNames[0]);
                        }
                        return new _SingleCartesianValueDefinition(null, valueFieldDefinition);
                    }
                }
            }
            return null;
        }

        public override _DimensionDefinition _dimensionDefinition()
        {
            return DimensionDefinition();
        }

        public _FieldDimensionDefinition DimensionDefinition()
        {
            // Gives null when the stored dimension is absent or is not a field dimension.
            return base._dimensionDefinition() as _FieldDimensionDefinition;
        }

        public override MultiType _toItem(List<object> items)
        {
            return _fieldDefinition._field()._toItem(items);
        }

        public override double? _toValue(List<object> items)
        {
            // A missing field value becomes NaN rather than null, so callers get a number and
            // never null.
            var value = _fieldDefinition._field()._toValue(items);
            if (value != null && value.HasValue)
            {
                return value.Value;
            }
            return double.NaN;
        }

        public bool _equals(_SingleCartesianValueDefinition obj)
        {
            // Two definitions are equal when their field definitions are equal by the field
            // definition's own _equals.
            return obj != null && _fieldDefinition._equals(obj._fieldDefinition);
        }
    }
}
