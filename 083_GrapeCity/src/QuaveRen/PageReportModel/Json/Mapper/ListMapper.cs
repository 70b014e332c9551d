/*
 * Maps a List data region between its model and design forms. Child items, grouping, sorting,
 * instance names and fixed sizes are copied first. ConvertReportItem and ConvertDataRegion then
 * fill in the shared report item and data region properties.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	internal static class ListMapper
	{
		public static Design.List Convert(List list)
		{
			var result = new Design.List
			{
				ReportItems = (list.ReportItems ?? Enumerable.Empty<ReportItem>()).ToArray(),
				Group = MapHelper.ConvertGrouping(list.Grouping),
				SortExpressions = MapHelper.ConvertSorting(list.Sorting),
				DataInstanceElementOutput = list.DataInstanceElementOutput,
				DataInstanceName = list.DataInstanceName,
				OverflowName = list.OverflowName,
				FixedWidth = list.FixedWidth,
				FixedHeight = list.FixedHeight
			};
			MapHelper.ConvertReportItem(result, list);
			MapHelper.ConvertDataRegion(result, list);
			return result;
		}

		public static List Convert(Design.List list)
		{
			var result = new List()
			{
				Grouping = MapHelper.ConvertGrouping(list.Group),
				DataInstanceElementOutput = list.DataInstanceElementOutput ?? Defaults.DataInstanceElementOutput,
				DataInstanceName = list.DataInstanceName ?? string.Empty,
				OverflowName = list.OverflowName ?? string.Empty,
				FixedWidth = list.FixedWidth == Length.Zero ? (Length)(string)null : list.FixedWidth,
				FixedHeight = list.FixedHeight == Length.Zero ? (Length)(string)null : list.FixedHeight
			};
			// Items and sort expressions are appended to the new List's own collections rather
			// than assigned. A null design item array adds nothing.
			result.ReportItems.AddRange(list.ReportItems ?? Enumerable.Empty<ReportItem>());
			result.Sorting.AddRange(MapHelper.ConvertSorting(list.SortExpressions));

			MapHelper.ConvertReportItem(result, list);
			MapHelper.ConvertDataRegion(result, list);
			return result;
		}
	}
}
