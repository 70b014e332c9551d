/*
 * Parses an aggregate encoding option into a value definition that pairs one field definition with
 * an aggregate, then turns a group's records into a value. Parsing resolves the field spec through
 * the shared field-definition dispatcher. _toItem and _toValue either reduce the records with the
 * field info's aggregate or, for List, hand the whole list to the field info.
 */
using System;
using System.Collections.Generic;
using DataVisualization.options;
namespace DataVisualization.models
{
    class _AggregateValueDefinition : IValueDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;

        public readonly Aggregate _aggregate;

        public _AggregateValueDefinition(_FieldDefinition definition, Aggregate aggregate)
        {
            this._fieldDefinition = definition;
            this._aggregate = aggregate;
        }

        public string name {
            get { return this._fieldDefinition._name(); }
        }

        public String _label()
        {
            return this._fieldDefinition._label();
        }

        public static _AggregateValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<String, _FieldInfo> fields)
        {
            if (option.field == (MultiType)null)
            {
                return null;
            }
            // Only a string field is used. It is split on commas and only the first entry is
            // resolved, and the first comma-separated label, if any, replaces its label. Field
            // "Sales,Profit" with label "Revenue" gives Sales labelled "Revenue".
            if (option.field.IsType<String>())
            {
                String[] fieldValues = option.field.GetValue<string>().Split(",", StringSplitOptions.None);
                String[] fieldLabels = new string[0];
                if (option.label != (MultiType)null && option.label.IsType<String>())
                {
                    fieldLabels = option.label.GetValue<string>().Split(",", StringSplitOptions.None);
                }
                if (fieldValues.Length != 0)
                {
                    _FieldDefinition fieldDefinition = _FieldDefinition._parse(fieldValues[0], fields);
                    if (fieldDefinition != null)
                    {
                        if (fieldLabels.Length != 0)
                        {
                            fieldDefinition._label(fieldLabels[0]);
                        }
                        // With no aggregate given this defaults to Sum, while content definitions
                        // default to List.
                        return new _AggregateValueDefinition(fieldDefinition, option.aggregate == null ? Aggregate.Sum : option.aggregate.Value);
                    }
                }
            }
            return null;
        }

        public MultiType _toItem(List<Object> items)
        {
            if (this._aggregate != Aggregate.List)
            {
                // A non-List aggregate yields one number wrapped in a MultiType; List defers to
                // the field info's item form of the records.
                return new MultiType(this._fieldDefinition._field()._aggregate(items, this._aggregate));
            }
            return this._fieldDefinition._field()._toItem(items);
        }

        public double _toValue(List<object> items)
        {
            if (this._aggregate != Aggregate.List)
            {
                return this._fieldDefinition._field()._aggregate(items, this._aggregate);
            }
            return this._fieldDefinition._field()._toValue(items).Value;
        }

        public bool _equals(_AggregateValueDefinition obj)
        {
            return obj != null && this._fieldDefinition._equals(obj._fieldDefinition) && this._aggregate == obj._aggregate;
        }

    }
}
