namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using GrapeCity.QuaveRen.Core.Rendering.Charts;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;

	using CoreRend = GrapeCity.QuaveRen.Core.Rendering.Charts;
	using DataDef = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
	using Expr = GrapeCity.Enterprise.Data.Expressions;
	using Page = GrapeCity.QuaveRen.PageReportModel;

	public static partial class ReportBuilder
	{
		#region Matrix

		private static partial class Matrix
		{
			/// <summary>
			/// Each cell is paired with the context of its row leaf member, made a child of its
			/// column leaf member's context. The key is the cell container, and the child context
			/// is named after the cell's first report item.
			/// </summary>
			private static IDictionary<Page.ReportComponentContainer, Context>
			CreateCellsContexts(
				IDictionary<CoreRend.MatrixMember, Context> rowCtxs,
				IDictionary<CoreRend.MatrixMember, Context> colCtxs,
				CoreRend.MatrixLayoutSource matrixDef)
			{
				// Compose all row and column leaf members in DF order
				// to map them to the matrix rows and cells in DF order.
				var rowLeafs = matrixDef.RowHierarchy.Flatten(x => x.Children).Where(x => x.IsLeaf).ToArray();
				// Leaves are matched to body rows and row cells by position. The body must list
				// rows and cells in the same depth-first order as the leaf members.
				var colLeafs = matrixDef.ColumnHierarchy.Flatten(x => x.Children).Where(x => x.IsLeaf).ToArray();

				// Compose all cells by rows in DF order
				// to map them to the member context by set of multi dim keys.
				return matrixDef
					.Body
					.Rows
					.ZipEx(rowLeafs, (row, rowMember) => row.MatrixCells
						.ZipEx(colLeafs, (column, columnMember) => new KeyValuePair<Page.ReportComponentContainer, Context>(
							(Page.ReportComponentContainer)column,
							rowCtxs[rowMember].MakeChildContext(
								column != null ? ((Page.ReportItem)column.Components.First()).Name : string.Empty,
								colCtxs[columnMember]))))
					.SelectMany(x => x)
					.ToDictionary(x => x.Key, x => x.Value);
			}

			private static DataDef.Content Cell(
				Context ctxCell,
				Page.ReportComponentContainer cell)
			{
				var cellItems = GetScopeItems(cell.ReportItems).ToArray();
				ctxCell.RegisterToggleAndSort(cellItems);

				// register data fields that are directly used in data region cell
				// i.e. NOT in any nested data region
				var fields = ReportBuilder.Fields(cellItems).Uniq();
				var regions = ReportBuilder.Regions(ctxCell, cellItems, false, true);
				return new DataDef.Content(fields, regions);
			}

			private static DataDef.Content Header(
				Context ctx,
				CoreRend.MatrixMember member)
			{
				var items = GetItems(member.Header).ToArray();
				ctx.RegisterToggleAndSort(items);

				var groupSort = ctx.GetSortFields(member.Grouping);

				// resolve only Matrix member visibility
				ctx.ResolveToggle(member, member.Visibility);

				var fields = new[]
				{
					ReportBuilder.Concat<Expr.ExpressionInfo>(
						ReportBuilder.GroupFields(member.Grouping),
						ReportBuilder.Fields(member.Visibility),
						ctx.GetSortFields(string.Empty),

						// data fields from direct header items i.e. not from nested data regions
						ReportBuilder.Fields(items),
						groupSort
					)
					.Uniq().ToArray()
				};

				// Content is empty only when no fields were collected and the member has no header
				// at all.
				if (fields[0].Length == 0 && member.Header == null)
					return DataDef.Content.Empty;

				// header regions
				var regions = ReportBuilder.Regions(ctx, items, false, true);
				return new DataDef.Content(fields[0], regions);
			}

			private static IEnumerable<DataDef.TablixMember> Members(
				Context ctx,
				IEnumerable<CoreRend.MatrixMember> members,
				IDictionary<CoreRend.MatrixMember, Context> ctxs)
			{
				// A null child list is treated as no children, so a leaf member gets no
				// sub-members.
				return (members ?? Enumerable.Empty<CoreRend.MatrixMember>())
					.Select(m => Member(ctx, m, ctxs));
			}

			private static DataDef.TablixMember Member(
				Context parent,
				CoreRend.MatrixMember m,
				IDictionary<CoreRend.MatrixMember, Context> ctxs)
			{
				// Static members have no grouping, so they get an unnamed child context instead of
				// a group context.
				var ctx = m.IsStatic
					? parent.MakeChildContext(string.Empty)
					: parent.MakeChildContext(m.Grouping);

				// This fills ctxs as a side effect. Members uses a deferred Select, so ctxs gets
				// entries only once the result is enumerated. That must happen before
				// CreateCellsContexts looks up rowCtxs or colCtxs by leaf, or the lookup throws.
				ctxs[m] = ctx;

				return new DataDef.TablixMember(
					group: Group(m.Grouping),
					sort: Sort(m.Sorting),
					header: Header(ctx, m),
					members: Members(ctx, m.Children, ctxs));
			}

			private static IEnumerable<Page.ReportItem> GetItems(Page.IRdlContainer container) => container == null
				? Enumerable.Empty<Page.ReportItem>()
				: GetScopeItems(container.ReportItems);
		}

		#endregion

		#region Table

		private static partial class Table
		{
			// check if a visibility toggle is dependent on ReportItem
			private static bool ContainsItem(Page.ReportItem reportItem, string searchName)
			{
				switch (reportItem)
				{
					case Page.TextBox textBox:
						// Names match case-insensitively. Containers are searched recursively, and
						// any other item never matches.
						return textBox.Name.Equals(searchName, StringComparison.InvariantCultureIgnoreCase);
					case Page.Container reportItemContainer:
						return reportItemContainer.ReportItems.Any(ri => ContainsItem(ri, searchName));
				}

				return false;
			}

			public static DataDef.Region Build(Context ctx, Page.Table table)
			{
				var items = ReportBuilder.Concat(
					SectionItems(table.Header),
					SectionItems(table.Footer)).ToArray();
				ctx.RegisterToggleAndSort(items);

				// single visibility toggle per column not per column cell. p.e. the table is:
				// toggle box, column, cell, cell; second cell should not become visible when
				// toggle box cannot be set to visible.
				// We need to iterate over all columns, first get its visibility's toggle item
				// and then search for the text boxes in all across all cells of all rows.
				for (var columnIndex = 0; columnIndex < table.TableColumns.Count; columnIndex++)
				{
					var column = table.TableColumns[columnIndex];
					if (string.IsNullOrEmpty(column.Visibility.ToggleItem))
					{
						// no dependency on toggle box, no need to resolve dependency of visible cell
						ctx.ResolveToggle(column, column.Visibility);
						continue;
					}

					// search text box with name and remove dependency on toggle
					foreach (var row in ReportBuilder.Concat(table.Header.TableRows, table.Footer.TableRows))
					{
						// sum is the start column of the current cell. Only a cell that starts
						// exactly at columnIndex is searched. For example, with ColSpans 2 and 1,
						// column 1 falls inside the first cell: sum becomes 2, which is past 1, so
						// the row is skipped. Column 2 matches the second cell.
						var sum = 0;
						foreach (var cell in row.TableCells)
						{
							if (sum != columnIndex)
							{
								// move on
								sum += cell.ColSpan;
								if (sum <= columnIndex)
									continue;

								break;
							}

							foreach (Page.ReportItem ri in cell.ReportItems)
							{
								var containsToggle = ContainsItem(ri, column.Visibility.ToggleItem);
								if (!containsToggle)
									continue;

								// This changes the model: the column no longer depends on a toggle
								// that lives inside one of its own cells.
								column.Visibility.ToggleItem = string.Empty;
								break;
							}

							break;
						}

						// Once the toggle is cleared, the remaining rows need no search.
						if (string.IsNullOrEmpty(column.Visibility.ToggleItem))
							break;
					}

					ctx.ResolveToggle(column, column.Visibility);
				}

				// TableGroup build
				var group = TableGroup(ctx, table, 0);
				// With groups, the table content stays on the outer list. The first group's
				// grouping, sort and scope content are lifted onto that list, so the table itself
				// acts as the outermost group.
				if (group != null)
				{
					// create table data source and region
					var content = new DataDef.Content(
						ReportBuilder.Concat(
							ReportBuilder.Fields(table),
							ReportBuilder.Fields(table.NoRows, table.PageName),
							table.TableColumns.SelectMany(col => ReportBuilder.Fields(col.Visibility), (col, f) => f),
							SectionFields(ctx, table.Header),
							SectionFields(ctx, table.Footer))
						.Uniq().Uniq(),
						ReportBuilder.Regions(ctx, items, false, true));

					return new DataDef.List(
						table.Name,
						content,
						filters: ReportBuilder.Filters(table.Filters),
						group: group.Group,
						sort: group.Sort,
						groupContent: group.GroupContent,
						handleEmptyGroups: false);
				}

				return new DataDef.List(
					table.Name,
					new DataDef.Content(
						ReportBuilder.Concat(
							ReportBuilder.Fields(table),
							ReportBuilder.Fields(table.NoRows, table.PageName),
							table.TableColumns.SelectMany(col => ReportBuilder.Fields(col.Visibility), (col, f) => f),
							SectionFields(ctx, table.Header),
							SectionFields(ctx, table.Footer))
						.Uniq().Uniq(),
						ReportBuilder.Regions(ctx, items, false, true)),
					ReportBuilder.Filters(table.Filters));
			}

			private static DataDef.List TableGroup(Context parent, Page.Table table, int groupIndex)
			{
				// The body always returns on its first pass. Deeper groups are nested through the
				// recursive call with groupIndex + 1, and the chain ends in TableDetails once
				// every group is used.
				for (var i = groupIndex; i < table.TableGroups.Count; ++i)
				{
					var tableGroup = table.TableGroups[i];
					// Group visibility and section toggles are resolved in an unnamed context
					// above the grouping context. Header and footer fields are read from that
					// outer context, not from the group context.
					parent = parent.MakeChildContext(string.Empty);
					parent.ResolveToggle(tableGroup, tableGroup.Visibility);
					var header = SectionItems(tableGroup.Header);
					var footer = SectionItems(tableGroup.Footer);
					var sectionItems = ReportBuilder.Concat(header, footer).ToArray();
					parent.RegisterToggleAndSort(sectionItems);
					var ctx = parent.MakeChildContext(tableGroup.Grouping);
					var sort = ctx.GetSortFields(tableGroup.Grouping);
					var fields = ReportBuilder.Concat(
							ReportBuilder.GroupFields(tableGroup.Grouping),
							ReportBuilder.Fields(tableGroup.Visibility),
							SectionFields(parent, tableGroup.Header),
							SectionFields(parent, tableGroup.Footer),
							sort)
						.Uniq();

					// The same field set is used both for the group's own content and for its
					// scope content. The scope content also holds the next nested group and the
					// section regions.
					return new DataDef.List(
						tableGroup.Grouping.Name,
						new DataDef.Content(fields, null),
						NoFilters,
						group: ReportBuilder.Group(tableGroup.Grouping),
						sort: ReportBuilder.Sort(tableGroup.Sorting),
						groupContent: new DataDef.Content(
							fields,
							ReportBuilder.Concat<DataDef.Region>(
								new[] { TableGroup(ctx, table, groupIndex + 1) },
								ReportBuilder.Regions(ctx, sectionItems, false, true))),
						handleEmptyGroups: false);
				}

				return TableDetails(parent, table.Details);
			}
		}

		#endregion
	}
}
