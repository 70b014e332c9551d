/*
 * Helpers over the TemplateCell graph, where LeftParent and RightParent point upward and Subnodes
 * and Dependents point downward. ShiftRanges and GetShiftedRanges apply an added block of rows or
 * columns: they resize or move each cell, its Extent, its Derivation bounds and its Dependents,
 * and report the cells they changed. IsDependentOf walks the parent links. CollectAllDependents
 * gathers all Subnodes, while CollectMatchingDependents, IntersectDependents and UnionDependents
 * gather Dependents whose Name matches a target. FormatNumberForCulture writes doubles with the
 * workbook's separators.
 */
using GrapeCity.Documents.Excel;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class RangeDependencies
    {
        public static List<TemplateCell> GetShiftedRanges(int row, int rowCount, int column, int columnCount, int size, List<GrapeCity.Documents.Excel.TemplateCell> cells, TemplateCell owner)
        {
            System.Collections.Generic.List<GrapeCity.Documents.Excel.TemplateCell> shifted = new List<TemplateCell>();
            // With both counts zero no cell is touched and the fresh list comes back empty.
            if (rowCount == 0 && columnCount == 0)
            {
                return shifted;
            }
            RangeDependencies.ShiftRanges(row, rowCount, column, columnCount, size, cells, shifted);
            return shifted;
        }

        private static void CollectExpanded(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.TemplateCell stop, System.Collections.Generic.List<GrapeCity.Documents.Excel.TemplateCell> result)
        {
            if (cell != null && cell.Subnodes != null && cell != stop)
            {
                foreach (GrapeCity.Documents.Excel.TemplateCell child in cell.Subnodes)
                {
                    if (child.IsExpanded)
                    {
                        if (child != stop)
                        {
                            result.Add(child);
                            RangeDependencies.CollectExpanded(child, stop, result);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// For each cell that is not resize-locked, this runs the row pass and then the column
        /// pass, each recursing into Dependents. Resized cells, and moved cells that are not
        /// offset-locked, are appended to shifted. When both counts are positive, one cell can be
        /// appended twice.
        /// </summary>
        public static void ShiftRanges(int row, int rowCount, int column, int columnCount, int size, List<GrapeCity.Documents.Excel.TemplateCell> cells, List<GrapeCity.Documents.Excel.TemplateCell> shifted)
        {
            if (cells == null)
            {
                return;
            }
            foreach (GrapeCity.Documents.Excel.TemplateCell cell in cells)
            {
                if (!cell.IsResizeLocked)
                {
                    bool offsetLocked = cell.IsOffsetLocked;
                    if (rowCount > 0)
                    {
                        // A cell covering row through row + size grows, a cell starting at or
                        // after row + size moves, and a cell in between is left alone; Width
                        // serves as the row extent here. Example: row 5, size 1, rowCount 3: a
                        // cell at row 4 with Width 2 reaches 6 >= 6 and grows by 3, while a cell
                        // at row 7 is moved by 3.
                        if (cell.Row <= row && cell.Row + cell.Width >= row + size)
                        {
                            cell.ResizeBy(rowCount, 0);
                            if (cell.Dependents != null)
                            {
                                foreach (TemplateCell dependent in cell.Dependents)
                                {
                                    if (dependent.IsMergedCell)
                                    {
                                        dependent.MoveBy(rowCount, 0, false, false);
                                    }
                                }
                            }

                            shifted.Add(cell);
                        }
                        else if (cell.Row >= row + size)
                        {
                            // An offset-locked cell still moves but is not reported in shifted.
                            cell.MoveBy(rowCount, 0, false, false);

                            if (!offsetLocked)
                            {
                                shifted.Add(cell);
                            }
                        }
                        // Extent follows the same grow-or-move rule, except that an offset-locked
                        // cell's Extent does not move.
                        if (!cell.Extent.IsEmpty)
                        {
                            if (cell.Extent.Row <= row && cell.Extent.Row + cell.Extent.RowCount >= row + size)
                            {
                                cell.Extent.RowCount += rowCount;
                            }
                            else if (cell.Extent.Row >= row + size)
                            {
                                if (!offsetLocked)
                                {
                                    cell.Extent.Offset(0, rowCount);
                                }
                            }
                        }
                        // Derivation bounds are never grown. They are only offset when they start
                        // at or after row + size and the cell is not offset-locked.
                        if (cell.Derivation != null && !cell.Derivation.Bounds.IsEmpty)
                        {
                            if (!(cell.Derivation.Bounds.Row <= row && cell.Derivation.Bounds.Row + cell.Derivation.Bounds.RowCount >= row + size))
                            {
                                if (cell.Derivation.Bounds.Row >= row + size)
                                {
                                    if (!offsetLocked)
                                    {
                                        cell.Derivation.Bounds.Offset(0, rowCount);
                                    }
                                }
                            }
                        }
                        if (cell.Dependents != null && cell.Dependents.Count > 0)
                        {
                            // Dependents get the row change only, with column counts of zero. The
                            // column pass below recurses for columns separately.
                            RangeDependencies.ShiftRanges(row, rowCount, 0, 0, size, cell.Dependents, shifted);
                        }
                    }
                    if (columnCount > 0)
                    {
                        // The column pass mirrors the row pass with Height as the column extent.
                        // Offset takes the column change first, matching the Offset(0, rowCount)
                        // calls above.
                        if (cell.Column <= column && cell.Column + cell.Height >= column + size)
                        {
                            cell.ResizeBy(0, columnCount);
                            if (cell.Dependents != null)
                            {
                                foreach (TemplateCell dependent in cell.Dependents)
                                {
                                    if (dependent.IsMergedCell)
                                    {
                                        dependent.MoveBy(0, columnCount, false, false);
                                    }
                                }
                            }
                            shifted.Add(cell);
                        }
                        else if (cell.Column >= column + size)
                        {
                            cell.MoveBy(0, columnCount, false, false);
                            if (!offsetLocked)
                            {
                                shifted.Add(cell);
                            }
                        }
                        if (!cell.Extent.IsEmpty)
                        {
                            if (cell.Extent.Column <= column && cell.Extent.Column + cell.Extent.ColumnCount >= column + size)
                            {
                                cell.Extent.ColumnCount += columnCount;
                            }
                            else if (cell.Extent.Column >= column + size)
                            {
                                if (!offsetLocked)
                                {
                                    cell.Extent.Offset(columnCount, 0);
                                }
                            }
                        }
                        // As in the row pass, Derivation bounds only move, and only when they
                        // start at or after column + size.
                        if (cell.Derivation != null && !cell.Derivation.Bounds.IsEmpty)
                        {
                            if (!(cell.Derivation.Bounds.Column <= column && cell.Derivation.Bounds.Column + cell.Derivation.Bounds.ColumnCount >= column + size))
                            {
                                if (cell.Derivation.Bounds.Column >= column + size)
                                {
                                    if (!offsetLocked)
                                    {
                                        cell.Derivation.Bounds.Offset(columnCount, 0);
                                    }
                                }
                            }
                        }
                        if (cell.Dependents != null && cell.Dependents.Count > 0)
                        {
                            // Dependents get the column change only, with row counts of zero.
                            RangeDependencies.ShiftRanges(0, 0, column, columnCount, size, cell.Dependents, shifted);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when ancestor is the cell itself or can be reached through any chain of LeftParent
        /// and RightParent links. Both links are searched on every level. With a null ancestor the
        /// result is true as soon as a chain reaches a missing parent.
        /// </summary>
        public static bool IsDependentOf(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.TemplateCell ancestor)
        {
            if (cell == null)
            {
                return false;
            }
            if (cell == ancestor || cell.LeftParent == ancestor || cell.RightParent == ancestor)
            {
                return true;
            }
            bool viaLeft = RangeDependencies.IsDependentOf(cell.LeftParent, ancestor);
            bool viaRight = RangeDependencies.IsDependentOf(cell.RightParent, ancestor);
            return viaLeft || viaRight;
        }

        /// <summary>
        /// Appends cell's Subnodes and then, for each of them, their Subnodes, down the whole tree.
        /// The cell itself is not added, so the callers shown add it first. A node reachable along
        /// several paths is added once per path.
        /// </summary>
        public static void CollectAllDependents(GrapeCity.Documents.Excel.TemplateCell cell, List<GrapeCity.Documents.Excel.TemplateCell> result)
        {
            if (cell != null && cell.Subnodes != null)
            {
                result.AddRange(cell.Subnodes);
                foreach (GrapeCity.Documents.Excel.TemplateCell child in cell.Subnodes)
                {
                    RangeDependencies.CollectAllDependents(child, result);
                }
            }
        }

        /// <summary>
        /// Searches Dependents, not Subnodes, depth-first for cells whose Name equals target.Name,
        /// and does not descend below a match. A null target name never adds anything, but
        /// dependents with a null name still stop the descent.
        /// </summary>
        public static void CollectMatchingDependents(GrapeCity.Documents.Excel.TemplateCell target, GrapeCity.Documents.Excel.TemplateCell cell, List<GrapeCity.Documents.Excel.TemplateCell> result)
        {
            if (target.Name == cell.Name)
            {
                if (target.Name != null)
                {
                    result.Add(cell);
                }
            }
            else if (cell.Dependents != null)
            {
                foreach (GrapeCity.Documents.Excel.TemplateCell dependent in cell.Dependents)
                {
                    if (target.Name == dependent.Name)
                    {
                        if (target.Name != null)
                        {
                            result.Add(dependent);
                        }
                    }
                    else
                    {
                        RangeDependencies.CollectMatchingDependents(target, dependent, result);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps in result only the name matches that every non-null parent reaches. The first
        /// parent's matches are appended to whatever result already holds, and each later parent
        /// removes entries it does not also reach. A non-null parent without Dependents clears
        /// result and stops. Example: parents reaching {X,Y} and {Y,Z} leave {Y}.
        /// </summary>
        public static void IntersectDependents(GrapeCity.Documents.Excel.TemplateCell target, List<GrapeCity.Documents.Excel.TemplateCell> parents, List<GrapeCity.Documents.Excel.TemplateCell> result)
        {
            bool first = true;
            foreach (GrapeCity.Documents.Excel.TemplateCell parent in parents)
            {
                if (parent != null)
                {
                    if (parent.Dependents == null || parent.Dependents.Count == 0)
                    {
                        result.Clear();
                        return;
                    }

                    if (first)
                    {
                        RangeDependencies.CollectMatchingDependents(target, parent, result);
                        first = false;
                        continue;
                    }

                    List<GrapeCity.Documents.Excel.TemplateCell> matches = new List<TemplateCell>();
                    RangeDependencies.CollectMatchingDependents(target, parent, matches);
                    // The walk runs backward so that RemoveAt does not shift entries still to be
                    // checked.
                    for (int index = result.Count - 1; index >= 0; index--)
                    {
                        bool found = false;
                        GrapeCity.Documents.Excel.TemplateCell existing = result[index];
                        foreach (GrapeCity.Documents.Excel.TemplateCell match in matches)
                        {
                            if (existing == match)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            result.RemoveAt(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With one parent, collects that parent's name matches and, if there are none, falls back
        /// to the matches through its non-Root parents. With two or more parents, only the first
        /// two are used. Each side falls back the same way when empty, and the result is the first
        /// side's matches that the second side also has.
        /// </summary>
        public static void UnionDependents(GrapeCity.Documents.Excel.TemplateCell target, List<GrapeCity.Documents.Excel.TemplateCell> parents, List<GrapeCity.Documents.Excel.TemplateCell> result)
        {
            // The fallback recursion ends here when a cell has no non-Root parents, and result is
            // cleared.
            if (parents == null || parents.Count == 0)
            {
                result.Clear();
                return;
            }
            if (parents.Count == 1)
            {
                GrapeCity.Documents.Excel.TemplateCell parent = parents[0];
                RangeDependencies.CollectMatchingDependents(target, parent, result);
                if (result.Count == 0)
                {
                    List<GrapeCity.Documents.Excel.TemplateCell> grandParents = new List<TemplateCell>();
                    if (parent.LeftParent != null && parent.LeftParent.TemplateKind != ExpressionKind.Root)
                    {
                        grandParents.Add(parent.LeftParent);
                    }
                    if (parent.RightParent != null && parent.RightParent.TemplateKind != ExpressionKind.Root)
                    {
                        grandParents.Add(parent.RightParent);
                    }
                    RangeDependencies.UnionDependents(target, grandParents, result);
                }
            }
            else
            {
                // Example: first side {X,Y} and second side {Y} give {Y}; first side {X,Y} and an
                // empty second side give {X,Y}.
                GrapeCity.Documents.Excel.TemplateCell first = parents[0];
                List<GrapeCity.Documents.Excel.TemplateCell> firstMatches = new List<TemplateCell>();
                RangeDependencies.CollectMatchingDependents(target, first, firstMatches);
                GrapeCity.Documents.Excel.TemplateCell second = parents[1];
                List<GrapeCity.Documents.Excel.TemplateCell> secondMatches = new List<TemplateCell>();
                RangeDependencies.CollectMatchingDependents(target, second, secondMatches);
                if (firstMatches.Count == 0)
                {
                    List<TemplateCell> firstParents = new List<TemplateCell>();
                    if (first.LeftParent != null && first.LeftParent.TemplateKind != ExpressionKind.Root)
                    {
                        firstParents.Add(first.LeftParent);
                    }
                    if (first.RightParent != null && first.RightParent.TemplateKind != ExpressionKind.Root)
                    {
                        firstParents.Add(first.RightParent);
                    }
                    RangeDependencies.UnionDependents(target, firstParents, firstMatches);
                }
                if (secondMatches.Count == 0)
                {
                    List<TemplateCell> secondParents = new List<TemplateCell>();
                    if (second.LeftParent != null && second.LeftParent.TemplateKind != ExpressionKind.Root)
                    {
                        secondParents.Add(second.LeftParent);
                    }
                    if (second.RightParent != null && second.RightParent.TemplateKind != ExpressionKind.Root)
                    {
                        secondParents.Add(second.RightParent);
                    }
                    RangeDependencies.UnionDependents(target, secondParents, secondMatches);
                }
                // Walking backward keeps the remaining indexes valid while entries are removed.
                for (int index = firstMatches.Count - 1; index >= 0; index--)
                {
                    bool found = false;
                    GrapeCity.Documents.Excel.TemplateCell existing = firstMatches[index];
                    // An empty second side filters nothing, so every match from the first side
                    // passes through.
                    if (secondMatches.Count == 0)
                    {
                        found = true;
                    }
                    else
                    {
                        foreach (GrapeCity.Documents.Excel.TemplateCell match in secondMatches)
                        {
                            if (existing == match)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        firstMatches.RemoveAt(index);
                    }
                }
                result.AddRange(firstMatches);
            }
        }

        /// <summary>
        /// Only boxed double values are formatted; any other value, including a boxed int or
        /// decimal, is returned as it is.
        /// </summary>
        public static object FormatNumberForCulture(object value, GrapeCity.Documents.Excel.Worksheet4 sheet)
        {
            if (value is double)
            {
                return GeneralNumberFormatter.FormatDouble((double)value, sheet.Workbook.Culture.i.DecimalSeparator, sheet.Workbook.Culture.i.GroupSeparator);
            }
            return value;
        }
    }
}
