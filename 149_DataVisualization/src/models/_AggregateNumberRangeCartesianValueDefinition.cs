/*
 * Describes a value made of two numeric fields, a lower and an upper bound, tied to a categoried
 * dimension. _parse reads the bounds from a dictionary keyed by "lower" and "upper" or from a
 * FieldRange. It resolves each bound through _NumberFieldDefinition._parse and returns null unless
 * both resolve. For a group of rows, ToItem asks a CollectionView for the minimum of the lower
 * field and the maximum of the upper field, and _toValue returns the width between them. Name and
 * label are the bound names and labels joined with a hyphen.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _AggregateNumberRangeCartesianValueDefinition : _CartesianValueDefinition
    {
        /// <summary>
        /// Fixed at construction from the two bound names, so later renames of the bound
        /// definitions are not reflected.
        /// </summary>
        private string ___name;
        /// <summary>
        /// Joined in the same way from the bound labels, including any labels _parse applied just
        /// before construction.
        /// </summary>
        private string __label;

        public readonly _NumberFieldDefinition _lowerFieldDefinition;
        public readonly _NumberFieldDefinition _upperFieldDefinition;

        public _AggregateNumberRangeCartesianValueDefinition(
            _CategoriedDimensionDefinition dimensionDefinition,
            _NumberFieldDefinition lowerFieldDefinition,
            _NumberFieldDefinition upperFieldDefinition) : base(dimensionDefinition)
        {
            this._lowerFieldDefinition = lowerFieldDefinition;
            this._upperFieldDefinition = upperFieldDefinition;
            this.___name = lowerFieldDefinition._name() + "-" + upperFieldDefinition._name();
            this.__label = lowerFieldDefinition._label()+"-"+ upperFieldDefinition._label();
        }
        public override string name
        {
            get
            {
                return this.___name;
            }
        }

        public override string _label()
        {
            return this.__label;
        }

        /// <summary>
        /// Label options are used only when they share the field option's shape: a dictionary label
        /// with a dictionary field, or a FieldRange label with a FieldRange field.
        /// </summary>
        public static _AggregateNumberRangeCartesianValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields, _CategoriedDimensionDefinition dimensionDefinition)
        {

            _NumberFieldDefinition? lowerFieldDefinition = null;
            _NumberFieldDefinition? upperFieldDefinition = null;
            _NumberFieldDefinition? xFieldDefinition = null;
            if (option.field.IsType<IDictionary<string, object>>())
            {
                var _fields = option.field.GetValue<IDictionary<string, object>>();
                // An empty dictionary as the default lets the key lookups below find nothing when
                // no dictionary label was given.
                IDictionary<string, object> _labels = new Dictionary<string, object>();
                if (option.label != null && option.label.IsType<IDictionary<string, object>>())
                {
                    _labels = option.label.GetValue<IDictionary<string, object>>();
                }
                if (_fields.ContainsKey("x"))
                {
                    xFieldDefinition = _NumberFieldDefinition._parse(_fields["x"]?.ToString(), fields);
                    if (xFieldDefinition != null)
                    {
                        if (_labels.ContainsKey("x"))
                        {
                            xFieldDefinition._label(_labels["x"].ToString());
                        }
                    }
                }
                if (_fields.ContainsKey("upper"))
                {
                    // The ?. operator passes a null entry to the parser as null instead of
                    // throwing.
                    upperFieldDefinition = _NumberFieldDefinition._parse(_fields["upper"]?.ToString(), fields);
                    if (upperFieldDefinition != null)
                    {
                        if (_labels.ContainsKey("upper"))
                        {
                            upperFieldDefinition._label(_labels["upper"].ToString());
                        }
                    }
                }
                if (_fields.ContainsKey("lower"))
                {
                    lowerFieldDefinition = _NumberFieldDefinition._parse(_fields["lower"]?.ToString(), fields);
                    if (lowerFieldDefinition != null)
                    {
                        if (_labels.ContainsKey("lower"))
                        {
                            lowerFieldDefinition._label(_labels["lower"].ToString());
                        }
                    }
                }
            }
            else if (option.field.IsType<FieldRange>())
            {
                var _fields = option.field.GetValue<FieldRange>();
                FieldRange? _labels=null;
                if (option.label != null && option.label.IsType<FieldRange>())
                {
                    _labels=option.label.GetValue<FieldRange>();
                }
                if (_fields.lower!=null && _fields.lower!=null)
                {
                    var _field = _NumberFieldDefinition._parse(_fields.lower, fields);
                    if (_field != null)
                    {
                        lowerFieldDefinition = _field;
                        if (_labels != null)
                        {
                            lowerFieldDefinition._label(_labels.lower);
                        }
                    }
                }
                if (_fields.upper != null && _fields.upper != null)
                {
                    var _field = _NumberFieldDefinition._parse(_fields.upper, fields);
                    if (_field != null)
                    {
                        upperFieldDefinition = _field;
                        if (_labels != null)
                        {
                            upperFieldDefinition._label(_labels.upper);
                        }
                    }
                }
            }
            // A range needs both ends. If either bound is absent or fails to resolve, the whole
            // result is null.
            if(lowerFieldDefinition!=null && upperFieldDefinition != null)
            {
                return new _AggregateNumberRangeCartesianValueDefinition(dimensionDefinition, lowerFieldDefinition, upperFieldDefinition);
            }
            return null;
        }

        public override _DimensionDefinition _dimensionDefinition()
        {
            // Sends the base accessor through the categoried cast, so both accessors return the
            // same object.
            return DimensionDefinition();
        }

        public _CategoriedDimensionDefinition DimensionDefinition()
        {
            return base._dimensionDefinition() as _CategoriedDimensionDefinition;
        }

        public override MultiType _toItem(List<object> items)
        {
            return new MultiType(ToItem(items));
        }

        /// <summary>
        /// The two bounds are aggregated independently, so they can come from different rows. Lower
        /// values 3 and 1 with upper values 8 and 6 give the range 1 to 8. Lookups use the
        /// underlying field info's name, not the definition's display name.
        /// </summary>
        public NumberRange ToItem(List<object> items)
        {
            // A new view is built on each call over the same items, so repeated calls repeat the
            // aggregation.
            var _collectionView = new CollectionView(items);
            var _lower = _collectionView.getAggregate(Aggregate.Min, _lowerFieldDefinition._field()._name);
            var _upper= _collectionView.getAggregate(Aggregate.Max, _upperFieldDefinition._field()._name);
            return new NumberRange()
            {
                upper = _upper,
                lower = _lower,
            };
        }

        /// <summary>
        /// Computes the same minimum and maximum as ToItem and subtracts them; for the example
        /// range 1 to 8 this gives 7. It returns a plain double, with no null result.
        /// </summary>
        public double _toValue(List<object> items)
        {
            var _collectionView = new CollectionView(items);
            var _lower = _collectionView.getAggregate(Aggregate.Min, _lowerFieldDefinition._field()._name);
            var _upper = _collectionView.getAggregate(Aggregate.Max, _upperFieldDefinition._field()._name);
            return _upper - _lower;
        }
        public bool _equals(_AggregateNumberRangeCartesianValueDefinition obj)
        {
            // Only the two bound definitions are compared, with ==; the dimension plays no part in
            // equality.
            return obj != null && (this._lowerFieldDefinition == obj._lowerFieldDefinition && this._upperFieldDefinition == obj._upperFieldDefinition);
        }
    }
}
