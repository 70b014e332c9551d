/*
 * Builds the x-axis site for stock plots over a date field. The constructor walks the raw field
 * values once, turning DateTime values into numbers with valueOf() and reading the rest as
 * doubles. It keeps each distinct value and tracks the minimum, the maximum and the smallest gap
 * between successive distinct values. The range is then widened on both ends by that gap times the
 * padding. Labels are formatted as dates through the "Default" string formatting plugin.
 */
using System.Collections.Generic;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.plugins;

namespace DataVisualization.Financial.models
{
    internal class _XStockSiteModel : _XSiteModel
    {
        private List<double> ___dates;
        public readonly List<object> groups;
        public readonly double groupLevels;
        private double ___min = double.NaN;
        private double ___max = double.NaN;
        /// <summary>
        /// Example: raw values 10, 20, 10, 25 keep 10, 20 and 25. The gaps are 10 (20 from 10) and
        /// 15 (25 from the repeated 10), so the interval is 10, and padding 0.5 turns the range
        /// 10..25 into 5..30.
        /// </summary>
        public _XStockSiteModel(_DateFieldDefinition fieldDefinition, double padding = 0) : base(fieldDefinition, padding)
        {
            groupLevels = 0;
            groups = new List<object>();
            ___min = double.NaN;
            ___max = double.NaN;
            double interval = double.NaN;
            ___dates = new List<double>();
            List<MultiType> raws =
                fieldDefinition._field()._values;
            double previous = double.NaN;
            for (int i = 0; i < raws.Count; i++)
            {
                double current = (raws[i].IsType<DateTime>() ? (raws[i].GetValue<DateTime>().valueOf()) : raws[i].GetValue<double>());
                // A repeated value is skipped for min, max and gap, but the assignment after this
                // block still makes it the previous value for the next comparison.
                if (___dates.IndexOf(current) == -1)
                {
                    if (double.IsNaN(___min) || ___min > current)
                    {
                        ___min = current;
                    }
                    if (double.IsNaN(___max) || ___max < current)
                    {
                        ___max = current;
                    }
                    ___dates.Add(current);
                    if (!double.IsNaN(previous))
                    {
                        // The gap is taken between consecutive distinct values in input order, not
                        // sorted order, so unsorted input can give a misleading
                        // interval.
                        double gap = current > previous ? current - previous : previous - current;
                        if (double.IsNaN(interval) || interval > gap)
                        {
                            interval = gap;
                        }
                    }
                    previous = current;
                }
                previous = current;
            }
            // With fewer than two distinct values no gap exists and the range stays unpadded; with
            // no values at all, min and max stay NaN.
            if (!double.IsNaN(interval))
            {
                ___min -= interval * padding;
                ___max += interval * padding;
            }
        }

        public override string name
        {
            get
            {
                return "date";
            }
        }
        public override double min
        {
            get
            {
                return ___min;
            }
        }
        public override double max
        {
            get
            {
                return ___max;
            }
        }
        public override DataType? dataType
        {
            get
            {
                return DataType.DateTime;
            }
        }
        /// <summary>
        /// Counts distinct values, not raw records.
        /// </summary>
        public override double valueCount
        {
            get
            {
                return ___dates.Count;
            }
        }
        /// <summary>
        /// A null format selects the plugin's default DateTime format, and without the plugin the
        /// date's own ToString() is used.
        /// </summary>
        public override string labelFromValue(object value, string format)
        {
            DateTime date = (value as DateTime);
            IStringFormatting provider = _Plugins._stringFormatting("Default");
            if (provider != null)
            {
                if (format == null)
                {
                    return provider.format(provider.defaultFormat(DataType.DateTime, false), date);
                }
                return provider.format(format, date);
            }
            return date.ToString();
        }
    }
}
