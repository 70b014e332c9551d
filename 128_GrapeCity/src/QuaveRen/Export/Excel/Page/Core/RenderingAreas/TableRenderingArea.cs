/*
 * Builds and maintains the rendering-area tree for a table in the Excel page export. The first
 * constructor looks up named worksheet ranges for the table header, groups, detail and footer. It
 * adds one child container per section whose range exists, and nested groups recurse so that the
 * innermost group holds the detail. PushDown and PushRight grow the table when content inside it
 * expands, pass the growth to the parent and rewiden the rows. RemoveColumnRenderingArea detaches
 * the areas in one column and deletes their combined sheet range.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
    /// <exclude/>
    internal class TableRenderingArea : ContainerRenderingArea
    {
        /// <summary>
        /// The context and the table model are kept because naming ranges, building children and
        /// duplicating the area all need them.
        /// </summary>
        private readonly ExcelRenderingContext _context;
        private readonly Table _table;

        internal TableRenderingArea(Table table, ExcelRenderingContext context, ExcelGenerator.Range namedRange)
            : base(context.GetName(table), namedRange)
        {
            _context = context;
            _table = table;
            GenerateChildRenderingAreas();
        }

        /// <summary>
        /// This constructor builds no children and is used by CreateDuplicate, so a duplicate
        /// starts with an empty Children list.
        /// </summary>
        internal TableRenderingArea(Table table, ExcelRenderingContext context, string name, ExcelGenerator.Range range)
            : base(name, range)
        {
            _context = context;
            _table = table;
        }

        /// <summary>
        /// Returning true opts this table into the base class's shifting of adjacent styles.
        /// </summary>
        protected override bool NeedsShiftAdjacentStyles => true;

        internal override void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context,
                                        int distance)
        {
            ComponentRenderingArea childArea = Utils.GetNearestTableDetailChild(originRenderingArea);
            ComponentRenderingArea internalComponent = childArea;

            if (childArea != null)
            {
                // The detail row height is sampled before and after the base push. If it grew, for
                // example from 2 to 5 (rowDiff 3), the row has already absorbed the growth and the
                // other table sections are extended by 0. If it did not grow, they are extended by
                // the full distance.
                int prevRowHeight = childArea.RowHeight;
                base.PushDown(originRenderingArea, context, distance);
                int rowDiff = childArea.RowHeight - prevRowHeight;
                Utils.ExtendAdjacentRenderingAreasDown(internalComponent, Utils.GetTableChildren(this), rowDiff > 0 ? 0 : distance);
            }
            else
            {
                // Without a detail ancestor, only the base push applies and the table sections are
                // not extended.
                base.PushDown(originRenderingArea, context, distance);
            }
        }

        internal override void PushRight(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
        {
            // The origin must have a ContainerRenderingArea parent that lists it among its
            // children; otherwise the cast or the indexing fails.
            var originContainer = originRenderingArea.Parent as ContainerRenderingArea;
            int relativeIndex = originContainer.Children.IndexOf(originRenderingArea);
            ComponentRenderingArea prevItem = originContainer.Children[relativeIndex];

            int realWidth = prevItem.ColumnNumber + prevItem.ColumnWidth;
            // prevItem is the child at the origin's own index, so diff measures how far the
            // origin's right edge moves. For example, an origin at column 3, width 2, pushed by 4
            // gives 3+2+4−5 = 4.
            var diff = originRenderingArea.ColumnNumber + originRenderingArea.ColumnWidth + distance - realWidth;
            bool pushEquallyToParent = false;
            // The parent first makes room for the whole table. The flag then keeps the parent from
            // being pushed a second time for the same growth below.
            if (diff > 0 && Parent != null)
            {
                Parent.PushRight(this, context, diff);
                pushEquallyToParent = true;
            }

            // The width is recorded before the children shift, so that any widening caused by the
            // shift is forwarded to the parent as the exact difference.
            int oldParentWidth = ColumnWidth;
            Utils.ShiftAdjacentRenderingAreasRight(originRenderingArea, Utils.GetTableChildren(this), distance);
            if (!pushEquallyToParent && oldParentWidth < ColumnWidth && Parent != null)
            {
                Parent.PushRight(this, context, ColumnWidth - oldParentWidth);
            }

            // This runs last so that every row container takes the table's final width.
            ExtendTableRows();
        }

        private void ExtendTableRows()
        {
            foreach (ComponentRenderingArea child in Children)
            {
                var rowTemplate = child as ContainerRenderingArea;

                // This walks each child container and the container siblings after it, keeping
                // each one's row height and setting its width to the table's ColumnWidth. The walk
                // stops at the first sibling that is not a container.
                while (rowTemplate != null)
                {
                    int pushValue = rowTemplate.RowHeight;
                    rowTemplate.ReSize(pushValue, ColumnWidth);
                    rowTemplate = rowTemplate.NextSibling as ContainerRenderingArea;
                }
            }
        }

        internal override ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
        {
            return new TableRenderingArea(_table, _context, Name, range);
        }

        private void GenerateChildRenderingAreas()
        {
            // Sections are added in the order header, then groups or detail, then footer. Their
            // ranges are named "<table>.TableHeader", "<table>.Detail" and "<table>.TableFooter",
            // and a section whose named range is empty gets no child.
            if (_table.Header != null && _table.Header.TableRows.Count > 0)
            {
                ExcelGenerator.Range range = _context.Worksheet.GetNamedRange(string.Format("{0}.TableHeader", _context.GetName(_table)));
                if (!range.IsEmpty())
                {
                    var tableHeader = CreateTableRowsTemplate(_table.Header.TableRows, range);
                    if (tableHeader != null)
                    {
                        Children.Add(tableHeader);
                    }
                }
            }

            // When groups exist, the detail is not added here, because CreateTableGroupTemplate
            // nests it inside the innermost group.
            if (_table.TableGroups.Count > 0)
            {
                var tableGroup = CreateTableGroupTemplate(_table.TableGroups[0]);
                if (tableGroup != null)
                {
                    Children.Add(tableGroup);
                }
            }
            else if (_table.Details != null && _table.Details.TableRows.Count > 0)
            {
                ExcelGenerator.Range range = _context.Worksheet.GetNamedRange(string.Format("{0}.Detail", _context.GetName(_table)));
                if (!range.IsEmpty())
                {
                    var tableDetail = CreateDetailTableRowsTemplate(_table.Details.TableRows, range);
                    if (tableDetail != null)
                    {
                        Children.Add(tableDetail);
                    }
                }
            }

            if (_table.Footer != null && _table.Footer.TableRows.Count > 0)
            {
                ExcelGenerator.Range range = _context.Worksheet.GetNamedRange(string.Format("{0}.TableFooter", _context.GetName(_table)));
                if (!range.IsEmpty())
                {
                    var tableFooter = CreateTableRowsTemplate(_table.Footer.TableRows, range);
                    if (tableFooter != null)
                    {
                        Children.Add(tableFooter);
                    }
                }
            }
        }

        /// <summary>
        /// Every item in the cell is created against the whole section range rather than a per-cell
        /// range. Null items, and items for which the context returns no area, are skipped.
        /// </summary>
        private void CreateTableCellTemplate(TableCell tableCell, ExcelGenerator.Range range, ContainerRenderingArea containerRenderingArea)
        {
            foreach (ReportItem reportItem in tableCell.ReportItems)
            {
                if (reportItem == null)
                {
                    continue;
                }
                var cellChild = _context.CreateRenderingArea(reportItem, range);
                if (cellChild != null)
                {
                    containerRenderingArea.Children.Add(cellChild);
                }
            }
        }

        private ComponentRenderingArea CreateDetailTableRowsTemplate(TableRowCollection tableRows, ExcelGenerator.Range range)
        {
            var template = new ContainerRenderingArea(range.Name, range);
            foreach (TableRow tableRow in tableRows)
            {
                foreach (TableCell tableCell in tableRow.TableCells)
                {
                    CreateTableCellTemplate(tableCell, range, template);
                }
            }

            return template;
        }

        private ComponentRenderingArea CreateTableRowsTemplate(TableRowCollection tableRows, ExcelGenerator.Range range)
        {
            var template = new ContainerRenderingArea(range.Name, range);
            foreach (TableRow tableRow in tableRows)
            {
                foreach (TableCell tableCell in tableRow.TableCells)
                {
                    CreateTableCellTemplate(tableCell, range, template);
                }
            }

            return template;
        }

        private ComponentRenderingArea CreateTableGroupTemplate(TableGroup groupInstance)
        {
            // The group container starts with an empty range. At the end its range becomes the
            // union of its children's ranges.
            var template = new ContainerRenderingArea($"{_context.GetName(_table)}.{groupInstance.Grouping.Name}", ExcelGenerator.Range.Empty);

            if (groupInstance.Header != null && groupInstance.Header.TableRows.Count > 0)
            {
                ExcelGenerator.Range range = _context.Worksheet.GetNamedRange(string.Format("{0}.{1}.Header", _context.GetName(_table), groupInstance.Grouping.Name));
                if (!range.IsEmpty())
                {
                    var tableGroupHeader = CreateTableRowsTemplate(groupInstance.Header.TableRows, range);
                    if (tableGroupHeader != null)
                    {
                        template.Children.Add(tableGroupHeader);
                    }
                }
            }

            // The recursion runs by group index: the last group holds the detail, and each earlier
            // group holds the next one. With three groups, G0 contains its header, then G1, then
            // its footer; G1 contains its header, then G2, then its footer; and G2 contains its
            // header, the detail and its footer.
            int index = _table.TableGroups.IndexOf(groupInstance);
            if (index == _table.TableGroups.Count - 1)
            {
                if (_table.Details != null && _table.Details.TableRows.Count > 0)
                {
                    ExcelGenerator.Range range = _context.Worksheet.GetNamedRange(string.Format("{0}.Detail", _context.GetName(_table)));
                    if (!range.IsEmpty())
                    {
                        var tableDetail = CreateDetailTableRowsTemplate(_table.Details.TableRows, range);
                        if (tableDetail != null)
                        {
                            template.Children.Add(tableDetail);
                        }
                    }
                }
            }
            else
            {
                var nextTableGroup = CreateTableGroupTemplate(_table.TableGroups[index + 1]);
                if (nextTableGroup != null)
                {
                    template.Children.Add(nextTableGroup);
                }
            }

            if (groupInstance.Footer != null && groupInstance.Footer.TableRows.Count > 0)
            {
                var range = _context.Worksheet.GetNamedRange(string.Format("{0}.{1}.Footer", _context.GetName(_table), groupInstance.Grouping.Name));
                if (!range.IsEmpty())
                {
                    var tableGroupFooter = CreateTableRowsTemplate(groupInstance.Footer.TableRows, range);
                    if (tableGroupFooter != null)
                    {
                        template.Children.Add(tableGroupFooter);
                    }
                }
            }

            template.Range = _context.UnionRanges(template.Children);
            return template;
        }

        /// <summary>
        /// From each section, this collects the area of the first report item in the column's cell
        /// and detaches it. It then deletes the union of those ranges from the sheet through a
        /// temporary unnamed area. Group sections are checked only for their headers and footers.
        /// </summary>
        internal void RemoveColumnRenderingArea(int columnIndex)
        {
            IList<ComponentRenderingArea> removedComponents = new List<ComponentRenderingArea>();

            if (_table.Header != null)
            {
                RemoveCellFromColumn(_table.Header.TableRows, columnIndex, removedComponents);
            }

            foreach (TableGroup tableGroup in _table.TableGroups)
            {
                if (tableGroup.Header != null)
                {
                    RemoveCellFromColumn(tableGroup.Header.TableRows, columnIndex, removedComponents);
                }
                if (tableGroup.Footer != null)
                {
                    RemoveCellFromColumn(tableGroup.Footer.TableRows, columnIndex, removedComponents);
                }
            }

            if (_table.Details != null)
            {
                RemoveCellFromColumn(_table.Details.TableRows, columnIndex, removedComponents);
            }

            if (_table.Footer != null)
            {
                RemoveCellFromColumn(_table.Footer.TableRows, columnIndex, removedComponents);
            }

            ExcelGenerator.Range range = _context.UnionRanges(removedComponents);
            // The temporary area exists only to carry the combined range into Delete.
            var sheetArea = new ComponentRenderingArea("", range);
            sheetArea.Delete(_context, false);
        }

        private void RemoveCellFromColumn(TableRowCollection rows, int columnIndex, IList<ComponentRenderingArea> removedComponents)
        {
            if (rows.Count > 0)
            {
                foreach (TableRow row in rows)
                {
                    // Rows with too few cells are skipped. For example, a row with 2 cells is
                    // ignored when columnIndex is 2.
                    if (row.TableCells.Count > columnIndex)
                    {
                        TableCell cell = row.TableCells[columnIndex];
                        if (cell != null && cell.ReportItems.Count > 0)
                        {
                            // Only the first report item of the cell is looked up, by its context
                            // name, so any further items in that cell are not collected.
                            var component = _context.FindChildRenderingArea(_context.GetName(cell.ReportItems[0]));
                            if (component != null)
                            {
                                removedComponents.Add(component);
                                // The component leaves the tree before its sheet range is deleted
                                // by the caller.
                                component.RemoveFromParent();
                            }
                        }
                    }
                }
            }
        }
    }
}
