/*
 * Translates a sparkline between the report object model's CustomReportItem and the Sparkline
 * design object. Chart style, marker and range settings travel as custom properties whose names
 * carry a "sparkline:" prefix. The data binding lives in CustomData: the series value expression
 * is a custom property on the first data row grouping, which also holds the group and sort
 * expressions. The data set name, parameters and filters sit beside that grouping. Writing creates
 * this row grouping itself, so the reading side can find the series value and group at index 0.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using Parameter = GrapeCity.QuaveRen.PageReportModel.Parameter;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class SparklineConverter
    {
        /// <summary>
        /// These names are shared by both conversion directions. SeriesValueName is stored on the
        /// data row grouping, not in the item's own custom properties.
        /// </summary>
        internal const string GradientStyleName = "sparkline:ChartStyle.GradientStyle";
        internal const string FillColorName = "sparkline:ChartStyle.FillColor";
        internal const string GradientEndColorName = "sparkline:ChartStyle.GradientEndColor";
        internal const string LineColorName = "sparkline:ChartStyle.LineColor";
        internal const string LineWidthName = "sparkline:ChartStyle.LineWidth";
        internal const string MarkerColorName = "sparkline:Marker.Color";
        internal const string MarkerVisibilityName = "sparkline:Marker.Visibility";
        internal const string MaximumColumnWidthName = "sparkline:MaximumColumnWidth";
        internal const string RangeGradientStyleName = "sparkline:Range.GradientStyle";
        internal const string RangeGradientEndColorName = "sparkline:Range.GradientEndColor";
        internal const string RangeFillColorName = "sparkline:Range.FillColor";
        internal const string RangeLowerBoundName = "sparkline:Range.Min";
        internal const string RangeUpperBoundName = "sparkline:Range.Max";
        internal const string RangeVisibilityName = "sparkline:RangeVisibility";
        internal const string SparklineTypeName = "sparkline:Type";
        internal const string SeriesValueName = "sparkline:Value";

        /// <summary>
        ///  Converts the ROM <see cref="CustomReportItem"/> to an <see cref="Sparkline"/>.
        /// </summary>
        /// <param name="reportItem">The data source in one implementation of the RDL report object model.</param>
        /// <returns>A <see cref="Sparkline"/> object generated from the data source.</returns>
        internal static Sparkline ToSparkline(CustomReportItem reportItem)
        {
            var sparkline = new Sparkline();
            sparkline.AccessibleDescription = reportItem.AccessibleDescription;
            // Colors, gradient styles, range bounds and the type are kept as expressions. Both
            // lengths pass through NormalizeLengthExpression, and the two visibility flags become
            // booleans with ReportDefaults2 values as their fallback.
            reportItem.CustomProperties
            .SetIfNotNullAndRemove(GradientStyleName, x => sparkline.GradientStyle = x)
            .SetIfNotNullAndRemove(FillColorName, x => sparkline.FillColor = x)
            .SetIfNotNullAndRemove(GradientEndColorName, x => sparkline.GradientEndColor = x)
            .SetIfNotNullAndRemove(LineColorName, x => sparkline.LineColor = x)
            .SetIfNotNullAndRemove(LineWidthName, x => sparkline.LineWidth = x.NormalizeLengthExpression())
            .SetIfNotNullAndRemove(MarkerColorName, x => sparkline.MarkerColor = x)
            .SetIfNotNullAndRemove(MarkerVisibilityName, x => sparkline.MarkerVisibility = x.ToBoolean(ReportDefaults2.SparklineMarkerVisibility))
            .SetIfNotNullAndRemove(MaximumColumnWidthName, x => sparkline.MaximumColumnWidth = x.NormalizeLengthExpression())
            .SetIfNotNullAndRemove(RangeGradientStyleName, x => sparkline.RangeGradientStyle = x)
            .SetIfNotNullAndRemove(RangeGradientEndColorName, x => sparkline.RangeGradientEndColor = x)
            .SetIfNotNullAndRemove(RangeFillColorName, x => sparkline.RangeFillColor = x)
            .SetIfNotNullAndRemove(RangeLowerBoundName, x => sparkline.RangeLowerBound = x)
            .SetIfNotNullAndRemove(RangeUpperBoundName, x => sparkline.RangeUpperBound = x)
            .SetIfNotNullAndRemove(RangeVisibilityName, x => sparkline.RangeVisibility = x.ToBoolean(ReportDefaults2.SparklineRangeVisibility))
            .SetIfNotNullAndRemove(SparklineTypeName, x => sparkline.SparklineType = x);

            ReportConverter.ConvertReportItem(sparkline, reportItem);

            // Only the first row grouping is read. An item with no groupings leaves SeriesValue,
            // Group and SortExpressions unset, and any later groupings are ignored.
            if (reportItem.CustomData.DataRowGroupings.Count > 0)
            {
                var dataGrouping = reportItem.CustomData.DataRowGroupings[0];
                var dataSeriesValue = dataGrouping.CustomProperties[SeriesValueName];
                // If the grouping has no series value property, SeriesValue keeps its initial
                // value, but Group and SortExpressions are still converted.
                if (dataSeriesValue != null)
                {
                    sparkline.SeriesValue = dataSeriesValue.Value;
                }
                sparkline.Group = ReportConverter.ConvertGrouping(dataGrouping.Grouping);
                sparkline.SortExpressions = ReportConverter.ConvertSorting(dataGrouping.Sorting);
            }

            sparkline.DataSetName = reportItem.CustomData.DataSetName;
            // A null parameter collection is replaced by an empty sequence, so AddRange never
            // receives null.
            sparkline.DataSetParameters.AddRange(reportItem.CustomData.DataSetParameters ?? Enumerable.Empty<Parameter>());
            sparkline.Filters = ReportConverter.ConvertFilters(reportItem.CustomData.Filters);

            return sparkline;
        }

        /// <summary>
        ///  Converts the <see cref="Sparkline"/> to a ROM <see cref="CustomReportItem"/>.
        /// </summary>
        /// <param name="sparkline">The data source in RDL's original object model.</param>
        /// <returns>A <see cref="CustomReportItem"/> object generated from the data source.</returns>
        internal static CustomReportItem ToCustomReportItem(Sparkline sparkline)
        {
            // CustomData is created up front because the row grouping and the data set fields
            // below are written into it.
            var reportItem = new CustomReportItem
            {
                CustomData = new CustomData()
            };

            // A missing accessible description is written as ExpressionInfo.EmptyString instead of
            // null.
            reportItem.AccessibleDescription = sparkline.AccessibleDescription ?? ExpressionInfo.EmptyString;
            // The grouping is added before anything else uses it, so index 0 exists for the series
            // value, group and sort writes further down.
            reportItem.CustomData.DataRowGroupings.Add(new DataGrouping());

            ReportConverter.ConvertReportItem(reportItem, sparkline);

            reportItem.Type = ReportConverter.GetCustomReportItemRomType(sparkline.Type);

            // Unlike the reading side, range bounds and colors are written as they stand. The
            // visibility flags are turned into text before being cast to ExpressionInfo.
            reportItem.CustomProperties.AddRange(new CustomPropertyDefinitionCollection()
            .AddIfNotNullOrEmpty(GradientStyleName, sparkline.GradientStyle)
            .AddIfNotNullOrEmpty(FillColorName, sparkline.FillColor)
            .AddIfNotNullOrEmpty(GradientEndColorName, sparkline.GradientEndColor)
            .AddIfNotNullOrEmpty(LineColorName, sparkline.LineColor)
            .AddIfNotNullOrEmpty(LineWidthName, sparkline.LineWidth)
            .AddIfNotNullOrEmpty(MarkerColorName, sparkline.MarkerColor)
            .AddIfNotNullOrEmpty(MarkerVisibilityName, (ExpressionInfo)sparkline.MarkerVisibility.ToString())
            .AddIfNotNullOrEmpty(MaximumColumnWidthName, sparkline.MaximumColumnWidth)
            .AddIfNotNullOrEmpty(RangeGradientStyleName, sparkline.RangeGradientStyle)
            .AddIfNotNullOrEmpty(RangeGradientEndColorName, sparkline.RangeGradientEndColor)
            .AddIfNotNullOrEmpty(RangeFillColorName, sparkline.RangeFillColor)
            .AddIfNotNullOrEmpty(RangeLowerBoundName, sparkline.RangeLowerBound)
            .AddIfNotNullOrEmpty(RangeUpperBoundName, sparkline.RangeUpperBound)
            .AddIfNotNullOrEmpty(RangeVisibilityName, (ExpressionInfo)sparkline.RangeVisibility.ToString())
            .AddIfNotNullOrEmpty(SparklineTypeName, sparkline.SparklineType));

            // The three branches below keep the series value property in step with SeriesValue.
            // They remove the property when SeriesValue is null or empty, add it when it is
            // missing, and otherwise overwrite its value.
            var dataRowGrouping = reportItem.CustomData.DataRowGroupings[0];
            var dataSeriesValue = dataRowGrouping.CustomProperties[SeriesValueName];
            if (sparkline.SeriesValue.IsNullOrEmpty())
            {
                if (dataSeriesValue != null)
                    reportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(dataSeriesValue);
            }
            else
            {
                if (dataSeriesValue == null)
                    dataRowGrouping.CustomProperties.Add(dataSeriesValue = new CustomPropertyDefinition(SeriesValueName, sparkline.SeriesValue));
                else
                    dataSeriesValue.Value = sparkline.SeriesValue;
            };

            reportItem.CustomData.DataSetName = sparkline.DataSetName;
            reportItem.CustomData.DataSetParameters.AddRange(sparkline.DataSetParameters ?? Enumerable.Empty<Parameter>());
            // A null Filters array is replaced by an empty one before conversion, while Group and
            // SortExpressions are handed to ReportConverter unchanged.
            reportItem.CustomData.Filters.AddRange(ReportConverter.ConvertFilters(sparkline.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[] { }));
            dataRowGrouping.Grouping = ReportConverter.ConvertGrouping(sparkline.Group);
            // The converted sort expressions are appended to the grouping's existing Sorting
            // collection rather than replacing it.
            dataRowGrouping.Sorting.AddRange(ReportConverter.ConvertSorting(sparkline.SortExpressions));

            return reportItem;
        }
    }
}
