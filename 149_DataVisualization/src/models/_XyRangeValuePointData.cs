/*
 * Models a range series on a Cartesian plot, where each point spans a lower and an upper value
 * taken from a number-range or date-range value definition. Each point is built from a group of
 * row items. Its constructor gathers the dimension value and the aggregated bounds into a record
 * for _assign, then _resetLayout caches the ordered bounds as doubles. The series creates points
 * of this type and, on first request, a _RangeFieldsSiteModel that scans those cached bounds to
 * report the y-axis extent, name, data type and value labels. Date bounds are cached as their
 * valueOf numbers.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _XyRangeValuePointData : _CartesianPoint
    {
        /// <summary>
        /// Both cached bounds start as NaN and stay NaN when the value definition is neither range
        /// kind.
        /// </summary>
        private double ___yLowerValue = double.NaN;
        private double ___yUpperValue = double.NaN;
        /// <summary>
        /// Items must not be empty when the value definition has a dimension, because the dimension
        /// value is read only from items[0].
        /// </summary>
        public _XyRangeValuePointData(_XyRangeValueSeriesData series, List<object> items, _Dimension dimension) : base(series, items, dimension)
        
        {
            var valueDefinition = series._valueDefinition();
            if (valueDefinition is _AggregateNumberRangeCartesianValueDefinition _rangeValueDefinition)
            {
                var _value = _rangeValueDefinition.ToItem(_items());
                Dictionary<string, object> obj = new Dictionary<string, object>();
                var _dimensionDefinition = valueDefinition._dimensionDefinition();
                if (_dimensionDefinition != null)
                {
                    obj[_dimensionDefinition._name()] = items[0].GetProperty(_dimensionDefinition._name());
                }
                // Bounds are stored here unordered, exactly as ToItem returned them; only the
                // cached layout values are sorted.
                obj[_rangeValueDefinition._lowerFieldDefinition._name()] = _value.lower;
                obj[_rangeValueDefinition._upperFieldDefinition._name()] = _value.upper;
                _assign(obj);
            }
            else if (valueDefinition is _AggregateDateRangeCartesianValueDefinition _dateRangeValueDefinition)
            {
                var _value = _dateRangeValueDefinition.ToItem(_items());
                Dictionary<string, object> obj = new Dictionary<string, object>();
                var _dimensionDefinition = valueDefinition._dimensionDefinition();
                if (_dimensionDefinition != null)
                {
                    obj[_dimensionDefinition._name()] = items[0].GetProperty(_dimensionDefinition._name());
                }
                obj[_dateRangeValueDefinition._lowerFieldDefinition._name()] = _value.lower;
                obj[_dateRangeValueDefinition._upperFieldDefinition._name()] = _value.upper;
                _assign(obj);
            }
            // Runs after either branch and computes the bounds again from the items rather than
            // reusing _value.
            _resetLayout();
        }


        /// <summary>
        /// Works as getter and setter. With no argument it returns the cached bound; with arguments
        /// it stores the first one, ignores the rest, and returns it. For example _yLowerValue(4.0)
        /// stores and returns 4.0, and a later _yLowerValue() returns 4.0.
        /// </summary>
        public double _yLowerValue(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.___yLowerValue;
            }
            if (this.___yLowerValue != (value as IEnumerable<double>).FirstOrDefault())
            {
                this.___yLowerValue = (value as IEnumerable<double>).FirstOrDefault();
            }
            return (value as IEnumerable<double>).FirstOrDefault();
        }
        public double _yUpperValue(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.___yUpperValue;
            }
            if (this.___yUpperValue != (value as IEnumerable<double>).FirstOrDefault())
            {
                this.___yUpperValue = (value as IEnumerable<double>).FirstOrDefault();
            }
            return (value as IEnumerable<double>).FirstOrDefault();
        }
        /// <summary>
        /// Orders the bounds with Math.Min and Math.Max, so data whose lower aggregate exceeds its
        /// upper one still caches lower ≤ upper. A lower of 8 and an upper of 3 cache as 3 and 8.
        /// </summary>
        public  void _resetLayout()
        {
            var valueDefinition = _series()._valueDefinition();
            if (valueDefinition is _AggregateNumberRangeCartesianValueDefinition _rangeValueDefinition)
            {
                var _value = _rangeValueDefinition.ToItem(_items());
                this.___yLowerValue = Math.Min(_value.lower,_value.upper);
                this.___yUpperValue = Math.Max(_value.lower, _value.upper);
            }
            else if (valueDefinition is _AggregateDateRangeCartesianValueDefinition _dateRangeValueDefinition)
            {
                // valueOf is called on both bounds, so this branch needs ToItem to have found a
                // parseable value for each.
                var _value = _dateRangeValueDefinition.ToItem(_items());
                this.___yLowerValue = Math.Min(_value.lower.valueOf(), _value.upper.valueOf());
                this.___yUpperValue = Math.Max(_value.lower.valueOf(), _value.upper.valueOf());
            }
        }
    }

    internal class _XyRangeValueSeriesData : _CartesianSeries
    {
        /// <summary>
        /// Created on first access to ySite and reused after that.
        /// </summary>
        private _RangeFieldsSiteModel ___ySite;
        public _XyRangeValueSeriesData(_CartesianPlot plot, _CartesianValueDefinition valueDefinition, _DetailDimension detailDimension, List<object> items, Group group) : base(plot, valueDefinition, detailDimension, items, group)
        {
            
        }

        public override ISiteModel ySite
        {
            get
            {
                if (this.___ySite == null)
                {
                    this.___ySite = new _RangeFieldsSiteModel(this,new MultiType(this._valueDefinition()));
                }
                return this.___ySite;
            }
        }

        /// <summary>
        /// Points made here are of the range type that _RangeFieldsSiteModel casts every point to
        /// in min and max.
        /// </summary>
        protected  override _CartesianPoint _createPoint(List<object> items, _Dimension dimension)
        {
            return CreatePoint(items, dimension);
        }


        protected _XyRangeValuePointData CreatePoint(List<object> items, _Dimension dimension)
        {
            return new _XyRangeValuePointData(this, items, dimension);
        }
    }
    /// <summary>
    /// Answers y-axis questions for a range series from the value definition wrapped in a MultiType
    /// and from the cached bounds of the parent's points. It is never ordinal and has no value
    /// count.
    /// </summary>
    internal class _RangeFieldsSiteModel : ISiteModel
    {
        private readonly bool ___isOrdinal;
        private readonly _XyRangeValueSeriesData ___parent;
        private readonly MultiType ___valueDefinition;
        public _RangeFieldsSiteModel(_XyRangeValueSeriesData parent, MultiType valueDefinition)
        {
            ___parent = parent;
            ___valueDefinition = valueDefinition;
        }


        /// <summary>
        /// NaN here means this axis has no countable set of discrete values.
        /// </summary>
        public double valueCount
        {
            get
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Fixed at false; assigning a value throws.
        /// </summary>
        public bool isOrdinal
        {
            get
            {
                return false;
            }

            set
            {
                throw new System.Exception("Not support!");
            }
        }

        public string name
        {
            get
            {
                if (this.___valueDefinition.IsType<_AggregateNumberRangeCartesianValueDefinition>())
                {
                    return this.___valueDefinition.GetValue<_AggregateNumberRangeCartesianValueDefinition>()._label();
                }
                else if(this.___valueDefinition.IsType<_AggregateDateRangeCartesianValueDefinition>())
                {
                    return (this.___valueDefinition.GetValue<_AggregateDateRangeCartesianValueDefinition>())._label();
                }
                else
                {
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Takes the smaller cached bound of each point and keeps the overall smallest. A point
        /// whose bound is NaN yields NaN, which never wins the comparison, so such points are
        /// passed over. Points (2,5) and (1,4) give 1, and no points give NaN. Every point must be
        /// a _XyRangeValuePointData or the cast throws.
        /// </summary>
        public double min
        {
            get
            {
                double _value = double.NaN;
                foreach (var point in this.___parent._points())
                {
                    double pointMin = Math.Min(((_XyRangeValuePointData)point)._yLowerValue(), ((_XyRangeValuePointData)point)._yUpperValue());
                    if (double.IsNaN(_value) || _value > pointMin)
                    {
                        _value = pointMin;
                    }
                }
                return _value;
            }
        }



        /// <summary>
        /// Mirrors min using each point's larger bound, so the points (2,5) and (1,4) give 5.
        /// </summary>
        public double max
        {
            get
            {
                double _value = double.NaN;
                foreach (var point in this.___parent._points())
                {
                    double pointMax = Math.Max(((_XyRangeValuePointData)point)._yLowerValue(), ((_XyRangeValuePointData)point)._yUpperValue());
                    if (double.IsNaN(_value) || _value < pointMax)
                    {
                        _value = pointMax;
                    }
                }
                return _value;
            }
        }

        /// <summary>
        /// Null when the wrapped definition is neither range type.
        /// </summary>
        public DataType? dataType
        {
            get
            {
                if (___valueDefinition.IsType<_AggregateNumberRangeCartesianValueDefinition>())
                {
                    return DataType.Number;
                }
                else if (___valueDefinition.IsType<_AggregateDateRangeCartesianValueDefinition>())
                {
                    return DataType.DateTime;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Formats through the "Default" string-formatting plugin and returns null when that plugin
        /// is not available. With no format given, a double gets the number default and a core
        /// DateTime the date default. Any other value is formatted with a null format.
        /// </summary>
        public string labelFromValue(object value, string format)
        {
            var _stringFormatting = plugins._Plugins._stringFormatting("Default");
            if (_stringFormatting != null)
            {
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
