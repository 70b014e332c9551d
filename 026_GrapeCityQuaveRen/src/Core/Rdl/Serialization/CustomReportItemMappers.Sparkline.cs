/*
 * Maps a sparkline both ways between a custom report item and the design-side Sparkline. Chart,
 * marker and range settings are stored as item custom properties under "sparkline:" keys. The
 * series value, grouping and sorting live on the first data row grouping of the item's custom
 * data. The data set name, parameters and filters sit on the custom data itself. Both directions
 * copy the shared item data through ReportConverter2 and use the same key constants, so a key
 * added to one method has to be added to the other.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class SparklineConverter
	{
		#region StreamNames

		/// <summary>
		/// Keys for the item's own custom properties, except SNValue, which is looked up on the
		/// first data row grouping.
		/// </summary>
		internal const string SNChartStyleGradientStyle = "sparkline:ChartStyle.GradientStyle";
		internal const string SNChartStyleFillColor = "sparkline:ChartStyle.FillColor";
		internal const string SNChartStyleGradientEndColor = "sparkline:ChartStyle.GradientEndColor";
		internal const string SNChartStyleLineColor = "sparkline:ChartStyle.LineColor";
		internal const string SNChartStyleLineWidth = "sparkline:ChartStyle.LineWidth";
		internal const string SNMarkerColor = "sparkline:Marker.Color";
		internal const string SNMarkerVisibility = "sparkline:Marker.Visibility";
		internal const string SNMaximumColumnWidth = "sparkline:MaximumColumnWidth";
		internal const string SNRangeGradientStyle = "sparkline:Range.GradientStyle";
		internal const string SNRangeGradientEndColor = "sparkline:Range.GradientEndColor";
		internal const string SNRangeFillColor = "sparkline:Range.FillColor";
		internal const string SNRangeLowerBound = "sparkline:Range.Min";
		internal const string SNRangeUpperBound = "sparkline:Range.Max";
		internal const string SNRangeVisibility = "sparkline:RangeVisibility";
		internal const string SNType = "sparkline:Type";
		internal const string SNValue = "sparkline:Value";

		#endregion

		/// <summary>
		/// Line width and maximum column width pass through NormalizeLengthExpression. Marker
		/// visibility becomes a boolean with a DefaultValues3 fallback. All other values are
		/// assigned as given.
		/// </summary>
		[SuppressMessage("Performance", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
		internal static GrapeCity.QuaveRen.Rdl.Json.Design.Sparkline ToSparkline(PageReportModel.CustomReportItem reportItem)
		{
			var sparkline = new GrapeCity.QuaveRen.Rdl.Json.Design.Sparkline();

			ReportConverter2.ConvertReportItem(sparkline, reportItem);

			reportItem
				.CustomProperties
					.SetIfNotNull(SNChartStyleGradientStyle, value => sparkline.GradientStyle = value)
					.SetIfNotNull(SNChartStyleFillColor, value => sparkline.FillColor = value)
					.SetIfNotNull(SNChartStyleGradientEndColor, value => sparkline.GradientEndColor = value)
					.SetIfNotNull(SNChartStyleLineColor, value => sparkline.LineColor = value)
					.SetIfNotNull(SNChartStyleLineWidth, value => sparkline.LineWidth = value.NormalizeLengthExpression())
					.SetIfNotNull(SNMarkerColor, value => sparkline.MarkerColor = value)
					.SetIfNotNull(SNMarkerVisibility, value => sparkline.MarkerVisibility = value.ToBoolean(DefaultValues3.SparklineMarkerVisibility))
					.SetIfNotNull(SNMaximumColumnWidth, value => sparkline.MaximumColumnWidth = value.NormalizeLengthExpression())
					.SetIfNotNull(SNRangeGradientStyle, value => sparkline.RangeGradientStyle = value)
					.SetIfNotNull(SNRangeGradientEndColor, value => sparkline.RangeGradientEndColor = value)
					.SetIfNotNull(SNRangeFillColor, value => sparkline.RangeFillColor = value)
					.SetIfNotNull(SNRangeLowerBound, value => sparkline.RangeLowerBound = value)
					.SetIfNotNull(SNRangeUpperBound, value => sparkline.RangeUpperBound = value)
					.SetIfNotNull(SNRangeVisibility, value => sparkline.RangeVisibility = value)
					.SetIfNotNull(SNType, value => sparkline.SparklineType = value);

			// Only the first row grouping is read, and any further groupings are ignored. With no
			// groupings, SeriesValue, Group and SortExpressions keep their initial values, and the
			// count check keeps index 0 from being read on an empty list.
			if (reportItem.CustomData.DataRowGroupings.Count > 0)
			{
				var grouping = reportItem.CustomData.DataRowGroupings[0];
				// The lookup can return null when the grouping has no value key, so Value is read
				// only after the check.
				var prop = grouping.CustomProperties[SNValue];
				if (prop != null)
					sparkline.SeriesValue = prop.Value;
				sparkline.Group = ReportConverter2.ConvertGrouping(grouping.Grouping);
				sparkline.SortExpressions = ReportConverter2.ConvertSorting(grouping.Sorting);
			}

			sparkline.DataSetName = reportItem.CustomData.DataSetName;
			// A null parameter list is replaced by an empty sequence, so AddRange still receives a
			// sequence.
			sparkline.DataSetParameters.AddRange(reportItem.CustomData.DataSetParameters ?? Enumerable.Empty<PageReportModel.Parameter>());
			sparkline.Filters = ReportConverter2.ConvertFilters(reportItem.CustomData.Filters);

			return sparkline;
		}

		[SuppressMessage("Performance", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
		internal static PageReportModel.CustomReportItem ToCustomReportItem(GrapeCity.QuaveRen.Rdl.Json.Design.Sparkline sparkline)
		{
			// Custom data and one empty grouping are created first, so DataRowGroupings[0] exists
			// when the series value, grouping and sorting are written below.
			var customReportItem = new PageReportModel.CustomReportItem { CustomData = new PageReportModel.CustomData() };

			customReportItem.CustomData.DataRowGroupings.Add(new PageReportModel.DataGrouping());

			ReportConverter2.ConvertReportItem(customReportItem, sparkline);

			// This is assigned after ConvertReportItem, so it overwrites any Type set there.
			customReportItem.Type = ReportConverter2.GetCustomReportItemRomType(sparkline.Type);

			var customProperties = new PageReportModel.CustomPropertyDefinitionCollection()
					.AddIfNotNullOrEmpty(SNChartStyleGradientStyle, sparkline.GradientStyle)
					.AddIfNotNullOrEmpty(SNChartStyleFillColor, sparkline.FillColor)
					.AddIfNotNullOrEmpty(SNChartStyleGradientEndColor, sparkline.GradientEndColor)
					.AddIfNotNullOrEmpty(SNChartStyleLineColor, sparkline.LineColor)
					.AddIfNotNullOrEmpty(SNChartStyleLineWidth, sparkline.LineWidth)
					.AddIfNotNullOrEmpty(SNMarkerColor, sparkline.MarkerColor)
					.AddIfNotNullOrEmpty(SNMarkerVisibility, sparkline.MarkerVisibility.ToString())
					.AddIfNotNullOrEmpty(SNMaximumColumnWidth, sparkline.MaximumColumnWidth)
					.AddIfNotNullOrEmpty(SNRangeGradientStyle, sparkline.RangeGradientStyle)
					.AddIfNotNullOrEmpty(SNRangeGradientEndColor, sparkline.RangeGradientEndColor)
					.AddIfNotNullOrEmpty(SNRangeFillColor, sparkline.RangeFillColor)
					.AddIfNotNullOrEmpty(SNRangeLowerBound, sparkline.RangeLowerBound)
					.AddIfNotNullOrEmpty(SNRangeUpperBound, sparkline.RangeUpperBound)
					.AddIfNotNullOrEmpty(SNRangeVisibility, sparkline.RangeVisibility)
					.AddIfNotNullOrEmpty(SNType, sparkline.SparklineType);

			customReportItem.CustomProperties.AddRange(customProperties);

			var dataGrouping = customReportItem.CustomData.DataRowGroupings[0];
			// Keeps the grouping's value key in step with SeriesValue. An empty SeriesValue
			// removes an existing key, a missing key is created, and an existing key is
			// overwritten.
			var seriesValueProperty = dataGrouping.CustomProperties[SNValue];
			if (sparkline.SeriesValue.IsNullOrEmpty())
			{
				if (seriesValueProperty != null)
					customReportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(seriesValueProperty);
			}
			else if (seriesValueProperty == null)
			{
				seriesValueProperty = new PageReportModel.CustomPropertyDefinition(SNValue, sparkline.SeriesValue);
				dataGrouping.CustomProperties.Add(seriesValueProperty);
			}
			else
				seriesValueProperty.Value = sparkline.SeriesValue;

			customReportItem.CustomData.DataSetName = sparkline.DataSetName;
			customReportItem.CustomData.DataSetParameters.AddRange(sparkline.DataSetParameters ?? Enumerable.Empty<PageReportModel.Parameter>());
			// Null filters become an empty array before conversion, matching the null handling for
			// parameters.
			customReportItem.CustomData.Filters.AddRange(ReportConverter2.ConvertFilters(sparkline.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[0]));

			// Grouping and sorting go onto the same first grouping that holds the series value,
			// which is where ToSparkline reads them back.
			dataGrouping.Grouping = ReportConverter2.ConvertGrouping(sparkline.Group);
			dataGrouping.Sorting.AddRange(ReportConverter2.ConvertSorting((IEnumerable<GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression>)sparkline.SortExpressions));

			return customReportItem;
		}
	}
}
