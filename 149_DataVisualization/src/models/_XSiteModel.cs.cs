/*
 * Describes one axis bound to a single data field and decides from the field type whether
 * positions are ordinal indexes or raw values. Strings and booleans are ordinal by default. The
 * range then spans the field's distinct values as indexes, padded by half a step on each side, and
 * labels look values up by index. Otherwise the range is the field's minimum and maximum widened
 * by the stored padding. Numbers and dates are formatted through the Default string formatting
 * plugin.
 */
using System;
using DataVisualization.plugins;

namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Linq;
    internal class _XSiteModel : ISiteModel
    {
        /// <summary>
        /// Null until isOrdinal is first read or set; the getter then fills it from the field type
        /// and keeps it.
        /// </summary>
        private bool? ___isOrdinal;
        private double ___padding;
        private _FieldDefinition ___fieldDefinition;

        public _XSiteModel(_FieldDefinition fieldDefinition, double padding = 0)
        {
            ___padding = padding;
            ___fieldDefinition = fieldDefinition;
        }

        public bool isOrdinal
        {
            get
            {
                if (!___isOrdinal.HasValue)
                {
                    ___isOrdinal = ___fieldDefinition._field() is _StringFieldInfo || ___fieldDefinition._field() is _BooleanFieldInfo;
                }
                return ___isOrdinal.Value;
            }
            set
            {
                // Setting a value overrides the type-based default, so a number field can be
                // treated as ordinal.
                if (___isOrdinal != value) ___isOrdinal = value;
            }
        }

        public virtual string name => ___fieldDefinition._label();

        public virtual double min
        {
            get
            {
                // A null field definition is checked before isOrdinal reads the field, so -0.5
                // is returned for it.
                if (___fieldDefinition != null && isOrdinal)
                {
                    if (___fieldDefinition == null)
                    {
                        return -0.5;
                    }
                    return 0 - padding();
                }
                else
                {
                    if (___fieldDefinition == null)
                    {
                        return -0.5;
                    }
                    // Example: a number field spanning 10 to 50 with padding 2 gives min 8 and, in
                    // max below, 52.
                    return ___fieldDefinition._field()._minimum() - padding();
                }
            }
        }

        public virtual double max
        {
            get
            {
                if (___fieldDefinition != null && isOrdinal)
                {
                    if (___fieldDefinition == null)
                    {
                        return 0.5;
                    }
                    // Example: an ordinal field with three distinct values and the 0.5 ordinal
                    // padding gives min -0.5 and max 2.5, one slot per value index.
                    return ___fieldDefinition._field()._values.Count - 1 + padding();
                }
                else
                {
                    if (___fieldDefinition == null)
                    {
                        return 0.5;
                    }
                    return ___fieldDefinition._field()._maximum() + padding();
                }
            }
        }

        /**
         * 坐标轴数据类型
         */
        public virtual DataType? dataType => (DataType)(___fieldDefinition != null ? ___fieldDefinition._field()._type : 0);

        /**
         * 坐标轴数据个数
         */
        public virtual double valueCount => ___fieldDefinition != null ? ___fieldDefinition._field()._values.Count : double.NaN;

        /**
         * 获取或设置坐标轴留白
         */
        public virtual double padding(params double[] value)
        {
            // With no argument this reads the padding, which is fixed at 0.5 on an ordinal axis
            // whatever was stored. With arguments, the first one is stored and returned, and later
            // reads see it only on a non-ordinal axis.
            if (value.Length == 0)
            {
                if (isOrdinal)
                {
                    return 0.5;
                }
                return ___padding;
            }
            else
            {
                if (___padding != value.FirstOrDefault())
                {
                    ___padding = value.FirstOrDefault();
                }
                return value.FirstOrDefault();
            }
        }

        /**
         * 返回xy轴坐标点对应的数据字段定义对象
         */
        public _FieldDefinition _field()
        {
            return ___fieldDefinition;
        }

        public virtual string labelFromValue(object value, string format)
        {
            if (___fieldDefinition != null)
            {
                _FieldInfo field = ___fieldDefinition._field();
                if (field is _StringFieldInfo)
                {
                    // For string and boolean fields, the position is an index into the field's
                    // value list.
                    return field._values[Convert.ToInt32(value)].ToString();
                }
                else if (field is _BooleanFieldInfo)
                {
                    return field._values[Convert.ToInt32(value)].ToString();
                }
                else if (field is _NumberFieldInfo)
                {
                    double? nvalue = double.NaN;
                    if (isOrdinal)
                    {
                        // On an ordinal number axis the position picks a stored value; if the
                        // stored value isn't a double, the position itself is parsed instead.
                        MultiType source = field._values[Convert.ToInt32(value)];
                        if (source.IsType<double>())
                        {
                            nvalue = source.GetValue<double>();
                        } else
                        {
                            double.TryParse(value.ToString(), out var val);
                            nvalue = val;
                        }
                    }
                    else
                    {
                        // double.TryParse yields 0 when the text doesn't parse, so an unparsable
                        // value is formatted as 0.
                        double.TryParse(value.ToString(), out var val);
                        nvalue = val;
                    }
                    if (!double.IsNaN(nvalue.Value))
                    {
                        IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");
                        if (stringFormatting != null)
                        {
                            if (format == null)
                            {
                                // Numbers use the caller's format or else the plugin's default
                                // number format; without the plugin, the plain ToString of the
                                // number is returned.
                                format = stringFormatting.defaultFormat(DataType.Number, false);
                            }
                            return stringFormatting.format(format, nvalue);
                        }
                        return nvalue.ToString();
                    }
                    return value.ToString();
                }
                else if (field is _DateFieldInfo)
                {
                    // The value itself is used when it is already a DateTime, and on an ordinal
                    // axis a stored DateTime at that index replaces it. If neither gives a date,
                    // null is returned.
                    DataVisualization.core.DateTime dvalue = value as DataVisualization.core.DateTime;
                    if (isOrdinal)
                    {
                        MultiType source = field._values[Convert.ToInt32(value)];
                        if (source.IsType<DataVisualization.core.DateTime>())
                        {
                            dvalue = source.GetValue<DataVisualization.core.DateTime>();
                        }
                    }
                    if (dvalue != null)
                    {
                        DataVisualization.core.DateTime datetimeValue = dvalue;
                        IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");
                        if (stringFormatting != null)
                        {
                            if (format == null)
                            {
                                format = stringFormatting.defaultFormat(DataType.DateTime, false);
                            }
                            return stringFormatting.format(format, datetimeValue);
                        }
                        return datetimeValue.ToString();
                    }
                }
                else
                {
                    return null;
                }
                return null;
            }
            return null;
        }
    }
}
