/*
 * Lays out an ordinal axis of category positions for a chart whose x side is one or more category
 * fields. The constructor asks the category definition to analyse the records against the value
 * definitions and keeps the resulting groups. It also stores each resulting dimension's value with
 * its index, so positions run from zero to one less than that count. labelFromValue maps a
 * position back to its stored value and formats it by type.
 */
using System;
using DataVisualization.plugins;

namespace DataVisualization.models
{
    using DataVisualization.core;
    using System.Linq;
    using System.Collections.Generic;
    internal class _XCategorySiteModel : ISiteModel
    {
        private _CategoriedDimensionDefinition ___categoriedDimensionDefinition;

        public readonly List<_CategoriedDimensionGroup> groups;
        public readonly double groupLevels;
        public readonly List<tValueIndex> _values;

        public double _padding;

        public _XCategorySiteModel(_CategoriedDimensionDefinition categoriedDimensionDefinition, _CartesianValueDefinition[] valueDefinitions, List<object> items, double padding = 0)
        {
            ___categoriedDimensionDefinition = categoriedDimensionDefinition;
            _padding = padding;
            // Counts the levels of grouping above the innermost category: two category fields give
            // 1, and one field gives 0.
            groupLevels = categoriedDimensionDefinition._categoryFieldDefinitions.Count - 1;
            name = categoriedDimensionDefinition._label();
            // The axis data type and the fallback number or date format both come from the first
            // category field.
            dataType = categoriedDimensionDefinition._categoryFieldDefinitions[0]._field()._type;
            isOrdinal = true;
            var analysisResult = categoriedDimensionDefinition._analyse(items, valueDefinitions);
            groups = analysisResult.groups;
            _values = analysisResult.dimensions.Select(p => new tValueIndex() { value = new MultiType(p._value()), index = p._index() }).ToList();
        }

        public string name { get; }

        public DataType? dataType { get; }

        public bool isOrdinal { get; set; }

        /// <summary>
        /// Example: four category values with padding 0.5 give a range of -0.5 to 3.5.
        /// </summary>
        public virtual double min => 0 - _padding;
        public virtual double max => _values.Count - 1 + _padding;

        /**
         * 返回维度值个数
         * @returns 个数
         */
        public double valueCount => _values != null && _values.Any() ? _values.Count : 0;

        /**
         * 返回指定坐标点的标签字符串
         * @param value 坐标点数据
         * @param format 格式化字符串
         * @returns 返回字符串
         */
        public string labelFromValue(object value, string format)
        {
            // Convert.ToInt32 rounds a fractional position to the nearest integer, with halves
            // going to the even neighbour, so 2.6 picks index 3 and 2.5 picks index 2; positions
            // outside the list give null.
            int index = Convert.ToInt32(value);
            if (_values != null && _values.Count > 0 && _values.Count > index && index >= 0 && index < _values.Count)
            {
                tValueIndex valueIndex = _values[index];
                if (valueIndex.value.IsType<string>())
                {
                    return valueIndex.value.GetValue<string>();
                }
                else if (valueIndex.value.IsType<bool>())
                {
                    return valueIndex.value.GetValue<bool>().ToString();
                }
                else if (valueIndex.value.IsNumber())
                {
                    double dvalue = valueIndex.value.GetValue<double>();
                    // The format is chosen in this order: the caller's format, then the first
                    // category field's format, then the plugin's default number format. With no
                    // Default formatting plugin, the code falls through to the value's ToString.
                    IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");
                    if (stringFormatting != null)
                    {
                        if (format == null)
                        {
                            format = ___categoriedDimensionDefinition._categoryFieldDefinitions[0]._format();
                        }
                        if (format == null)
                        {
                            format = stringFormatting.defaultFormat(DataType.Number, false);
                        }
                        return stringFormatting.format(format, dvalue);
                    }
                }
                else if (valueIndex.value.IsType<DataVisualization.core.DateTime>())
                {
                    // Dates follow the same format order, ending with the default date format.
                    DataVisualization.core.DateTime dvalue = valueIndex.value.GetValue<DataVisualization.core.DateTime>();
                    IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");
                    if (stringFormatting != null)
                    {
                        if (format == null)
                        {
                            format = ___categoriedDimensionDefinition._categoryFieldDefinitions[0]._format();
                        }
                        if (format == null)
                        {
                            format = stringFormatting.defaultFormat(DataType.DateTime, false);
                        }
                        return stringFormatting.format(format, dvalue);
                    }
                }
                return valueIndex.value != null ? valueIndex.value.ToString() : null;
            }
            return null;
        }
    }
}
