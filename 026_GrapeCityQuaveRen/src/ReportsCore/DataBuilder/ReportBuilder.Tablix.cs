/*
 * Builds data-engine definitions for report tables and tablixes. A table details section becomes a
 * List, split into content fields (grouping and visibility) and collection fields (row items and
 * sort fields). A tablix first gets a context for each row and column member; each body cell is
 * then given the context of its row and column leaf members. Toggles and sorting are registered on
 * corner, header and cell text boxes, and everything is put into one Tablix definition with corner
 * content, headers, cell rows, filters and sorting.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;
using List = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List;
using TablixMember = GrapeCity.QuaveRen.PageReportModel.TablixMember;
using TablixRow = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	/// <summary>
	/// Report executable fiels builder.
	/// </summary>
	public static partial class ReportBuilder
	{
		private static partial class Table
		{
			/// <summary>
			/// Returns null when the details section is absent; otherwise all work runs in a child
			/// context made from the details grouping.
			/// </summary>
			private static List? TableDetails(Context parent, PageReportModel.Details? details)
			{
				if (details == null)
					return null;

				var ctx = parent.MakeChildContext(details.Grouping);
				var items = RowItems(details.TableRows).ToArray();
				// Items are registered for toggle and sort before any fields are collected, so the
				// sort fields read below can include them.
				ctx.RegisterToggleAndSort(items);
				ctx.ResolveToggle(details, details.Visibility);

				// Uniq removes duplicates, so an expression shared by grouping and visibility
				// appears only once.
				var detailsContentFields = Concat(GroupFields(details.Grouping), Fields(details.Visibility)).Uniq();
				var detailsCollectionFields = Concat(RowFields(ctx, details.TableRows), ctx.GetSortFields()).Uniq();
				// When the grouping names a parent, LevelExpr is also collected alongside the row
				// fields.
				if (!details.Grouping.Parent.IsNullOrEmpty())
					detailsCollectionFields = detailsCollectionFields.Concat(new[] { LevelExpr }).Uniq();

				return new List
				(
					details.Grouping.Name,
					new Content(detailsContentFields, null),
					NoFilters,
					Group(details.Grouping),
					Sort(details.Sorting),
					new Content(detailsCollectionFields, Regions(ctx, items, false))
				);
			}

			/// <summary>
			/// Applies RowItems to the section's rows through MapOrDefault, so a null section gives
			/// that default instead of a sequence.
			/// </summary>
			private static IEnumerable<PageReportModel.ReportItem>? SectionItems(HeaderFooter? c)
				=> c.MapOrDefault(cc => RowItems(cc.TableRows));
			private static IEnumerable<PageReportModel.ReportItem> RowItems(IEnumerable<TableRow> rows)
				=> rows.SelectMany(RowItems);
			/// <summary>
			/// Each cell's report items are expanded through GetScopeItems, so one row can yield
			/// several items per cell.
			/// </summary>
			private static IEnumerable<PageReportModel.ReportItem> RowItems(TableRow row)
				=> row.TableCells.SelectMany(t => GetScopeItems(t.ReportItems));

			/// <summary>
			/// A null header or footer adds no fields.
			/// </summary>
			private static IEnumerable<ExpressionInfo> SectionFields(Context ctx, HeaderFooter? c)
				=> c == null
					? Enumerable.Empty<ExpressionInfo>()
					: RowFields(ctx, c.TableRows);
			/// <summary>
			/// Besides collecting fields, this resolves each row's toggle in the given context, so
			/// every call also changes that context.
			/// </summary>
			private static IEnumerable<ExpressionInfo> RowFields(Context ctx, IEnumerable<TableRow> rows)
			{
				var fields = new List<ExpressionInfo>();
				foreach (var r in rows)
				{
					ctx.ResolveToggle(r, r.Visibility);
					fields.AddRange(Concat(Fields(r.Visibility), Fields(RowItems(r))));
				}
				return fields;
			}

		}

		/// <summary>
		/// Contains logic for building Tablix data fields
		/// </summary>
		private static partial class Tablix
		{
			#region public methods

			/// <summary>
			/// Returns Tablix data field.
			/// </summary>
			/// <param name="ctx">Report builder context, that contains expression parser from report definition object model.</param>
			/// <param name="originalTablix">Tablix definition from report definition model.</param>
			public static Enterprise.Data.DataEngine.DataDefinitions.Region? Build(Context ctx, PageReportModel.Tablix? originalTablix)
			{
				// All later reads use this copy with toggle totals, not originalTablix.
				var tablix = ReportBuilder.GetTablixWithToggleTotals(ctx.ReportStore, originalTablix, ctx.Report);

				var tablixContentFields = Concat(
						Fields(tablix),
						Fields(tablix.NoRows),
						Fields(tablix.ActionInfo),
						Fields(tablix.PageName),
						Fields(tablix.PageBreak),
						CustomPropsFields(tablix.CustomProperties)).Uniq();

				// Materialised because the corner items are enumerated several times below.
				var cornerReportItems = CollectItems(tablix.TablixCorner).ToArray();
				ctx.RegisterTablixTextBoxes(cornerReportItems.OfType<PageReportModel.TextBox>().ToArray());

				var tablixContent = new Content(
						tablixContentFields.Concat(Fields(cornerReportItems)).Uniq(),
						Regions(ctx, cornerReportItems, false).ToArray()
					);

				// Member contexts must exist before CreateCellsContexts, which looks cells up by
				// their leaf members.
				var customRowContextes = CreateMembersContexts(ctx, tablix.TablixRowHierarchy);
				var customColContextes = CreateMembersContexts(ctx, tablix.TablixColumnHierarchy);
				var bodyCtxs = CreateCellsContexts(ctx, customRowContextes, customColContextes, tablix);
				RegisterMembersInteractivity(tablix.TablixRowHierarchy.TablixMembers, customRowContextes);
				RegisterMembersInteractivity(tablix.TablixColumnHierarchy.TablixMembers, customColContextes);

				// cell
				var rows = tablix.TablixBody.TablixRows
					.Select(
						row => new TablixRow(
							cells: row.TablixCells
								.Select(cell =>
									Cell(bodyCtxs[cell], cell)
								)
						)
					)
					.ToArray();
				// Column and row headers are built from the same member contexts that the cells
				// use.
				var rowHeaders = tablix.TablixRowHierarchy.TablixMembers.Select(m => Member(m, customRowContextes)).ToList();
				var colHeaders = tablix.TablixColumnHierarchy.TablixMembers.Select(m => Member(m, customColContextes)).ToList();

				// Each cell's toggles go to the cell's own context, not the root context.
				foreach (var cellProp in tablix.TablixBody.TablixRows.SelectMany(row => row.TablixCells))
					bodyCtxs[cellProp].RegisterToggles(CollectItems(cellProp).ToArray());
				ctx.RegisterToggles(cornerReportItems);

				foreach (var ctxProp in customRowContextes.Concat(customColContextes))
				{
					var member = ctxProp.Key;
					var context = ctxProp.Value;

					var textBox = member.TablixHeader?.CellContents?.ReportItem;
					// The toggle item is cleared only when all three hold: it is set, it names a
					// text box in the member's own context, and the grouping has an empty parent
					// string. ResolveToggle then sees the cleared value.
					if (!string.IsNullOrEmpty(member.Visibility.ToggleItem)
						&& context.TextBoxes.Exists(textBox => textBox.Name == member.Visibility.ToggleItem)
						&& (member.Grouping != null && member.Grouping.Parent.IsEmptyString)
					)
						member.Visibility.ToggleItem = "";

					context.ResolveToggle(member, member.Visibility);
					if (textBox != null)
					{
						// The header text box is registered in a separate unnamed child context.
						var sortingContext = context.MakeChildContext("");
						sortingContext.RegisterToggles(new[] { textBox });
					}
				}

				// The constructor takes column headers before row headers.
				return new Enterprise.Data.DataEngine.DataDefinitions.Tablix(
					tablix.Name,
					Filters(tablix.Filters),
					colHeaders,
					rowHeaders,
					tablixContent,
					rows,
					Sort(tablix.Sorting));
			}

			/// <summary>
			/// Recurses into child members inside the loop, so an extra-total member and its whole
			/// subtree are skipped.
			/// </summary>
			private static void RegisterMembersInteractivity(IEnumerable<TablixMember> members, Dictionary<TablixMember, Context> ctxs)
			{
				foreach (var member in members.Where(m => !m.IsExtraTotal))
				{
					var textBox = member.TablixHeader?.CellContents?.ReportItem;
					if (textBox != null)
					{
						var ctx = ctxs[member];
						if (ctx != null)
						{
							// A self-toggled member of a recursive hierarchy gets full toggle and
							// sort registration; any other member only registers its header text
							// box.
							if (member.IsRecurciveHierarchy() && member.IsSelfToggled())
								ctx.RegisterToggleAndSort(new[] { textBox });
							else
								ctx.RegisterTablixTextBoxes(new[] { textBox }.OfType<PageReportModel.TextBox>().ToArray());
						}
					}
					RegisterMembersInteractivity(member.TablixMembers, ctxs);
				}
			}

			#endregion

			#region private methods


			private static IDictionary<TablixCell, Context> CreateCellsContexts(Context rootCtx,
				Dictionary<TablixMember, Context> rowCtxs,
				Dictionary<TablixMember, Context> colCtxs,
				PageReportModel.Tablix tablix)
			{
				// Leaves are members without children; their flattened order is matched by
				// position with body rows and cells.
				var colLeafs = tablix.TablixColumnHierarchy.TablixMembers.Flatten(x => x.TablixMembers).Where(x => x.TablixMembers.Count == 0).ToArray();
				var rowLeafs = tablix.TablixRowHierarchy.TablixMembers.Flatten(x => x.TablixMembers).Where(x => x.TablixMembers.Count == 0).ToArray();
				// ZipEx pairs each body row with a row leaf and each cell with a column leaf. A
				// cell with both a row and a column context gets the column one; null entries fall
				// back to the row context, then to the root.
				return tablix.TablixBody.TablixRows.ZipEx(rowLeafs, (row, rowPath) => row.TablixCells.ZipEx(colLeafs, (_, colPath) =>
				{
					var ctx = rootCtx;
					ctx = rowCtxs[rowPath] ?? ctx;
					ctx = colCtxs[colPath] ?? ctx;
					return new KeyValuePair<TablixCell, Context>(_, ctx);
				}).ToArray()).SelectMany(x => x).ToDictionary(x => x.Key, x => x.Value);
			}

			/// <summary>
			/// CreateContexts fills the dictionary with one entry per member of the hierarchy.
			/// </summary>
			private static Dictionary<TablixMember, Context> CreateMembersContexts(Context ctx, TablixHierarchy tablix)
			{
				var result = new Dictionary<TablixMember, Context>();
				CreateContexts(ctx, tablix.TablixMembers, result);
				return result;
			}

			#endregion
		}
	}
}
