/*
 * Groups template cells into report sections and writes the resulting layout nodes to a worksheet.
 * BuildGroups clusters cells whose combined extents intersect into SheetSections, attaches further
 * intersecting cells and gives leftover non-Text cells sections of their own. AssignLayoutGroups
 * then builds a LayoutBox for each dependent and joins boxes with overlapping spans into shared
 * LayoutGroups. During writing, CreateWriteOps walks the cell tree breadth-first and fills a
 * SheetLayoutNode per cell in a dictionary shared with parent and child links. WriteCells then
 * writes each node in that order (format, content by region type, page breaks, anchored element)
 * and calls ClearMerges once all nodes are done.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds no state of its own; every method works only on its arguments, changing the template
    /// cells, sections, regions and sheet passed in.
    /// </summary>
    internal static class ReportLayoutWriter
    {
        /// <summary>
        /// The caller's cells list is not emptied, because only the local variable is reassigned,
        /// but remaining loses every cell attached to a section. Extents of cells attached from
        /// remaining, and of cells given their own section, are added to regions.
        /// </summary>
        public static List<SheetSection> BuildGroups(List<TemplateCell> cells, List<TemplateCell> remaining, IntervalList regions, string excludedKey)
        {
            List<SheetSection> sections = new List<SheetSection>();
            // Each outer pass seeds one new section from the first unmatched cell, so every pass
            // removes at least that seed and the loop ends.
            while (cells.Count > 0)
            {
                SheetSection current = null;
                bool changed = true;
                // The scan repeats while any cell joined, so a cell rejected earlier in the pass
                // is tested again against the section's Bounds after newer members were queued.
                while (changed)
                {
                    changed = false;
                    List<TemplateCell> rest = new List<TemplateCell>();
                    for (int index = 0; index < cells.Count; index++)
                    {
                        TemplateCell cell = cells[index];
                        // Only the first cell of the first inner pass seeds the section; in later
                        // passes current is already set, so every cell there is tested against it.
                        if (current == null)
                        {
                            current = new SheetSection(cell);
                            sections.Add(current);
                        }
                        else
                        {
                            CellRange4 extent = cell.CombinedExtent;
                            if (extent.Intersects(current.Bounds))
                            {
                                cell.SetLeft(current.root, FormulaContext.IntersectedWithAnExistReport);
                                current.Enqueue(cell);
                                changed = true;
                            }
                            else
                            {
                                rest.Add(cell);
                            }
                        }
                    }
                    // Unmatched cells carry over: to the next inner pass if something joined,
                    // otherwise to the next outer pass, where rest[0] seeds a new section.
                    cells = rest;
                }
            }
            foreach (SheetSection section in sections)
            {
                CellRange4 bounds = section.Bounds;
                // Runs backwards because matching cells are removed with RemoveAt inside the loop.
                for (int index = remaining.Count - 1; index >= 0; index--)
                {
                    TemplateCell cell = remaining[index];
                    CellRange4 extent = cell.CombinedExtent;
                    // bounds is read once per section, so cells attached here do not widen the
                    // test for later cells of the same section, and a cell joins the first section
                    // it intersects.
                    if (extent.Intersects(bounds))
                    {
                        cell.SetLeft(section.root, FormulaContext.IntersectedWithAnExistReport);
                        section.Enqueue(cell);
                        remaining.RemoveAt(index);
                        regions.AddRegion(cell.CombinedExtent);
                    }
                }
            }
            if (remaining.Count > 0)
            {
                // Remaining Text cells get no section and stay in remaining; every other kind
                // becomes a one-cell section.
                foreach (TemplateCell cell in remaining)
                {
                    if (cell.TemplateKind != ExpressionKind.Text)
                    {
                        SheetSection single = new SheetSection(cell);
                        regions.AddRegion(cell.CombinedExtent);
                        sections.Add(single);
                    }
                }
            }
            // Runs only after every section exists, so layout groups are built on the final trees.
            foreach (SheetSection section in sections)
            {
                ReportLayoutWriter.AssignLayoutGroups(section.root, excludedKey);
            }
            return sections;
        }

        /// <summary>
        /// Depth-first over Dependents: the children of parent get boxes and groups before the
        /// recursion descends, and a node with no dependents ends the branch.
        /// </summary>
        private static void AssignLayoutGroups(TemplateCell parent, string excludedKey)
        {
            if (parent.Dependents == null || parent.Dependents.Count == 0)
            {
                return;
            }
            List<TemplateCell> horizontal = new List<TemplateCell>();
            List<TemplateCell> vertical = new List<TemplateCell>();
            foreach (TemplateCell cell in parent.Dependents)
            {
                if (cell.Layout == null)
                {
                    // A box is created only once, so a repeated call keeps earlier values. For H
                    // the span measured by Top and Height is the extent's columns; for None it is
                    // the extent's rows. Cells with any other direction get a box with default
                    // fields.
                    cell.Layout = new LayoutBox();
                    if (cell.Direction == Direction2.H)
                    {
                        cell.Layout.Left = cell.Column;
                        cell.Layout.Width = cell.Height;
                        cell.Layout.Top = cell.CombinedExtent.Column;
                        cell.Layout.Height = cell.CombinedExtent.ColumnCount;
                    }
                    else if (cell.Direction == Direction2.None)
                    {
                        cell.Layout.Left = cell.Row;
                        cell.Layout.Width = cell.Width;
                        cell.Layout.Top = cell.CombinedExtent.Row;
                        cell.Layout.Height = cell.CombinedExtent.RowCount;
                    }
                }
                // Only dependents missing a left or a right parent take part in grouping, and a
                // cell whose Key equals excludedKey is left out. A null excludedKey excludes none.
                if (cell.LeftParent == null || cell.RightParent == null)
                {
                    if (excludedKey == null || !string.Equals(cell.Key, excludedKey))
                    {
                        if (cell.Direction == Direction2.H)
                        {
                            horizontal.Add(cell);
                        }
                        else if (cell.Direction == Direction2.None)
                        {
                            vertical.Add(cell);
                        }
                    }
                }
            }
            // H and None cells are merged in separate calls, so a group never mixes the two
            // directions.
            ReportLayoutWriter.MergeOverlappingBoxes(horizontal);
            ReportLayoutWriter.MergeOverlappingBoxes(vertical);
            // Recursion covers every dependent, including cells left out of grouping above.
            foreach (TemplateCell child in parent.Dependents)
            {
                ReportLayoutWriter.AssignLayoutGroups(child, excludedKey);
            }
        }

        /// <summary>
        /// Empties the list it is given. It takes the first box as a seed and absorbs any box whose
        /// Top..Bottom span overlaps the growing span. The scan restarts after each absorb because
        /// the widened span can now reach boxes skipped before.
        /// </summary>
        private static void MergeOverlappingBoxes(IList<TemplateCell> cells)
        {
            while (cells.Count > 0)
            {
                TemplateCell first = cells[0];
                cells.RemoveAt(0);
                int start = first.Layout.Top;
                int end = first.Layout.Bottom;
                List<TemplateCell> members = new List<TemplateCell>();
                members.Add(first);
                bool merged = true;
                while (cells.Count > 0 && merged)
                {
                    merged = false;
                    for (int index = 0; index < cells.Count; index++)
                    {
                        LayoutBox box = cells[index].Layout;
                        // Half-open overlap test: spans touching end to start do not merge. For
                        // example, Top 2 Bottom 5 and Top 4 Bottom 7 merge into start 2, end 7,
                        // but a box from 7 to 9 stays apart.
                        if (box.Top < end && box.Bottom > start)
                        {
                            start = Math.Min(start, box.Top);
                            end = Math.Max(end, box.Bottom);
                            members.Add(cells[index]);
                            cells.RemoveAt(index);
                            merged = true;
                            break;
                        }
                    }
                }
                // A seed that absorbed nothing gets no group and keeps whatever Group it already
                // had.
                if (members.Count > 1)
                {
                    LayoutGroup group = new LayoutGroup();
                    // Continuing the example, the group gets Start 2 and Length 5, and both boxes
                    // become its PrimaryBoxes.
                    group.Start = start;
                    group.Length = end - start;
                    foreach (TemplateCell member in members)
                    {
                        member.Layout.Group = group;
                        group.PrimaryBoxes.Add(member.Layout);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up both parent links recursively and queues every unexpanded ancestor. Because the
        /// recursion runs before Enqueue, more distant ancestors are queued before the cell's own
        /// parent.
        /// </summary>
        public static void CollectGroupItems(TemplateCell cell, SheetSection section)
        {
            if (cell.LeftParent != null && !cell.LeftParent.IsExpanded)
            {
                ReportLayoutWriter.CollectGroupItems(cell.LeftParent, section);
                section.Enqueue(cell.LeftParent);
            }
            if (cell.RightParent != null && !cell.RightParent.IsExpanded)
            {
                ReportLayoutWriter.CollectGroupItems(cell.RightParent, section);
                section.Enqueue(cell.RightParent);
            }
        }

        /// <summary>
        /// rowCount and columnCount are both the size of the area and the distance cells are moved.
        /// The area is extended to the sheet's last column or row (16384 columns and 1048576 rows,
        /// the xlsx limits).
        /// </summary>
        public static void ShiftOverlappingItems(int row, int column, int rowCount, int columnCount, bool horizontal, List<TemplateCell> cells, List<TemplateCell> moved)
        {
            if (cells == null)
            {
                return;
            }
            CellRange4 area = new CellRange4(row, column, rowCount, columnCount);
            if (horizontal)
            {
                // For example, column 3 gives ColumnCount 16381, so the area reaches the last
                // column while keeping only the rows row through row + rowCount - 1.
                area.ColumnCount = 16384 - column;
            }
            else
            {
                area.RowCount = 1048576 - row;
            }
            foreach (TemplateCell cell in cells)
            {
                // A cell with either lock is skipped together with all its dependents.
                if (!cell.IsResizeLocked && !cell.IsOffsetLocked)
                {
                    bool shifted = false;
                    CellRange4 extent = cell.CombinedExtent;
                    if (horizontal)
                    {
                        // A cell moves only if its extent starts at or after column and meets the
                        // area. Its subnodes move by the same amount and are reported in moved
                        // before the cell itself.
                        if (extent.Column >= column && area.Intersects(extent))
                        {
                            cell.MoveBy(0, columnCount, true, false);
                            if (cell.Subnodes != null)
                            {
                                foreach (TemplateCell subnode in cell.Subnodes)
                                {
                                    subnode.MoveBy(0, columnCount, true, false);
                                }
                                moved.AddRange(cell.Subnodes);
                            }
                            shifted = true;
                        }
                    }
                    else if (extent.Row >= row && area.Intersects(extent))
                    {
                        cell.MoveBy(rowCount, 0, true, false);
                        if (cell.Subnodes != null)
                        {
                            foreach (TemplateCell subnode in cell.Subnodes)
                            {
                                subnode.MoveBy(rowCount, 0, true, false);
                            }
                            moved.AddRange(cell.Subnodes);
                        }
                        shifted = true;
                    }
                    if (shifted)
                    {
                        moved.Add(cell);
                    }
                    else if (cell.Dependents != null && cell.Dependents.Count > 0)
                    {
                        ReportLayoutWriter.ShiftOverlappingItems(row, column, rowCount, columnCount, horizontal, cell.Dependents, moved);
                    }
                }
            }
        }

        /// <summary>
        /// Nodes are written in list order. A Locked node is reduced to a single cell before its
        /// area is cleared from regions and written.
        /// </summary>
        public static void WriteCells(Worksheet4 sheet, List<SheetLayoutNode> nodes, IntervalList regions, Worksheet4 sourceSheet)
        {
            foreach (SheetLayoutNode node in nodes)
            {
                if (node.Locked)
                {
                    node.ScaleX = 1;
                    node.ScaleY = 1;
                }
                if (!regions.IsEmpty)
                {
                    // The node's area is ScaleX rows by ScaleY columns from its start cell.
                    regions.TryClearRegion(new CellRange4(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY));
                }
                try
                {
                    // An exception while writing one node is caught, so the following nodes are
                    // still written.
                    ReportLayoutWriter.WriteNode(sheet, node, sourceSheet);
                }
                catch (Exception)
                {
                }
            }
            sheet.ClearMerges();
        }

        /// <summary>
        /// Format comes first, then content by region type; Merge and List share one writer. Any
        /// other type writes no content but still gets page breaks and its anchored element.
        /// </summary>
        private static void WriteNode(Worksheet4 sheet, SheetLayoutNode node, Worksheet4 sourceSheet)
        {
            ReportLayoutWriter.ApplyFormat(sheet, node);
            if (node.Layout == DataRegionType.Normal)
            {
                ReportLayoutWriter.WriteNormal(sheet, node);
            }
            else if (node.Layout == DataRegionType.Merge || node.Layout == DataRegionType.List)
            {
                ReportLayoutWriter.WriteList(sheet, node);
            }
            else if (node.Layout == DataRegionType.Repeat)
            {
                ReportLayoutWriter.WriteRepeat(sheet, node);
            }
            ReportLayoutWriter.WritePageBreaks(sheet, node);
            ReportLayoutWriter.WriteAnchor(sheet, node, sourceSheet);
        }

        /// <summary>
        /// The node's Anchor is cloned, so the element added to the sheet has its own unique table
        /// name and text without changing the node's template.
        /// </summary>
        private static void WriteAnchor(Worksheet4 sheet, SheetLayoutNode node, Worksheet4 sourceSheet)
        {
            if (node.Anchor == null)
            {
                return;
            }
            string text = (node.Tag == null) ? null : node.Tag.ToString();
            ElementStyle element = node.Anchor.Clone();
            element.Name = sheet.GetUniqueTableName(element.Name);
            if (element.AltContent == null)
            {
                // Default AltContent comes from the tag text. An ElementBinding gets a parsed
                // bool, which is false when the text is null or does not parse. ListOptions
                // elements are left unset.
                if (element is ElementBinding)
                {
                    bool flag;
                    bool.TryParse(text, out flag);
                    element.AltContent = flag;
                }
                else if (!(element is ListOptions))
                {
                    element.AltContent = text;
                }
            }
            LinkedElement linked = element as LinkedElement;
            // Linked elements also take the tag text as Source, and an unnamed binding gets a
            // unique table name from sourceSheet rather than the target sheet.
            if (linked != null)
            {
                linked.Source = text;
                if (linked.Binding != null && linked.Binding.Name == null)
                {
                    linked.Binding.Name = sourceSheet.GetUniqueTableName(null);
                }
            }
            ((CellStoreSet<ElementStyle>)sheet.CellLinks).Cells.Add(node.StartRow, node.StartColumn, element);
        }

        /// <summary>
        /// Hidden marks a node that carries a page break. Breaks go just past the node's area: the
        /// column break at StartColumn + ScaleY and the row break at StartRow + ScaleX.
        /// </summary>
        private static void WritePageBreaks(Worksheet4 sheet, SheetLayoutNode node)
        {
            if (!node.Hidden)
            {
                return;
            }
            // A node at row 0 gets only a column break, one at column 0 only a row break, and one
            // at the first cell throws, which WriteCells catches. For example, a node at row 4,
            // column 2 with ScaleX 3 and ScaleY 2 gets a column break at 4 and a row break at 7.
            if (node.StartRow == 0)
            {
                if (node.StartColumn == 0)
                {
                    throw new ArgumentException("Invalid location for pagebreak.");
                }
                sheet.AddColumnBreak(node.StartColumn + node.ScaleY, node.StartRow + node.ScaleX);
            }
            else if (node.StartColumn == 0)
            {
                sheet.AddRowBreak(node.StartRow + node.ScaleX, node.StartColumn + node.ScaleY);
            }
            else
            {
                sheet.AddColumnBreak(node.StartColumn + node.ScaleY, node.StartRow + node.ScaleX);
                sheet.AddRowBreak(node.StartRow + node.ScaleX, node.StartColumn + node.ScaleY);
            }
        }

        /// <summary>
        /// IsForced skips content but not the UpdateCells step at the end. A null Tag marks the
        /// whole ScaleX by ScaleY area with AddRangeRegion.
        /// </summary>
        private static void WriteRepeat(Worksheet4 sheet, SheetLayoutNode node)
        {
            if (!node.IsForced)
            {
                if (node.Tag == null)
                {
                    sheet.AddRangeRegion(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, true);
                }
                else
                {
                    List<CellRange4> merges = new List<CellRange4>();
                    int rows = 1;
                    int columns = 1;
                    if (node.Kind == Direction2.None)
                    {
                        // Repeats the value down rows - 1 extra rows. For example, ScaleX 5 and
                        // EndRow 2 give 4 rows; with ScaleY above 1, each of those rows becomes a
                        // 1 by ScaleY merge.
                        rows = node.ScaleX - (node.EndRow - 1);
                        if (node.ScaleY > 1)
                        {
                            for (int offset = 0; offset < rows; offset++)
                            {
                                merges.Add(new CellRange4(node.StartRow + offset, node.StartColumn, 1, node.ScaleY));
                            }
                        }
                    }
                    else if (node.Kind == Direction2.H)
                    {
                        // The horizontal case repeats across columns, and each column becomes a
                        // ScaleX by 1 merge when ScaleX is above 1. Any other Kind leaves rows and
                        // columns at 1.
                        columns = node.ScaleY - (node.EndColumn - 1);
                        if (node.ScaleX > 1)
                        {
                            for (int offset = 0; offset < columns; offset++)
                            {
                                merges.Add(new CellRange4(node.StartRow, node.StartColumn + offset, node.ScaleX, 1));
                            }
                        }
                    }
                    // When the value repeats, it is written to the whole rows by columns block as
                    // a formula, picture or values, and the merges are added after the content.
                    if (rows > 1 || columns > 1)
                    {
                        List<CellRange4> ranges = new List<CellRange4>();
                        ranges.Add(new CellRange4(node.StartRow, node.StartColumn, rows, columns));
                        if (node.Changed)
                        {
                            sheet.SetFormulaRange(ranges, node.Tag.ToString(), true, false, null);
                        }
                        else if (node.IsImage)
                        {
                            PicturePlacer.InsertPicture(sheet, node);
                        }
                        else
                        {
                            sheet.SetValues(ranges, node.Tag, false, true);
                        }
                        foreach (CellRange4 merge in merges)
                        {
                            sheet.AddMerge(merge);
                        }
                    }
                    else if (node.Changed)
                    {
                        List<CellRange4> single = new List<CellRange4>();
                        single.Add(new CellRange4(node.StartRow, node.StartColumn, 1, 1));
                        sheet.SetFormulaRange(single, node.Tag.ToString(), true, false, null);
                    }
                    else if (node.IsImage)
                    {
                        PicturePlacer.InsertPicture(sheet, node);
                    }
                    else
                    {
                        sheet.NotifyCellChanged(node.StartRow, node.StartColumn, node.Tag);
                    }
                }
            }
            // Order is clamped to zero or more before it is passed on.
            if (!node.IsBound)
            {
                sheet.UpdateCells(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, (node.Order > 0) ? node.Order : 0);
            }
        }

        /// <summary>
        /// Used for both Merge and List layouts. Content goes only to the top-left cell. A null Tag
        /// on a node whose template cell has KeepOnClone writes nothing.
        /// </summary>
        private static void WriteList(Worksheet4 sheet, SheetLayoutNode node)
        {
            if (!node.IsForced)
            {
                if (node.Tag == null)
                {
                    if (!node.Node.KeepOnClone)
                    {
                        sheet.AddRangeRegion(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, true);
                    }
                }
                else if (node.Changed)
                {
                    List<CellRange4> single = new List<CellRange4>();
                    single.Add(new CellRange4(node.StartRow, node.StartColumn, 1, 1));
                    sheet.SetFormulaRange(single, node.Tag.ToString(), true, false, null);
                }
                else if (node.IsImage)
                {
                    PicturePlacer.InsertPicture(sheet, node);
                }
                else
                {
                    sheet.NotifyCellChanged(node.StartRow, node.StartColumn, node.Tag);
                }
            }
            if (!node.IsBound)
            {
                int order = (node.Order > 0) ? node.Order : 0;
                if (node.Selected)
                {
                    // Selected nodes update a smaller area: ScaleX 4 with EndRow 2 updates 3 rows,
                    // and the same holds for columns.
                    sheet.UpdateCells(node.StartRow, node.StartColumn, node.ScaleX - node.EndRow + 1, node.ScaleY - node.EndColumn + 1, order);
                }
                else
                {
                    sheet.UpdateCells(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, order);
                }
                // The whole node area is merged only when it is larger than one cell.
                if (node.ScaleX > 1 || node.ScaleY > 1)
                {
                    sheet.AddMerge(new CellRange4(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY));
                }
            }
        }

        /// <summary>
        /// Content goes to the top-left cell. When a Tag exists, the rest of the area is covered by
        /// two extra ranges that UpdateCells does not reach.
        /// </summary>
        private static void WriteNormal(Worksheet4 sheet, SheetLayoutNode node)
        {
            if (!node.IsForced)
            {
                if (node.Tag == null)
                {
                    sheet.AddRangeRegion(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, true);
                }
                else if (node.Changed)
                {
                    List<CellRange4> single = new List<CellRange4>();
                    single.Add(new CellRange4(node.StartRow, node.StartColumn, 1, 1));
                    sheet.SetFormulaRange(single, node.Tag.ToString(), true, false, null);
                }
                else if (node.IsImage)
                {
                    PicturePlacer.InsertPicture(sheet, node);
                }
                else
                {
                    sheet.NotifyCellChanged(node.StartRow, node.StartColumn, node.Tag);
                }
            }
            List<CellRange4> extraRanges = new List<CellRange4>();
            if (node.Tag != null)
            {
                if (node.ScaleX > 1)
                {
                    // The first column below the top-left cell, and every column to its right over
                    // all ScaleX rows. For example, at (5,1) with ScaleX 3 and ScaleY 2 this gives
                    // (6,1,2,1) and (5,2,3,1), which together cover every cell but the top-left.
                    extraRanges.Add(new CellRange4(node.StartRow + 1, node.StartColumn, node.ScaleX - 1, 1));
                }
                if (node.ScaleY > 1)
                {
                    extraRanges.Add(new CellRange4(node.StartRow, node.StartColumn + 1, node.ScaleX, node.ScaleY - 1));
                }
                foreach (CellRange4 range in extraRanges)
                {
                    sheet.AddRangeRegion(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
                }
            }
            // extraRanges is empty when Tag is null, so only the top-left cell is updated then.
            if (!node.IsBound)
            {
                sheet.UpdateCells(node.StartRow, node.StartColumn, 1, 1, (node.Order > 0) ? node.Order : 0);
                sheet.RefreshRangeStyles(extraRanges);
            }
        }

        /// <summary>
        /// Does nothing unless a Format is present and enabled. A negative Padding or Spacing means
        /// no fixed size and calls UpdateRows or UpdateColumns instead. HasMinimum and HasMaximum
        /// choose the raw setters.
        /// </summary>
        private static void ApplyFormat(Worksheet4 sheet, SheetLayoutNode node)
        {
            if (node.Format == null || !node.Format.IsEnabled)
            {
                return;
            }
            sheet.SetColumnHidden(node.StartRow, 1, node.Format.IsAuto);
            sheet.SetRowHidden(node.StartColumn, 1, node.Format.IsBlank);
            if (node.Format.IsHidden)
            {
                sheet.ResetRowHeight(node.StartRow);
            }
            if (node.Format.IsReadOnly)
            {
                sheet.ResetColumnSize(node.StartColumn);
            }
            if (node.Format.Padding >= 0d)
            {
                if (node.Format.HasMinimum)
                {
                    sheet.SetRowHeightRaw(node.StartRow, node.Format.Padding);
                }
                else
                {
                    sheet.SetRowHeight(node.StartRow, node.Format.Padding);
                }
            }
            else
            {
                sheet.UpdateRows(node.StartRow, 1);
            }
            if (node.Format.Spacing >= 0d)
            {
                if (node.Format.HasMaximum)
                {
                    sheet.SetColumnSizeRaw(node.StartColumn, node.Format.Spacing);
                }
                else
                {
                    sheet.SetColumnSize(node.StartColumn, node.Format.Spacing);
                }
            }
            else
            {
                sheet.UpdateColumns(node.StartColumn, 1);
            }
        }

        /// <summary>
        /// The breadth-first order here is the order WriteCells writes nodes. The Root-kind cell
        /// gets no node, but its dependents are still queued. Because nodes is shared, a cell seen
        /// again maps to the same node.
        /// </summary>
        public static List<SheetLayoutNode> CreateWriteOps(TemplateCell root, Dictionary<TemplateCell, SheetLayoutNode> nodes, SheetBinding binding)
        {
            List<SheetLayoutNode> result = new List<SheetLayoutNode>();
            Queue<TemplateCell> queue = new Queue<TemplateCell>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                TemplateCell current = queue.Dequeue();
                if (current.TemplateKind != ExpressionKind.Root)
                {
                    SheetLayoutNode node = ReportLayoutWriter.GetOrCreateNode(current, nodes, binding);
                    result.Add(node);
                }
                if (current.Dependents != null)
                {
                    foreach (TemplateCell dependent in current.Dependents)
                    {
                        queue.Enqueue(dependent);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A node in the dictionary whose Node is not this cell is a placeholder made earlier as
        /// another node's Parent or Child, so it is filled in here. A node already built for this
        /// cell is returned unchanged.
        /// </summary>
        private static SheetLayoutNode GetOrCreateNode(TemplateCell cell, Dictionary<TemplateCell, SheetLayoutNode> nodes, SheetBinding binding)
        {
            SheetLayoutNode node;
            if (!nodes.TryGetValue(cell, out node))
            {
                node = new SheetLayoutNode();
                nodes.Add(cell, node);
            }
            else if (node.Node == cell)
            {
                return node;
            }
            node.Node = cell;
            // ScaleX and ScaleY come from Width and Height, and the writers use them as the row
            // and column counts of the node's area.
            node.ScaleX = cell.Width;
            node.ScaleY = cell.Height;
            node.Top = cell.ItemIndex;
            node.Left = cell.SeriesIndex;
            node.Order = cell.ParentIndex;
            // Changed is only ever set to true here, never cleared, so a placeholder keeps any
            // earlier value.
            if (cell.Binding != null && cell.Binding.IsVolatile)
            {
                node.Changed = cell.Binding.IsVolatile;
            }
            if (cell.Borders != null)
            {
                if (!cell.Borders.ShowGrid)
                {
                    node.Width = cell.Borders.ScrollX;
                }
                if (!cell.Borders.ShowHeaders)
                {
                    node.Height = cell.Borders.ScrollY;
                }
                node.IsFixed = cell.Borders.IsDirty;
            }
            switch (cell.TemplateKind)
            {
                case ExpressionKind.Text:
                case ExpressionKind.DataField:
                case ExpressionKind.Image:
                    node.Tag = cell.Value;
                    break;
                case ExpressionKind.Function:
                    // Formula content is resolved to text and flagged Changed, so the writers send
                    // it through SetFormulaRange. Other function and expression cells store their
                    // evaluated result, and other kinds leave Tag unset here.
                    if (cell.ValueKind == CellContentKind.Formula)
                    {
                        node.Changed = true;
                        node.Tag = TemplateTextResolver.ResolveText(cell, binding.Worksheet);
                    }
                    else
                    {
                        node.Tag = TemplateFunctions.Evaluate(cell, binding);
                    }
                    break;
                case ExpressionKind.Expression:
                    if (cell.ValueKind == CellContentKind.Formula)
                    {
                        node.Changed = true;
                        node.Tag = TemplateTextResolver.ResolveText(cell, binding.Worksheet);
                    }
                    else
                    {
                        node.Tag = TemplateEvaluator.Evaluate(cell, binding);
                    }
                    break;
            }
            // Non-image byte arrays become hyphenated hex text; for example, bytes 1 and 171
            // become "01-AB".
            if (node.Tag is byte[] && !node.IsImage)
            {
                node.Tag = BitConverter.ToString((byte[])node.Tag);
            }
            // Parent and child nodes may not be built yet, so empty placeholders are registered
            // and filled when those cells are reached.
            if (cell.Origin != null)
            {
                SheetLayoutNode parent;
                if (!nodes.TryGetValue(cell.Origin, out parent))
                {
                    parent = new SheetLayoutNode();
                    nodes.Add(cell.Origin, parent);
                }
                node.Parent = parent;
            }
            if (cell.Subnodes != null)
            {
                node.Children = new List<SheetLayoutNode>();
                foreach (TemplateCell subnode in cell.Subnodes)
                {
                    SheetLayoutNode child;
                    if (!nodes.TryGetValue(subnode, out child))
                    {
                        child = new SheetLayoutNode();
                        nodes.Add(subnode, child);
                    }
                    node.Children.Add(child);
                }
            }
            ReportLayoutWriter.ApplyInlineTemplate(cell, node);
            // Runs after the inline template step, so an inline cell whose root is also inline
            // never falls back to Payload, because its tag is no longer null.
            if (node.Tag == null || node.Tag is DBNull)
            {
                node.Tag = cell.Payload;
            }
            return node;
        }

        /// <summary>
        /// Wraps the tag only when both the cell and the topmost cell of its Origin chain are
        /// inline templates; a cell with no Origin is its own topmost cell. A null tag counts as
        /// empty text, giving Label followed by Source.
        /// </summary>
        private static void ApplyInlineTemplate(TemplateCell cell, SheetLayoutNode node)
        {
            if (!cell.IsInlineTemplate)
            {
                return;
            }
            TemplateCell origin = cell;
            while (origin.Origin != null)
            {
                origin = origin.Origin;
            }
            if (origin.IsInlineTemplate)
            {
                string text = (node.Tag == null) ? string.Empty : node.Tag.ToString();
                node.Tag = origin.Label + text + origin.Source;
            }
        }
    }
}
