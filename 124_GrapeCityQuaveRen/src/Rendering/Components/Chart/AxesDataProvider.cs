/*
 * Wraps a chart's category labels and series data values as ISeriesDataProvider views that give
 * one double per index. AxisXDataProvider reads the LabelValue of each of the owner's
 * PlainCategoryMembers. SeriesDataProvider reads one DataValues slot of one series across all
 * categories. Both turn values into doubles on each read, with DateTime values becoming OLE
 * Automation date numbers. Both report a DataGeneration of 0. The X axis caches its IsDateTime
 * answer, while the series provider recomputes it from the first point on every read.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class AxisXDataProvider : ISeriesDataProvider
    {
        private readonly IChart _owner;
        /// <summary>
        /// Holds the cached IsDateTime answer, which is only meaningful once _gotIsDateTime is
        /// true.
        /// </summary>
        private bool _isDateTime;
        private bool _gotIsDateTime;

        public AxisXDataProvider(IChart chart)
        {
            _owner = chart;
            VerifyChartDefinition(chart);
        }

        private static void VerifyChartDefinition(IChart chart)
        {
            if (!(chart.GetService(typeof(PageReportModel.Chart)) is PageReportModel.Chart pageModelChart))
            {
                return;
            }

            var name = chart.Name;

            var categoryGroupingsCount = pageModelChart.CategoryGroupings.Count;
            if (categoryGroupingsCount > 1)
            {
                return;
            }
            if (categoryGroupingsCount == 1)
            {
                var cg = pageModelChart.CategoryGroupings[0];
                if (cg.StaticCategories.Count == 0)
                {
                    var groupExpressionsCount = cg.DynamicCategories.Grouping.GroupExpressions.Count;
                    if (groupExpressionsCount > 1)
                    {
                        return;
                    }
                }
            }
        }

        public int DataGeneration => 0;
        /// <summary>
        /// Read from the owner on every call, so the axis has one position per flattened category
        /// member.
        /// </summary>
        public int Count => _owner.PlainCategoryMembers.Length;

        public double this[int index]
        {
            get
            {
                double result = index;
                if ((index >= 0) && (index < _owner.PlainCategoryMembers.Length))
                {
                    var value = _owner.PlainCategoryMembers[index].LabelValue;
                    if (value != null) // check if empty
                    {
                        if (value is DateTime)
                            result = ((DateTime)value).ToOADate();
                        else
                        {
                            try
                            {
                                result = Convert.ToDouble(value);
                            }
                            catch (InvalidCastException) { }
                            catch (FormatException) { }
                        }
                    }
                }
                return result;
            }
        }

        public bool IsEmpty(int index)
        {
            // Positions outside the member list count as empty, as do members whose label is null.
            if ((index >= 0) && (index < _owner.PlainCategoryMembers.Length))
            {
                var value = _owner.PlainCategoryMembers[index].LabelValue;
                return value == null;
            }
            return true;
        }

        public bool IsDateTime
        {
            get
            {
                // Scanned once per instance and then cached. The first non-null label alone
                // decides, so a DateTime that appears after a non-date label does not make the
                // axis date-based, and all-null labels give false.
                if (!_gotIsDateTime)
                {
                    _isDateTime = false;
                    for (var index = 0; index < _owner.PlainCategoryMembers.Length; ++index)
                    {
                        var value = _owner.PlainCategoryMembers[index].LabelValue;
                        if (value != null) // some value, not empty
                        {
                            _isDateTime = (value is DateTime);
                            break;
                        }
                    }
                    _gotIsDateTime = true;
                }
                return _isDateTime;
            }
        }
    }

    internal sealed class SeriesDataProvider : ISeriesDataProvider
    {
        private readonly IChart _owner;
        /// <summary>
        /// Selects the series row of DataPointCollection, while _valueIndex selects the slot within
        /// each point's DataValues.
        /// </summary>
        private readonly int _seriesIndex;
        private readonly int _valueIndex;

        public SeriesDataProvider(IChart owner, int seriesIndex, int valueIndex)
        {
            _owner = owner;
            _seriesIndex = seriesIndex;
            _valueIndex = valueIndex;
        }

        public int DataGeneration => 0;
        /// <summary>
        /// One entry per category, read from the owner on every call.
        /// </summary>
        public int Count => _owner.DataPointCategoryCount;

        public double this[int index]
        {
            get
            {
                var value = _owner.DataPointCollection[_seriesIndex, index].DataValues[_valueIndex];
                if (value is double)
                    return (double)value;

                if (value.IsNumber())
                    return Convert.ToDouble(value);

                // Stays 0 for empty text, and double.TryParse also sets it to 0 on failure, so
                // text that is neither a number nor a date plots as 0.
                double result = 0;
                var strValue = value?.ToString() ?? string.Empty;

                // The number parse uses the invariant culture with sign, thousands separators and
                // exponent allowed, so " 1,234.5 " reads as 1234.5 whatever the current culture
                // is.
                if (!string.IsNullOrEmpty(strValue) &&
                    !double.TryParse(strValue,
                        NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands |
                        NumberStyles.AllowExponent,
                        CultureInfo.InvariantCulture,
                        out result))
                {
                    // A date is tried only after the number parse fails, and it uses the current
                    // culture; a parsed date returns its OLE Automation number.
                    if (DateTime.TryParse(strValue, out var dt))
                    {
                        return dt.ToOADate();
                    }
                }
                return result;
            }
        }

        public bool IsEmpty(int index)
        {
            // A point counts as empty only when its selected data value is null.
            return _owner.DataPointCollection[_seriesIndex, index].DataValues[_valueIndex] == null;
        }

        public bool IsDateTime
        {
            get
            {
                // Only the first category's value is inspected. An empty series, or a null first
                // value, reports false.
                var count = Count;
                if (count > 0)
                {
                    var value = _owner.DataPointCollection[_seriesIndex, 0].DataValues[_valueIndex];
                    return value != null ? (value is DateTime) : false;
                }
                return false;
            }
        }
    }
}
