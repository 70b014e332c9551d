/*
 * Merges the y sites of several series into one shared value axis. The constructor walks the
 * series once, collecting distinct names, the widest range and the data type. It keeps an ordinal
 * site to delegate labels to, but only while no non-ordinal series has been met. For number and
 * date axes the lower bound is then pulled down to leave room under the data, while other axes
 * keep the raw range.
 */
using System;

namespace DataVisualization.models
{
    using DataVisualization.core;
    using plugins;
    using System.Linq;
    using System.Collections.Generic;
    internal class _YSiteModel : ISiteModel
    {
        /// <summary>
        /// Set by the most recent ordinal series met before any non-ordinal one; a non-ordinal
        /// series clears it, and nothing sets it again.
        /// </summary>
        private ISiteModel ___majorOrdinalSite;
        private bool ___isOrdinal;
        private string ___name;
        private List<_CartesianSeries> ___seriesList = new List<_CartesianSeries>();
        public double ___min = double.NaN;
        public double ___minValue = double.NaN;
        private double ___max = double.NaN;
        private DataType? ___dataType = DataType.Null;
        private double ___valueCount = double.NaN;

        public _YSiteModel(List<_CartesianSeries> seriesList, ShowNulls showNulls)
        {
            ___min = double.NaN;
            ___minValue = double.NaN;
            ___seriesList = seriesList;
            List<string> lstNames = new List<string>();
            bool containsNonOrdinalSite = false;
            foreach (_CartesianSeries series in seriesList)
            {
                if (series != null)
                {
                    // Names are kept once each in first-seen order, so series named Sales, Profit,
                    // Sales give the axis name "Sales,Profit".
                    if (series.ySite.name != null && series.ySite.name.Length > 0 && lstNames.IndexOf(series.ySite.name) == -1)
                    {
                        lstNames.Add(series.ySite.name);
                    }
                    if (!containsNonOrdinalSite && series.ySite.isOrdinal)
                    {
                        ___majorOrdinalSite = series.ySite;
                        ___dataType = series.ySite.dataType;
                        // The value count is the largest among the ordinal sites, and it goes back
                        // to NaN once a non-ordinal site appears.
                        if (double.IsNaN(___valueCount) || ___valueCount < series.ySite.valueCount)
                        {
                            ___valueCount = series.ySite.valueCount;
                        }
                    }
                    else if (!series.ySite.isOrdinal)
                    {
                        containsNonOrdinalSite = true;
                        ___majorOrdinalSite = null;
                        ___valueCount = double.NaN;
                        ___dataType = series.ySite.dataType;
                    }
                    else if (series.ySite.dataType == DataType.Number)
                    {
                        ___dataType = series.ySite.dataType;
                    }
                    if (double.IsNaN(___min) || ___min > series.ySite.min)
                    {
                        ___min = series.ySite.min;
                        ___minValue = ___min;
                    }
                    if (double.IsNaN(___max) || ___max < series.ySite.max)
                    {
                        ___max = series.ySite.max;
                    }

                    // When nulls are drawn as zeros and this series has nulls, a positive minimum
                    // drops to 0 so that those zero points stay on the axis.
                    if (___min > 0 && showNulls == ShowNulls.Zeros && series._containsNull())
                    {
                        ___min = 0;
                        ___minValue = ___min;
                    }
                }
            }
            if (lstNames.Count > 0)
            {
                ___name = string.Join(",", lstNames);
            }
            if (___dataType == DataType.Number || ___dataType == DataType.DateTime)
            {
                // Equal bounds are spread to reach zero: 5 and 5 become 0 to 5, and -3 and -3
                // become -3 to 0.
                if (___min == ___max)
                {
                    if (___max < 0) ___max = 0; else ___min = 0;
                }
                // A positive minimum moves down by two thirds of the span and stops at 0: min 10
                // and max 13 give 8, while min 2 and max 8 give 0.
                double temp = (___max - ___min) / 1.5d;
                if (___min > 0)
                {
                    ___min -= temp;
                    if (___min < 0) ___min = 0;
                }
            }
        }


        public bool isOrdinal
        {
            get
            {
                return ___majorOrdinalSite != null;
            }
            set
            {
                throw new System.Exception("Not support!");
            }
        }

        public string name => ___name;

        public double min => ___min;

        public double max => ___max;

        public DataType? dataType => ___dataType;
        public double valueCount => ___valueCount;

        public string labelFromValue(object value, string format)
        {
            // An ordinal axis labels positions through its chosen site. Otherwise the Default
            // plugin formats the value, picking a number or date default format by the value's
            // runtime type when no format is given, and null is returned when there is no plugin.
            if (___majorOrdinalSite != null)
            {
                return ___majorOrdinalSite.labelFromValue(value, format);
            }
            else
            {
                IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");
                if (stringFormatting != null)
                {
                    if (format == null)
                    {
                        if (value is double)
                        {
                            format = stringFormatting.defaultFormat(DataType.Number, false);
                        }
                        else if (value is DataVisualization.core.DateTime)
                        {
                            format = stringFormatting.defaultFormat(DataType.DateTime, false);
                        }
                    }
                    return stringFormatting.format(format, value);
                }
                return null;
            }
        }
    }
}
