/*
 * Lists and edits the sparkline groups tied to a cell range, using the sparkline collection held
 * in the worksheet's Core.Errors. The indexer and Count run GetSparklinesIn over the range's cell
 * ranges on every call. Each indexer read therefore builds a new SparklineGroup wrapper. Add and
 * Clear pass straight to the collection, and ClearGroups removes whole groups that have an item
 * inside the range. Group moves the range's sparklines to one target cell, and Ungroup splits
 * items in the first area into single-item groups.
 */
using System;
using System.Collections;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class SparklineGroupCollection: ISparklineGroups, IEnumerable
    {
        private readonly ISparklineCollection sparklines;
        private readonly CellRange range;

        public ISparklineGroup this[int index]
        {
            get
            {
                // Each read re-runs the lookup and wraps the item in a new SparklineGroup, so two
                // reads of one index give different wrapper objects.
                return new SparklineGroup(sparklines, range, sparklines.GetSparklinesIn(range.CellRanges)[index]);
            }
        }

        public int Count => sparklines.GetSparklinesIn(range.CellRanges).Count;

        public IEnumerator GetEnumerator()
        {
            // Count is re-evaluated on every pass, so changes made during enumeration change how
            // far the loop runs.
            for (int i = 0; i < Count; i++)            
            {
                yield return this[i];
            }
        }

        public SparklineGroupCollection(IRange range)
        {
            // The explicit cast throws InvalidCastException when the range's worksheet is not a
            // Worksheet2.
            this.sparklines = ((Worksheet2)range.Worksheet).Core.Errors;
            this.range = range as CellRange;
        }


        public ISparklineGroup Add(SparkType Type, string SourceData)
        {
            // The new sparkline covers all of the range's cell ranges, and the returned wrapper
            // points at that new item.
            var item = this.sparklines.Add(Type, SourceData, this.range.CellRanges);
            return new SparklineGroup(this.sparklines, this.range, item);
        }

        public void Clear()
        {
            this.sparklines.RemoveSparklinesIn(this.range.CellRanges);
        }
        public void ClearGroups()
        {
            foreach (CellRange4 cellRange in this.range.CellRanges)
            {
                // For each area, at most one group is removed: the first in Groups with an item
                // inside that area. If an area holds items of groups A and B, only A goes.
                foreach (SparklineGroup2 group in this.sparklines.Groups)
                {
                    bool flag = false;
                    foreach (SparklineItem item in group.Items)
                    {
                        if (cellRange.Contains(item.Location))
                        {
                            this.sparklines.Groups.Remove(group);
                            flag = true;
                            // Breaking straight after Remove stops the loop over Groups from
                            // continuing once it has changed.
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
            }
        }

        public void Group(IRange location = null)
        {
            CellRange4 target;
            if (location != null)
            {
                bool flag = false;
                foreach (CellRange4 candidate in this.range.CellRanges)
                {
                    // Only the first area of location is checked, and it has to sit inside one of
                    // this range's areas.
                    if (candidate.Contains(((CellRange)location).CellRanges[0]))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionSparklineInvalidLocalRange2);
                }
                target = ((CellRange)location).CellRanges[0];
            }
            else
            {
                target = this.range.CellRanges[0];
            }
            // The target shrinks to one cell at its top-left corner, so a location of B2:D4 moves
            // everything to B2.
            target.RowCount = 1;
            target.ColumnCount = 1;
            this.sparklines.MoveSparklines(this.range.CellRanges, target);
        }
        public void Ungroup()
        {
            // Groups and items are walked backwards, so removals do not shift unvisited indices,
            // and groups added at the end are not revisited.
            for (int i = this.sparklines.Groups.Count - 1; i >= 0; i--)
            {
                SparklineGroup2 group = this.sparklines.Groups[i];
                for (int j = group.Items.Count - 1; j >= 0; j--)
                {
                    // A group is never emptied: with three items all in the area, items 2 and 1
                    // are split off and item 0 stays.
                    if (group.Items.Count <= 1)
                    {
                        break;
                    }
                    SparklineItem item = group.Items[j];
                    // Only the range's first area decides which items are split off.
                    if (this.range.CellRanges[0].Contains(item.Location))
                    {
                        // The copy takes the group's settings, is cleared, and gets only this item
                        // before being added to Groups as its own group.
                        SparklineGroup2 copy = group.Copy(this.sparklines);
                        copy.Items.Clear();
                        copy.Items.Add(item);
                        group.Items.Remove(item);
                        this.sparklines.Groups.Add(copy);
                    }
                }
            }
        }
    }
}
