/*
 * Turns a value-encoding option whose field is a comma-separated string into a value definition
 * that pairs one field with an aggregate, and can also create the dimension from that same string.
 * At render time a group of row items is reduced in one of two ways. Any aggregate other than
 * Aggregate.List collapses the group to a number through the field's _aggregate. Aggregate.List
 * hands the items to the field to build its own item or value. _parse is the builder from options,
 * and _toItem and _toValue both go through _fieldDefinition._field(), so they always use the same
 * aggregate.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    /// <summary>
    /// Name and label are read from the wrapped field definition on every call rather than copied,
    /// so they follow that definition.
    /// </summary>
    internal class _AggregateCartesianValueDefinition : _CartesianValueDefinition
    {
        public readonly _FieldDefinition _fieldDefinition;
        public readonly Aggregate _aggregate;
        public _AggregateCartesianValueDefinition(_DimensionDefinition dimensionDefinition, _FieldDefinition definition, Aggregate aggregate)
            : base(dimensionDefinition)
        {
            this._fieldDefinition = definition;
            this._aggregate = aggregate;
        }

        public override string name
        {
            get
            {
                return this._fieldDefinition._name();
            }
        }

        public override bool _isNull(object item)
        {
            // Looks up the property named after the underlying field info, not the definition's
            // name, by reflection. A null result counts as a null value.
            return ReflectionExtends.GetProperty(item, this._fieldDefinition._field()._name) == null;
        }

        public override string _label()
        {
            return this._fieldDefinition._label();
        }

        /// <summary>
        /// Returns null when the field option is not a string or when the chosen name does not
        /// resolve in fields. Labels are split the same way and matched to names by position, so a
        /// missing label entry leaves that field's own label.
        /// </summary>
        public static _AggregateCartesianValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields, _DimensionDefinition dimensionDefinition)
        {
            if (option.field.IsType<string>())
            {
                var _fieldCollection = option.field.ToString().Split(",", System.StringSplitOptions.None);
                string[] _strings = new string[] { };
                if (option.label != null && option.label.IsType<string>())
                {
                    _strings = option.label.GetValue<string>().Split(",", System.StringSplitOptions.None);
                }
                if (dimensionDefinition == null)
                {
                    // With no dimension supplied and two or more names, the first name becomes the
                    // dimension and the second the value, always with Aggregate.List. Names past
                    // the second are ignored. Example: field "region,sales" with label
                    // "Region,Sales" yields a field dimension on region labeled Region and a
                    // listed sales value labeled Sales. If the first name does not resolve, the
                    // value is still built, with a null dimension.
                    if (_fieldCollection.Length > 1)
                    {
                        var _fieldDefinition = _FieldDefinition._parse(_fieldCollection[0], fields);
                        if (_fieldDefinition != null)
                        {
                            if (_strings.Length > 0)
                            {
                                _fieldDefinition._label(_strings[0]);
                            }
                            dimensionDefinition = new _FieldDimensionDefinition(_fieldDefinition);
                        }
                        _fieldDefinition = _FieldDefinition._parse(_fieldCollection[1], fields);
                        if (_fieldDefinition != null)
                        {
                            if (_strings.Length > 1)
                            {
                                _fieldDefinition._label(_strings[1]);
                            }
                            return new _AggregateCartesianValueDefinition(dimensionDefinition, _fieldDefinition, Aggregate.List);
                        }
                    }
                    else
                    {
                        var _fieldDefinition = _FieldDefinition._parse(_fieldCollection[0], fields);
                        if (_fieldDefinition != null)
                        {
                            if (_strings.Length > 0)
                            {
                                _fieldDefinition._label(_strings[0]);
                            }
                            // A single name gives a value with no dimension, and a missing
                            // aggregate option falls back to Sum.
                            return new _AggregateCartesianValueDefinition(null, _fieldDefinition, (!option.aggregate.HasValue ? Aggregate.Sum : option.aggregate!).Value);
                        }
                    }
                }
                else
                {
                    // With a dimension already supplied, only the first name is used and any
                    // further names are dropped. The aggregate again defaults to Sum.
                    if (_fieldCollection.Length > 0)
                    {
						var _fieldDefinition = _FieldDefinition._parse(_fieldCollection[0], fields);
                        if (_fieldDefinition != null)
                        {
                            if (_strings.Length > 0)
                            {
                                _fieldDefinition._label(_strings[0]);
                            }
                            return new _AggregateCartesianValueDefinition(dimensionDefinition, _fieldDefinition, ((!option.aggregate.HasValue ? Aggregate.Sum : option.aggregate!)).Value);
                        }
                    }
                }
			}
            return null;

        }

        public override _DimensionDefinition _dimensionDefinition()
        {
            return base._dimensionDefinition();
        }

        public _CategoriedDimensionDefinition DimensionDefinition()
        {
            // Returns null when the stored dimension is not a categoried one, including when there
            // is none.
            return _dimensionDefinition() as _CategoriedDimensionDefinition;
        }

        public override MultiType _toItem(List<object> items)
        {
            // Non-List aggregates wrap the single number from the field's _aggregate in a
            // MultiType. List leaves the whole group for the field to represent.
            if (this._aggregate != Aggregate.List)
            {
                return new MultiType(this._fieldDefinition._field()._aggregate(items, this._aggregate));
            }
            return this._fieldDefinition._field()._toItem(items);
        }

        public override double? _toValue(List<object> items)
        {
            if (this._aggregate != Aggregate.List)
            {
                return this._fieldDefinition._field()._aggregate(items, this._aggregate);
            }
            return this._fieldDefinition._field()._toValue(items);
        }
        public bool _equals(_AggregateCartesianValueDefinition obj)
        {
            // Equal only when the field definition, compared with ==, and the aggregate both
            // match. A null argument is never equal.
            return obj != null && this._fieldDefinition == obj._fieldDefinition && this._aggregate == obj._aggregate;
        }
    }
}
