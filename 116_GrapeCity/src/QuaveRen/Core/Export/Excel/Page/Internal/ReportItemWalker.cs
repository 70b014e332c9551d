/*
 * Walks a report's item tree depth-first and calls the table visitor for each table, tablix and
 * matrix it finds. Before descending into that item's contents, it passes the item to the visitor,
 * so an outer table is reported before any table nested in its cells. Hidden items, groups and
 * toggle receivers are skipped together with everything beneath them. Subreports are walked by
 * recursing into Visit. A cancelled token makes the walk stop quietly at the next item, without
 * throwing.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using System.Collections;
using System.Linq;
using System.Threading;
using IList = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IList;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal static class ReportItemWalker
	{
		/// <summary>
		/// For a ReportBase, only the bodies of pages that are not hidden, within sections that are
		/// not hidden, are walked. Any other report has its single body walked.
		/// </summary>
		public static void Visit(IReport report, ITableVisitor visitor, CancellationToken cancel = default)
		{
			if (report is ReportBase rep)
			{
				foreach (var p in rep.ReportSections
					.Where(s => !s.Hidden)
					.SelectMany(s => s.Pages)
					.Where(p => !p.Hidden))
				{
					VisitItems(p?.Body?.ReportItems, visitor, cancel);
				}
			}
			else
			{
				VisitItems(report?.Body?.ReportItems, visitor, cancel);
			}
		}

		/// <summary>
		/// Types are tested in a fixed order, and the first match wins. An object implementing
		/// several of these interfaces is therefore handled only by its earliest branch, and an
		/// object matching none is ignored.
		/// </summary>
		private static void VisitItem(object obj, ITableVisitor handler, CancellationToken c = default)
		{
			// This check runs per item, so it also cuts off every remaining sibling and
			// descendant.
			if (c.IsCancellationRequested) return;

			if (obj is IReportItem item)
			{
				if (item.Hidden) return;
			}

			if (obj is IToggleReceiver item2)
			{
				if (item2.Hidden) return;
			}

			if (obj is IGroup item3)
			{
				if (item3.Hidden) return;
			}

			// Plain containers are tested before the specialised list and table types below.
			if (obj is IReportItemContainer cont)
			{
				VisitItems(cont.ReportItems, handler, c);
				return;
			}

			if (obj is IFixedPage fixedPage)
			{
				VisitItems(fixedPage.Contents, handler, c);
				return;
			}

			if (obj is IFixedPageContent fixedPageContent)
			{
				VisitItems(fixedPageContent.Pages, handler, c);
				return;
			}

			if (obj is IBandedList bandedList)
			{
				// Items are visited in layout order: header, details, groups, then footer.
				VisitItem(bandedList.Header, handler, c);
				VisitItems(bandedList.Details, handler, c);
				VisitItems(bandedList.Groups, handler, c);
				VisitItem(bandedList.Footer, handler, c);
				return;
			}
			if (obj is IBandedListGroup bandedListGroup)
			{
				if (bandedListGroup.Hidden) return;

				VisitItem(bandedListGroup.GroupHeader, handler, c);
				VisitItems(bandedListGroup.Details, handler, c);
				VisitItems(bandedListGroup.SubGroups, handler, c);
				VisitItem(bandedListGroup.GroupFooter, handler, c);
				return;
			}
			if (obj is IList list)
			{
				VisitItems(list.Contents, handler, c);
				return;
			}

			if (obj is ISubreport subreport)
			{
				Visit(subreport.Report, handler, c);
				return;
			}

			if (obj is ITable table)
			{
				// The visitor sees the table before any of its header, group, detail or footer
				// contents.
				handler.VisitTable(table, c);
				VisitItem(table.Header, handler, c);
				// Details are walked only when the table has no groups. A null or empty group
				// collection selects the details instead.
				VisitItems(table.TableGroups is { Count: > 0 } ? (IEnumerable)table.TableGroups : table.Details, handler, c);
				VisitItem(table.Footer, handler, c);
				return;
			}
			if (obj is ITableGroup tableGroup)
			{
				VisitItem(tableGroup.Header, handler, c);
				// The same choice applies at each group level: nested subgroups take precedence
				// over the group's own details.
				VisitItems(tableGroup.SubGroups is { Count: > 0 } ? (IEnumerable)tableGroup.SubGroups : tableGroup.Details, handler, c);
				VisitItem(tableGroup.Footer, handler, c);
				return;
			}

			if (obj is ITableHeaderFooterRows rows)
			{
				foreach (var row in rows)
				{
					foreach (var cell in row.Cells)
					{
						VisitItems(cell.ReportItems, handler, c);
					}
				}
				return;
			}

			if (obj is ITableDetail detail)
			{
				foreach (var row in detail.Rows)
				{
					foreach (var cell in row.Cells)
					{
						VisitItems(cell.ReportItems, handler, c);
					}
				}
				return;
			}

			if (obj is ITablix tablix)
			{
				// The visitor is called before the corner and body cells are walked.
				handler.VisitTablix(tablix, c);
				// The corner is optional and is skipped when absent.
				if (tablix.Corner is { })
				{
					foreach (var row in tablix.Corner.RowCollection)
					{
						foreach (var cell in row.CellCollection)
						{
							if (cell.CellContents is { })
							{
								VisitItem(cell.CellContents.ReportItem, handler, c);
							}
						}
					}
				}

				// Body cells without contents are skipped.
				foreach (var row in tablix.Body.RowCollection)
				{
					foreach (var cell in row.Cells)
					{
						if (cell.CellContents is { })
						{
							VisitItem(cell.CellContents.ReportItem, handler, c);
						}
					}
				}

				// Header items in both hierarchies are reached through their member trees after
				// the body cells.
				VisitItems(tablix.ColumnHierarchy.MemberCollection, handler, c);
				VisitItems(tablix.RowHierarchy.MemberCollection, handler, c);
				return;
			}
			if (obj is ITablixMember mbr)
			{
				// A missing header yields null, which VisitItem ignores because null matches no
				// branch.
				VisitItem(mbr.TablixHeader?.CellContents?.ReportItem, handler, c);
				VisitItems(mbr.Children, handler, c);
				return;
			}

			if (obj is IMatrix matrix)
			{
				handler.VisitMatrix(matrix, c);
				// The corner goes through VisitItem like any other item, so its own type decides
				// how it is handled.
				VisitItem(matrix.Corner, handler, c);
				VisitItems(matrix.ColumnMemberCollection, handler, c);
				VisitItems(matrix.RowMemberCollection, handler, c);
				foreach (var cell in matrix.CellCollection)
				{
					VisitItem(cell.ReportItem, handler, c);
				}
				return;
			}
			if (obj is IMatrixMember imm)
			{
				VisitItem(imm.ReportItem, handler, c);
				VisitItems(imm.Children, handler, c);
			}
		}

		private static void VisitItems(IEnumerable enumerable, ITableVisitor handler, CancellationToken c = default)
		{
			// A null collection is treated as empty.
			if (enumerable is null)
				return;

			foreach (var item in enumerable)
				VisitItem(item, handler, c);
		}
	}
}
