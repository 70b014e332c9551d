/*
 * Converts page-report tablix members into data-engine tablix member definitions, recursing
 * through child members with a per-member context map. For each member it gathers the header's
 * report items, the fields used by grouping, sorting, visibility and those items, and any nested
 * data regions. The CollectItems helpers flatten corner, cell and cell-content items the same way.
 */
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Rendering;
	using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
	using GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
	using GrapeCity.Enterprise.Data.Expressions;
	using Re = GrapeCity.QuaveRen.PageReportModel.ReportItem;
	using Sys = System.Linq.Enumerable;
	using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
	using TablixMember = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember;
	using Enterprise.Data.DataEngine.Extensions;

	public static partial class ReportBuilder
	{
		private static partial class Tablix
		{
			private static TablixMember Member(QuaveRen.PageReportModel.TablixMember member, IDictionary<QuaveRen.PageReportModel.TablixMember, ReportBuilder.Context> ctxs)
			{
				var items = member.TablixHeader.IfNotNull(h => h.CellContents).IfNotNull(c => c.ReportItem);

				var scopedItems = items == null ? Sys.Empty<Re>() : GetScopeItems(items).ToArray();

				// The indexer throws unless every member in the hierarchy, children included, has
				// an entry in ctxs.
				var ctx = ctxs[member];

				var scopedCtx = ctx;

				if (scopedItems.Any()     // has some data
				&& member.Grouping != null // and is grouping
				&& !member.TablixMembers.Any())   // and is leaf node
				{
					// A leaf group with header items gets its own child context that holds its
					// text boxes. The exception is a recursive hierarchy that toggles itself,
					// which keeps the member's context.
					if (!member.IsRecurciveHierarchy() || !member.IsSelfToggled())
					{
						scopedCtx = ctx.MakeChildContext("", null);
						scopedCtx.RegisterTablixTextBoxes(scopedItems.OfType<TextBox>().ToArray());
					}
				}

				var gfields = ctx.GetAllSortFields(member.Grouping)
								.Concat(GetSortFields(member.Sorting)).ToArray();

				// The field lists are joined, with sort fields last, and then deduplicated.
				var cfields = Deduplicator.Uniq(Concat(GroupFields(member.Grouping), Fields(member.Visibility),
								scopedItems.SelectMany(i => MapOrDefault<QuaveRen.PageReportModel.ReportItem, IEnumerable<ExpressionInfo>>(i, Fields)), gfields)).ToArray();

				// With no fields and no items, the shared Content.Empty is used and no regions are
				// built.
				var content = cfields.Length == 0 && !scopedItems.Any()
							? Content.Empty
							: new Content(cfields,
								Regions(scopedCtx, scopedItems.Where(IsRegion), false, true).ToArray()
								);

				return new TablixMember
					(
					Group(member.Grouping),
					Sort(member.Sorting),
					content,
					member.TablixMembers.Select(m => Member(m, ctxs))
					);
			}



			/// <summary>
			/// A null corner yields nothing; otherwise items from every cell of every corner row
			/// are flattened in order.
			/// </summary>
			private static IEnumerable<ReportItem> CollectItems(TablixCorner corner) => corner == null ? Sys.Empty<ReportItem>()
						: corner.Singleton()
							.SelectMany(c => c.TablixCornerRows, (c, r) => new { c, r })
							.SelectMany(a => a.r.TablixCornerCell, (a, cell) => new { a, cell })
							.SelectMany(a => CollectItems(a.cell.CellContents), (a, t) => t);

			private static IEnumerable<ReportItem> CollectItems(TablixCell cell) => cell == null ? Sys.Empty<ReportItem>() : CollectItems(cell.CellContents);

			private static IEnumerable<ReportItem> CollectItems(CellContents contents)
			{
				var reportItem = contents?.ReportItem;

				if (reportItem == null) return Sys.Empty<Re>();

				return GetScopeItems(contents.ReportItem);
			}
			/// <summary>
			/// Null sorting gives an empty array; otherwise there is one expression per SortBy, in
			/// order.
			/// </summary>
			private static ExpressionInfo[] GetSortFields(IEnumerable<SortBy> sorting) =>
				sorting == null ? new ExpressionInfo[0] : sorting.Select(sb => sb.SortExpression).ToArray();
		}

		private class Range<T>
		{
			public T Start { get; set; }
			public T End { get; set; }
		}
	}
}
