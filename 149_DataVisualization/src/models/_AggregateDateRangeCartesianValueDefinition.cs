/*
 * Describes a value made of two date fields, a lower and an upper bound, tied to a categoried
 * dimension. _parse accepts either a dictionary keyed by "lower" and "upper" or a FieldRange. It
 * resolves each bound through _DateFieldDefinition._parse and returns null unless both resolve.
 * For a group of rows, ToItem keeps the earliest lower and the latest upper value, _toItem wraps
 * that range, and _toValue turns it into the span between the two. Name and label are the bound
 * names and labels joined with a hyphen.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using System.Collections;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _AggregateDateRangeCartesianValueDefinition : _CartesianValueDefinition
    {
        /// <summary>
        /// Fixed at construction from the bound names; for example "start" and "end" give
        /// "start-end". Later renames of the bound definitions are not picked up.
        /// </summary>
        private string ___name;
        /// <summary>
        /// Built like the name but from the labels, so labels that _parse applies before
        /// construction are included.
        /// </summary>
        private string __label;

        public readonly _DateFieldDefinition _lowerFieldDefinition;
        public readonly _DateFieldDefinition _upperFieldDefinition;

        public _AggregateDateRangeCartesianValueDefinition(
            _CategoriedDimensionDefinition dimensionDefinition,
            _DateFieldDefinition lowerFieldDefinition,
            _DateFieldDefinition upperFieldDefinition) : base(dimensionDefinition)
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
        /// Labels are applied only when the label option has the same shape as the field option: a
        /// dictionary label for a dictionary field, a FieldRange label for a FieldRange field.
        /// Otherwise the fields keep their own labels.
        /// </summary>
        public static _AggregateDateRangeCartesianValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields, _CategoriedDimensionDefinition dimensionDefinition)
        {
            _DateFieldDefinition? lowerFieldDefinition = null;
            _DateFieldDefinition? upperFieldDefinition = null;
            _DateFieldDefinition? xFieldDefinition = null;
            if (option.field.IsType<IDictionary<string,object>>())
            {
                var _fields = option.field.GetValue<IDictionary<string, object>>();
                // Starts empty so that the ContainsKey checks below find nothing when no
                // dictionary label is given.
                IDictionary<string, object> _labels = new Dictionary<string, object>();
                if (option.label != null && option.label.IsType<IDictionary<string, object>>())
                {
                    _labels=option.label.GetValue<IDictionary<string, object>>();
                }
                if (_fields.ContainsKey("x"))
                {
                    xFieldDefinition = _DateFieldDefinition._parse(_fields["x"]?.ToString(), fields);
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
                    // The ?. operator passes a null entry to _DateFieldDefinition._parse as null
                    // instead of throwing; whether that resolves is up to that parser.
                    upperFieldDefinition = _DateFieldDefinition._parse(_fields["upper"]?.ToString(), fields);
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
                    lowerFieldDefinition = _DateFieldDefinition._parse(_fields["lower"]?.ToString(), fields);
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
                // A FieldRange label is applied as a whole: each bound takes the matching lower or
                // upper member of the label range.
                if (option.label != null && option.label.IsType<FieldRange>())
                {
                    _labels=option.label.GetValue<FieldRange>();
                }
                if (_fields.lower!=null && _fields.lower!=null)
                {
                    var _field = _DateFieldDefinition._parse(_fields.lower, fields);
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
                    var _field = _DateFieldDefinition._parse(_fields.upper, fields);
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
            // Both bounds must resolve. A dictionary with only an "upper" key, for instance,
            // produces null.
            if(lowerFieldDefinition!=null && upperFieldDefinition != null)
            {
                return new _AggregateDateRangeCartesianValueDefinition(dimensionDefinition, lowerFieldDefinition, upperFieldDefinition);
            }
            return null;

        }

        public override _DimensionDefinition _dimensionDefinition()
        {
            // Sends the base accessor through the categoried cast, so callers using the base type
            // get the same object as DimensionDefinition().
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
        /// Scans every row once, parses each bound's property with that bound's date field, and
        /// compares by valueOf. A row whose value parses to null is skipped for that bound only.
        /// Example: lower values with valueOf 5 and 2 and upper values 7 and 9 give lower 2 and
        /// upper 9. An empty list, or one where nothing parses, leaves both bounds null.
        /// </summary>
        public tDateRange ToItem(List<object> items)
        {
            tDateRange result = new tDateRange();
            DataVisualization.core.DateTime lower = null;
            DataVisualization.core.DateTime upper = null;
            foreach (var item in items)
            {
                var _lower = _lowerFieldDefinition.Field()._parse(item.GetProperty(_lowerFieldDefinition._name()));
                if (_lower != null)
                {
                    // The null check seeds the running minimum with the first parsed value. After
                    // that only a strictly smaller value replaces it, so ties keep the earlier
                    // row; the upper bound works the same way in reverse.
                    if (lower == null || lower.valueOf() > _lower.valueOf())
                    {
                        lower = _lower;
                    }
                }
                var _upper = _upperFieldDefinition.Field()._parse(item.GetProperty(_upperFieldDefinition._name()));
                if (_upper != null)
                {
                    if (upper == null || upper.valueOf() < _upper.valueOf())
                    {
                        upper = _upper;
                    }
                }
            }
            result.upper = upper;
            result.lower = lower;
            return result;
        }

        /// <summary>
        /// Gives the span as upper minus lower in valueOf units. It returns null when either bound is
        /// null.
        /// </summary>
        public override double? _toValue(List<object> items)
        {
            // ToItem is rerun on each call. With the bounds 2 and 9 from the ToItem example, the
            // result is 7.
            var _result=ToItem(items);
            if (_result.upper == null || _result.lower == null)
            {
                return null;
            }
            return _result.upper.valueOf()-_result.lower.valueOf();
        }
        public bool _equals(_AggregateDateRangeCartesianValueDefinition obj)
        {
            // Only the two bound definitions are compared, with ==; the dimension plays no part in
            // equality.
            return obj != null && (this._lowerFieldDefinition == obj._lowerFieldDefinition && this._upperFieldDefinition == obj._upperFieldDefinition);
        }
    }
}
