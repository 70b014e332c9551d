/*
 * Converts a sparkline in both directions between a generic custom report item, which holds its
 * settings as string-keyed custom properties and a data grouping, and the typed Design.Sparkline
 * model. Reading a sparkline hands each known property to a setter, runs the shared report-item
 * mapping, and then takes the series value, grouping and sorting from the first row grouping.
 * Writing a sparkline builds a new item with one empty row grouping and writes the same keys back.
 * Both directions use the constants below, so a value only survives a round trip if both
 * directions use its key.
 */
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.SchemaDefinitions;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Design = GrapeCity.QuaveRen.Rdl.SchemaDefinitions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
    internal static class SparklineMapper
    {
        /// <summary>
        /// Property keys shared by both Convert methods; changing one makes items saved under the
        /// old key lose that setting on reading.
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

        internal static Design.Sparkline Convert(CustomReportItem reportItem)
        {
            var sparkline = new Design.Sparkline
            {
                AccessibleDescription = reportItem.AccessibleDescription,
            };

            // Most values are passed through as expressions. The two length values are normalized
            // first, and the two visibility flags are parsed to booleans, using the Defaults value
            // as the fallback.
            reportItem.CustomProperties.SetIfNotNullAndRemove(GradientStyleName, ei => sparkline.GradientStyle = ei)
                .SetIfNotNullAndRemove(FillColorName, ei => sparkline.FillColor = ei)
                .SetIfNotNullAndRemove(GradientEndColorName, ei => sparkline.GradientEndColor = ei)
                .SetIfNotNullAndRemove(LineColorName, ei => sparkline.LineColor = ei)
                .SetIfNotNullAndRemove(LineWidthName, ei => sparkline.LineWidth = ei.NormalizeLengthExpression())
                .SetIfNotNullAndRemove(MarkerColorName, ei => sparkline.MarkerColor = ei)
                .SetIfNotNullAndRemove(MarkerVisibilityName, ei => sparkline.MarkerVisibility = ei.ToBoolean(Defaults.SparklineMarkerVisibility))
                .SetIfNotNullAndRemove(MaximumColumnWidthName, ei => sparkline.MaximumColumnWidth = ei.NormalizeLengthExpression())
                .SetIfNotNullAndRemove(RangeGradientStyleName, ei => sparkline.RangeGradientStyle = ei)
                .SetIfNotNullAndRemove(RangeGradientEndColorName, ei => sparkline.RangeGradientEndColor = ei)
                .SetIfNotNullAndRemove(RangeFillColorName, ei => sparkline.RangeFillColor = ei)
                .SetIfNotNullAndRemove(RangeLowerBoundName, ei => sparkline.RangeLowerBound = ei)
                .SetIfNotNullAndRemove(RangeUpperBoundName, ei => sparkline.RangeUpperBound = ei)
                .SetIfNotNullAndRemove(RangeVisibilityName, ei => sparkline.RangeVisibility = ei.ToBoolean(Defaults.SparklineRangeVisibility))
                .SetIfNotNullAndRemove(SparklineTypeName, ei => sparkline.SparklineType = ei);

            MapHelper.ConvertReportItem(sparkline, reportItem);

            // Only the first row grouping is read and any others are ignored. With no groupings,
            // SeriesValue, Group and SortExpressions keep the values the new sparkline started
            // with.
            if (reportItem.CustomData.DataRowGroupings.Count > 0)
            {
                var dataGrouping = reportItem.CustomData.DataRowGroupings[0];
                var customProperty = dataGrouping.CustomProperties[SeriesValueName];
                // A grouping without the series property leaves SeriesValue unset.
                if (customProperty != null)
                {
                    sparkline.SeriesValue = customProperty.Value;
                }

                sparkline.Group = MapHelper.ConvertGrouping(dataGrouping.Grouping);
                sparkline.SortExpressions = MapHelper.ConvertSorting(dataGrouping.Sorting);
            }

            sparkline.DataSetName = reportItem.CustomData.DataSetName;
            // A null parameter list is replaced with an empty sequence so AddRange always gets a
            // collection.
            sparkline.DataSetParameters.AddRange(reportItem.CustomData.DataSetParameters ?? Enumerable.Empty<Parameter>());
            sparkline.Filters = MapHelper.ConvertFilters(reportItem.CustomData.Filters);

            return sparkline;
        }

        internal static CustomReportItem Convert(Design.Sparkline sparkline)
        {
            var reportItem = new CustomReportItem
            {
                CustomData = new CustomData()
            };
            // A missing description is stored as ExpressionInfo.EmptyString rather than null.
            reportItem.AccessibleDescription = sparkline.AccessibleDescription ?? ExpressionInfo.EmptyString;
            // Exactly one grouping is added here, so the later index 0 lookups on DataRowGroupings
            // are valid.
            reportItem.CustomData.DataRowGroupings.Add(new DataGrouping());

            MapHelper.ConvertReportItem(reportItem, sparkline);

            reportItem.Type = MapHelper.GetCustomReportItemRomType(sparkline.Type);

            var customProperties = new CustomPropertyDefinitionCollection();
            // The visibility flags are turned into text with ToString before the cast; for
            // example, a true flag is stored as "True". The other values are passed as they are.
            customProperties.AddIfNotNullOrEmpty(GradientStyleName, sparkline.GradientStyle)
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
                .AddIfNotNullOrEmpty(SparklineTypeName, sparkline.SparklineType);

            // The properties are collected in a separate collection first and then appended to the
            // item's own properties in one step.
            reportItem.CustomProperties.AddRange(customProperties);

            var dataGrouping = reportItem.CustomData.DataRowGroupings[0];
            // The grouping was just created, so this lookup normally finds nothing; both branches
            // below still handle an existing property.
            var seriesProp = dataGrouping.CustomProperties[SeriesValueName];
            // An empty series value removes any series property. A non-empty one creates the
            // property or overwrites its value, so at most one entry holds the key.
            if (sparkline.SeriesValue.IsNullOrEmpty())
            {
                if (seriesProp != null)
                {
                    reportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(seriesProp);
                }
            }
            else
            {
                if (seriesProp == null)
                {
                    seriesProp = new CustomPropertyDefinition(SeriesValueName, sparkline.SeriesValue);
                    dataGrouping.CustomProperties.Add(seriesProp);
                }
                else
                {
                    seriesProp.Value = sparkline.SeriesValue;
                }
            }

            reportItem.CustomData.DataSetName = sparkline.DataSetName;
            reportItem.CustomData.DataSetParameters.AddRange(sparkline.DataSetParameters ?? Enumerable.Empty<Parameter>());
            // Null filters are replaced with an empty array before conversion, so nothing is added
            // in that case.
            reportItem.CustomData.Filters.AddRange(MapHelper.ConvertFilters(sparkline.Filters ?? new Design.Filter[0]));
            dataGrouping.Grouping = MapHelper.ConvertGrouping(sparkline.Group);
            // Sorting is appended to the grouping's existing sort list rather than replacing it.
            dataGrouping.Sorting.AddRange(MapHelper.ConvertSorting(sparkline.SortExpressions));

            return reportItem;
        }
    }
}
