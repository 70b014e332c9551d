/*
 * Builds the data definitions for matrix and table report regions. Each matrix member gets a child
 * context, stored in a shared dictionary keyed by member, and each body cell's context is derived
 * from the contexts of its row and column leaf members. A table is turned into a List whose groups
 * nest recursively, one List per TableGroup, ending in the details. Toggle and sort items are
 * registered on a context before that context's fields and regions are gathered.
 */
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity.Collation;
using GrapeCity.QuaveRen.Core.Report;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Converters;
using GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions.Visitors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using List = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.List;
using TablixMember = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	/// <summary>
	/// Responsible for building data source logic for paginated report.
	/// </summary>
	static public partial class ReportBuilder
	{
		static partial class Matrix
		{
			static IDictionary<ReportComponentContainer, Context> CreateCellsContexts(
				IDictionary<MatrixDefinitionProvider, Context> rowCtxs, IDictionary<MatrixDefinitionProvider, Context> colCtxs,
				MatrixDefinition matrixDef)
			{
				// Leaf members are collected from each hierarchy in flattened order, so that body
				// rows line up with row leaves and each row's cells line up with column leaves
				// when they are zipped.
				var colLeafs = matrixDef.ColumnHierarchy.Flatten(x => x.Children).Where(x => x.IsLeaf).ToArray();
				var rowLeafs = matrixDef.RowHierarchy.Flatten(x => x.Children).Where(x => x.IsLeaf).ToArray();
				// Each cell's context is a child of its row leaf's context, named after the cell's
				// first component (or the empty string for a null cell), and combined with its
				// column leaf's context. Both dictionaries must already hold every leaf member.
				return matrixDef.Body.Rows.ZipEx(rowLeafs, (row, rowMember) =>
											row.MatrixCells.ZipEx(colLeafs,
													(column, columnMember) =>
													new KeyValuePair<ReportComponentContainer,Context>(column,
														rowCtxs[rowMember].MakeChildContext(column != null ? ((ReportItem)column.Components.First()).Name : "", colCtxs[columnMember])))
											.ToArray())
											.SelectMany(x => x.ToArray()).ToDictionary(x=>x.Key, x => x.Value);
			}

			static Content Cell(Context ctx, ReportComponentContainer cell)
			{
				var cellScopeItems = cell.ReportItems.GetScopeItems().ToArray();
				ctx.RegisterToggleAndSort(cellScopeItems);
				return new Content(Fields(cellScopeItems).Uniq(), Regions(ctx, cellScopeItems));
			}

			static Content Header(Context ctx, MatrixDefinitionProvider member)
			{
				var headerItems = GetItems(member.Header).ToArray();
				ctx.RegisterToggleAndSort(headerItems);
				IEnumerable<ExpressionInfo> sortFields = ctx.GetSortFields(member.Grouping);
				ctx.ResolveToggle(member, member.Visibility);
				// Header fields are gathered from several sources: the grouping, the visibility,
				// the unnamed-scope sort fields, the header items and the group's own sort fields.
				// Duplicates are then removed.
				var content = GroupFields(member.Grouping)
								.Concat(Fields(member.Visibility))
								.Concat(ctx.GetSortFields(""))
								.Concat(Fields(headerItems))
								.Concat(sortFields)
								.Uniq()
								.ToArray();
				// Content.Empty is returned only when no fields were found and the member has no
				// header at all.
				return content.Length == 0 && member.Header==null ? Content.Empty : new Content(content, Regions(ctx, headerItems));
			}


			static IEnumerable<TablixMember> Members(Context ctx, IEnumerable<MatrixDefinitionProvider> members, IDictionary<MatrixDefinitionProvider, Context> ctxs)
			{
				// A null member list is treated as empty. The Select is deferred, so entries are
				// written to ctxs only when the result is enumerated.
				return (members ?? Enumerable.Empty<MatrixDefinitionProvider>()).Select(m => Member(ctx, m, ctxs));
			}

			static TablixMember Member(Context parent, MatrixDefinitionProvider m, IDictionary<MatrixDefinitionProvider, Context> ctxs)
			{
				// A static member gets an unnamed child context, while a grouped member gets a
				// context scoped to its grouping. Child members are then built under this context.
				var ctx = m.IsStatic ? parent.MakeChildContext(string.Empty) : parent.MakeChildContext(m.Grouping);
				ctxs[m] = ctx;
				return new TablixMember(Group(m.Grouping), Sort(m.Sorting), Header(ctx, m), Members(ctx, m.Children, ctxs));
			}

			static IEnumerable<ReportItem> GetItems(IRdlContainer container)
			{
				return container?.ReportItems.GetScopeItems() ?? Enumerable.Empty<ReportItem>();
			}
		}

		static partial class Table
		{
			static bool ContainsItem(ReportItem reportItem, string searchName)
			{
				switch(reportItem)
				{
					case TextBox textBox:
						// Matching is by TextBox name using InvariantCultureIgnoreCase, so
						// "TextBox1" matches "textbox1". Containers are searched recursively, and
						// any other item never matches.
						return textBox.Name.Equals(searchName, System.StringComparison.InvariantCultureIgnoreCase);
					case Container container:
						return container.ReportItems.Any(tableItem => ContainsItem(tableItem, searchName));
					default:
						return false;
				}
			}

			public static Region Build(Context ctx, GrapeCity.QuaveRen.PageReportModel.Table table)
			{
				var innerItems = Concat(SectionItems(table.Header), SectionItems(table.Footer)).ToArray();
				ctx.RegisterToggleAndSort(innerItems);
				for (int i = 0; i < table.TableColumns.Count; i++)
				{
					var detCol = table.TableColumns[i];
					if (string.IsNullOrEmpty(detCol.Visibility.ToggleItem))
						ctx.ResolveToggle(detCol, detCol.Visibility);
					else
					{
						// The header and footer rows are scanned for the cell that starts at
						// column i. In this scan, j is the start column of the current cell. For
						// example, with colspans [2,1] and i=1, j jumps from 0 to 2 and the row is
						// skipped, because column 1 lies inside a spanning cell. With i=2, j
						// becomes 2 and the second cell is checked.
						foreach (var row in Concat(table.Header.TableRows, table.Footer.TableRows))
						{
							int j = 0;
							foreach (var cell in row.TableCells)
							{
								if (j != i)
								{
									j += cell.ColSpan;
									if (j <= i)
										continue;
									else
										break;
								}
								foreach (ReportItem reportItem in cell.ReportItems)
								{
									if (ContainsItem(reportItem, detCol.Visibility.ToggleItem))
									{
										// If the toggle item lies in this column's own header or
										// footer cell, ToggleItem is cleared before the toggle is
										// resolved. Scanning stops once it has been cleared.
										detCol.Visibility.ToggleItem = "";
										break;
									}
								}
								break;
							}
							if (string.IsNullOrEmpty(detCol.Visibility.ToggleItem))
								break;
						}
						ctx.ResolveToggle(detCol, detCol.Visibility);
					}
				}
				// Group nesting starts at index 0. When it yields a List, that List's Group, Sort
				// and GroupContent are attached to the table's List. Otherwise only the table
				// content and filters are used.
				var group = TableGroup(ctx, table, 0);
				if (group != null)
					return new List(table.Name,
						new Content(Fields(table)
						.Concat(Fields(new[] { table.NoRows, table.PageName }))
						.Concat(table.TableColumns.SelectMany(col => Fields(col.Visibility), (col, f) => f))
						.Concat(SectionFields(ctx, table.Header))
						.Concat(SectionFields(ctx, table.Footer))
						.Uniq().Uniq(),
						Regions(ctx, innerItems)), 
						Filters(table.Filters), 
						group.Group, group.Sort, 
						group.GroupContent, false);
				else
					return new List(table.Name,
						new Content(Fields(table)
						.Concat(Fields(new[] { table.NoRows, table.PageName }))
						.Concat(table.TableColumns.SelectMany(col => Fields(col.Visibility), (col, f) => f))
						.Concat(SectionFields(ctx, table.Header))
						.Concat(SectionFields(ctx, table.Footer))
						.Uniq().Uniq(),
						Regions(ctx, innerItems)), 
						Filters(table.Filters));
			}

			static List TableGroup(Context parent, GrapeCity.QuaveRen.PageReportModel.Table table, int groupIndex)
			{
				if (groupIndex < table.TableGroups.Count)
				{
					var group = table.TableGroups[groupIndex];
					// Visibility and header/footer items are handled in an unnamed context placed
					// above the group's own context. Nested regions, however, are built in the
					// group context.
					var headCtx = parent.MakeChildContext(string.Empty);
					headCtx.ResolveToggle(group, group.Visibility);
					var innerItems = Concat(SectionItems(group.Header), SectionItems(group.Footer)).ToArray();
					headCtx.RegisterToggleAndSort(innerItems);
					var groupCtx = headCtx.MakeChildContext(group.Grouping);
					var sortFields = groupCtx.GetSortFields(group.Grouping);
					var content = GroupFields(group.Grouping)
						.Concat(Fields(group.Visibility))
						.Concat(SectionFields(headCtx, group.Header))
						.Concat(SectionFields(headCtx, group.Footer))
						.Concat(sortFields)
						.Uniq().ToArray();
					// The group content places the next group first, followed by the regions of
					// this group's header and footer. For example, two groups produce List(group
					// 0) containing List(group 1) containing the details.
					return new List(group.Grouping.Name,
						new Content(content, null), 
						NoFilters, 
						Group(group.Grouping), Sort(group.Sorting),
						new Content(content, 
							Concat(new[] { TableGroup(groupCtx, table, groupIndex+1) }, Regions(groupCtx, innerItems))),
						false);
				}	
				// The recursion ends once groupIndex reaches the group count. The details are then
				// built in the innermost group's context.
				return TableDetails(parent, table.Details);
			}
		}
	}
}
