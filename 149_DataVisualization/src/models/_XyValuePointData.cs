/*
 * Models a single-valued series on a Cartesian plot and the y-axis description built from it. Each
 * point takes a group of row items and stores a record of the dimension value and the value
 * field's item through _assign. It then caches a numeric y from the value definition's _toValue,
 * with NaN meaning no value. The series creates points of this type and, on first access, a
 * _ValueFieldSiteModel. That model reads the value definition to decide ordinality, count and
 * label discrete values, and find the axis extent from the points' cached y values. String and
 * boolean fields are counted and labeled by index into the field's _values collection.
 */
using DataVisualization.core;
using DataVisualization.plugins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _XyValuePointData : _CartesianPoint
    {
        /// <summary>
        /// Cached numeric y of this point; NaN when the value definition gives null.
        /// </summary>
        private double ___yValue;
        /// <summary>
        /// Cleared to NaN on each layout reset, so it holds a value only after a call to
        /// _yPreviousValue with an argument.
        /// </summary>
        private double ___yPreviousValue;
        /// <summary>
        /// Items must not be empty when the value definition has a dimension, because the dimension
        /// value comes from items[0]. The value is stored under the value field's name as the item
        /// from _toItem, not as the number. For a non-List aggregate that item is the aggregated
        /// number wrapped in a MultiType.
        /// </summary>
        public _XyValuePointData(_XyValueSeriesData parent, List<object> items, _Dimension dimension) :base(parent,items,dimension)
		{
            var valueDefinition = parent._valueDefinition();
            Dictionary<string, object> obj = new Dictionary<string, object>();
            var _dimensionDefinition = valueDefinition._dimensionDefinition();
            if (_dimensionDefinition != null)
            {
                obj[_dimensionDefinition._name()] = items[0].GetProperty(_dimensionDefinition._name());
            }
            if (valueDefinition is _SingleCartesianValueDefinition _singleValueDefinition)
            {
                obj[_singleValueDefinition._fieldDefinition._name()] = valueDefinition._toItem(_items());
            }
            else if(valueDefinition is _AggregateCartesianValueDefinition _aggreagateValueDefinition)
            {
                obj[_aggreagateValueDefinition._fieldDefinition._name()] = valueDefinition._toItem(_items());
            }
            // _assign runs before _resetLayout. A value definition of neither kind still assigns a
            // record, holding only the dimension entry if there is one.
            _assign(obj);
            _resetLayout();
        }

        /// <summary>
        /// Works as getter and setter. With no argument it returns the cached y; with arguments it
        /// stores the first and returns it, ignoring the rest. For example _yValue(3.5) stores and
        /// returns 3.5.
        /// </summary>
        public double _yValue(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.___yValue;
            }
            if(this.___yValue != (value as IEnumerable<double>).FirstOrDefault())
            {
                this.___yValue = (value as IEnumerable<double>).FirstOrDefault();
            }
            return (value as IEnumerable<double>).FirstOrDefault();
        }

        public double _yPreviousValue(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.___yPreviousValue;
            }
            if (this.___yPreviousValue != (value as IEnumerable<double>).FirstOrDefault())
            {
                this.___yPreviousValue = (value as IEnumerable<double>).FirstOrDefault();
            }
            return (value as IEnumerable<double>).FirstOrDefault();
        }

        /// <summary>
        /// A null from _toValue becomes NaN, which min and max in _ValueFieldSiteModel pass over.
        /// </summary>
        public void _resetLayout()
        {
            var _value = _series()._valueDefinition()._toValue(_items());
            this.___yValue = _value!=null&&_value.HasValue?_value.Value :double.NaN;
            this.___yPreviousValue = double.NaN;
        }
    }

    internal class _XyValueSeriesData : _CartesianSeries
    {
        /// <summary>
        /// Built on first access to ySite and kept for the life of the series.
        /// </summary>
        private _ValueFieldSiteModel ___ySite;
        public _XyValueSeriesData(_CartesianPlot plot, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, List<object> items, Group group) : base(plot, valueDefinition, detailDimension, items, group)
        {
        }

        public override ISiteModel ySite
        {
            get
            {
                if (this.___ySite == null)
                {
                    this.___ySite = new _ValueFieldSiteModel(this,new MultiType(this._valueDefinition()));
                }
                return this.___ySite;
            }
        }
        /// <summary>
        /// Returns the point type that _ValueFieldSiteModel casts every point to.
        /// </summary>
        protected override _CartesianPoint _createPoint(List<object> items, _Dimension dimension)
        {
            return CreatePoint(items, dimension);
        }

        protected _XyValuePointData CreatePoint(List<object> items, _Dimension dimension)
        {
            return new _XyValuePointData(this, items, dimension);
        }
    }
    /// <summary>
    /// Describes the y axis of a single-valued series from the wrapped value definition and the
    /// parent's points. Each property branches on whether the definition is a single-field one or
    /// an aggregate one.
    /// </summary>
    internal class _ValueFieldSiteModel : ISiteModel
    {
        private readonly bool ___isOrdinal;
        private readonly _XyValueSeriesData ___parent;
        private readonly MultiType ___valueDefinotion;
        public _ValueFieldSiteModel(_XyValueSeriesData parent,MultiType valueDefinition)
        {
            ___parent = parent;
            ___valueDefinotion = valueDefinition;
        }
 

        /// <summary>
        /// True only for a single-field definition over a string or boolean field. Aggregate
        /// definitions report false even with Aggregate.List. Setting it throws.
        /// </summary>
        public bool isOrdinal
        {
            get
            {
                if (___valueDefinotion.IsType<_SingleCartesianValueDefinition>()){
                    var _singleValue = ___valueDefinotion.GetValue<_SingleCartesianValueDefinition>();
                    return (_singleValue._fieldDefinition._field() is _StringFieldInfo)||
                        (_singleValue._fieldDefinition._field() is _BooleanFieldInfo);

                }
                return false;
            }
			set
			{
                throw new System.Exception("Not support!");
			}
        }

        /// <summary>
        /// Uses the field definition's label, so a label given through the encoding option shows
        /// here. Empty for any other kind of definition.
        /// </summary>
        public string name
        {
            get
            {
                if (___valueDefinotion.IsType<_SingleCartesianValueDefinition>())
                {
                    return ___valueDefinotion.GetValue<_SingleCartesianValueDefinition>()._fieldDefinition._label();
                }
                else if (___valueDefinotion.IsType<_AggregateCartesianValueDefinition>())
                {
                    return ___valueDefinotion.GetValue<_AggregateCartesianValueDefinition>()._fieldDefinition._label();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Smallest cached y over the parent's points. A NaN y never wins the comparison, so points
        /// without a value are skipped. If every point lacks a value, or there are no points, the
        /// result is NaN. y values 4, NaN and 2 give 2. Each point must be a _XyValuePointData or
        /// the cast throws.
        /// </summary>
        public double min
        {
            get
            {
                double _value = double.NaN;
                foreach (var point in this.___parent._points())
                {
                    if (double.IsNaN(_value) || _value > ((_XyValuePointData)point)._yValue())
                    {
                        _value = ((_XyValuePointData)point)._yValue();
                    }
                }
                return _value;
            }
        }

        /// <summary>
        /// Mirrors min, so y values 4, NaN and 2 give 4.
        /// </summary>
        public double max
        {
            get
            {
                double _value = double.NaN;
                foreach (var point in this.___parent._points())
                {
                    if (double.IsNaN(_value) || _value < ((_XyValuePointData)point)._yValue())
                    {
                        _value = ((_XyValuePointData)point)._yValue();
                    }
                }
                return _value;
            }
        }

        /// <summary>
        /// Non-List aggregates yield numbers from the field's _aggregate, so they report Number,
        /// while List keeps the field's own type. Anything that is not an aggregate definition is
        /// read as a single-field definition.
        /// </summary>
        public DataType? dataType
        {
            get
            {
                if (___valueDefinotion.IsType<_AggregateCartesianValueDefinition>())
                {
                    if (___valueDefinotion.GetValue<_AggregateCartesianValueDefinition>()._aggregate!=Aggregate.List)
                    {
                        return DataType.Number;
                    }
                    else
                    {
                        return ___valueDefinotion.GetValue<_AggregateCartesianValueDefinition>()._fieldDefinition._field()._type;
                    }
                }
                return ___valueDefinotion.GetValue<_SingleCartesianValueDefinition>()._fieldDefinition._field()._type;
            }
        }

        /// <summary>
        /// For string or boolean fields, whether single-field or aggregated with List, the count is
        /// the size of the field's _values collection; three entries give 3. Every other case
        /// returns NaN.
        /// </summary>
        public double valueCount
        {
            get
            {
                if (___valueDefinotion.IsType<_AggregateCartesianValueDefinition>())
                {
                    var _valueDef = ___valueDefinotion.GetValue<_AggregateCartesianValueDefinition>();
                    var _field = _valueDef._fieldDefinition._field();
                    if (_valueDef._aggregate==Aggregate.List)
                    {
                        if (_field is _StringFieldInfo)
                        {
                            return _field._values.Count;
                        }
                        else if(_field is _BooleanFieldInfo)
                        {
                            return _field._values.Count;
                        }
                    }
                }
                else if (___valueDefinotion.IsType<_SingleCartesianValueDefinition>())
                {
                    var _field = ___valueDefinotion.GetValue<_SingleCartesianValueDefinition>()._fieldDefinition._field();
                    if (_field is _StringFieldInfo)
                    {
                        return _field._values.Count;
                    }
                    else if (_field is _BooleanFieldInfo)
                    {
                        return _field._values.Count;
                    }
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// For string or boolean fields under a single-field definition or Aggregate.List, value is
        /// an index into the field's _values, and that entry is returned as text. An entry of an
        /// unexpected type throws. All other cases, numeric aggregates included, fall through to
        /// the "Default" formatting plugin, and the result is null when that plugin is not
        /// available.
        /// </summary>
        public string labelFromValue(object value, string format)
        {
            if (___valueDefinotion.IsType<_AggregateCartesianValueDefinition>())
            {
                var _valueDef = ___valueDefinotion.GetValue<_AggregateCartesianValueDefinition>();
                var _field = _valueDef._fieldDefinition._field();
                if (_valueDef._aggregate == Aggregate.List)
                {
                    if (_field is _StringFieldInfo)
                    {
                        // Convert.ToInt32 rounds a double to the nearest integer with ties to
                        // even, so 1.4 picks index 1 and 2.5 picks index 2.
                        var _values=_field._values[Convert.ToInt32(value)];
                        if(_values.IsType<string>()){
                            return _values.GetValue<string>();
                        }
                        else{
                            throw new System.Exception("Not support!");
                        }
                    }
                    else if (_field is _BooleanFieldInfo)
                    {
                        var _values=_field._values[Convert.ToInt32(value)];
                        if(_values.IsType<bool>()){
                            // bool.ToString renders the entry as "True" or "False".
                            return _values.GetValue<bool>().ToString();
                        }
                        else{
                            throw new System.Exception("Not support!");
                        }
                    }
                }
            }
            else if (___valueDefinotion.IsType<_SingleCartesianValueDefinition>())
            {
                var _field = ___valueDefinotion.GetValue<_SingleCartesianValueDefinition>()._fieldDefinition._field();
                if (_field is _StringFieldInfo)
                {
                    var _values=_field._values[Convert.ToInt32(value)];
                    if(_values.IsType<string>()){
                            return _values.GetValue<string>();
                    }
                    else{
                            throw new System.Exception("Not support!");
                    }
                }
                else if (_field is _BooleanFieldInfo)
                {
                    var _values=_field._values[Convert.ToInt32(value)];
                    if(_values.IsType<bool>()){
							return _values.GetValue<bool>().ToString();
                    }
                    else{
                        throw new System.Exception("Not support!");
                    }
                }
            }
			var _stringFormatting = plugins._Plugins._stringFormatting("Default");
            if (_stringFormatting != null)
            {
                // Without a format, doubles and core DateTime values get the plugin's default for
                // their type; any other value is formatted with a null format.
                if (format == null)
                {
                    if (value is double)
                    {
                        format = _stringFormatting.defaultFormat(DataType.Number);
                    }
                    else if (value is DataVisualization.core.DateTime)
                    {
                        format = _stringFormatting.defaultFormat(DataType.DateTime);
                    }
                }
                return _stringFormatting.format(format, value);
            }

            return null;
        }
    }

}
