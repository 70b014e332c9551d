/*
 * Models one outline group over a consecutive span of row or column indices at a given nesting
 * level. Groups form a tree through Parent and Children, and all of them act on a shared
 * AxisLayout. Collapse hides the whole span and marks the summary index next to it. Expand clears
 * that mark and unhides only the indices at this group's level, then recurses into child groups
 * that are not themselves collapsed. It does nothing while an ancestor is still collapsed.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An outline group that covers a range of rows or columns.
    /// </summary>
    internal class OutlineGroup
    {
        private readonly int start;
        private int count;
        private readonly int level;
        private bool collapsed;
        private readonly AxisLayout axis;

        public OutlineGroup Parent;
        public List<OutlineGroup> Children = new List<OutlineGroup>();

        public OutlineGroup(AxisLayout axis, int iRow, int iRows, int iLayout = 1, bool bCollapsed = false)
        {
            start = iRow;
            count = iRows;
            level = iLayout;
            collapsed = bCollapsed;
            this.axis = axis;
        }

        public int Start => start;

        /// <summary>
        /// The last index is inclusive: Start 5 with Count 3 gives End 7.
        /// </summary>
        public int End => start + Count - 1;

        public int Count
        {
            get => count;
            set => count = value;
        }

        public int Level => level;

        public bool Collapsed
        {
            get => collapsed;
            set => collapsed = value;
        }

        /// <summary>
        /// A parent's recursion calls this with bRefreshCollapsedState false. In that case the
        /// collapsed flag, the summary index and the ancestor check are skipped, and the span is
        /// only unhidden.
        /// </summary>
        public void Expand(bool bRefreshCollapsedState = true)
        {
            if (!Collapsed && bRefreshCollapsedState)
                return;
            if (bRefreshCollapsedState)
            {
                collapsed = false;
                UpdateSummaryIndex(false);
            }

            if (!IsHiddenByAncestor() || !bRefreshCollapsedState)
            {
                for (var i2 = Start; i2 < Start + Count; i2++)
                {
                    // Only indices whose run index equals this group's level are shown. Deeper
                    // entries are left to the child groups, which are expanded next unless they
                    // are collapsed themselves.
                    if (axis.FindRunIndex(i2) == level)
                        axis.SetHidden(i2, 1, false, false);
                }

                foreach (var item in Children)
                {
                    if (!item.Collapsed)
                        item.Expand(false);
                }
            }
        }

        public void Collapse()
        {
            if (Collapsed)
                return;
            axis.SetHidden(Start, Count, true, false);
            collapsed = true;
            UpdateSummaryIndex(true);
        }

        private void UpdateSummaryIndex(bool flag)
        {
            int num;
            // The summary line sits just after or just before the span. With Start 0 and Count 4
            // it is 4 when IsSummaryAfter is set, or -1 otherwise, which is clamped to 0.
            if (axis.IsSummaryAfter)
                num = start + count;
            else
                num = start - 1;
            num = Math.Max(num, 0);
            axis.SetSummaryIndex(num, flag);
        }

        /// <summary>
        /// Returns true when any ancestor is collapsed. The parent's own Collapsed is tested before
        /// recursing, so the flag only lets a root reached by recursion report its own state. A
        /// direct call on a root returns false.
        /// </summary>
        public bool IsHiddenByAncestor(bool flag = false)
        {
            if (Parent != null)
                return Parent.Collapsed || Parent.IsHiddenByAncestor(true);
            return flag && collapsed;
        }

        public OutlineGroup Clone()
        {
            // This is a shallow copy: Parent, the Children list and axis stay shared with the
            // original.
            return (OutlineGroup)MemberwiseClone();
        }
    }
}
