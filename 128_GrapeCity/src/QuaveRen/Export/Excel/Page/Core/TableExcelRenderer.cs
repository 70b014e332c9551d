/*
 * Renders a table report item into an Excel page layout by adapting the rendering areas that were
 * laid out in advance for it. Render stores the context in a field, removes hidden columns and
 * fills the header. It then fills either the nested group instances or the details, or clears the
 * body, and fills the footer last. Group collections and detail lists are handled the same way.
 * The first prepared area is copied downward once for each visible instance, and each copy is
 * filled in turn, so the areas for N visible items end up stacked vertically. Table rows are
 * filled cell by cell, and shorter cells are then stretched to match the tallest cell in their
 * row.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal sealed class TableExcelRenderer : ReportItemExcelRenderer
    {
        /// <summary>
        /// Set by Render and read by every helper, so the helpers only work during a Render call.
        /// </summary>
        private ExcelRenderingContext _context;

        /// <summary>
        /// Returns without doing anything if the area is not a container, and deletes the area when
        /// no detail is visible.
        /// </summary>
        private void TransformTableDetails(IItemCollection<ITableDetail> tableDetails, ComponentRenderingArea componentRenderingArea)
        {
            ContainerRenderingArea area1 = componentRenderingArea as ContainerRenderingArea;
            if (area1 == null)
                return;
            bool flag1 = false;
            bool flag2 = false;
            int num = VisibleTableDetailCount(tableDetails, ref flag1, ref flag2);
            if (num == 0)
            {
                area1.Delete(_context, true);
                return;
            }
            // Converts the area's RowNumber to a zero-based start row; for RowNumber 5 and
            // RowHeight 2, startRow is 4 and the initial endRow is 5.
            int startRow = area1.RowNumber - 1;
            int endRow = startRow + area1.RowHeight - 1;
            int detailsCount = 0;
            for (int index = 0; index < tableDetails.Count; ++index)
            {
                ITableDetail tableDetail = tableDetails[index];
                if (!(tableDetail is IGroup group) || !group.Hidden)
                {
                    int autoGrowIteratorState1 = _context.SaveState(area1.HasSubContainers);
                    // True for the last visible detail, which reuses the current area instead of
                    // adding a copy below it; with three visible details, copies are created for
                    // the first two only.
                    bool flag3 = detailsCount >= num - 1;
                    if (!flag3)
                        area1.CreateSiblingBelow(_context);
                    // The state taken after the sibling is added is put back once the rows are
                    // rendered, while rendering itself starts from the state saved before the
                    // sibling existed.
                    int autoGrowIteratorState2 = _context.SaveState(area1.HasSubContainers);
                    _context.RestoreAndMark(autoGrowIteratorState1);
                    TransformTableRows(tableDetail.Rows, area1);
                    _context.RestoreMarked(autoGrowIteratorState2);
                    // endRow follows the last copy, so with a last copy at RowNumber 9 and height
                    // 2 it becomes 8 + 1 = 9.
                    if (flag3)
                        endRow = area1.RowNumber - 1 + (area1.RowHeight - 1);
                    // Moves to the copy created in this pass, so the next visible detail renders
                    // into it.
                    area1 = area1.NextSibling;
                    ++detailsCount;
                }
            }
            // The grouping covers every copy, from the first area's top row to the last copy's
            // bottom row.
            if (flag1)
                _context.Workbook.CreateRowsGrouping(startRow, endRow, flag2);
        }

        /// <summary>
        /// Removes the cell areas of hidden rows. In each visible row, every cell's areas are first
        /// rendered to find the tallest one, and then the shorter areas are grown to that height.
        /// </summary>
        private void TransformTableRows(IEnumerable<ITableRow> tableRows, ComponentRenderingArea componentRenderingArea)
        {
            foreach (ITableRow tableRow in tableRows)
            {
                if (tableRow.Hidden)
                {
                    RemoveTableCellRenderingAreas(tableRow.Cells, componentRenderingArea);
                }
                else
                {
                    int newHeight = 0;
                    foreach (ITableCell tableCell in tableRow.Cells)
                        newHeight = Math.Max(newHeight, TransformTableCell(tableCell, componentRenderingArea));
                    foreach (ITableCell tableCell in tableRow.Cells)
                        GrowTableCellRenderingAreas(tableCell, componentRenderingArea, newHeight);
                }
            }
        }

        /// <summary>
        /// Renders each report item in the cell into the child area of the same name. Returns the
        /// largest RowHeight among those areas, or 0 if none is found.
        /// </summary>
        private int TransformTableCell(ITableCell tableCell, ComponentRenderingArea componentRenderingArea)
        {
            int num = 0;
            foreach (IReportItem reportItem in tableCell.ReportItems)
            {
                if (reportItem is IReportItem reportItem1)
                {
                    ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(_context.GetName(reportItem1), componentRenderingArea);
                    if (childRenderingArea != null)
                    {
                        _context.RenderReportItem(reportItem1, childRenderingArea);
                        num = Math.Max(num, childRenderingArea.RowHeight);
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Only areas shorter than newHeight are resized. Column width is kept, and an area that
        /// was merged before the resize is merged again afterwards.
        /// </summary>
        private void GrowTableCellRenderingAreas(ITableCell tableCell, ComponentRenderingArea componentRenderingArea, int newHeight)
        {
            foreach (IReportItem reportItem1 in tableCell.ReportItems)
            {
                if (reportItem1 is IReportItem reportItem2)
                {
                    ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(_context.GetName(reportItem2), componentRenderingArea);
                    if (childRenderingArea != null && childRenderingArea.RowHeight < newHeight)
                    {
                        bool merged = childRenderingArea.Merged;
                        childRenderingArea.ReSize(newHeight, childRenderingArea.Range.ColumnWidth);
                        if (merged)
                            childRenderingArea.Range.ReMerge();
                    }
                }
            }
        }

        /// <summary>
        /// Each matching area is first detached from its parent. The union of their ranges is then
        /// deleted in one call through a temporary unnamed area.
        /// </summary>
        private void RemoveTableCellRenderingAreas(IEnumerable<ITableCell> tableCells, ComponentRenderingArea componentRenderingArea)
        {
            List<ComponentRenderingArea> removedCellRenderingAreas = new List<ComponentRenderingArea>();
            foreach (ITableCell tableCell in tableCells)
            {
                foreach (IReportItem reportItem in tableCell.ReportItems)
                {
                    if (reportItem is IReportItem reportItem1)
                    {
                        ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(_context.GetName(reportItem1), componentRenderingArea);
                        if (childRenderingArea != null)
                        {
                            childRenderingArea.RemoveFromParent();
                            removedCellRenderingAreas.Add(childRenderingArea);
                        }
                    }
                }
            }
            Range range = _context.UnionRanges(removedCellRenderingAreas);
            ComponentRenderingArea componentRenderingArea1 = new ComponentRenderingArea("", range);
            componentRenderingArea1.Delete(_context, true);
        }

        /// <summary>
        /// The only public entry point. The context is stored first because every helper reads it
        /// from the field.
        /// </summary>
        public override void Render(
          ExcelRenderingContext context,
          ComponentRenderingArea componentRenderingArea,
          IReportItem reportItem)
        {
            this._context = context;
            ITable table = (ITable)reportItem;
            for (int index = 0; index < table.Columns.Count; ++index)
            {
                // Hidden columns are removed by their index. componentRenderingArea is cast
                // directly to TableRenderingArea here, so any other area type throws
                // InvalidCastException.
                if (table.Columns[index] is IToggleReceiver column && column.Hidden)
                    ((TableRenderingArea)componentRenderingArea).RemoveColumnRenderingArea(index);
            }
            ComponentRenderingArea area1 = null;
            ComponentRenderingArea area2 = null;
            // Header areas are named after the table, for example "Table1.TableHeader".
            if (table.Header != null && table.Header.Count > 0)
            {
                area1 = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.TableHeader", this._context.GetName((IReportItem)table)), componentRenderingArea);
                if (area1 != null)
                    this.TransformTableRows(table.Header, area1);
            }
            // The footer area is only looked up here, before the body, so the clearing branch
            // below can leave it untouched. It is filled at the end.
            if (table.Footer != null && table.Footer.Count > 0)
                area2 = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.TableFooter", this._context.GetName((IReportItem)table)), componentRenderingArea);
            // Groups take precedence over details. A table with no groups and no details has its
            // body cells cleared.
            if (table.TableGroups.Count > 0)
            {
                this.RenderTableGroupInstanceCollection(context, table.TableGroups, table, componentRenderingArea);
            }
            else if (table.Details != null && table.Details.Count > 0)
            {
                ComponentRenderingArea renderingArea = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.Detail", this._context.GetName((IReportItem)table)), componentRenderingArea);
                if (renderingArea != null)
                    this.TransformTableDetails(table.Details, renderingArea);
            }
            else
            {
                foreach (ComponentRenderingArea componentArea in Utils.GetTableChildren(componentRenderingArea as TableRenderingArea))
                {
                    // Clears each child area whose range lies outside both the header range and
                    // the footer range.
                    if ((area1 == null || !area1.Range.Contains(componentArea.Range)) && (area2 == null || !area2.Range.Contains(componentArea.Range)))
                        componentArea.Clear();
                }
            }
            if (area2 == null)
                return;
            this.TransformTableRows(table.Footer, area2);
        }

        /// <summary>
        /// Shared by top-level groups and subgroups. The area is found by combining the table name
        /// and the first group's name, for example "Table1.Group1", and all instances are stacked
        /// from that one area.
        /// </summary>
        private void RenderTableGroupInstanceCollection(
          ExcelRenderingContext context,
          IItemCollection<ITableGroup> groups,
          ITable table,
          ComponentRenderingArea componentRenderingArea)
        {
            if (groups == null || groups.Count < 1)
                return;
            string str1 = string.Format("{0}.{1}", this._context.GetName((IReportItem)table), ((IGroup)groups[0]).Name);
            ComponentRenderingArea groupArea = ExcelRenderingContext.FindChildRenderingArea(str1, componentRenderingArea);
            if (groupArea == null)
                return;
            ContainerRenderingArea area = groupArea as ContainerRenderingArea;
            if (area == null)
                return;
            bool num2 = false;
            bool num1 = false;
            int groupsCount = VisibleTableGroupCount(groups, ref num2, ref num1);
            // When no group is visible, the whole prepared group area is deleted.
            if (groupsCount == 0)
            {
                groupArea.Delete(context, true);
                return;
            }
            int startRow = area.RowNumber - 1;
            int endRow = startRow + area.RowHeight - 1;
            int newGroupCount = 0;
            for (int index = 0; index < groups.Count; ++index)
            {
                ITableGroup group = groups[index];
                if (!(group is IGroup group1) || !group1.Hidden)
                {
                    // Same layout as the detail case: every visible instance except the last
                    // creates a copy below the current area, and the last one sets endRow.
                    bool flag = newGroupCount >= groupsCount - 1;
                    if (!flag)
                        area.CreateSiblingBelow(this._context);
                    // Each instance renders inside its own copy, which also scopes the header,
                    // detail and footer lookups in RenderTableGroupInstance.
                    this.RenderTableGroupInstance(context, group, area);
                    if (flag)
                        endRow = area.RowNumber - 1 + (area.RowHeight - 1);
                    area = area.NextSibling;
                    ++newGroupCount;
                }
            }
            if (num2)
                this._context.Workbook.CreateRowsGrouping(startRow, endRow, num1);
        }

        /// <summary>
        /// Counts the groups for which SkipToggleReceiver returns false.
        /// </summary>
        private int VisibleTableGroupCount(IEnumerable<ITableGroup> groups, ref bool grouped, ref bool hiddenByToggle)
        {
            int num = 0;
            foreach (IToggleReceiver group in groups)
            {
                if (!this.SkipToggleReceiver(group, ref grouped, ref hiddenByToggle))
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Counts the details for which SkipToggleReceiver returns false, matching the group count
        /// above.
        /// </summary>
        private int VisibleTableDetailCount(IItemCollection<ITableDetail> details, ref bool grouped, ref bool hiddenByToggle)
        {
            int num = 0;
            foreach (IToggleReceiver detail in (IEnumerable<ITableDetail>)details)
            {
                if (!this.SkipToggleReceiver(detail, ref grouped, ref hiddenByToggle))
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Skips an item only when it is non-null and its Hidden flag is set. A null item counts as
        /// visible.
        /// </summary>
        private bool SkipToggleReceiver(IToggleReceiver toggleReceiver, ref bool grouped, ref bool hiddenByToggle)
        {
            return toggleReceiver != null && toggleReceiver.Hidden;
        }

        /// <summary>
        /// Fills one group instance in this order: header, then subgroups or details, then footer.
        /// Instances that are not IGroup are ignored.
        /// </summary>
        private void RenderTableGroupInstance(
          ExcelRenderingContext context,
          ITableGroup groupInstance,
          ComponentRenderingArea componentRenderingArea)
        {
            IGroup scope = groupInstance as IGroup;
            if (scope == null)
                return;
            if (groupInstance.Header != null)
            {
                if (groupInstance.Header.Count > 0)
                {
                    // Group header areas are named after the table and the group, for example
                    // "Table1.Group1.Header", and are searched within the instance's own area.
                    ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.{1}.Header", this._context.GetName((IReportItem)groupInstance.Table), scope.Name), componentRenderingArea);
                    if (childRenderingArea != null)
                        this.TransformTableRows(groupInstance.Header, childRenderingArea);
                }
            }
            if (groupInstance.SubGroups.Count > 0)
            {
                // Recursion for nested groups: the subgroups are stacked inside this instance's
                // area.
                this.RenderTableGroupInstanceCollection(context, groupInstance.SubGroups, groupInstance.Table, componentRenderingArea);
            }
            else if (groupInstance.Details != null && groupInstance.Details.Count > 0)
            {
                // Detail areas are named only after the table, so the lookup relies on this
                // instance's area to tell apart the details of different groups.
                ComponentRenderingArea renderingArea = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.Detail", this._context.GetName((IReportItem)groupInstance.Table)), componentRenderingArea);
                if (renderingArea != null)
                    this.TransformTableDetails(groupInstance.Details, renderingArea);
            }
            else
            {
                // A group with no subgroups and no details has its prepared detail area cleared,
                // if one exists.
                ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.Detail", this._context.GetName((IReportItem)groupInstance.Table)), componentRenderingArea);
                childRenderingArea?.Clear();
            }
            if (groupInstance.Footer != null)
            {
                if (groupInstance.Footer.Count > 0)
                {
                    // The footer is filled after the body so that it sits below any subgroup or
                    // detail copies created above.
                    ComponentRenderingArea childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(string.Format("{0}.{1}.Footer", this._context.GetName((IReportItem)groupInstance.Table), scope.Name), componentRenderingArea);
                    if (childRenderingArea != null)
                        this.TransformTableRows(groupInstance.Footer, childRenderingArea);
                }
            }
        }
    }
}
