/*
 * Builds the data-engine tablix definition from a page-report tablix. Build first swaps in a
 * tablix carrying toggle totals, then collects tablix-level fields and the corner's items. It
 * creates one context per row and column member, nested along the member tree. Each body cell gets
 * a context by pairing body rows with row leaf members and cells with column leaf members. It then
 * registers interactivity for member headers, cells and the corner, resolves member toggles, and
 * returns the tablix with filters, member trees, content, rows and sort. The member and cell
 * dictionaries are shared across these steps, so contexts must exist before Member, Cell or any
 * registration uses them.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using DataDefinitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		static partial class Tablix
		{
			public static DataDefinitions.Region Build(Context ctx, PageReportModel.Tablix? originalTablix)
			{
				// Everything below works on the returned tablix, not on the one passed in.
				originalTablix = GetTablixWithToggleTotals(ctx.ReportStore, originalTablix, ctx.Report);

				var tablix = originalTablix;

				var header = Deduplicator.Uniq(Concat(
						Fields(tablix),
						Fields(tablix.NoRows),
						Fields(tablix.ActionInfo),
						Fields(tablix.PageName),
						Fields(tablix.PageBreak),
						CustomPropsFields(tablix.CustomProperties)
				));

				var cornerItems = CollectItems(tablix.TablixCorner).ToArray();
				ctx.RegisterTablixTextBoxes(cornerItems.OfType<TextBox>().ToArray());
				// Corner content reuses the header fields and adds the corner items' own fields,
				// deduplicated together.
				var content = new DataDefinitions.Content(Deduplicator.Uniq(Concat(header, Fields(cornerItems))), Regions(ctx, cornerItems).ToArray());

				var rowCtxs = CreateMembersContexts(ctx, tablix.TablixRowHierarchy);
				var colCtxs = CreateMembersContexts(ctx, tablix.TablixColumnHierarchy);
				// Cell contexts are derived from both member maps, so they must be built after
				// them.
				var cellCtxs = CreateCellsContexts(ctx, rowCtxs, colCtxs, tablix);

				// The hierarchy hasn't header item when there is only Corner item(rows or columns hierarchy)
				// and corner don't process during regions creation stage, then interactivity unavailable.
				//
				// For the reason that the internal resolver outputs interactivity only for
				// regions with text boxes in instance tree and textboxes(from corner too)
				// only processed by ctx
				RegisterMembersInteractivity(tablix.TablixRowHierarchy.TablixMembers, rowCtxs);
				RegisterMembersInteractivity(tablix.TablixColumnHierarchy.TablixMembers, colCtxs);

				// Every body cell must have an entry in cellCtxs; the dictionary indexer throws
				// for a missing one.
				var rows = tablix.TablixBody.TablixRows.Select(row => new DataDefinitions.TablixRow(
						row.TablixCells.Select(cell => Cell(cellCtxs[cell], cell))
						)).ToArray();

				var rs =
						tablix.TablixRowHierarchy.TablixMembers
								.Select(m => Member(m, rowCtxs))
								.ToList();
				var cols =
						tablix.TablixColumnHierarchy.TablixMembers
								.Select(m => Member(m, colCtxs))
								.ToList();

				// register cells interactivities
				foreach (var cell in tablix.TablixBody.TablixRows.SelectMany(row => row.TablixCells))
				{
					// register cell toggles, register textboxes expressions
					cellCtxs[cell].RegisterToggles(CollectItems(cell).ToArray());
				}

				// save corner data and interactivity
				ctx.RegisterToggles(cornerItems);

				// Walks every row and column member, nested ones included, because both maps were
				// filled recursively; the loop variable covers row members too.
				foreach (var col in rowCtxs.Concat(colCtxs))
				{
					var member = col.Key;
					var mctx = col.Value;
					var tHeader = member.TablixHeader?.CellContents?.ReportItem;

					// When a member is toggled by a text box of its own context and its grouping
					// has an empty Parent, the model's ToggleItem is cleared before the toggle is
					// resolved.
					if (!string.IsNullOrEmpty(member.Visibility.ToggleItem) &&
							mctx.TextBoxes.Exists(textBox => textBox.Name == member.Visibility.ToggleItem) &&
							member.Grouping != null && member.Grouping.Parent.IsEmptyString)
					{
						member.Visibility.ToggleItem = "";
					}

					mctx.ResolveToggle(member, member.Visibility);

					// The header item is registered in an unnamed child context of the member's
					// context.
					if (tHeader != null)
						mctx.MakeChildContext("").RegisterToggles(tHeader);
				}

				return new DataDefinitions.Tablix(
					tablix.Name,
					Filters(tablix.Filters),
					cols,
					rs,
					content,
					rows,
					Sort(tablix.Sorting));
			}

			private static void RegisterMembersInteractivity(
				IEnumerable<PageReportModel.TablixMember> members,
				Dictionary<PageReportModel.TablixMember, Context?> ctxs)
			{
				// Extra-total members are skipped together with their nested members, since the
				// recursion sits inside the loop.
				foreach (var member in members.Where(m => !m.IsExtraTotal))
				{
					var header = member.TablixHeader?.CellContents?.ReportItem;
					// Members without a header or with a null context register nothing, but their
					// children are still visited.
					if (header != null &&
							ctxs[member] is { } mctx)
					{
						// Headers of recursive, self-toggled members get toggle and sort
						// registration; all others only register as tablix text boxes.
						if (member.IsRecurciveHierarchy() &&
								member.IsSelfToggled())
						{
							mctx.RegisterToggleAndSort(header);
						}
						else
						{
							mctx.RegisterTablixTextBoxes(new[] { header }.OfType<TextBox>().ToArray());
						}
					}

					RegisterMembersInteractivity(member.TablixMembers, ctxs);
				}
			}

			private static IDictionary<TablixCell, Context?> CreateCellsContexts(
				Context rootCtx,
				Dictionary<TablixMember, Context?> rowCtxs,
				Dictionary<TablixMember, Context?> colCtxs,
				PageReportModel.Tablix tablix)
			{
				// Leaf members are those with no child members, kept in the order Flatten yields;
				// cell i of each row is paired with column leaf i.
				var colLeafs = tablix.TablixColumnHierarchy
						.TablixMembers
						.Flatten(x => x.TablixMembers)
						.Where(x => x.TablixMembers.Count == 0)
						.ToArray();
				var rowLeafs = tablix.TablixRowHierarchy
						.TablixMembers
						.Flatten(x => x.TablixMembers)
						.Where(x => x.TablixMembers.Count == 0)
						.ToArray();

				IEnumerable<KeyValuePair<TablixCell, Context?>> GetRowCellContexts(TablixRow row, TablixMember rowMember)
				{
					Context? rowMemberCtx;
					if (rowMember.TablixMembers.Count == 0 && rowMember.Grouping?.Parent.IsEmptyString == true)
					{
						// relax toggle link
						// totals on mutual axis shouldn't be unintentionally toggled by row events
						rowMemberCtx = rootCtx;
					}
					else
					{
						rowMemberCtx = rowCtxs[rowMember];
					}

					// Zip stops at the shorter sequence; with 3 cells and 2 column leaves, the
					// third cell gets no entry.
					return row.TablixCells.Zip(colLeafs, (cell, colMember) =>
						new KeyValuePair<TablixCell, Context?>(
							cell,
							colCtxs[colMember]?.CombineWith(rowMemberCtx)));
				}

				// Body row i is paired with row leaf i, and the per-row pairs are merged into one
				// map; a cell reached twice would make ToDictionary throw.
				return tablix.TablixBody.TablixRows
						.ZipEx(rowLeafs, GetRowCellContexts)
						.SelectMany(x => x)
						.ToDictionary(x => x.Key, x => x.Value);
			}

			private static Dictionary<TablixMember, Context?> CreateMembersContexts(
					Context ctx,
					TablixHierarchy? tablix)
			{
				var ctxs = new Dictionary<TablixMember, Context?>();
				CreateContexts(ctx, tablix.TablixMembers, ctxs);
				return ctxs;
			}

			private static void CreateContexts(
					Context parentCtx,
					IEnumerable<TablixMember> tablixMembers,
					IDictionary<TablixMember, Context?> ctxs)
			{
				foreach (var member in tablixMembers)
				{
					// Each context is a child of its parent member's context, so nested groupings
					// chain; a member seen twice makes Add throw.
					var ctx = parentCtx.MakeChildContext(member.Grouping);
					ctxs.Add(member, ctx);
					CreateContexts(ctx, member.TablixMembers, ctxs);
				}
			}

			private static DataDefinitions.Content Cell(Context? ctx, TablixCell cell)
			{
				var items = CollectItems(cell).ToArray();
				if (cell.CellContents?.ReportItem == null)
				{
					// A cell without a report item yields empty content even when it has a
					// context.
					return DataDefinitions.Content.Empty;
				}

				// The context may be null here; it is passed to Regions unchanged.
				return new DataDefinitions.Content(Fields(items), Regions(ctx, items).ToArray());
			}
		}
	}
}
