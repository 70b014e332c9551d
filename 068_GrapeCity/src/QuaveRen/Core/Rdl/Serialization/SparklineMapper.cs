/*
 * Translates a sparkline in both directions between its report-definition form and the Sparkline
 * design object. The report-definition form is a custom report item with prefixed custom
 * properties and custom data. Appearance settings travel as item-level custom properties keyed by
 * the constants. The data binding lives in CustomData: data set name, parameters, filters, and the
 * first data row grouping, which carries grouping, sorting and the series value property. Reading
 * keeps most expressions as they are, normalizing the two length settings and parsing marker
 * visibility, and writing turns them back into expressions. Both directions must use the same keys
 * and the same grouping index for a round trip to hold.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
#line 7 "Rdl/Serialization/Sparkline.tt"
    internal static class
#line default
#line hidden
    SparklineMapper
    {
#line 7 "Serialization/Sparkline.tt"
#region Constants
        /// <summary>
        /// Keys of the custom properties that hold sparkline settings. All but SeriesValueKey are
        /// stored on the report item itself, while SeriesValueKey is stored on the first data row
        /// grouping.
        /// </summary>
        internal const string ChartStyleGradientStyleKey = "sparkline:ChartStyle.GradientStyle";
        internal const string ChartStyleFillColorKey = "sparkline:ChartStyle.FillColor";
        internal const string ChartStyleGradientEndColorKey = "sparkline:ChartStyle.GradientEndColor";
        internal const string ChartStyleLineColorKey = "sparkline:ChartStyle.LineColor";
        internal const string ChartStyleLineWidthKey = "sparkline:ChartStyle.LineWidth";
        internal const string MarkerColorKey = "sparkline:Marker.Color";
        internal const string MarkerVisibilityKey = "sparkline:Marker.Visibility";
        internal const string MaximumColumnWidthKey = "sparkline:MaximumColumnWidth";
        internal const string RangeGradientStyleKey = "sparkline:Range.GradientStyle";
        internal const string RangeGradientEndColorKey = "sparkline:Range.GradientEndColor";
        internal const string RangeFillColorKey = "sparkline:Range.FillColor";
        internal const string RangeMinKey = "sparkline:Range.Min";
        internal const string RangeMaxKey = "sparkline:Range.Max";
        internal const string RangeVisibilityKey = "sparkline:RangeVisibility";
        internal const string SparklineTypeKey = "sparkline:Type";
        internal const string SeriesValueKey = "sparkline:Value";

        #endregion
#line 18 "Rdl/Serialization/Sparkline.tt"

        /// <summary>
        /// Builds a Sparkline from a custom report item, reading appearance from the item's custom
        /// properties and binding details from its CustomData.
        /// </summary>
        internal static Sparkline ToSparkline(CustomReportItem reportItem)
        {
            var sparkline = new Sparkline();

            // Shared report item settings are copied before the sparkline-specific properties.
            sparkline.ConvertReportItem(reportItem);
            // Line width and maximum column width pass through NormalizeLengthExpression. Marker
            // visibility becomes a boolean with ReportDefaults.SparklineMarkerVisibility as
            // fallback. Every other setting keeps its raw expression, and the Range.Min and
            // Range.Max keys fill RangeLowerBound and RangeUpperBound.
            reportItem.CustomProperties
                .SetIfNotNull(ChartStyleGradientStyleKey, ei => sparkline.GradientStyle = ei)
                .SetIfNotNull(ChartStyleFillColorKey, ei => sparkline.FillColor = ei)
                .SetIfNotNull(ChartStyleGradientEndColorKey, ei => sparkline.GradientEndColor = ei)
                .SetIfNotNull(ChartStyleLineColorKey, ei => sparkline.LineColor = ei)
                .SetIfNotNull(ChartStyleLineWidthKey, ei => sparkline.LineWidth = ei.NormalizeLengthExpression())
                .SetIfNotNull(MarkerColorKey, ei => sparkline.MarkerColor = ei)
                .SetIfNotNull(MarkerVisibilityKey, ei => sparkline.MarkerVisibility = ei.ToBoolean(ReportDefaults.SparklineMarkerVisibility))
                .SetIfNotNull(MaximumColumnWidthKey, ei => sparkline.MaximumColumnWidth = ei.NormalizeLengthExpression())
                .SetIfNotNull(RangeGradientStyleKey, ei => sparkline.RangeGradientStyle = ei)
                .SetIfNotNull(RangeGradientEndColorKey, ei => sparkline.RangeGradientEndColor = ei)
                .SetIfNotNull(RangeFillColorKey, ei => sparkline.RangeFillColor = ei)
                .SetIfNotNull(RangeMinKey, ei => sparkline.RangeLowerBound = ei)
                .SetIfNotNull(RangeMaxKey, ei => sparkline.RangeUpperBound = ei)
                .SetIfNotNull(RangeVisibilityKey, ei => sparkline.RangeVisibility = ei)
                .SetIfNotNull(SparklineTypeKey, ei => sparkline.SparklineType = ei);

            // Only the first data row grouping is read. With no grouping, the series value, group
            // and sort expressions stay as a new Sparkline leaves them.
            var n = reportItem.CustomData.DataRowGroupings.Count;

            if (n > 0)
            {
                var dataRowGrouping = reportItem.CustomData.DataRowGroupings[0];
                var value = dataRowGrouping.CustomProperties[SeriesValueKey];
                // The null check covers a grouping without a series value property, in which case
                // SeriesValue is left unchanged.
                if (value != null)
                {
                    sparkline.SeriesValue = value.Value;
                }
                sparkline.Group = dataRowGrouping.Grouping.ConvertGrouping();
                sparkline.SortExpressions = dataRowGrouping.Sorting.ConvertSorting();
            }
            // The data set name, parameters and filters are copied whether or not any grouping
            // exists.
            sparkline.DataSetName = reportItem.CustomData.DataSetName;
            // A null parameter collection is replaced by an empty sequence, so AddRange is never
            // handed null.
            sparkline.DataSetParameters.AddRange(reportItem.CustomData.DataSetParameters ?? Enumerable.Empty<Parameter>());
            sparkline.Filters = reportItem.CustomData.Filters.ConvertFilters();

            return sparkline;
        }

#line 63 "Rdl/Serialization/Sparkline.tt"

        /// <summary>
        /// Builds a custom report item from a Sparkline, the reverse of ToSparkline.
        /// </summary>
        internal static CustomReportItem ToCustomReportItem(Sparkline sparkline)
        {
            // CustomData is created up front because the grouping, data set and filters below are
            // all written into it.
            var reportItem = new CustomReportItem { CustomData = new CustomData() };

            // Adds the single data row grouping that later steps address as index 0, matching
            // ToSparkline, which reads back only the first grouping.
            var n = reportItem.CustomData.DataRowGroupings.Add(new DataGrouping());

            reportItem.ConvertReportItem(sparkline);

            reportItem.Type = sparkline.Type.GetCustomReportItemRomType();

            // Settings are added as they are, except marker visibility, which is turned into its
            // string form as an expression.
            var newCp = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(ChartStyleGradientStyleKey, sparkline.GradientStyle)
                .AddIfNotNullOrEmpty(ChartStyleFillColorKey, sparkline.FillColor)
                .AddIfNotNullOrEmpty(ChartStyleGradientEndColorKey, sparkline.GradientEndColor)
                .AddIfNotNullOrEmpty(ChartStyleLineColorKey, sparkline.LineColor)
                .AddIfNotNullOrEmpty(ChartStyleLineWidthKey, sparkline.LineWidth)
                .AddIfNotNullOrEmpty(MarkerColorKey, sparkline.MarkerColor)
                .AddIfNotNullOrEmpty(MarkerVisibilityKey, (ExpressionInfo)sparkline.MarkerVisibility.ToString())
                .AddIfNotNullOrEmpty(MaximumColumnWidthKey, sparkline.MaximumColumnWidth)
                .AddIfNotNullOrEmpty(RangeGradientStyleKey, sparkline.RangeGradientStyle)
                .AddIfNotNullOrEmpty(RangeGradientEndColorKey, sparkline.RangeGradientEndColor)
                .AddIfNotNullOrEmpty(RangeFillColorKey, sparkline.RangeFillColor)
                .AddIfNotNullOrEmpty(RangeMinKey, sparkline.RangeLowerBound)
                .AddIfNotNullOrEmpty(RangeMaxKey, sparkline.RangeUpperBound)
                .AddIfNotNullOrEmpty(RangeVisibilityKey, sparkline.RangeVisibility)
                .AddIfNotNullOrEmpty(SparklineTypeKey, sparkline.SparklineType);

            reportItem.CustomProperties.AddRange(newCp);

            // The variable inputField holds the first data row grouping added above, which is
            // where the series value property lives.
            var inputField = reportItem.CustomData.DataRowGroupings[0];
            var value = inputField.CustomProperties[SeriesValueKey];

            // Keeps the grouping's series value property in step with the sparkline. An empty
            // value removes any existing property, otherwise an existing one is updated in place
            // and a missing one is added.
            if (sparkline.SeriesValue.IsNullOrEmpty())
            {
                if (value != null)
                {
                    reportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(value);
                }
            }
            else
            {
                if (value == null)
                {
                    value = new CustomPropertyDefinition(SeriesValueKey, sparkline.SeriesValue);
                    inputField.CustomProperties.Add(value);
                }
                else
                {
                    value.Value = sparkline.SeriesValue;
                }
            }

            reportItem.CustomData.DataSetName = sparkline.DataSetName;
            // Null parameter or filter collections fall back to empty ones, so AddRange and
            // ConvertFilters are given something to enumerate.
            reportItem.CustomData.DataSetParameters.AddRange(sparkline.DataSetParameters ?? Enumerable.Empty<Parameter>());
            reportItem.CustomData.Filters.AddRange((sparkline.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[0]).ConvertFilters());

            // The grouping is replaced outright, while sort expressions are appended to the
            // grouping's existing Sorting collection.
            inputField.Grouping = sparkline.Group.ConvertGrouping();
            inputField.Sorting.AddRange(sparkline.SortExpressions.ConvertSorting());

            return reportItem;
        }

#line default
#line hidden
    }
}
