/*
 * Turns an in-memory page report model into a data engine report definition. Build registers the
 * report under a new name, gathers the items of the page header, footer and body, collects their
 * fields and walks the region items recursively. Regions checks whether an item binds to a data
 * set other than the current one. RegionsInternal then hands the item to a builder chosen by its
 * type, and BuildList and MakeSubreportRegion recurse back into Regions. Build finishes by
 * wrapping the data set references gathered on the context into data set regions, and adds a
 * region for each data set that no region referenced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.ComponentModel;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using ChartEnums = GrapeCity.DataVisualization.Chart.Enums;
using Region = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using Parameter = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Parameter;
using Report = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report;
using DataSet = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.DataSet;
using Filter = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Filter;
using Group = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Group;
using Sort = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Sort;
using SortDirection = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.SortDirection;
using Subreport = GrapeCity.QuaveRen.PageReportModel.Subreport;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	/// <summary>
	///   Used to parse the in-memory definition of an RDL report into a data engine
	///   report definition.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static partial class ReportBuilder
	{
		private static readonly Filter[] NoFilters;
		private static readonly Group NoGroup;
		private static readonly Sort[] NoSort;
		private static readonly ExpressionInfo LevelExpr;
		private static readonly ExpressionInfo RowNumberExpr;

		/// <summary>
		/// Keeps only the custom palette colors that are expressions, copied into a list so the
		/// filter runs once.
		/// </summary>
		private static IEnumerable<ExpressionInfo> Exprs(CustomPaletteColorsCollection chartCustomPaletteColors)
        {
            return chartCustomPaletteColors.Cast<ExpressionInfo>().Where(expressionInfo => expressionInfo.IsExpression).ToList();
        }

		/// <summary>
		/// handleEmptyGroups is passed to the top-level regions only; regions nested in a list
		/// always get true.
		/// </summary>
		public static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report Build(Context ctx, GrapeCity.QuaveRen.PageReportModel.Report root, bool handleEmptyGroups = true)
		{
			// The report is registered under a new name, and the context keeps that name as its
			// internal name before any region is built.
			var reportName = ctx.ReportStore.GetNextReportName();
			ctx.ReportStore.Register(reportName, ctx.Report);
			ctx.ReportInternalName = reportName;
			var reportItems = Containers(root.PageHeader, root.PageFooter, root.Body)
				.SelectMany(x => x.ReportItems).ToArray();
			// Fields of the report itself and of every header, footer and body item, with
			// duplicates removed by Uniq.
			var fields = Concat(
				Fields(root),
				Fields(reportItems)).Uniq().ToArray();
			// Toggles and sorts are registered on the context before the region walk below uses
			// it.
			ctx.RegisterToggleAndSort(reportItems);
			var regions = Regions(ctx, reportItems.Where(IsRegion), true, handleEmptyGroups);
			// Regions is lazy, so the whole region walk runs here when the HashSet enumerates it.
			// It therefore finishes before DataSetRefs is read on the next line. The comparer
			// makes the same region appear once even if it is yielded more than once.
			var uniqueRegions = new HashSet<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region>(regions, new GrapeCity.QuaveRen.Rendering.Tools.ObjectRefComparer<GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region>());
			var dataSets = ctx.DataSetRefs.Select(MakeRegion).ToArray();

			var serverRegions = root.DataSets.Where(CreateServerDataset).Select(MakeServerRegion);
			return new Report(
				reportName,
				new Content(fields, Concat(dataSets, uniqueRegions, serverRegions)));

			// A data set that regions asked for, holding those regions.
			Region MakeRegion(KeyValuePair<string, IList<Region>> dataSetRef)
			{
				// Names match case-insensitively; First throws InvalidOperationException if the
				// referenced data set is not in the report.
				var dataSet = root.DataSets.First(t => string.Equals(t.Name, dataSetRef.Key, StringComparison.InvariantCultureIgnoreCase));
				// The empty parameter array means each query parameter keeps its own value in
				// MakeDataSet.
				return MakeDataSet(dataSet, GetServerDataset(dataSet, ctx.ResourceLocator), new Parameter[0], new Content(null, dataSetRef.Value));
			}

			// Data sets that no region asked for still get a region of their own.
			bool CreateServerDataset(IDataSet dataSet) => !ctx.DataSetRefs.ContainsKey(dataSet.Name);

			// No content is passed, so this data set region holds no child regions.
			Region MakeServerRegion(IDataSet dataSet) => MakeDataSet(dataSet, GetServerDataset(dataSet, ctx.ResourceLocator), new Parameter[0]);
		}

		/// <summary>
		/// Returns null unless the data set names a shared data set and resolving it succeeds; an
		/// InvalidOperationException from the resolver also yields null.
		/// </summary>
		private static IDataSet GetServerDataset(IDataSet dataSet, ResourceLocator resourceLocator)
		{
			IDataSet serverDataSet = null;
			try
			{
				if (dataSet.SharedDataSet != null)
				{
					serverDataSet = SharedDataSetResolver.ResolveSharedDataSet(dataSet, resourceLocator);
				}
			}
			catch (InvalidOperationException)
			{
			}

			return serverDataSet;
		}

		private static Region MakeDataSet(IDataSet ds,
			IDataSet serverds,
			Parameter[] parameters,
			Content content = null)
		{
			var fields = ds.Fields.Select(x => x.Name).ToArray();
			// With a resolved shared data set, its filters follow the local ones, and both lists
			// apply.
			var filters = ((serverds == null ? ds.Filters : Concat(ds.Filters, serverds.Filters))).ToArray();
			// qParams is null when the query has no parameter collection. A parameter the region
			// passes under a query parameter's name gives that parameter's value.
			var qParams = ds.Query.QueryParameters?.Cast<QueryParameter>()
				.Select(param => parameters?.FirstOrDefault(p => p.Name == param.Name) ?? new Parameter(param.Name, param.Value));
			return new DataSet(ds.Name, Filters(filters), content, fields, qParams);
		}

		/// <summary>
		/// A custom report item counts as a region only when it carries custom data; other item
		/// types never do.
		/// </summary>
		private static bool IsRegion(ReportItem item)
		{
			switch (item)
			{
				case DataRegion _:
				case PageReportModel.Map _:
				case Subreport _:
				case PageReportModel.CustomReportItem customReportItem
					when customReportItem.CustomData != null:
					return true;
				default:
					return false;
			}
		}

		private static IEnumerable<Region> Regions(
			Context ctx,
			IEnumerable<ReportItem> items,
			bool topLevel = false,
			bool handleEmptyGroups = true)
		{
			return items.SelectMany(item => Regions(ctx, item, topLevel, handleEmptyGroups));
		}

		/// <summary>
		/// Null items yield nothing. An item bound to a data set other than ctx.CurrentDataSet is
		/// wrapped in its own data set region, but only when some data set is already current, as
		/// inside a list. For example, a table on "Orders" inside a list on "Customers" has current
		/// "Customers" and name "Orders". Its regions are built with topLevel false and then
		/// wrapped in an "Orders" data set region that receives the table's data set parameters.
		/// </summary>
		private static IEnumerable<Region> Regions(Context ctx,
			ReportItem reportItem,
			bool topLevel = false,
			bool handleEmptyGroups = true)
		{
			switch (reportItem)
			{
				case null:
					return Enumerable.Empty<Region>();
				default:
					{
						var dataSetName = GetDataSetName(reportItem);

						if (!string.IsNullOrEmpty(dataSetName)
							&& ctx.CurrentDataSet != dataSetName)
						{
							if (!string.IsNullOrEmpty(ctx.CurrentDataSet))
							{
								// The lookup uses ctx.Report, which in a subreport's child context
								// may not be the root report.
								var dataSet = ctx.Report.DataSets.FirstOrDefault(t => string.Equals(t.Name, dataSetName, StringComparison.InvariantCultureIgnoreCase));
								if (dataSet == null)
								{
									throw DataBuilderException.DataSetNotFound(dataSetName);
								}

								var dataSetParameters = GetDataSetParameters(reportItem)
									.Select(p => new Enterprise.Data.DataEngine.DataDefinitions.Parameter(p.Name, p.Value))
									.ToArray();

								var serverDataSet = GetServerDataset(dataSet, ctx.ResourceLocator);
								// topLevel is false here, so BuildDataRegion does not request a
								// data set again for a region that this wrapper already places
								// inside one.
								var regionsToDump = RegionsInternal(ctx, reportItem, false, true)
									.ToArray();
								var content = new Content(null, regionsToDump);
								var region = MakeDataSet(dataSet, serverDataSet, dataSetParameters, content);

								return new[] { region };
							}

							return RegionsInternal(ctx, reportItem, topLevel, handleEmptyGroups);
						}

						return RegionsInternal(ctx, reportItem, topLevel, handleEmptyGroups);
					}
			}
		}

		private static IEnumerable<Region> RegionsInternal(Context ctx,
			ReportItem reportItem,
			bool topLevel,
			bool handleEmptyGroups)
		{
			// Dispatches by item type. Unknown types yield nothing, and null results from the
			// builders are dropped.
			return ((IReportComponent)reportItem).Match<IReportComponent, IEnumerable<Region>>()
				.When<DataRegion>(x => new[] { BuildDataRegion(ctx, x, topLevel, handleEmptyGroups) })
				.When<PageReportModel.Map>(x => Map.Build(ctx, x, topLevel))
				.When<Subreport>(x => MakeSubreportRegion(ctx, x, topLevel))
				.When<PageReportModel.CustomReportItem>(x => new[] { CustomReportItem.Build(ctx, x, topLevel) })
				.Otherwise(_ => Enumerable.Empty<Region>())
				.Result.Where(r => r != null);
		}

		/// <summary>
		/// Returns null for other item types, but Regions calls it only after GetDataSetName gave a
		/// non-empty name, which happens only for data regions and custom report items.
		/// </summary>
		private static IEnumerable<PageReportModel.Parameter> GetDataSetParameters(IReportComponent component)
		{
			return component.Match<IReportComponent, IEnumerable<PageReportModel.Parameter>>()
				.When<DataRegion>(x => x.DataSetParameters)
				.When<PageReportModel.CustomReportItem>(x => x.CustomData != null ? x.CustomData.DataSetParameters : Enumerable.Empty<PageReportModel.Parameter>())
				.Otherwise(_ => null).Result;
		}

		/// <summary>
		/// Null for every other item type, so those items are never wrapped in a data set region.
		/// </summary>
		private static string GetDataSetName(IReportComponent component)
		{
			return component.Match<IReportComponent, string>()
				.When<DataRegion>(x => x.DataSetName)
				.When<PageReportModel.CustomReportItem>(x => x.CustomData?.DataSetName)
				.Otherwise(_ => null).Result;
		}

		/// <summary>
		/// The region is built in a child context, so the CurrentDataSet change made here stays
		/// inside that context.
		/// </summary>
		private static Region BuildDataRegion(Context parent,
			DataRegion item,
			bool topLevel,
			bool handleEmptyGroups)
		{
			var ctx = parent.MakeChildContext(item);
			{
				// A region without its own data set name stays on the data set current in the
				// child context.
				if (item.DataSetName != null)
				{
					ctx.CurrentDataSet = item.DataSetName;
				}
				else
				{
					ctx.CurrentDataSet = ctx.CurrentDataSet;
				}

				var region = item.Match<DataRegion, Region>()
					.When<PageReportModel.List>(x => BuildList(ctx, x, handleEmptyGroups))
					.When<PageReportModel.Table>(x => Table.Build(ctx, x))
					.When<PageReportModel.Tablix>(x => Tablix.Build(ctx, x))
					.When<PageReportModel.Matrix>(x => Matrix.Build(ctx, x))
					.When<PageReportModel.Chart>(x => Chart.Build(ctx, x))
					.When<PageReportModel.DV.Chart>(x => DVChart.Build(ctx, x))
					.When<PageReportModel.FixedPage>(x => FixedPage.Build(ctx, x, handleEmptyGroups))
					.Result;
				// Only top-level regions request their data set; nested ones on another data set
				// are wrapped by Regions instead.
				if (topLevel)
				{
					ctx.RequestDataSet(region, item.DataSetName, item);
				}

				return region;
			}
		}

		/// <summary>
		/// As an iterator it resolves the subreport only when enumerated. It yields a single region
		/// named after the subreport, holding the regions found in the subreport's header, footer
		/// and body.
		/// </summary>
		private static IEnumerable<Region> MakeSubreportRegion(Context parent,
			Subreport subreport,
			bool topLevel)
		{
			var report = parent.ResolveReport(subreport);
			var ctx = parent.MakeChildContext(subreport, report);

			var reportItems = Containers(report.PageHeader, report.PageFooter, report.Body).SelectMany(x => x.ReportItems).ToArray();
			ctx.RegisterToggleAndSort(reportItems);
			// topLevel passes through, so the regions of a top-level subreport request data sets
			// the same way top-level regions do.
			var regions = Regions(ctx, reportItems.Where(IsRegion), topLevel);
			yield return new SimpleRegion(subreport.Name, null, new Content(null, regions.ToArray()));
		}

		/// <summary>
		/// The list's own fields go in its outer content. Group expressions, item fields, sort
		/// fields and a hidden-expression go in the group content together with the nested regions.
		/// </summary>
		private static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List BuildList(Context ctx, PageReportModel.List list, bool handleEmptyGroups)
		{
			var fields = Fields(list).Uniq();
			var items = GetScopeItems(list.ReportItems).ToArray();
			// The list's child context is scoped to its grouping, so toggles and sorts inside it
			// resolve against the group.
			var listCtx = ctx.MakeChildContext(list.Grouping);
			listCtx.RegisterToggleAndSort(items);
			var sortFields = listCtx.GetSortFields(list.Grouping);
			// A constant Hidden value needs no data, so it is included only when it is an
			// expression.
			var visibilityExpressions = list.Visibility.Hidden.IsExpression ? new[] { list.Visibility.Hidden } : new ExpressionInfo[0];
			var groupFields = Concat(GroupFields(list.Grouping), Fields(items), sortFields, visibilityExpressions).Uniq();
			// Nested regions always handle empty groups, whatever value this list received.
			var regions = Regions(listCtx, items.Where(IsRegion), handleEmptyGroups: true);
			return new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List(list.Name, new Content(fields, null), Filters(list.Filters),
				Group(list.Grouping), Sort(list.Sorting), new Content(groupFields, regions.ToArray()), handleEmptyGroups);
		}

		/// <summary>
		/// A null grouping gives a null group, and a missing name becomes an empty string.
		/// </summary>
		private static Group Group(Grouping g)
		{
			if (g == null)
			{
				return null;
			}

			return new Group(g.Name ?? string.Empty, g.GroupExpressions.ToArray(), Filters(g.Filters), g.Parent);
		}

		/// <summary>
		/// A null sort collection gives an empty array.
		/// </summary>
		private static Sort[] Sort(IEnumerable<SortBy> sorting)
		{
			return (sorting ?? Enumerable.Empty<SortBy>())
				.Select(s => new Sort(s.SortExpression, MapDirection(s.Direction))).ToArray();
		}

		/// <summary>
		/// A null filter collection gives an empty array, and each filter's values are copied into
		/// an array.
		/// </summary>
		private static Filter[] Filters(IEnumerable<PageReportModel.Filter> filters)
		{
			return
				(filters ?? Enumerable.Empty<PageReportModel.Filter>())
				.Select(f => new { f, vals = f.FilterValues.ToArray() })
				.Select(b => new Filter(b.f.FilterExpression, MapOp(b.f.Operator), b.vals)).ToArray();
		}

		/// <summary>
		/// Any direction other than ascending or descending throws ArgumentOutOfRangeException.
		/// </summary>
		private static SortDirection MapDirection(SortByDirection dir)
		{
			switch (dir)
			{
				case SortByDirection.Ascending:
					return SortDirection.Ascending;
				case SortByDirection.Descending:
					return SortDirection.Descending;
				default:
					throw new ArgumentOutOfRangeException("dir");
			}
		}
	}
}
