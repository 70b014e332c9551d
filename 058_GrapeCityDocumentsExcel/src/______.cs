/*
 * Expands a bound template cell into one cell per data value and moves later cells out of the way.
 * ExpandCell asks the binding for a view and a node. A collection either becomes a list of every
 * non-null value, optionally sorted, or a set of distinct values, and a single value is written
 * into the template cell. The template keeps the first value; each further value gets a clone
 * moved by one step per index and recorded in the template's Children. ShiftFollowingCells then
 * subtracts what aligned cells already produced from the extra items and shifts the rest, changing
 * lock flags as it goes. TextStyleSettings is a separate holder of plain style properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal static class ReportCellExpander
    {
        /// <summary>
        /// Shared comparers. Wrapping Desc selects the descending one and Wrapping None the
        /// ascending one.
        /// </summary>
        private static readonly IComparer<CellValue2> ascendingKeyComparer = new AscendingSortKeyComparer();

        private static readonly IComparer<CellValue2> descendingKeyComparer = new DescendingSortKeyComparer();

        private static readonly IComparer<object> ascendingObjectComparer = new ObjectAscendingComparer();

        private static readonly IComparer<object> descendingObjectComparer = new ObjectDescendingComparer();

        /// <summary>
        /// IsExpanded is set before anything else, even when nothing expands, so CollectGroupItems
        /// will not queue this cell again. With no view for the tag, the returned list is empty and
        /// does not contain the cell.
        /// </summary>
        public static List<TemplateCell> ExpandCell(TemplateCell cell, SheetSection section, SheetBinding binding)
        {
            List<TemplateCell> list = new List<TemplateCell>();
            cell.IsExpanded = true;
            if (cell.Tag == null)
            {
                list.Add(cell);
                return list;
            }
            DataBinder binder = binding.GetView(cell.Tag);
            if (binder != null)
            {
                list = ReportCellExpander.ExpandFromBinder(cell, section, binder);
            }
            return list;
        }

        private static List<TemplateCell> ExpandFromBinder(TemplateCell cell, SheetSection section, DataBinder binder)
        {
            // Data is resolved before the binder lookup, which uses the cell's current Key and
            // Bindings.
            RangeDataResolver.ResolveData(cell);
            List<TemplateCell> list = new List<TemplateCell>();
            TemplateNode node = binder.GetNode(cell.Key, cell.Bindings);
            if (node != null && node.IsCollection)
            {
                TemplateNode collection = node;
                int num = collection.Count;
                // With direction None, only the first item of the collection is considered; for
                // example, 5 items become 1.
                if (num > 1 && cell.Direction == Direction2.None)
                {
                    num = 1;
                }
                if (cell.Alignment == DataRegionType.List)
                {
                    ReportCellExpander.ExpandList(cell, section, list, collection, num);
                }
                else
                {
                    List<object> values = new List<object>();
                    Dictionary<object, BindingPathList> dictionary = new Dictionary<object, BindingPathList>();
                    ReportCellExpander.CollectDistinctValues(collection, num, values, dictionary);
                    // Two or more distinct values expand into cells. One value is written into the
                    // template with all its paths, and none leaves Value null. In every case a
                    // DataField becomes plain Text once its value is set.
                    if (values.Count > 1)
                    {
                        ReportCellExpander.ExpandGroups(cell, section, list, values, dictionary);
                    }
                    else
                    {
                        if (cell.TemplateKind == ExpressionKind.DataField)
                        {
                            cell.TemplateKind = ExpressionKind.Text;
                        }
                        if (values.Count == 1)
                        {
                            object obj = values[0];
                            BindingPathList bindings = dictionary[obj];
                            cell.Value = obj;
                            cell.Bindings = bindings;
                        }
                        else
                        {
                            cell.Value = null;
                        }
                        list.Add(cell);
                    }
                }
            }
            else
            {
                // A missing node gives a null Value; the cell is still returned.
                if (cell.TemplateKind == ExpressionKind.DataField)
                {
                    cell.TemplateKind = ExpressionKind.Text;
                }
                cell.Value = ((node != null) ? node.Value : null);
                list.Add(cell);
            }
            return list;
        }

        /// <summary>
        /// Keeps distinct non-null values in the order they first appear and gathers the paths of
        /// duplicates. For example, A, B, A gives values [A, B], with two paths for A. Matching
        /// uses the values' own Equals and GetHashCode.
        /// </summary>
        private static void CollectDistinctValues(TemplateNode collection, int count, List<object> values, Dictionary<object, BindingPathList> pathsByValue)
        {
            for (int i = 0; i < count; i++)
            {
                TemplateNode item = collection[i];
                if (item.Value != null)
                {
                    BindingPathList paths;
                    if (!pathsByValue.TryGetValue(item.Value, out paths))
                    {
                        paths = new BindingPathList();
                        pathsByValue.Add(item.Value, paths);
                        values.Add(item.Value);
                    }
                    paths.Add(item.Path);
                }
            }
        }

        /// <summary>
        /// The step is the extent's size along the expansion direction, or the group length when
        /// the layout is grouped, so grouped cells all move by the same stride.
        /// </summary>
        private static void ExpandList(TemplateCell cell, SheetSection section, List<TemplateCell> result, TemplateNode collection, int count)
        {
            List<TemplateCell> list = CreateLockedList(cell);
            CellRange4 extent = cell.CombinedExtent;
            int rowStep = extent.RowCount;
            int columnStep = extent.ColumnCount;
            if (cell.Layout.Group != null)
            {
                rowStep = cell.Layout.Group.Length;
                columnStep = cell.Layout.Group.Length;
            }
            // Wrapping None or Desc means sorting. With any other Wrapping the collection order is
            // used as is, and null values are expanded too.
            bool flag = cell.Wrapping == SortOrder3.None || cell.Wrapping == SortOrder3.Desc;
            List<CellValue2> sortedValues = new List<CellValue2>();
            int totalCount;
            for (int index = 0; index < count; index++)
            {
                TemplateNode item = collection[index];
                if (item.Value != null)
                {
                    sortedValues.Add(new CellValue2(item.Value, item.Path));
                }
            }

            if (flag)
            {
                try
                {
                    // If a comparer throws, expansion continues with the list in whatever order
                    // Sort left it.
                    sortedValues.Sort((cell.Wrapping == SortOrder3.Desc) ? ReportCellExpander.descendingKeyComparer : ReportCellExpander.ascendingKeyComparer);
                }
                catch (InvalidOperationException)
                {
                }
            }
            for (int index = 0; index < (flag ? sortedValues.Count : count); index++)
            {
                object obj;
                BindingPathList paths;
                if (flag)
                {
                    // The sorted list holds only the non-null values, so it can be shorter than
                    // count. The loop then stops at the end of the sorted list.
                    CellValue2 sortedValue = sortedValues[index];
                    obj = sortedValue.Value;
                    paths = new BindingPathList();
                    paths.Add(sortedValue.Meta);
                }
                else
                {
                    TemplateNode item = collection[index];
                    obj = item.Value;
                    paths = new BindingPathList();
                    paths.Add(item.Path);
                }
                // The template cell takes the first value; each later value gets a clone moved by
                // step times index. For example, rowStep 2 and index 3 move the clone down 6 rows.
                if (index == 0)
                {
                    if (cell.TemplateKind == ExpressionKind.DataField)
                    {
                        cell.TemplateKind = ExpressionKind.Text;
                    }
                    cell.Value = obj;
                    cell.Bindings = paths;
                    result.Add(cell);
                }
                else
                {
                    TemplateCell copy = cell.Clone();
                    // Both the template and the clone have IsCloneLocked cleared before the clone
                    // is placed.
                    cell.IsCloneLocked = false;
                    copy.IsCloneLocked = false;
                    if (copy.TemplateKind == ExpressionKind.DataField)
                    {
                        copy.TemplateKind = ExpressionKind.Text;
                    }
                    copy.Value = obj;
                    copy.Bindings = paths;
                    if (copy.Direction == Direction2.None)
                    {
                        copy.MoveBy(rowStep * index, 0, true, true);
                    }
                    else if (copy.Direction == Direction2.H)
                    {
                        copy.MoveBy(0, columnStep * index, true, true);
                    }
                    result.Add(copy);
                    list.Add(copy);
                    cell.Children.Add(copy);
                }
            }
            // The number of cells actually written is passed here, not the full collection count.
            totalCount = list.Count;
            ReportCellExpander.ShiftFollowingCells(cell, section, list, totalCount);
        }

        /// <summary>
        /// Same expansion as ExpandList but over distinct values, each carrying every path that
        /// produced it. A sort failure of any kind leaves the list as Sort left it.
        /// </summary>
        private static void ExpandGroups(TemplateCell cell, SheetSection section, List<TemplateCell> result, List<object> values, Dictionary<object, BindingPathList> pathsByValue)
        {
            if (cell.Wrapping == SortOrder3.None || cell.Wrapping == SortOrder3.Desc)
            {
                List<object> list = new List<object>();
                foreach (object current in values)
                {
                    list.Add(current);
                }
                try
                {
                    list.Sort((cell.Wrapping == SortOrder3.Desc) ? ReportCellExpander.descendingObjectComparer : ReportCellExpander.ascendingObjectComparer);
                }
                catch (Exception)
                {
                }
                values = list;
            }
            // The list starts with the resize-locked template, and each clone is appended after
            // it.
            List<TemplateCell> expanded = CreateLockedList(cell);
            CellRange4 extent = cell.CombinedExtent;
            int rowStep = extent.RowCount;
            int columnStep = extent.ColumnCount;
            if (cell.Layout.Group != null)
            {
                rowStep = cell.Layout.Group.Length;
                columnStep = cell.Layout.Group.Length;
            }
            for (int index = 0; index < values.Count; index++)
            {
                object obj = values[index];
                BindingPathList bindings = pathsByValue[obj];
                if (index == 0)
                {
                    if (cell.TemplateKind == ExpressionKind.DataField)
                    {
                        cell.TemplateKind = ExpressionKind.Text;
                    }
                    cell.Value = obj;
                    cell.Bindings = bindings;
                    result.Add(cell);
                }
                else
                {
                    TemplateCell copy = cell.Clone();
                    cell.IsCloneLocked = false;
                    copy.IsCloneLocked = false;
                    if (copy.TemplateKind == ExpressionKind.DataField)
                    {
                        copy.TemplateKind = ExpressionKind.Text;
                    }
                    copy.Value = obj;
                    copy.Bindings = bindings;
                    if (copy.Direction == Direction2.None)
                    {
                        copy.MoveBy(rowStep * index, 0, true, true);
                    }
                    else if (copy.Direction == Direction2.H)
                    {
                        copy.MoveBy(0, columnStep * index, true, true);
                    }
                    result.Add(copy);
                    expanded.Add(copy);
                    cell.Children.Add(copy);
                }
            }
            int num = values.Count;
            ReportCellExpander.ShiftFollowingCells(cell, section, expanded, num);
        }

        /// <summary>
        /// Overwrite mode skips shifting; only the final unlocking of the expanded cells then runs.
        /// Otherwise the candidates are the container's dependents (the section root's when there
        /// is no container), or, for a derived cell, the dependents found from its source's two
        /// parents.
        /// </summary>
        private static void ShiftFollowingCells(TemplateCell cell, SheetSection section, List<TemplateCell> expanded, int count)
        {
            if (cell.Derivation == null || cell.Derivation.Mode != PasteMode.Overwrite)
            {
                List<TemplateCell> list = new List<TemplateCell>();
                if (cell.Derivation == null || cell.Derivation.Source == null)
                {
                    list = ((cell.Container == null) ? section.root.Dependents : cell.Container.Dependents);
                }
                else
                {
                    List<TemplateCell> parents = new List<TemplateCell>();
                    parents.Add(cell.Derivation.Source.LeftParent);
                    parents.Add(cell.Derivation.Source.RightParent);
                    RangeDependencies.IntersectDependents(cell.Derivation.Source, parents, list);
                }
                List<TemplateCell> shifted = null;
                // Aligned cells already pushed things out by their own child counts, so only items
                // beyond the largest of those counts need space. For example, count 5 and a
                // maximum of 2 give 2 extra items.
                int num = ReportCellExpander.GetMaxRelatedExpansion(cell, section, expanded);
                if (num < count - 1)
                {
                    int extraItems = count - 1 - num;
                    // Layout.Height is the box's span along the expansion axis (columns for H), so
                    // it is one item's stride unless a group length overrides it.
                    int step = cell.Layout.Height;
                    if (cell.Layout.Group != null)
                    {
                        step = cell.Layout.Group.Length;
                    }
                    if (cell.Direction == Direction2.None)
                    {
                        CellRange4 extent = cell.CombinedExtent;
                        int start = extent.Row;
                        if (cell.Layout.Group != null)
                        {
                            // Moves the start to the group's first row. For example, group Start
                            // 4, Layout.Top 6 and extent row 10 give a start of 8, and 2 extra
                            // items with step 3 shift by 6 rows.
                            start += cell.Layout.Group.Start - cell.Layout.Top;
                        }
                        shifted = RangeDependencies.GetShiftedRanges(start, extraItems * step, 0, 0, step, list, cell);
                    }
                    else if (cell.Direction == Direction2.H)
                    {
                        CellRange4 extent = cell.CombinedExtent;
                        int start = extent.Column;
                        if (cell.Layout.Group != null)
                        {
                            start += cell.Layout.Group.Start - cell.Layout.Left;
                        }
                        shifted = RangeDependencies.GetShiftedRanges(0, 0, start, extraItems * step, step, list, cell);
                    }
                }
                // Cells that were shifted lose all three locks. Every expanded cell, including
                // ones collected from aligned cells, ends with only the third lock set.
                if (shifted != null)
                {
                    foreach (TemplateCell item in shifted)
                    {
                        item.SetLocks(false, false, false);
                    }
                }
            }
            foreach (TemplateCell item in expanded)
            {
                item.SetLocks(false, false, true);
            }
        }

        /// <summary>
        /// Returns the largest child count among aligned cells and, in a group, among cells in the
        /// group's other boxes. Every match is resize-locked and added to expanded along with its
        /// children, so they take part in the final lock change.
        /// </summary>
        private static int GetMaxRelatedExpansion(TemplateCell cell, SheetSection section, List<TemplateCell> expanded)
        {
            if (cell.Layout.Group == null)
            {
                return ReportCellExpander.CollectAligned(cell, expanded);
            }
            int num = ReportCellExpander.CollectAligned(cell, expanded);
            foreach (LayoutBox box in cell.Layout.Group.PrimaryBoxes)
            {
                if (box != cell.Layout)
                {
                    if (cell.Direction == Direction2.H)
                    {
                        // Converts the other box's offset into a sheet column relative to the
                        // cell's current column. For example, box.Left 7, Layout.Left 3 and Column
                        // 5 give column 9.
                        int position = box.Left - cell.Layout.Left + cell.Column;
                        int related = ReportCellExpander.CollectByColumn(section, box, position, expanded);
                        if (num < related)
                        {
                            num = related;
                        }
                    }
                    else if (cell.Direction == Direction2.None)
                    {
                        int position = box.Top - cell.Layout.Top + cell.Row;
                        int related = ReportCellExpander.CollectByRow(section, box, position, expanded);
                        if (num < related)
                        {
                            num = related;
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Breadth-first from the section root's dependents. The subtree of a cell past the target
        /// column is not visited, and a match needs both the exact column and the same box.
        /// </summary>
        private static int CollectByColumn(SheetSection section, LayoutBox box, int column, List<TemplateCell> expanded)
        {
            Queue<TemplateCell> queue = new Queue<TemplateCell>();
            foreach (TemplateCell item in section.root.Dependents)
            {
                queue.Enqueue(item);
            }
            int num = 0;
            while (queue.Count > 0)
            {
                TemplateCell current = queue.Dequeue();
                if (current.Column <= column)
                {
                    if (current.Column == column && current.Layout == box)
                    {
                        if (num < current.Children.Count)
                        {
                            num = current.Children.Count;
                        }
                        current.IsResizeLocked = true;
                        expanded.Add(current);
                        foreach (TemplateCell child in current.Children)
                        {
                            child.IsResizeLocked = true;
                            expanded.Add(child);
                        }
                    }
                    if (current.Dependents != null)
                    {
                        foreach (TemplateCell dependent in current.Dependents)
                        {
                            queue.Enqueue(dependent);
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Row counterpart of CollectByColumn, with the same pruning and matching.
        /// </summary>
        private static int CollectByRow(SheetSection section, LayoutBox box, int row, List<TemplateCell> expanded)
        {
            Queue<TemplateCell> queue = new Queue<TemplateCell>();
            foreach (TemplateCell item in section.root.Dependents)
            {
                queue.Enqueue(item);
            }
            int num = 0;
            while (queue.Count > 0)
            {
                TemplateCell current = queue.Dequeue();
                if (current.Row <= row)
                {
                    if (current.Row == row && current.Layout == box)
                    {
                        if (num < current.Children.Count)
                        {
                            num = current.Children.Count;
                        }
                        current.IsResizeLocked = true;
                        expanded.Add(current);
                        foreach (TemplateCell child in current.Children)
                        {
                            child.IsResizeLocked = true;
                            expanded.Add(child);
                        }
                    }
                    if (current.Dependents != null)
                    {
                        foreach (TemplateCell dependent in current.Dependents)
                        {
                            queue.Enqueue(dependent);
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Breadth-first over Subnodes from the cell's RootNode rather than over Dependents. It
        /// matches cells on the same row for None or the same column for H. The cell itself is
        /// skipped, so its own clones are not counted.
        /// </summary>
        private static int CollectAligned(TemplateCell cell, List<TemplateCell> expanded)
        {
            Queue<TemplateCell> queue = new Queue<TemplateCell>();
            queue.Enqueue(cell.RootNode);
            int num = 0;
            while (queue.Count > 0)
            {
                TemplateCell current = queue.Dequeue();
                if (current.Subnodes != null)
                {
                    foreach (TemplateCell subnode in current.Subnodes)
                    {
                        queue.Enqueue(subnode);
                    }
                }
                if (current != cell)
                {
                    if (cell.Direction == Direction2.None)
                    {
                        if (current.Row <= cell.Row && current.Row == cell.Row)
                        {
                            if (num < current.Children.Count)
                            {
                                num = current.Children.Count;
                            }
                            current.IsResizeLocked = true;
                            expanded.Add(current);
                            foreach (TemplateCell child in current.Children)
                            {
                                child.IsResizeLocked = true;
                                expanded.Add(child);
                            }
                        }
                    }
                    else if (cell.Direction == Direction2.H)
                    {
                        if (current.Column <= cell.Column && current.Column == cell.Column)
                        {
                            if (num < current.Children.Count)
                            {
                                num = current.Children.Count;
                            }
                            current.IsResizeLocked = true;
                            expanded.Add(current);
                            foreach (TemplateCell child in current.Children)
                            {
                                child.IsResizeLocked = true;
                                expanded.Add(child);
                            }
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// The template is resize-locked and placed first, so later lock changes reach it together
        /// with its clones.
        /// </summary>
        private static List<TemplateCell> CreateLockedList(TemplateCell cell)
        {
            List<TemplateCell> list = new List<TemplateCell>();
            cell.IsResizeLocked = true;
            list.Add(cell);
            return list;
        }
    }

    /// <summary>
    /// Plain settable properties with no checks. Visible starts as true and every other field
    /// starts unset, Scale as null.
    /// </summary>
    internal class TextStyleSettings
    {
        private string format;

        private string pattern;

        private string label;

        private GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec style;

        private bool visible = true;

        private double? scale;

        public double? Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }

        public string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        public string Pattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                this.pattern = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        public GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }
    }
}
