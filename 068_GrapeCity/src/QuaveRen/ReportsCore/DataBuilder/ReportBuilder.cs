/*
 * Turns a page report model into a data engine report definition. Build registers the report under
 * a fresh internal name and collects fields from the page header, page footer and body. It then
 * walks the report items recursively, mapping each data region, map, subreport or custom item to a
 * data engine region. A Context carries the current dataset name down the tree, so a nested item
 * naming a different dataset gets wrapped in its own DataSet region with its dataset parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using Region = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static partial class ReportBuilder
	{
		static readonly GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Filter[] NoFilters;
		static readonly GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Group NoGroup;
		static readonly GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Sort[] NoSort;
		static readonly ExpressionInfo LevelExpr;
		static readonly ExpressionInfo RowNumberExpr;

		/// <summary>
		/// Keeps only palette colours that are expressions, materialized into a list; Cast throws
		/// if an element is not an ExpressionInfo.
		/// </summary>
		static IEnumerable<ExpressionInfo> Exprs(CustomPaletteColorsCollection chartCustomPaletteColors) =>
			chartCustomPaletteColors.Cast<ExpressionInfo>().Where(expressionInfo => expressionInfo.IsExpression).ToList();

		/// <summary>
		/// Regions are placed in a HashSet before ctx.DataSetRefs is read, which forces the lazy
		/// region walk to run first; top-level data regions call RequestDataSet during that walk.
		/// The reference comparer drops only the same region instance seen twice, not equal-looking
		/// ones.
		/// </summary>
		public static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report Build(Context ctx, GrapeCity.QuaveRen.PageReportModel.Report root, bool handleEmptyGroups = true)
		{
			var self = new BuildState
			{
				ctx = ctx,
				root = root
			};
			var reportName = self.ctx.ReportStore.GetNextReportName();
			self.ctx.ReportStore.Register(reportName, self.ctx.Report);
			self.ctx.ReportInternalName = reportName;
			var items = Containers(new IRdlContainer[] { self.root.PageHeader, self.root.PageFooter, self.root.Body })
				.SelectMany(container => container.ReportItems).ToArray();
			var srcRef = Deduplicator.Uniq(Concat<ExpressionInfo>(
				Fields(self.root), Fields(items)));
			self.ctx.RegisterToggleAndSort(items);

			var regions = Regions(self.ctx, items.Where(IsRegion), true, handleEmptyGroups);
			self.regions = new HashSet<Region>(regions, new ObjectRefComparer<Region>());
			self.dataSets = self.ctx.DataSetRefs.Select(self.BuildDataSetRegion).ToArray();

			// Root datasets are added as extra regions only when IsUniqueDataSetName accepts them.
			var datasetRegions = self.root.DataSets.Where(self.IsUniqueDataSetName)
				.Select(self.CreateDataSetRegion);
			return new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report(reportName, new Content(srcRef, Concat<Region>(self.dataSets, self.regions, datasetRegions)));
		}

		/// <summary>
		/// Returns null both when the dataset has no shared dataset and when resolving it throws
		/// InvalidOperationException, so callers treat a failed resolution like a plain dataset.
		/// </summary>
		static IDataSet GetServerDataset(IDataSet dataSet, ResourceLocator resourceLocator)
		{
			IDataSet serverDataSet = null;
			try
			{
				if (dataSet.SharedDataSet != null)
				{
					serverDataSet = DsSupport.ResolveSharedDataSet(dataSet, resourceLocator);
				}
			}
			catch (System.InvalidOperationException)
			{
			}
			return serverDataSet;
		}

		/// <summary>
		/// When a server dataset exists, its filters are appended after the report dataset's own
		/// filters. Query parameters stay null when the query has none; otherwise they are resolved
		/// lazily through a DataSetState holding the given parameters.
		/// </summary>
		static Region MakeDataSet(IDataSet ds, IDataSet serverds, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Parameter[] parameters, Content content = null) {
			var state = new DataSetState { parameters = parameters };
			var fields = ds.Fields.Select(f => f.Name).ToArray();
			IEnumerable<GrapeCity.QuaveRen.PageReportModel.Filter> filters = ds.Filters;
			if (serverds != null)
			{
				filters = Concat<GrapeCity.QuaveRen.PageReportModel.Filter>(ds.Filters, serverds.Filters);
			}

			var qp = ds.Query.QueryParameters;
			var queryParams = qp == null ? null : qp.Cast<GrapeCity.QuaveRen.PageReportModel.QueryParameter>()
				.Select(state.ResolveParameter);

			return new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.DataSet(ds.Name, Filters(filters), content, fields, queryParams );
		}

		/// <summary>
		/// A custom item counts as a region only when it carries CustomData.
		/// </summary>
		static bool IsRegion(ReportItem item) => item is DataRegion || item is GrapeCity.QuaveRen.PageReportModel.Map || item is GrapeCity.QuaveRen.PageReportModel.Subreport || (item is GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri && cri.CustomData != null);

		static IEnumerable<Region> Regions(
			Context ctx, 
			IEnumerable<ReportItem> items,
			bool topLevel=false,
			bool handleEmptyGroups = true
		) => items.SelectMany(x => Regions(ctx, x, topLevel, handleEmptyGroups));

		/// <summary>
		/// changeDs is true when the item names no dataset or names the current one. A wrapper is
		/// built only when the item names another dataset and a current dataset is already set. For
		/// example, with current "Orders" and an item naming "Customers", "Customers" is looked up
		/// ignoring case, and the item's regions are wrapped in a DataSet region. At top level no
		/// dataset is current yet, so the item falls through unwrapped.
		/// </summary>
		static IEnumerable<Region> Regions(
			Context ctx,
			ReportItem reportItem,
			bool topLevel = false, 
			bool handleEmptyGroups = true
		)
		{
			if (reportItem == null) return Enumerable.Empty<Region>();
			var newDsName = GetDataSetName(reportItem);
			var changeDs = string.IsNullOrEmpty(newDsName) || ctx.CurrentDataSet == newDsName;
			if (!changeDs && !string.IsNullOrEmpty(ctx.CurrentDataSet))
			{ // we have new dataset
				var ds = ctx.Report.DataSets.FirstOrDefault(t => string.Equals(t.Name, newDsName, StringComparison.InvariantCultureIgnoreCase));
				// A missing dataset fails the whole build rather than being skipped.
				if (ds == null) throw GrapeCity.QuaveRen.Rendering.DataBuilderException.DataSetNotFound(newDsName);
				// A non-empty dataset name only comes from a DataRegion or a custom item with
				// CustomData, so GetDataSetParameters never returns null here.
				var dsParams = GetDataSetParameters(reportItem).Select(p=>new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Parameter(p.Name, p.Value)).ToArray();
				var serverds = GetServerDataset(ds, ctx.ResourceLocator);
				// Nested content is built as non-top-level with empty-group handling on, whatever
				// the caller passed.
				var items = RegionsInternal(ctx, reportItem, false, true).ToArray();
				var content = new Content(null, items);
				var dataregion = MakeDataSet(ds, serverds, dsParams, content);
				return new[] { dataregion };
			}
			else
			{
				return RegionsInternal(ctx, reportItem, topLevel, handleEmptyGroups);
			}
		}

		static IEnumerable<Region> RegionsInternal(
			Context ctx,
			ReportItem reportItem,
			bool topLevel,
			bool handleEmptyGroups
		)
		{ 
			IEnumerable<Region> Impl(Context context, ReportItem item, bool top, bool handleGroups)
			{ 
				switch (item)
				{
					case DataRegion dataRegion:
						return new[] { BuildDataRegion(context, dataRegion, top, handleGroups) };
					case GrapeCity.QuaveRen.PageReportModel.Map map:
						return Map.Build(context, map, top);
					case GrapeCity.QuaveRen.PageReportModel.Subreport subreport:
						return MakeSubreportRegion(context, subreport, top);
					case GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri:
						// Without CustomData the item acts as a plain container: its children go
						// back through Regions, so each child can still switch dataset.
						if (cri.CustomData == null)
						{
							return Regions(context, cri.ReportItems, top);
						}
						else if (cri.Type == "BandedList")
						{
							return new[] { BandedList.Build(context, cri, top) };
						}
						return new[] { CustomReportItem.Build(context, cri, top) };
					default:
						return Enumerable.Empty<Region>();
				}
			}
			// Impl and BuildRegion can yield null for unsupported item types; those nulls are
			// filtered out here.
			return Impl(ctx, reportItem, topLevel, handleEmptyGroups).Where(x => x != null);
		}

		static IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter> GetDataSetParameters(IReportComponent component)
		{
			switch (component)
			{
				case DataRegion dr:
					return dr.DataSetParameters;
				case GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri when cri.CustomData != null:
					return cri.CustomData.DataSetParameters;
				case GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri:
					return Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.Parameter>();
			}
			// Other component types return null, unlike a custom item without data, which returns
			// an empty sequence.
			return null;
		}

		static string GetDataSetName(IReportComponent component)
		{
			switch (component)
			{
				case DataRegion dr:
					return dr.DataSetName;
				case GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri when cri.CustomData == null:
					return null;
				case GrapeCity.QuaveRen.PageReportModel.CustomReportItem cri:
					return cri.CustomData.DataSetName;
			}
			return null;
		}

		/// <summary>
		/// A region with no DataSetName inherits the parent's current dataset. The child context
		/// records it, so nested items compare their dataset against it.
		/// </summary>
		static Region BuildDataRegion(Context parent, DataRegion item, bool topLevel, bool handleEmptyGroups)
		{
			var ctx = parent.MakeChildContext(item);
			var dsName = item.DataSetName;
			if (dsName == null) dsName = ctx.CurrentDataSet;
			ctx.CurrentDataSet = dsName;
			var region = BuildRegion(item, handleEmptyGroups, ctx);
			// The original DataSetName is passed here, not the inherited one, so a region that
			// named no dataset reaches RequestDataSet with null.
			if(topLevel) ctx.RequestDataSet(region, item.DataSetName, item);
			return region;
		}

		static Region BuildRegion(DataRegion item, bool handleEmptyGroups, Context ctx)
		{
			switch (item)
			{
				case GrapeCity.QuaveRen.PageReportModel.List list:
					return BuildList(list, ctx);
				case GrapeCity.QuaveRen.PageReportModel.Table table:
					return Table.Build(ctx, table);
				case GrapeCity.QuaveRen.PageReportModel.Tablix tablix:
					return Tablix.Build(ctx, tablix);
				case GrapeCity.QuaveRen.PageReportModel.Matrix matrix:
					return Matrix.Build(ctx, matrix);
				case GrapeCity.QuaveRen.PageReportModel.Chart chart:
					return Chart.Build(ctx, chart);
				case GrapeCity.QuaveRen.PageReportModel.DV.Chart chart:
					return DVChart.Build(ctx, chart);
				case GrapeCity.QuaveRen.PageReportModel.FixedPage list:
					return FixedPage.Build(ctx, list, handleEmptyGroups);
				// Types not listed give null, which RegionsInternal later removes.
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds a list with two content levels. The outer content holds the list's own
		/// deduplicated fields. The group content holds grouping fields, fields of child items,
		/// sort fields and a Hidden expression, deduplicated together, plus regions nested inside
		/// the list.
		/// </summary>
		static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List BuildList(GrapeCity.QuaveRen.PageReportModel.List list, Context ctx)
		{
			var fields = Deduplicator.Uniq(Fields(list));
			var items = GetScopeItems(list.ReportItems).ToArray();
			// Child items get a context scoped to the list's grouping, so their toggles, sorts and
			// nested regions resolve against it.
			var listCtx = ctx.MakeChildContext(list.Grouping);
			listCtx.RegisterToggleAndSort(items);
			var sortFields = listCtx.GetSortFields(list.Grouping);

			var visiblityExpresssion = new List<ExpressionInfo>();
			// A constant Hidden value needs no data, so only an expression is added to the group
			// fields.
			if (list.Visibility.Hidden.IsExpression)
			{
				visiblityExpresssion.Add(list.Visibility.Hidden);
			}

			var grFields = Deduplicator.Uniq(Concat(
				GroupFields(list.Grouping),
				Fields(items),
				sortFields,
				visiblityExpresssion));

			var regions = Regions(
				listCtx,
				items.Where(IsRegion), handleEmptyGroups: true);

			return new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List(
				list.Name,
				new Content(fields, null),
				Filters(list.Filters),
				Group(list.Grouping),
				Sort(list.Sorting),
				new Content(grFields, regions.ToArray()), false
				);
		}

		/// <summary>
		/// A null grouping yields no group; a null group name becomes an empty string.
		/// </summary>
		static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Group Group(GrapeCity.QuaveRen.PageReportModel.Grouping g) => g == null
			? null : new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Group(g.Name ?? String.Empty, g.GroupExpressions.ToArray(), Filters(g.Filters), g.Parent);
	}
}
