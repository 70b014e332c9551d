/*
 * Translates between the designer's Sparkline object and a generic custom report item. On the
 * item, the sparkline's settings are stored as named custom properties and its data binding is
 * held in CustomData. Reading passes each setting to the Sparkline through SetIfNotNull, using the
 * prefixed names declared below. It then takes the series value, grouping and sorting from the
 * first data row grouping only. Writing builds a fresh item with one data row grouping and emits
 * each setting through AddIfNotNullOrEmpty. The series value is stored as a custom property of
 * that grouping rather than of the item.
 */
namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper.CustomReportItems
{
	using System.Linq;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;

	/// <summary>
	/// Maps the Sparkline report item of the Design namespace
	/// to a custom report item of the report definition
	/// and vice versa.
	/// </summary>
	internal static class SparklineMapper
	{
		/// <summary>
		/// Keys of the item-level custom properties; each name is used both when reading and when
		/// writing, so renaming one changes the stored format in both directions.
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
		/// <summary>
		/// Unlike the other keys, this one is looked up on the first data row grouping, not on the
		/// item itself.
		/// </summary>
		internal const string SeriesValueName = "sparkline:Value";

		internal static Design.Sparkline Convert(CustomReportItem reportItem)
		{
			Design.Sparkline sparkline = new Design.Sparkline();
			// Common report item fields are copied first by the shared MapHelper routine; the
			// sparkline-specific settings follow.
			MapHelper.ConvertReportItem(sparkline, reportItem);
			// Each setting is handed to its setter by name. Line width and maximum column width
			// are normalized as length expressions, and marker visibility is turned into a boolean
			// with Defaults.SparklineMarkerVisibility as the fallback.
			reportItem.CustomProperties.SetIfNotNull(GradientStyleName, ei => sparkline.GradientStyle = ei)
				.SetIfNotNull(FillColorName, ei => sparkline.FillColor = ei)
				.SetIfNotNull(GradientEndColorName, ei => sparkline.GradientEndColor = ei)
				.SetIfNotNull(LineColorName, ei => sparkline.LineColor = ei)
				.SetIfNotNull(LineWidthName, ei => sparkline.LineWidth = ei.NormalizeLengthExpression())
				.SetIfNotNull(MarkerColorName, ei => sparkline.MarkerColor = ei)
				.SetIfNotNull(MarkerVisibilityName, ei => sparkline.MarkerVisibility = ei.ToBoolean(Defaults.SparklineMarkerVisibility))
				.SetIfNotNull(MaximumColumnWidthName, ei => sparkline.MaximumColumnWidth = ei.NormalizeLengthExpression())
				.SetIfNotNull(RangeGradientStyleName, ei => sparkline.RangeGradientStyle = ei)
				.SetIfNotNull(RangeGradientEndColorName, ei => sparkline.RangeGradientEndColor = ei)
				.SetIfNotNull(RangeFillColorName, ei => sparkline.RangeFillColor = ei)
				.SetIfNotNull(RangeLowerBoundName, ei => sparkline.RangeLowerBound = ei)
				.SetIfNotNull(RangeUpperBoundName, ei => sparkline.RangeUpperBound = ei)
				.SetIfNotNull(RangeVisibilityName, ei => sparkline.RangeVisibility = ei)
				.SetIfNotNull(SparklineTypeName, ei => sparkline.SparklineType = ei);

			// Only the first data row grouping is read; with none, the series value, group and
			// sort expressions stay as the new Sparkline left them.
			if (reportItem.CustomData.DataRowGroupings.Count > 0)
			{
				DataGrouping dataRowGrouping = reportItem.CustomData.DataRowGroupings[0];
				// The indexer result is checked for null, so a grouping without a series value
				// entry leaves SeriesValue untouched.
				CustomPropertyDefinition seriesValue = dataRowGrouping.CustomProperties[SeriesValueName];
				if (seriesValue != null)
					sparkline.SeriesValue = seriesValue.Value;
				sparkline.Group = MapHelper.ConvertGrouping(dataRowGrouping.Grouping);
				sparkline.SortExpressions = MapHelper.ConvertSorting(dataRowGrouping.Sorting);
			}

			sparkline.DataSetName = reportItem.CustomData.DataSetName;
			// A null parameter collection is replaced by an empty sequence so AddRange always
			// receives a sequence.
			sparkline.DataSetParameters.AddRange(reportItem.CustomData.DataSetParameters ?? Enumerable.Empty<Parameter>());
			sparkline.Filters = MapHelper.ConvertFilters(reportItem.CustomData.Filters);
			return sparkline;
		}

		internal static CustomReportItem Convert(Design.Sparkline sparkline)
		{
			CustomReportItem customReportItem = new CustomReportItem
			{
				CustomData = new CustomData()
			};
			// One empty data row grouping is added up front so that index 0 exists for the series
			// value, grouping and sorting written further down.
			customReportItem.CustomData.DataRowGroupings.Add(new DataGrouping());
			MapHelper.ConvertReportItem(customReportItem, sparkline);
			// The item's type string is taken from MapHelper based on the designer object's Type.
			customReportItem.Type = MapHelper.GetCustomReportItemRomType(sparkline.Type);
			CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection();
			// Settings are gathered in a separate collection that is then appended to the item.
			// Marker visibility is written as the string form of its value cast to an expression,
			// so it passes the same null-or-empty check as the other entries.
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
				.AddIfNotNullOrEmpty(RangeVisibilityName, sparkline.RangeVisibility)
				.AddIfNotNullOrEmpty(SparklineTypeName, sparkline.SparklineType);
			customReportItem.CustomProperties.AddRange(customProperties);


			DataGrouping dataRowGroup = customReportItem.CustomData.DataRowGroupings[0];
			CustomPropertyDefinition seriesValue = dataRowGroup.CustomProperties[SeriesValueName];
			// Three cases keep at most one series value entry. An empty SeriesValue removes any
			// existing entry; a non-empty one adds a new entry when none exists, and otherwise
			// overwrites the existing entry's value.
			if (sparkline.SeriesValue.IsNullOrEmpty())
			{
				if (seriesValue != null)
					customReportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(seriesValue);
			}
			else if (seriesValue == null)
			{
				seriesValue = new CustomPropertyDefinition(SeriesValueName, sparkline.SeriesValue);
				dataRowGroup.CustomProperties.Add(seriesValue);
			}
			else seriesValue.Value = sparkline.SeriesValue;

			customReportItem.CustomData.DataSetName = sparkline.DataSetName;
			customReportItem.CustomData.DataSetParameters.AddRange(sparkline.DataSetParameters ?? Enumerable.Empty<Parameter>());
			// Null parameters and filters become empty inputs so the AddRange calls always receive
			// a sequence.
			customReportItem.CustomData.Filters.AddRange(MapHelper.ConvertFilters(sparkline.Filters ?? new Design.Filter[] { }));
			// Grouping and sorting go onto the same first data row grouping that the reading
			// direction takes them from.
			dataRowGroup.Grouping = MapHelper.ConvertGrouping(sparkline.Group);
			dataRowGroup.Sorting.AddRange(MapHelper.ConvertSorting(sparkline.SortExpressions));
			return customReportItem;
		}
	}
}
