/*
 * Walks a rendered report depth-first and calls the visitor for each table, tablix and matrix it
 * reaches. Each visitor call comes before that region's own contents are walked, so data regions
 * nested in cells are reported after their parent. Hidden items are skipped together with
 * everything beneath them. Containers, fixed pages, banded lists, lists and subreports are walked
 * without a visitor call, and a subreport restarts at Visit on its own report. Items matching none
 * of the known shapes, including null, are ignored.
 */
using System.Threading;
using ARTable = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using ARTablix = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using ARList = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IList;
using ARSubreport = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISubreport;
using ARBandedList = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IBandedList;
using ARMatrix = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.Traversal
{
    /// <summary>
    /// Contains methods for traversing rendered document.
    /// </summary>
    internal static class RenderingTreeTraversal
    {
        /// <summary>
        /// Traverses rendering tree and calls <see cref="ITablesVisitor"/> methods.
        /// </summary>
        /// <param name="report">Report to traverse.</param>
        /// <param name="visitor">Visitor.</param>
        /// <param name="cancel">The definition of cancel action.</param>
        public static void Visit(IReport report, ITablesVisitor visitor, CancellationToken cancel = default(CancellationToken))
        {
            // Only the body's ReportItems are walked. A report without a body visits nothing.
            if (report.Body != null)
                foreach (var item in report.Body.ReportItems)
                {
                    VisitItem(item, visitor, cancel);
                }
        }

        /// <summary>
        /// Takes object because it receives report items, pages, groups, rows, members and cells
        /// alike.
        /// </summary>
        private static void VisitItem(object item, ITablesVisitor visitor, CancellationToken cancel = default(CancellationToken))
        {
            // Checked at every entry, so after cancellation every remaining recursive call returns
            // at once, even while the enclosing loops finish iterating.
            if (cancel.IsCancellationRequested)
                return;

            // An item implementing several of these interfaces is skipped if any one of them
            // reports Hidden.
            if (item is IReportItem reportItem && reportItem.Hidden)
                return;
            if (item is IToggleReceiver toggleReceiver && toggleReceiver.Hidden)
                return;
            if (item is IGroup groupItem && groupItem.Hidden)
                return;

            // Any item implementing IReportItemContainer is handled only here. The later branches,
            // including the visitor calls, are never reached for it.
            if (item is IReportItemContainer container)
            {
                foreach (var nested in container.ReportItems)
                {
                    VisitItem(nested, visitor, cancel);
                }

                return;
            }

            if (item is IFixedPage page)
            {
                foreach (var nested in page.Contents)
                {
                    VisitItem(nested, visitor, cancel);
                }
                return;
            }

            // Fixed-page content is walked page by page, and each page then walks its contents.
            if (item is IFixedPageContent container1)
            {
                foreach (var nested in container1.Pages)
                {
                    VisitItem(nested, visitor, cancel);
                }
                return;
            }

            // Banded lists are walked in this order: header, details, groups, then footer.
            if (item is ARBandedList bandedlist)
            {
                if (bandedlist.Header != null)
                    VisitItem(bandedlist.Header, visitor, cancel);

                foreach (var nested in bandedlist.Details)
                {
                    VisitItem(nested, visitor, cancel);
                }

                foreach (var nested in bandedlist.Groups)
                {
                    VisitItem(nested, visitor, cancel);
                }

                if (bandedlist.Footer != null)
                    VisitItem(bandedlist.Footer, visitor, cancel);
            }
            else if (item is IBandedListGroup bandedlistGroup)
            {
                // A hidden banded-list group is skipped with its header, details, subgroups and
                // footer.
                if (bandedlistGroup.Hidden)
                    return;
                if (bandedlistGroup.GroupHeader != null)
                    VisitItem(bandedlistGroup.GroupHeader, visitor, cancel);

                foreach (var nested in bandedlistGroup.Details)
                {
                    VisitItem(nested, visitor, cancel);
                }

                foreach (var nested in bandedlistGroup.SubGroups)
                {
                    VisitItem(nested, visitor, cancel);
                }

                if (bandedlistGroup.GroupFooter != null)
                    VisitItem(bandedlistGroup.GroupFooter, visitor, cancel);
            }
            else if (item is ARList list)
            {
                foreach (var nested in list.Contents)
                {
                    VisitItem(nested, visitor, cancel);
                }
            }
            else if (item is ARSubreport subreport)
            {
                // Recurses through Visit, so the subreport's body is walked like a top-level
                // report.
                if (subreport.Report != null)
                    Visit(subreport.Report, visitor, cancel);
            }
            else if (item is ARTable.ITable table)
            {
                // The visitor sees the table before any item inside it.
                visitor.VisitTable(table, cancel);

                // When groups exist, the table's own Details are not walked, because the groups
                // supply the rows. Null or empty groups fall back to Details.
                var hasGroups = table.TableGroups != null && table.TableGroups.Count > 0;
                
                if (table.Header != null)
                    VisitItem(table.Header, visitor, cancel);

                if (hasGroups)
                {
                    foreach (var group in table.TableGroups)
                        VisitItem(group, visitor, cancel);
                }
                else if (table.Details != null)
                {
                    foreach (var detail in table.Details)
                        VisitItem(detail, visitor, cancel);
                }

                if (table.Footer != null)
                    VisitItem(table.Footer, visitor, cancel);
            }
            else if (item is ARTable.ITableGroup tableGroup)
            {
                if (tableGroup.Header != null)
                    VisitItem(tableGroup.Header, visitor, cancel);

                // The same rule applies within a group: subgroups take precedence over details.
                if (tableGroup.SubGroups != null && tableGroup.SubGroups.Count > 0)
                    foreach (var group in tableGroup.SubGroups)
                        VisitItem(group, visitor, cancel);
                else if (tableGroup.Details != null)
                    foreach (var detail in tableGroup.Details)
                        VisitItem(detail, visitor, cancel);

                if (tableGroup.Footer != null)
                    VisitItem(tableGroup.Footer, visitor, cancel);
            }
            else if (item is ITableHeaderFooterRows hfRows)
            {
                // Visits every report item in every cell of the header or footer rows, which finds
                // regions nested in cells.
                foreach (ITableRow row in hfRows)
                {
                    foreach (ITableCell cell in row.Cells)
                    {
                        foreach (var cellItem in cell.ReportItems)
                        {
                            VisitItem(cellItem, visitor, cancel);
                        }
                    }
                }
            }
            else if (item is ITableDetail detail)
            {
                foreach (ITableRow row in detail.Rows)
                {
                    foreach (ITableCell cell in row.Cells)
                    {
                        foreach (var cellItem in cell.ReportItems)
                        {
                            VisitItem(cellItem, visitor, cancel);
                        }
                    }
                }
            }
            else if (item is ARTablix.ITablix tablix)
            {
                // Walks corner cells, then body cells, then column members, then row members.
                // Cells without contents are skipped.
                visitor.VisitTablix(tablix, cancel);

                if (tablix.Corner != null)
                {
                    foreach (ARTablix.ITablixCornerRow row in tablix.Corner.RowCollection)
                    {
                        foreach (ARTablix.ITablixCornerCell cell in row.CellCollection)
                        {
                            if (cell.CellContents != null)
                            {
                                VisitItem(cell.CellContents.ReportItem, visitor, cancel);
                            }
                        }
                    }
                }

                foreach (ARTablix.ITablixRow row in tablix.Body.RowCollection)
                {
                    foreach (ARTablix.ITablixCell cell in row.Cells)
                    {
                        if (cell.CellContents != null)
                        {
                            VisitItem(cell.CellContents.ReportItem, visitor, cancel);
                        }
                    }
                }

                foreach (ARTablix.ITablixMember member in tablix.ColumnHierarchy.MemberCollection)
                {
                    VisitItem(member, visitor, cancel);
                }

                foreach (ARTablix.ITablixMember member in tablix.RowHierarchy.MemberCollection)
                {
                    VisitItem(member, visitor, cancel);
                }
            }
            else if (item is ARTablix.ITablixMember itm)
            {
                // A member's header content is visited before its child members, recursively.
                if (itm.TablixHeader?.CellContents != null)
                {
                    VisitItem(itm.TablixHeader.CellContents.ReportItem, visitor, cancel);
                }

                if (itm.Children != null)
                {
                    foreach (ARTablix.ITablixMember child in itm.Children)
                    {
                        VisitItem(child, visitor, cancel);
                    }
                }
            }
            else if (item is ARMatrix matrix)
            {
                // Walks the corner, then the column members, then the row members, then the cells.
                // A null cell item matches no branch and is ignored.
                visitor.VisitMatrix(matrix, cancel);

                if (matrix.Corner != null)
                    VisitItem(matrix.Corner, visitor, cancel);

                foreach (IMatrixMember member in matrix.ColumnMemberCollection)
                {
                    VisitItem(member, visitor, cancel);
                }

                foreach (IMatrixMember member in matrix.RowMemberCollection)
                {
                    VisitItem(member, visitor, cancel);
                }

                foreach (IMatrixCell cell in matrix.CellCollection)
                {
                    VisitItem(cell.ReportItem, visitor, cancel);
                }
            }
            else if (item is IMatrixMember im)
            {
                // A member's own item is visited before its children, recursively.
                if (im.ReportItem != null)
                    VisitItem(im.ReportItem, visitor, cancel);

                if (im.Children != null)
                {
                    foreach (IMatrixMember child in im.Children)
                    {
                        VisitItem(child, visitor, cancel);
                    }
                }
            }
        }
    }
}
