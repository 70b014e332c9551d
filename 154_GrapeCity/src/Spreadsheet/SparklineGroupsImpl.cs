/*
 * Presents the sparklines found in a fixed set of worksheet ranges as a list of their distinct
 * groups, rebuilt lazily from the worksheet's sparkline store. Every read goes through
 * SynchronizeData, which recomputes the list only while the cached count is -1. Every change (Add,
 * Clear, ClearGroups, Group) calls Dirty so the next read rescans, and most of them then queue the
 * ranges for repaint. Group pulls every sparkline in the ranges into the group of one chosen cell,
 * while Ungroup gives each sparkline of a multi-member group a group of its own.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using GrapeCity.CalcEngine;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.UI;
using System.Collections.Immutable;

namespace GrapeCity.Spreadsheet
{
    internal sealed class SparklineGroupsImpl : ISparklineGroups
    {
        Worksheet _worksheet;
        /// <summary>
        /// Ranges given at construction; every scan, clear and repaint walks all of them.
        /// </summary>
        Reference[] _ranges;
        
        /// <summary>
        /// Distinct groups met in the ranges, in scan order; null when none were found.
        /// </summary>
        List<SparklineGroup> _sparklineGroups;
        /// <summary>
        /// Number of cached groups; -1 means the cache is stale and must be rebuilt before use.
        /// </summary>
        int _sparklineGroupCount;

        public SparklineGroupsImpl(Worksheet worksheet, params Reference[] ranges)
        {
            _worksheet = worksheet;
            _ranges = ranges;

            _sparklineGroupCount = -1;
        }

        public ISparklineGroup this[int index] { get => Get(index); }

        internal SparklineGroup Get(int index)
        {
            SynchronizeData();
            // When nothing was found the count is 0 and the list is null, so any index from 0 up
            // returns null without touching the list.
            return index >= _sparklineGroupCount ? null : _sparklineGroups[index];
        }

        public int Count
        {
            get
            {
                SynchronizeData();
                return _sparklineGroupCount;
            }
        }

        public ISparklineGroup Add(SparkType type, string sourceData) => Add(type, sourceData, true);

        internal SparklineGroup Add(SparkType type, string sourceData, bool notifyUI)
        {
            // A new group is only built when the existing groups pass the rectangle test in
            // CanAddSparklines.
            if (CanAddSparklines())
            {
                var group = new SparklineGroup(null);
                group.Type = type;
                group.DisplayBlanksAs = DisplayBlanksAs.NotPlotted;
                group.InitColorData();

                var worksheet = _worksheet;
                // The group joins the worksheet only if generation succeeds and yields at least
                // one sparkline; otherwise null is returned and nothing is registered.
                if (group.GenerateSparklines(worksheet, _ranges, sourceData, false) &&
                    group.Count > 0)
                {
                    worksheet.Sparklines.AddSparklineGroup(group);
                    // The ranges now hold a new group, so the cached list is dropped.
                    Dirty();
                    if (notifyUI)
                        NotifyUI();
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// True when there are no groups yet; otherwise compares the total sparkline count of all
        /// groups with the cell area of unionedRange after Union has been applied with each group's
        /// range. For example, if unionedRange ends as A1:B2 (4 cells) and the groups hold 2 + 2
        /// sparklines, the result is true; 2 + 1 gives false.
        /// </summary>
        private bool CanAddSparklines()
        {
            SynchronizeData();
            if (_sparklineGroupCount > 0)
            {
                var cellCount = 0;
                var unionedRange = Reference.Empty;
                for (var i = 0; i < _sparklineGroupCount; ++i)
                {
                    var group = _sparklineGroups[i];
                    unionedRange.Union(group.GetUnionedRange());
                    cellCount += group.Count;
                }
                return cellCount == unionedRange.RowCount * unionedRange.ColumnCount;
            }
            else
            {
                return true;
            }
        }

        public void Clear()
        {
            SynchronizeData();
            // Nothing is cleared or repainted when the ranges hold no sparkline groups.
            if (_sparklineGroupCount > 0)
            {
                foreach (var range in _ranges)
                    _worksheet.Sparklines.Clear(range.Row, range.Column, range.RowCount, range.ColumnCount, true, true);
                Dirty();
                NotifyUI();
            }
        }

        /// <summary>
        /// appendDataChanged only queues the ranges for repaint (no pending finalize, no data-changed event).
        /// </summary>
        private void NotifyUI()
        {
            foreach (var range in _ranges)
                _worksheet.NotifyUIManager(range.Row, range.Column, range.Row2, range.Column2, ActionCategory.Sparkline, notifyUI: true, appendDataChanged: true);
        }

        public void ClearGroups()
        {
            ClearGroups(true);
        }

        internal void ClearGroups(bool notify)
        {
            SynchronizeData();
            if (_sparklineGroupCount > 0)
            {
                // Each cached group is deleted through the public interface; the cache is only
                // dropped after the loop, so the list stays intact while it is walked.
                for (var i = 0; i < _sparklineGroupCount; ++i)
                    ((ISparklineGroup)_sparklineGroups[i]).Delete();
                Dirty();
                if (notify)
                    NotifyUI();
            }
        }

        public bool Group(string location)
        {
            RangeReference r = default;
            // The text is parsed in whichever reference style the calc engine is set to; a failed
            // parse returns false without grouping.
            var parse = _worksheet._workbookSet._calcEngine.IsA1Reference
                ? GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(location, 0, 0, ref r)
                : GrapeCity.CalcEngine.FormulaEngine.TryParseR1C1ReferenceInternal(location, ref r);
            return parse && Group(r.Row, r.Column);
        }

        public bool Group(int row, int column)
        {
            // row, column は表示位置
            if (_worksheet.IsSparklineAvailable())
            {
                var worksheet = _worksheet;
                var sparklines = worksheet.Sparklines;
                var sparkline = sparklines[row, column];
                // The sparkline at the given cell decides the target group; with no sparkline
                // there, nothing changes and false is returned.
                if (sparkline != null)
                {
                    var group = sparkline.Group;
                    var sparklineList = new List<KeyValuePair<CellReference, Sparkline>>();
                    // All sparklines are collected first, so the store is not changed while it is
                    // being enumerated.
                    foreach (var range in _ranges)
                        foreach (var kvp in worksheet.Sparklines.EnumerateNonEmptyItems(range.Row, range.Column, range.Row2, range.Column2))
                            sparklineList.Add(kvp);
                    var count = sparklineList.Count;
                    if (count > 0)
                    {
                        for (var i = 0; i < count; ++i)
                        {
                            // sparkline が他のグループに属していたら移動させる。
                            sparkline = sparklineList[i].Value;
                            if (sparkline.Group != group)
                            {
                                // A sparkline of another group is cleared from its cell and then
                                // added to the target group.
                                sparklines.Clear(sparkline.Row, sparkline.Column, false, true);
                                group.AddSparklinePrivate(sparkline);
                            }
                        }
                        // True is returned whenever the ranges held any sparkline, even if every
                        // one was already in the target group.
                        Dirty();
                        // After the loop, sparkline is the last collected item. The whole group is
                        // repainted when the active cell of the active sheet holds the chosen cell
                        // or a member of the group; otherwise only that last sparkline is
                        // repainted.
                        if (worksheet._workbook.ActiveSheet == worksheet)
                        {
                            worksheet._view.GetActiveCell(out var r, out var c);
                            if (r == row && c == column)
                            {
                                group.NotifyUI(true);
                            }
                            else
                            {
                                var sp = worksheet.Sparklines[r, c];
                                if (sp != null && sp.Group == group)
                                    group.NotifyUI(true);
                                else
                                    sparkline.NotifyUI();
                            }
                        }
                        else
                        {
                            sparkline.NotifyUI();
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        public void Ungroup()
        {
            var worksheet = _worksheet;
            if (worksheet.IsSparklineAvailable())
            {
                var sparklineList = new List<KeyValuePair<CellReference, Sparkline>>();

                foreach (var range in _ranges)
                    foreach (var kvp in worksheet.Sparklines.EnumerateNonEmptyItems(range.Row, range.Column, range.Row2, range.Column2))
                        if (kvp.Value.Group.Count > 1)
                            sparklineList.Add(kvp);

                var sparklines = worksheet.Sparklines;
                var ungroupedRange = Reference.Empty;
                SparklineGroup activeSparklineGroup = null;
                // The group under the active cell is remembered so that its range can be repainted
                // when it is split.
                if (worksheet._workbook.ActiveSheet == worksheet)
                {
                    worksheet._view.GetActiveCell(out var row, out var column);
                    var sparkline = worksheet.Sparklines[row, column];
                    if (sparkline != null)
                        activeSparklineGroup = sparkline.Group;
                }

                for (int i = 0, count = sparklineList.Count; i < count; ++i)
                {
                    var kvp = sparklineList[i];
                    var sparkline = kvp.Value;
                    var group = sparkline.Group;
                    // The count is read again here, so a group that has shrunk to one member
                    // during this loop keeps its last sparkline.
                    if (group.Count > 1)
                    {
                        if (activeSparklineGroup == group)
                            ungroupedRange = activeSparklineGroup.GetUnionedRange();
                        // The new group is built from the old one and then receives the single
                        // sparkline that is cleared from its cell.
                        var newGroup = new SparklineGroup(worksheet, group);
                        sparklines.Clear(sparkline.Row, sparkline.Column, false, true);
                        newGroup.AddSparklinePrivate(sparkline);
                        sparklines.AddSparklineGroup(newGroup);
                    }
                }

                // Only the former range of the active cell's group is repainted, and only when
                // that group was split.
                if (!ungroupedRange.IsEmpty())
                    worksheet.NotifyUIManager(ungroupedRange.Row, ungroupedRange.Column, ungroupedRange.Row2, ungroupedRange.Column2, ActionCategory.Sparkline, notifyUI: true, appendDataChanged: true);
            }
        }

        private void Dirty()
        {
            // Forces the next read to rescan the ranges.
            _sparklineGroups = null;
            _sparklineGroupCount = -1;
        }

        private void SynchronizeData()
        {
            if (_sparklineGroupCount == -1)
            {
                // When sparklines are not available, the count becomes 0 and no scan is done.
                if (_worksheet.IsSparklineAvailable())
                {
                    _sparklineGroups = GetSparklineGroups(_worksheet, _ranges);
                    // GetSparklineGroups returns null for no groups, so the count falls back to 0.
                    _sparklineGroupCount = _sparklineGroups != null ? _sparklineGroups.Count : 0;
                }
                else
                {
                    _sparklineGroupCount = 0;
                }
            }
        }

        /// <summary>
        /// Walks each range's non-empty sparkline cells and keeps each group once, in first-seen
        /// order; the linear Contains check keeps duplicates out.
        /// </summary>
        internal static List<SparklineGroup> GetSparklineGroups(Worksheet worksheet, Reference[] ranges)
        {
            var array = new List<SparklineGroup>();
            for (int i = 0; i < ranges.Length; ++i)
            {
                var range = ranges[i];
                foreach (var kvp in worksheet.Sparklines.EnumerateNonEmptyItems(range.Row, range.Column, range.Row2, range.Column2))
                {
                    var group = kvp.Value.Group;
                    if (!array.Contains(group))
                        array.Add(group);
                }
            }

            return array.Count != 0 ? array : null;
        }
    }
}
