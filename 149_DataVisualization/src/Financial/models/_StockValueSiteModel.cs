/*
 * Describes the numeric value axis of a stock series. Its range is asked of the
 * _StockValueDefinition on every read of min and max, and labels are formatted through the
 * "Default" string formatting plugin.
 */
using System;
using System.Collections.Generic;

using DataVisualization.core;
using DataVisualization.options;
using DataVisualization.models;
using DataVisualization.plugins;

namespace DataVisualization.Financial.models
{
    internal class _StockValueSiteModel : ISiteModel
    {
        _StockValueDefinition ___valueFields;

        public double valueCount { get; } = Double.NaN;

        public readonly List<object> groups;
        public double groupLevels;

        public _StockValueSiteModel(_StockValueDefinition valueFields)
        {
            ___valueFields = valueFields;
        }

        /// <summary>
        /// The axis has no name of its own; an empty string is always returned.
        /// </summary>
        public string name
        {
            get {
                return ""; 
            }
        }

        public double min
        {
            get {
                return ___valueFields._min();
            }
        }

        public double max
        {
            get {
                return ___valueFields._max();
            }
        }

        public DataType? dataType
        {
            get {
                return DataType.Number;
            }
        }

        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool isOrdinal
        {
            get {
                return false;
            }
            set {
            }
        }

        /// <summary>
        /// Returns null when no "Default" formatting plugin is registered, otherwise whatever that
        /// plugin makes of format and value.
        /// </summary>
        public string labelFromValue(object value, string format)
        {
            IStringFormatting sf = _Plugins._stringFormatting("Default");
            if (sf != null) {
                return sf.format(format, value);
            }
            return null;
        }
    }
}
