/*
 * Parses a content encoding option into a field-plus-aggregate value definition and computes group
 * values from record lists in the same way as the aggregate value definition. It differs in taking
 * plain strings for field and label, and in defaulting to the List aggregate, so by default
 * records are passed to the field info rather than reduced.
 */
using System;
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    class _ContentDefinition : IValueDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;

        public readonly Aggregate _aggregate;

        public _ContentDefinition(_FieldDefinition definition, Aggregate aggregate)
        {
            this._fieldDefinition = definition;
            this._aggregate = aggregate;
        }

        public string name
        {
            get { return this._fieldDefinition._name(); }
        }

        public String _label()
        {
            return this._fieldDefinition._label();
        }

        public static _ContentDefinition _parse(IAggregateEncodingOption option, Dictionary<String, _FieldInfo> fields)
        {
            // A null or empty field yields null. Otherwise only the first comma-separated field
            // and the first label are used, so "Name,Title" with label "Who" gives Name labelled
            // "Who".
            if (!String.IsNullOrEmpty(option.field))
            {
                String[] fieldValues = option.field.Split(",", StringSplitOptions.None);
                String[] fieldLabels = new string[0];
                if (!String.IsNullOrEmpty(option.label))
                {
                    fieldLabels = option.label.Split(",", StringSplitOptions.None);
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
                        return new _ContentDefinition(fieldDefinition, option.aggregate == null ? Aggregate.List : option.aggregate.Value);
                    }
                }
            }
            return null;
        }

        public MultiType _toItem(List<Object> items)
        {
            if (this._aggregate != Aggregate.List)
            {
                // Non-List aggregates reduce the records to one number through the field info;
                // List returns the field info's item form of the whole list.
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

        public bool _equals(_ContentDefinition obj)
        {
            // Equality checks the field definition (field and format) and the aggregate, and
            // ignores labels.
            return obj != null && this._fieldDefinition._equals(obj._fieldDefinition) && this._aggregate == obj._aggregate;
        }

    }
}
