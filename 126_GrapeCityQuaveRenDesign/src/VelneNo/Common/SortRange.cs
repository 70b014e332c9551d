/*
 * Builds a tree of ranges, each node holding its children in an ISortList searched with a
 * comparer. A node can wrap an IRange whose points it reads and writes through, and it carries an
 * Index into an external IRangeList. PositionChanged pushes a position shift down the tree through
 * IRangeList.UpdatePosition. BlockDeleting removes children lying wholly inside a rectangle along
 * with their list entries, and GetRanges flattens the tree depth-first. TopRange, with Index -1,
 * contains any range.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace VelneNo.Common
{
    class SortRange : Range, ISortRange
    {
        ISortList<IRange> ranges;
        IRange range;
        int index;

        /// <summary>
        /// Children are cloned deeply, but the wrapped range is not carried over, so the copy keeps
        /// its points in its own base fields.
        /// </summary>
        public override object Clone()
        {
            ISortRange sortRange = new SortRange(index);
            sortRange.StartPoint = StartPoint;
            sortRange.EndPoint = EndPoint;
            foreach (IRange item in ranges)
            {
                sortRange.Ranges.Add((IRange)item.Clone());
            }
            return sortRange;
        }

        public SortRange(int index)
        {
            this.index = index;
            ranges = new SortList<IRange>();
        }

        public SortRange(IRange range, int index)
            : this(index)
        {
            this.range = range;
        }

        /// <summary>
        /// Clears children recursively before emptying this node's list.
        /// </summary>
        public virtual void Clear()
        {
            foreach (ISortRange item in ranges)
            {
                item.Clear();
            }
            ranges.Clear();
        }

        /// <summary>
        /// True when this range starts strictly before the other (row, then column) and ends at or
        /// after it; with points as (x,y), (2,1)-(5,3) contains (4,1)-(5,3), but not a range with
        /// the same start.
        /// </summary>
        public virtual bool Contains(IRange range)
        {
            if (StartPoint.Y < range.StartPoint.Y ||
                (StartPoint.Y == range.StartPoint.Y && StartPoint.X < range.StartPoint.X))
            {
                if (EndPoint.Y > range.EndPoint.Y)
                {
                    return true;
                }
                else if (EndPoint.Y == range.EndPoint.Y)
                {
                    return EndPoint.X >= range.EndPoint.X;
                }
            }
            return false;
        }

        public virtual int Add(ISortRange range)
        {
            ranges.Add(range);
            return (ranges.Count - 1);
        }

        /// <summary>
        /// Appends in pre-order: each child, then its descendants, before moving to the next child.
        /// </summary>
        public void GetRanges(IList<IRange> ranges)
        {
            foreach (ISortRange item in this.ranges)
            {
                ranges.Add(item);
                item.GetRanges(ranges);
            }
        }

        public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY, IRangeList list, IComparer<IRange> comparer)
        {
            bool result = false;
            IRange range = new Range(x, y, x, y);
            int index;
            // When no match is found the out index is stepped back one, and Math.Max keeps the
            // scan start at zero.
            if (!ranges.FindLast(range, out index, comparer))
            {
                index--;
            }
            int start = Math.Max(index, 0);
            for (int i = start; i < ranges.Count; i++)
            {
                ISortRange subRange = (ISortRange)ranges[i];
                Point point = subRange.StartPoint;
                // With no vertical shift, the loop stops at the first child starting on a row
                // below y.
                if (deltaY == 0 && point.Y > y)
                {
                    break;
                }

                if (list.UpdatePosition(subRange, x, y, deltaX, deltaY))
                {
                    result = true;
                }

                if (subRange.PositionChanged(x, y, deltaX, deltaY, list, comparer))
                {
                    result = true;
                }
            }
            return result;
        }

        public virtual bool BlockDeleting(Rectangle rect, IRangeList list, IComparer<IRange> comparer)
        {
            bool result = false;
            int index;
            // Searches from the rectangle's bottom-right corner; a found match advances the index
            // by one, and Math.Min clamps it to the last child.
            IRange range = new Range(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            if (ranges.FindLast(range, out index, comparer))
            {
                index++;
            }
            int end = Math.Min(index, ranges.Count - 1);
            // Walking backwards keeps the indices of unvisited children valid after RemoveAt, and
            // the loop stops at the first child ending above the rectangle's top.
            for (int i = end; i >= 0; i--)
            {
                SortRange subRange = (SortRange)ranges[i];
                IRange subIRange = (IRange)subRange;
                if (subIRange.EndPoint.Y < rect.Top)
                {
                    break;
                }
                // A child is removed only if its start and its end, shifted one column left but
                // not below zero, both lie inside rect; its subtree goes with it, while other
                // children are searched recursively.
                if (VelneNo.Common.Range.InsideRange(subIRange.StartPoint, rect) &&
                    VelneNo.Common.Range.InsideRange(new Point(Math.Max(subIRange.EndPoint.X - 1, 0), subIRange.EndPoint.Y), rect))
                {
                    if (subRange.Index < list.Count)
                    {
                        list.RemoveAt(subRange.Index);
                    }
                    ranges.RemoveAt(i);
                    result = true;
                    continue;
                }
                if (subRange.BlockDeleting(rect, list, comparer))
                {
                    result = true;
                }
            }
            return result;
        }

        public virtual ISortList<IRange> Ranges
        {
            get
            {
                return this.ranges;
            }
        }

        public virtual int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Reads and writes go to the wrapped range when there is one, so edits here change that
        /// range too.
        /// </summary>
        public override Point StartPoint
        {
            get
            {
                if (range == null)
                {
                    return base.StartPoint;
                }
                return range.StartPoint;
            }
            set
            {
                if (range != null)
                {
                    range.StartPoint = value;
                }
                else
                {
                    base.StartPoint = value;
                }
            }
        }

        public override Point EndPoint
        {
            get
            {
                if (range == null)
                {
                    return base.EndPoint;
                }
                return range.EndPoint;
            }
            set
            {
                if (range != null)
                {
                    range.EndPoint = value;
                }
                else
                {
                    base.EndPoint = value;
                }
            }
        }

        public IRange Range
        {
            get
            {
                return this.range;
            }
        }
    }

    /// <summary>
    /// Root node: Index -1, and Contains accepts any range.
    /// </summary>
    class TopRange : SortRange
    {
        public TopRange()
            : base(-1)
        {
        }

        public override bool Contains(IRange range)
        {
            return true;
        }
    }
}
