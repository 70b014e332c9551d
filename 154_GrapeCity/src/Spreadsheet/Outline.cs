/*
 * Keeps the outline grouping of one worksheet axis and turns it into hidden or visible rows or
 * columns. Grouping is stored as sorted, non-overlapping index intervals in `_groups`. Each
 * interval holds a key whose upper bits give the nesting level and whose bit 0 marks it collapsed.
 * Adjacent intervals with different levels together describe nested groups. Group, Ungroup, Clear,
 * InsertRange and RemoveRange edit the intervals. SetDetail, ShowLevels and ChangeCollapsedState
 * change the collapse bits and hide or show indices through the axis storage, and the shared
 * hidden bitmap records the result. Most editing methods call the layout manager's
 * BeforeOutlineChanged before they change anything and OnOutlineChanged afterwards with the range
 * they touched.
 */
namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using GrapeCity.Spreadsheet.Data;
    using GrapeCity.CalcEngine;

    /// <summary>
    /// One instance serves either the row axis or the column axis. Methods tell them apart by
    /// comparing `this` with the layout manager's `_rowOutline`, which selects whether the
    /// SummaryBelow or the SummaryRight flag decides where the summary index sits.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class Outline
    {
        /// <summary>
        /// Taken from the axis storage in the constructor; it gives access to the layout manager
        /// for notifications, outline options and layout invalidation.
        /// </summary>
        private Worksheet _worksheet;

        /// <summary>
        /// Maps index ranges to stored keys, where key = level * 2 plus the collapse bit. For
        /// example 4 is level 2 expanded and 5 is level 2 collapsed. Indices in gaps between
        /// intervals are ungrouped (level 0). The arrays `_startIndexes`, `_endIndexes` and
        /// `_values` are used in parallel up to `_elementCount`.
        /// </summary>
        internal IntervalArray<int> _groups;

        /// <summary>
        /// Carries out the actual hiding and unhiding of indices and tracks which parts of the
        /// layout's hidden bitmap must be rebuilt.
        /// </summary>
        private WorksheetAxisStorage _axisStorage;

        /// <summary>
        /// Per-index bitmap returned by GetResultStorage. A set bit is read as a hidden index by
        /// DumpGroups, ChangeCollapsedState and the IsEmpty/IsFilled checks. It is shifted by
        /// InsertRange and RemoveRange only when they are asked to update hidden state.
        /// </summary>
        internal IndexBitmap _hiddenStorage;

        /// <summary>
        /// Holds a level, not a stored key. Group only ever raises it; UpdateMaxOutlineLevel
        /// recomputes it from all intervals after anything that can lower levels.
        /// </summary>
        internal int _maxOutlineLevel;

        /// <summary>
        /// Bit 0 of a stored key is the collapsed flag.
        /// </summary>
        private const int STORED_COLLAPSED_MASK = 0x00000001;

        /// <summary>
        /// Every bit except the collapse bit; ANDing a key with it leaves the level part, so 7
        /// becomes 6.
        /// </summary>
        private const int STORED_OLEVEL_MASK = ~STORED_COLLAPSED_MASK;

        /// <summary>
        /// Stored key 14 is level 7. Group does not raise any interval whose key is 14 or more, so
        /// nesting stops at seven levels.
        /// </summary>
        private const int STORED_MAX_LEVEL_KEY = 14;

        /// <summary>
        /// Summary indices below row groups and to the right of column groups.
        /// </summary>
        internal const OutlineOptions DEFAULT_OUTLINE_OPTIONS = OutlineOptions.SummaryBelow | OutlineOptions.SummaryRight;

        internal Outline(WorksheetAxisStorage axisStorage, IndexBitmap hiddenStorage)
        {
            _groups = new IntervalArray<int>();
            // The worksheet is reached through the axis storage, so both always refer to the same
            // sheet.
            _worksheet = (_axisStorage = axisStorage)._worksheet;
            _hiddenStorage = hiddenStorage;
        }

        /// <summary>
        /// Deepest level currently present, as a level number (key 7 would report 3).
        /// </summary>
        public int MaxOutlineLevel { get { return _maxOutlineLevel; } }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetOutlineLevel(int index)
        {
            // Reads the stored key covering `index` and shifts off the collapse bit.
            return GetOutlineLvFromKey(_groups[index]);
        }

        internal int LastNonEmptyIndex() { return _groups.LastNonEmptyIndex(); }

        /// <summary>
        /// Raises every index in [startIndex, endIndex] by one level. The loop walks the range
        /// piece by piece: each piece is either a gap, which becomes level 1, or a stretch inside
        /// one existing interval, which gets its key plus 2. Example: with [4,6] at key 2,
        /// Group(2,8) produces [2,3]=2, [4,6]=4 and [7,8]=2, i.e. a level-2 group nested inside a
        /// level-1 group. Returns true and notifies the layout manager only if some interval
        /// changed.
        /// </summary>
        public bool Group(int startIndex, int endIndex)
        {
            bool isChanged = false;
            // Tracked as a stored key; starting at 2 means any call reports at least level 1.
            int maxLv = 2;
            int groupMaxLv = STORED_MAX_LEVEL_KEY;
            int value = 0;

            int indexSave = startIndex;
            while (startIndex <= endIndex)
            {
                // Finds the interval that contains startIndex; a negative result is complemented
                // into the position of the next interval to the right.
                int outlineItermIndex = _groups.BinarySearch(startIndex);
                int outlineItemEndIndex = -1;
                if (outlineItermIndex < 0)
                {
                    outlineItermIndex = ~outlineItermIndex;

                    // A gap piece stops just before the next interval or at endIndex, whichever
                    // comes first; past the last interval it runs to endIndex.
                    if (outlineItermIndex < _groups._elementCount)
                        outlineItemEndIndex = Math.Min(_groups._startIndexes[outlineItermIndex] - 1, endIndex);
                    else
                        outlineItemEndIndex = endIndex;
                    // Key 2 is level 1, not collapsed.
                    _groups.Fill(startIndex, outlineItemEndIndex - startIndex + 1, 2);
                    isChanged = true;
                }
                else
                {
                    // update existing groups
                    if (startIndex == _groups._startIndexes[outlineItermIndex] && endIndex >= _groups._endIndexes[outlineItermIndex])
                    {
                        // All three branches give the smaller of this interval's end and endIndex,
                        // so a piece never crosses into the next interval.
                        outlineItemEndIndex = _groups._endIndexes[outlineItermIndex];
                    }
                    else if (endIndex < _groups._endIndexes[outlineItermIndex])
                    {
                        outlineItemEndIndex = endIndex;
                    }
                    else
                    {
                        outlineItemEndIndex = _groups._endIndexes[outlineItermIndex];
                    }

                    // The key keeps its collapse bit, and adding 2 raises the level while keeping
                    // that bit: 5 (level 2 collapsed) becomes 7 (level 3 collapsed).
                    value = _groups._values[outlineItermIndex];
                    // Keys 14 and 15 are already level 7; such a piece is left as is and the
                    // reported maximum is pinned to level 7.
                    if (value < groupMaxLv)
                    {
                        _groups.Fill(startIndex, outlineItemEndIndex - startIndex + 1, value + 2);
                        isChanged = true;
                        if (maxLv < value + 2)
                            maxLv = value + 2;
                    }
                    else
                    {
                        maxLv = groupMaxLv;
                    }
                }

                // Continue right after the piece just handled; every pass moves startIndex forward
                // by at least one.
                startIndex = outlineItemEndIndex + 1;
            }

            // Converts the tracked key to a level and drops the collapse bit, e.g. 7 becomes 3.
            maxLv = GetOutlineLvFromKey(maxLv);
            if (_maxOutlineLevel < maxLv)
                _maxOutlineLevel = maxLv;

            if (isChanged)
            {
                // Reports the whole requested range, not just the pieces that changed.
                _worksheet._layoutManager.OnOutlineChanged(this, indexSave, endIndex, OutlineAction.Add, null, null, null, null, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lowers every grouped index in [startIndex, endIndex] by one level; pieces at level 1
        /// lose their grouping. Gaps inside the range are skipped. Returns true and notifies only
        /// when something changed.
        /// </summary>
        public bool Ungroup(int startIndex, int endIndex)
        {
            LayoutManager lm = _worksheet._layoutManager;
            int startIndexSave = startIndex;
            // Called before any edit; its return value is not examined here. The third argument
            // tells the layout manager whether this is the row outline.
            lm.BeforeOutlineChanged(startIndex, endIndex, this == lm._rowOutline, OutlineAction.Remove, -1);

            bool isChanged = false;
            while (startIndex <= endIndex)
            {
                // When startIndex is in a gap, jump to the next interval's start, or stop if there
                // is none or it begins after endIndex.
                int outlineItermIndex = _groups.BinarySearch(startIndex);
                if (outlineItermIndex < 0)
                {
                    outlineItermIndex = ~outlineItermIndex;
                    if (outlineItermIndex >= _groups._elementCount || endIndex < _groups._startIndexes[outlineItermIndex])
                        break;
                    startIndex = _groups._startIndexes[outlineItermIndex];
                    if (outlineItermIndex >= _groups._elementCount)
                        break;
                }

                int outlineItemEndIndex = _groups._endIndexes[outlineItermIndex];
                int savedKey;
                // The range ends inside this interval: only the head piece up to endIndex is
                // lowered, and nothing beyond can be affected, so the loop ends.
                if (endIndex < outlineItemEndIndex)
                {
                    outlineItemEndIndex = endIndex;
                    // Subtracting 2 lowers one level and keeps the collapse bit: 5 becomes 3. Keys
                    // 2 and 3 drop to level 0, so the piece is cleared instead of keeping a
                    // level-0 key.
                    savedKey = _groups._values[outlineItermIndex] - 2;
                    if (savedKey < 2)
                    {
                        _groups.Clear(startIndex, outlineItemEndIndex - startIndex + 1);
                    }
                    else
                    {
                        _groups.Fill(startIndex, outlineItemEndIndex - startIndex + 1, savedKey);
                    }

                    isChanged = true;
                    break; // skip the rest
                }
                else
                {
                    // The whole interval is covered, so its value can be changed in place without
                    // splitting it.
                    if (startIndex == _groups._startIndexes[outlineItermIndex])
                    {
                        savedKey = _groups._values[outlineItermIndex] - 2;
                        if (savedKey < 2)
                        {
                            _groups.Clear(startIndex, _groups._endIndexes[outlineItermIndex] - startIndex + 1);
                        }
                        else
                        {
                            _groups._values[outlineItermIndex] = savedKey;
                        }
                    }
                    else
                    {
                        // The range starts partway into this interval and covers its tail.
                        savedKey = _groups._values[outlineItermIndex] - 2;
                        if (savedKey < 2)
                        {
                            _groups.Clear(startIndex, outlineItemEndIndex - startIndex + 1);
                        }
                        else
                        {
                            _groups.Fill(startIndex, outlineItemEndIndex - startIndex + 1, savedKey);
                        }
                    }
                }

                startIndex = outlineItemEndIndex + 1;
                isChanged = true;
            }

            // Levels may have dropped, so the maximum is recomputed from all intervals.
            UpdateMaxOutlineLevel();

            if (isChanged)
            {
                _worksheet._layoutManager.OnOutlineChanged(this, startIndexSave, endIndex, OutlineAction.Remove, null, null, null, null, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// String contains Group Rows in A group 1.
        /// </summary>
        /// <param name="index">group 1 top index</param>
        /// <param name="index2">group 1 bottom index</param>
        /// <param name="groupRowsArr">all Array groups in group 1  </param>
        /// <param name="nonGroupRows">all collapsed range between group 1  </param>
        internal void GetGroupRows(int index, int index2, out DynamicArray<Chunk> groupRowsArr, out int[] nonGroupRows)
        {
            // Works on the run structure inside [index, index2]. A baseline level `current` is
            // taken from where the ends fall. Each maximal run of adjacent intervals deeper than
            // the baseline becomes one group. The run's shallowest interval decides whether it is
            // collapsed. Indices not covered by any run go to nonGroupRows.
            groupRowsArr = new DynamicArray<Chunk>(0);
            var values = _groups._values;
            var startIndexes = _groups._startIndexes;
            var endIndexes = _groups._endIndexes;

            int firstLevelStartIndex = -1;
            int firstLevelEndIndex = -1;
            int current = -1;
            // Both ends are located in the interval list; a negative result means that end lies in
            // a gap.
            int startIndexNum = _groups.BinarySearch(index);
            int endIndexNum = _groups.BinarySearch(index2);
            int nextIndex = -1;

            GrapeCity.CalcEngine.DynamicArray<int> nonGroupRowsTemp = new GrapeCity.CalcEngine.DynamicArray<int>(0);
            // index lies in a gap, so the baseline is level 0 and scanning starts at the next
            // interval.
            if (startIndexNum < 0)
            {
                startIndexNum = ~startIndexNum;
                current = 0;
                if (startIndexNum > _groups._elementCount)
                {
                    nonGroupRows = new int[index2 - index + 1];
                    int count = 0;
                    for (int i = index; i <= index2; i++)
                    {
                        nonGroupRows[count++] = i;
                    }
                    return;
                }
            }
            else
            {
                // index lies inside a group, so only runs deeper than that group are reported.
                current = GetOutlineLvFromKey(values[startIndexNum]);
            }

            // When index2 lies in a gap, the baseline is reset to 0 and the scan stops at the last
            // interval before index2. This holds even when the start branch had set a higher
            // baseline.
            if (endIndexNum < 0)
            {
                endIndexNum = ~endIndexNum;
                current = 0;
                if (endIndexNum >= _groups._elementCount)
                {
                    endIndexNum--;
                }
                else
                {
                    current = Math.Min(current, GetOutlineLvFromKey(values[endIndexNum]));
                    endIndexNum--;
                }
            }

            for (int j = startIndexNum; j <= endIndexNum; j++)
            {
                int key = values[j];
                int thisDepth = GetOutlineLvFromKey(key);
                // Intervals no deeper than the baseline belong to the enclosing level and are not
                // reported as groups.
                if (thisDepth <= current)
                {
                    continue;
                }

                // Indices between the end of the previous run and this run's first interval are
                // ungrouped at this depth.
                if (nextIndex != -1)
                {
                    for (int i = nextIndex; i < startIndexes[j]; i++)
                    {
                        nonGroupRowsTemp.Add(i);
                    }
                }

                // groupStartIndex moves to the first interval of strictly lower level, so it ends
                // on the shallowest interval of the run, whose collapse bit stands for the whole
                // run.
                int groupStartIndex = j;
                int lastIndex = j + 1;
                // The run may extend past endIndexNum while intervals stay adjacent and deeper
                // than the baseline; it is clipped to [index, index2] below.
                for (; lastIndex < _groups._elementCount; lastIndex++)
                {
                    if (GetOutlineLvFromKey(values[lastIndex]) <= current)
                        break;

                    if (startIndexes[lastIndex] - 1 != endIndexes[lastIndex - 1])
                        break;

                    if (GetOutlineLvFromKey(values[lastIndex]) < GetOutlineLvFromKey(values[groupStartIndex]))
                    {
                        groupStartIndex = lastIndex;
                    }
                }

                // lastIndex stopped one past the run, so step back to its last interval.
                lastIndex--;
                // The run's bounds are clipped to the requested range.
                int curRealGroupStart = startIndexes[j];
                if (curRealGroupStart < index)
                    curRealGroupStart = index;
                int curRealGroupEnd = endIndexes[lastIndex];
                if (curRealGroupEnd > index2)
                    curRealGroupEnd = index2;

                int actualLv = GetOutlineLvFromKey(values[j]);
                int actualLv2 = GetOutlineLvFromKey(values[lastIndex]);
                if (actualLv > actualLv2)
                    actualLv = actualLv2;

                // firstLevelStartIndex is the clipped start of the first run and
                // firstLevelEndIndex the largest clipped end seen; they bound the head and tail of
                // ungrouped indices.
                if (firstLevelStartIndex == -1)
                {
                    firstLevelStartIndex = curRealGroupStart;
                }

                if (firstLevelEndIndex == -1 || firstLevelEndIndex < curRealGroupEnd)
                {
                    firstLevelEndIndex = curRealGroupEnd;
                }

                // Collapsed runs produce no chunk but still advance nextIndex, so their indices
                // land neither in a chunk nor in nonGroupRows.
                if (!IsCollapse(values[groupStartIndex]))
                {
                    var chunk = new Chunk(curRealGroupStart, curRealGroupEnd);
                    groupRowsArr.Add(ref chunk);
                }

                nextIndex = curRealGroupEnd + 1;

                // Jumps to the run's last interval; the for-increment then moves past the run.
                j = lastIndex;
            }

            // Example: range 0..9 with a single interval [3,5] at key 2 gives the chunk [3,5] and
            // nonGroupRows {0,1,2,6,7,8,9}. Indices between runs are added first and the head and
            // tail after them, so the array is not in ascending order when there are several runs.
            if (firstLevelStartIndex != -1)
            {
                for (int i = index; i < firstLevelStartIndex; i++)
                {
                    nonGroupRowsTemp.Add(i);
                }

                for (int i = firstLevelEndIndex + 1; i <= index2; i++)
                {
                    nonGroupRowsTemp.Add(i);
                }
                nonGroupRows = nonGroupRowsTemp._innerArray;
                // Trims the dynamic array's spare capacity so the array length equals the number
                // of collected indices.
                Array.Resize(ref nonGroupRows, nonGroupRowsTemp._size);
            }
            else
            {
                // No run was found, so every index in the range counts as ungrouped.
                nonGroupRows = new int[index2 - index + 1];
                int count = 0;
                for (int i = index; i <= index2; i++)
                {
                    nonGroupRows[count++] = i;
                }
            }
        }

        /// <summary>
        /// Recomputes the maximum level from the stored keys. Keys are compared with their collapse
        /// bit, which the final shift removes. Example: keys [2, 5, 4] give 5, so level 2. Reaching
        /// key 14 (level 7, the highest Group produces) ends the scan early.
        /// </summary>
        internal void UpdateMaxOutlineLevel()
        {
            int current = 0;
            int[] values = _groups._values;
            for (int j = 0, n = _groups._elementCount; j < n; j++)
            {
                if (current < values[j])
                {
                    current = values[j];
                    if (current == STORED_MAX_LEVEL_KEY)
                    {
                        _maxOutlineLevel = GetOutlineLvFromKey(STORED_MAX_LEVEL_KEY);
                        return;
                    }
                }
            }
            _maxOutlineLevel = GetOutlineLvFromKey(current);
        }

        /// <summary>
        /// Copies the interval list, the hidden bitmap and the maximum level into another outline;
        /// each outline keeps its own storages.
        /// </summary>
        internal void CopyTo(Outline outline)
        {
            this._groups.CopyTo(outline._groups);
            this._hiddenStorage.CopyTo(outline._hiddenStorage);
            outline._maxOutlineLevel = _maxOutlineLevel;
        }

        /// <summary>
        /// Removes all grouping in [startIndex, endIndex] whatever its depth, unhides those indices
        /// and clears their hidden bits. Gaps are skipped the same way as in Ungroup. Notifies only
        /// the span actually changed.
        /// </summary>
        public void Clear(int startIndex, int endIndex)
        {
            var lm = _worksheet._layoutManager;
            lm.BeforeOutlineChanged(startIndex, endIndex, this == lm._rowOutline, OutlineAction.Clear, -1);

            // Sentinels that become the first and last changed index once any interval is touched.
            int firstChanged = int.MaxValue;
            int lastChanged = int.MinValue;
            bool isChanged = false;

            IndexBitmap resultStorage = GetResultStorage();

            // Each pass handles one interval or the part of it inside the range, then moves past
            // it.
            while (startIndex <= endIndex)
            {
                int outlineItermIndex = _groups.BinarySearch(startIndex);
                if (outlineItermIndex < 0)
                {
                    outlineItermIndex = ~outlineItermIndex;
                    if (outlineItermIndex >= _groups._elementCount || endIndex < _groups._startIndexes[outlineItermIndex])
                        break;
                    startIndex = _groups._startIndexes[outlineItermIndex];
                    if (outlineItermIndex >= _groups._elementCount)
                        break;
                }

                int outlineItemEndIndex = _groups._endIndexes[outlineItermIndex];
                // The range ends inside this interval; only its head up to endIndex is cleared and
                // the loop ends.
                if (endIndex < outlineItemEndIndex)
                {
                    outlineItemEndIndex = endIndex;
                    if (firstChanged == int.MaxValue) firstChanged = startIndex;
                    endIndex = outlineItemEndIndex;
                    // The bitmap takes an inclusive start and end, while the interval array's
                    // Clear takes a start and a count.
                    resultStorage.Clear(startIndex, outlineItemEndIndex);

                    SetHiddenRange(startIndex, outlineItemEndIndex, false);

                    _groups.Clear(startIndex, outlineItemEndIndex - startIndex + 1);
                    isChanged = true;
                    lastChanged = outlineItemEndIndex;
                    break;
                }
                else
                {
                    // The range covers this whole interval from its first index.
                    if (startIndex == _groups._startIndexes[outlineItermIndex])
                    {
                        lastChanged = _groups._endIndexes[outlineItermIndex];
                        resultStorage.Clear(startIndex, lastChanged);

                        SetHiddenRange(startIndex, lastChanged, false);

                        _groups.Clear(startIndex, lastChanged - startIndex + 1);
                    }
                    else
                    {
                        // The range starts partway into the interval and covers its tail.
                        resultStorage.Clear(startIndex, outlineItemEndIndex);

                        SetHiddenRange(startIndex, outlineItemEndIndex, false);

                        _groups.Clear(startIndex, outlineItemEndIndex - startIndex + 1);

                        lastChanged = outlineItemEndIndex;
                    }
                }

                if (firstChanged == int.MaxValue) firstChanged = startIndex;
                startIndex = outlineItemEndIndex + 1;
                isChanged = true;
            }

            // Removing groups can lower the deepest level, so it is recomputed.
            UpdateMaxOutlineLevel();

            if (isChanged)
            {
                // The notification covers only the span that actually lost grouping, not the
                // requested range.
                _worksheet._layoutManager.OnOutlineChanged(this, firstChanged, lastChanged, OutlineAction.Clear, null, null, null, null, null);
            }
        }

        /// <summary>
        /// For each collapsed interval, finds the summary index of the run it belongs to. With
        /// summaryBelowOrRight that is the index after the run, otherwise the index before it.
        /// Duplicates are suppressed. The list is returned sorted ascending, or null when nothing
        /// is collapsed.
        /// </summary>
        internal List<int> GetCollapsedHeadArray(bool summaryBelowOrRight)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < _groups._elementCount; i++)
            {
                if (IsCollapse(_groups._values[i]))
                {
                    int key = _groups._values[i];
                    // Walks forward while intervals stay adjacent and have a stored key at least
                    // this one's; the run ends at the first gap or lower key.
                    if (summaryBelowOrRight)
                    {
                        int k;
                        for (k = i + 1; k < _groups._elementCount; k++)
                        {
                            // Keys are compared with the collapse bit included, so from key 5 a
                            // neighbour with key 6 is stepped over and one with key 4 ends the
                            // walk.
                            if (_groups._startIndexes[k] == _groups._endIndexes[k - 1] + 1)
                            {
                                if (_groups._values[k] >= key)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The run ends where a lower-keyed adjacent interval begins;
                                    // that interval's first index is the summary position.
                                    if (!list.Contains(_groups._startIndexes[k]))
                                        list.Add(_groups._startIndexes[k]);
                                }
                            }
                            else
                            {
                                // A gap follows the run, so the summary index is one past the
                                // run's last interval.
                                if (!list.Contains(_groups._endIndexes[k - 1] + 1))
                                    list.Add(_groups._endIndexes[k - 1] + 1);
                            }
                            break;
                        }
                        // The walk ran off the end of the list, so the summary is one past the
                        // last interval. Example: [2,4]=2 and [5,6]=5 with summary below gives 7
                        // for the collapsed interval.
                        if (k >= _groups._elementCount && !list.Contains(_groups._endIndexes[k - 1] + 1))
                        {
                            list.Add(_groups._endIndexes[k - 1] + 1);
                        }
                    }
                    else
                    {
                        // Mirror image for summaries above or left: walks backward to find the
                        // index just before the run.
                        int j;
                        for (j = i - 1; j >= 0; j--)
                        {
                            if (_groups._endIndexes[j] == _groups._startIndexes[j + 1] - 1)
                            {
                                if (_groups._values[j] >= key)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The adjacent lower-keyed interval's last index sits right
                                    // before the run.
                                    if (!list.Contains(_groups._endIndexes[j]))
                                        list.Add(_groups._endIndexes[j]);
                                }
                            }
                            else
                            {
                                // A gap precedes the run, so the index just before the run's first
                                // interval is the summary.
                                if (!list.Contains(_groups._startIndexes[j + 1] - 1))
                                    list.Add(_groups._startIndexes[j + 1] - 1);
                            }
                            break;
                        }
                        // The run reaches the first interval; its preceding index is added only if
                        // it exists, i.e. the run does not start at 0.
                        if (j < 0 && _groups._startIndexes[j + 1] > 0 && !list.Contains(_groups._startIndexes[j + 1] - 1))
                        {
                            list.Add(_groups._startIndexes[j + 1] - 1);
                        }
                    }
                }
            }

            if (list.Count != 0)
            {
                list.Sort();
                return list;
            }
            return null;
        }

        /// <summary>
        /// Sets the expanse on block level.
        /// </summary>
        /// <param name="blockIndex">Index of the block.</param>
        /// <remarks>
        /// Expanding: setting collapse bit to zero
        /// </remarks>
        internal void SetBlockExpanseInternal(int blockIndex)
        {
            var startIndexes = _groups._startIndexes;
            var endIndexes = _groups._endIndexes;
            var values = _groups._values;
            // The level and the expanded key are computed once; every same-level neighbour gets
            // this same expanded key.
            int outlineLv = GetOutlineLvFromKey(values[blockIndex]);
            int uncollapsed = SetExpanse(values[blockIndex]);
            values[blockIndex] = uncollapsed;
            for (int i = blockIndex; i > 0; i--)
            {
                if (startIndexes[i] != endIndexes[i - 1] + 1)
                    break;
                // A shallower neighbour belongs to an enclosing group, so the spread stops there.
                if (GetOutlineLvFromKey(values[i - 1]) < outlineLv)
                    break;
                if (GetOutlineLvFromKey(values[i - 1]) == outlineLv)
                    values[i - 1] = uncollapsed;
            }

            // Same walk toward the right; blockIndex itself is advanced as the cursor.
            while (blockIndex < _groups._elementCount - 1)
            {
                if (endIndexes[blockIndex] != startIndexes[blockIndex + 1] - 1)
                    break;
                if (GetOutlineLvFromKey(values[blockIndex + 1]) < outlineLv)
                    break;
                if (GetOutlineLvFromKey(values[blockIndex + 1]) == outlineLv)
                {
                    values[blockIndex + 1] = uncollapsed;
                }
                blockIndex++;
            }
        }

        /// <summary>
        /// Sets the collapse on block level.
        /// </summary>
        /// <param name="blockIndex">Index of the block.</param>
        /// <remarks>
        /// Collapsing: setting collapse bit to 1
        /// </remarks>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetBlockCollapseInternal(int blockIndex)
        {
            _groups._values[blockIndex] = MarkCollapse(_groups._values[blockIndex]);
        }

        /// <summary>
        /// Shifts the interval list for `count` indices inserted before `row`, deciding whether the
        /// new indices join a group. Returns false, with nothing changed, when count is 0, there
        /// are no groups, or row lies more than one past the last interval. Examples with [5,9]:
        /// inserting 2 at 7 gives [5,11]; at 5, the region's start, gives [7,11]; at 10 gives
        /// [5,11].
        /// </summary>
        internal bool InsertRange(int row, int count, bool updateHidden)
        {
            var endIndexes = _groups._endIndexes;
            var startIndexes = _groups._startIndexes;

            int elemCount = _groups._elementCount;
            if (count == 0 || elemCount == 0 || endIndexes[elemCount - 1] < row - 1)
            {
                return false;
            }

            // Finds the interval containing row; a negative result is the complement of the
            // position of the next interval.
            int index = _groups.GetQuickAccessKey(row);
            // Inserting at the very start of a contiguous region means the new indices go before
            // the group rather than into it.
            bool isNewGroup = index >= 0 && row == GetRegionStart(index);
            if (index >= 0)
            {
                if (!isNewGroup)
                {
                    // Indices inserted inside a group make it visible, so the group is expanded
                    // first.
                    SetBlockExpanseInternal(index);
                }

                // row is this interval's start and directly follows the previous interval, so the
                // new indices join the previous interval and this one moves down.
                if (index > 0 && row == endIndexes[index - 1] + 1)
                {
                    endIndexes[index - 1] += count;
                    startIndexes[index] += count;
                    endIndexes[index] += count;
                }
                else if (isNewGroup)
                {
                    // At a region start with no adjacent interval before it, the interval moves
                    // down as a whole and the new indices stay ungrouped.
                    startIndexes[index] += count;
                    endIndexes[index] += count;
                }
                else
                {
                    // Inserting in the middle of an interval simply lengthens it.
                    endIndexes[index] += count;
                }

                // The interval handled above is done; all later ones are shifted in the loop
                // below.
                index++;
            }
            else
            {
                // row is in a gap; index now points at the first interval after row.
                index = ~index;
                // When row directly follows the previous interval's end, that group is expanded
                // and grows to absorb the new indices.
                if (index > 0 && endIndexes[index - 1] == row - 1)
                {
                    SetBlockExpanseInternal(index - 1);
                    endIndexes[index - 1] += count;
                }
            }

            // Every interval from index onward moves down by count.
            for (int i = index; i < elemCount; i++)
            {
                startIndexes[i] += count;
                endIndexes[i] += count;
            }

            if (updateHidden)
            {
                // The hidden bitmap is shifted too, and the inserted span's layout state is marked
                // for rebuilding.
                _hiddenStorage.Insert(row, count);
                _axisStorage.MarkLayoutHiddenBitmapDirty(row, row + count - 1);
            }

            return true;
        }

        /// <summary>
        /// Removes `count` indices starting at `row` from the interval list. The guard matches
        /// InsertRange's: returns false when count is 0, there are no groups, or row lies more than
        /// one past the last interval.
        /// </summary>
        internal bool RemoveRange(int row, int count, bool updateHidden)
        {
            var endIndexes = _groups._endIndexes;
            int elemCount = _groups._elementCount;
            if (count == 0 || elemCount == 0 || endIndexes[elemCount - 1] < row - 1)
            {
                return false;
            }

            // expand all blocks that are deleted partially
            _groups.Clear(row, count);

            // update index in blocks after row+count
            int index = row + count;
            // After the clear, no interval overlaps [row, row+count-1], so the intervals to shift
            // are exactly those at or after row+count.
            int quickIndex = _groups.GetQuickAccessKey(index);
            if (quickIndex < 0)
            {
                quickIndex = ~quickIndex;
            }

            // The clear edits the interval list, so the arrays and element count are read again
            // rather than reusing the earlier references.
            endIndexes = _groups._endIndexes;
            var startIndexes = _groups._startIndexes;

            elemCount = _groups._elementCount;
            // Each later interval moves up by count, closing the hole left by the removed indices.
            for (int i = quickIndex; i < elemCount; i++)
            {
                startIndexes[i] -= count;
                endIndexes[i] -= count;
            }

            // Removed intervals may have held the deepest level.
            UpdateMaxOutlineLevel();

            if (updateHidden)
            {
                _hiddenStorage.Remove(row, count);
                _axisStorage.MarkLayoutHiddenBitmapDirty(row, row + count - 1);
            }

            return true;
        }

        /// <summary>
        /// Returns the first index of the contiguous region the interval belongs to. It walks left
        /// over adjacent intervals whose level is at least this interval's own level. Example:
        /// [2,3]=2, [4,6]=4, [7,8]=4 gives 4 for the last interval, because the walk stops at the
        /// level-1 interval.
        /// </summary>
        private int GetRegionStart(int startIndex)
        {
            int currentOutLv = GetOutlineLvFromKey(_groups._values[startIndex]);
            while (startIndex > 0)
            {
                if (_groups._startIndexes[startIndex] != _groups._endIndexes[startIndex - 1] + 1)
                    break;

                if (GetOutlineLvFromKey(_groups._values[startIndex - 1]) < currentOutLv)
                    break;
                startIndex--;
            }

            return _groups._startIndexes[startIndex];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int MarkCollapse(int key)
        {
            // Sets bit 0, keeping the level: 4 becomes 5.
            return key |= STORED_COLLAPSED_MASK;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int SetExpanse(int outLineLv)
        {
            // Clears bit 0, keeping the level: 5 becomes 4.
            return outLineLv &= STORED_OLEVEL_MASK;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsCollapse(int storedKey)
        {
            // True when bit 0 of the stored key is set.
            return (storedKey & STORED_COLLAPSED_MASK) != 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int GetOutlineLvFromKey(int storedKey)
        {
            // Drops the collapse bit: 7 and 6 are both level 3.
            return storedKey >> 1;
        }

        private void ApplyGroupDetail(int outLv, int outlineItermIndex, bool show, ref int firstChanged, ref int lastChanged, ref bool isChanged)
        {
            // Shows or hides the group at level outLv that contains the interval at
            // outlineItermIndex. It covers all adjacent intervals at that level or deeper.
            // Intervals exactly at outLv get their collapse bit set or cleared. Deeper intervals
            // are hidden when hiding, and unhidden when showing only if they are not inside a
            // deeper collapsed group. The range touched widens firstChanged and lastChanged, and
            // isChanged is raised when visible state changes.
            IndexBitmap resultStorage = GetResultStorage();

            var StartIndexes = _groups._startIndexes;
            var endIndexes = _groups._endIndexes;
            var values = _groups._values;
            var elementCount = _groups._elementCount;

            int currentStartIndex = StartIndexes[outlineItermIndex];
            // The stored key of level outLv without the collapse bit; any key at least this value
            // is at that level or deeper.
            int currentLv = outLv * 2;
            int value = values[outlineItermIndex];
            bool isCur = IsCollapse(value);
            // sc is true when the request differs from the starting interval's current bit: show
            // on a collapsed interval or hide on an expanded one. The other two combinations give
            // false.
            bool sc = show ^ !isCur;

            bool isTopOutlineLevel = (_worksheet._layoutManager._outline & (this == _worksheet._layoutManager._rowOutline ? OutlineOptions.SummaryBelow : OutlineOptions.SummaryRight)) != 0;

            // Backward pass over the adjacent intervals before the starting one; it stops at a gap
            // or at a key below level outLv.
            for (int i = outlineItermIndex - 1; ; i--)
            {
                if (i < 0 || endIndexes[i] + 1 != currentStartIndex)
                    break;
                if (values[i] < currentLv)
                    break;

                int currentKey = values[i];
                bool colla = IsCollapse(currentKey);

                // An expanded interval can still sit inside a deeper collapsed group. The two
                // scans look in each direction for a collapsed interval whose key is below this
                // one's and whose level is still above outLv. They stop once they reach level
                // outLv or shallower.
                if (!colla)
                {
                    for (int j = i; j > 0; )
                    {
                        if (endIndexes[j - 1] + 1 != StartIndexes[j])
                            break;
                        j--;
                        int key1 = values[j];
                        if (key1 < values[i] && (key1 >> 1) > outLv && IsCollapse(key1))
                        {
                            colla = true;
                            break;
                        }
                        if ((key1 >> 1) <= outLv)
                            break;
                    }

                    if (!colla)
                        for (int j = i; j < elementCount - 1; )
                        {
                            if (endIndexes[j] + 1 != StartIndexes[j + 1])
                                break;
                            j++;
                            int key1 = values[j];
                            if (key1 < values[i] && (key1 >> 1) > outLv && IsCollapse(values[j]))
                            {
                                colla = true;
                                break;
                            }
                            if ((key1 >> 1) <= outLv)
                                break;
                        }
                }

                int start1 = StartIndexes[i];
                int end1 = endIndexes[i];
                // Intervals at exactly the requested level carry the group's own collapse bit and
                // always follow the request.
                if (GetOutlineLvFromKey(currentKey) == outLv)
                {
                    if (show)
                    {
                        values[i] = SetExpanse(currentKey);

                        // isChanged is raised only if the bitmap shows some index in the span was
                        // still hidden; IsFilled below plays the same role when hiding.
                        if (!resultStorage.IsEmpty(start1, end1))
                            isChanged = true;
                        SetHiddenRange(start1, end1, false);
                    }
                    else
                    {
                        values[i] = MarkCollapse(currentKey);

                        if (!resultStorage.IsFilled(start1, end1))
                            isChanged = true;

                        SetHiddenRange(start1, end1, true);
                    }
                    isChanged |= sc;
                }
                else if (show)
                {
                    // Deeper intervals are unhidden only when no collapsed group between them and
                    // outLv keeps them hidden.
                    if (!colla)
                    {
                        if (!resultStorage.IsEmpty(start1, end1))
                            isChanged = true;

                        SetHiddenRange(start1, end1, false);
                        isChanged |= sc;
                    }
                }
                else
                {
                    // When hiding, every deeper interval is hidden regardless of its own bit.
                    if (!resultStorage.IsFilled(start1, end1))
                        isChanged = true;
                    SetHiddenRange(start1, end1, true);
                    isChanged |= sc;
                }

                // The next iteration checks adjacency against this interval's start.
                currentStartIndex = StartIndexes[i];
            }

            // The backward pass reached as far left as currentStartIndex, which becomes the lower
            // bound of the change.
            firstChanged = Math.Min(currentStartIndex, firstChanged);

            // Forward pass from the starting interval itself. It continues while the next interval
            // is adjacent and at level outLv or deeper. Unlike the backward pass, a deeper
            // interval is kept hidden on show only by its own collapse bit.
            do
            {
                int storedKey3 = values[outlineItermIndex];
                bool collapsed3 = IsCollapse(storedKey3);
                int start = StartIndexes[outlineItermIndex];
                int end = endIndexes[outlineItermIndex];

                if (outLv == GetOutlineLvFromKey(storedKey3))
                {
                    if (show)
                    {
                        // `continue` in a do-while jumps to the loop condition, so an interval
                        // already in the requested state is skipped and does not widen the changed
                        // range.
                        if (!collapsed3) continue;

                        values[outlineItermIndex] = SetExpanse(storedKey3);
                        if (!resultStorage.IsEmpty(start, end))
                            isChanged = true;
                        SetHiddenRange(start, end, false);
                    }
                    else
                    {
                        if (collapsed3) continue;

                        values[outlineItermIndex] = MarkCollapse(storedKey3);
                        if (!resultStorage.IsFilled(start, end))
                            isChanged = true;
                        SetHiddenRange(start, end, true);
                    }
                    isChanged |= sc;
                }
                else if (show)
                {
                    if (!collapsed3)
                    {
                        SetHiddenRange(start, end, false);
                        isChanged |= sc;
                    }
                }
                else
                {
                    SetHiddenRange(start, end, true);
                    isChanged |= sc;
                }

                // Every interval handled in this pass widens the reported range.
                firstChanged = Math.Min(firstChanged, start);
                lastChanged = Math.Max(end, lastChanged);

            } while (++outlineItermIndex < elementCount && values[outlineItermIndex] >= currentLv && StartIndexes[outlineItermIndex] == endIndexes[outlineItermIndex - 1] + 1);
            // the rest groups contains the group
        }

        //actually set the row/col height(Hidden) to zero
        private bool SetHiddenRange(int startIndex, int endIndex, bool hidden, List<int> startIndexArr = null, List<int> endIndexArr = null)
        {
            // Hides or unhides [startIndex, endIndex] through the axis storage and returns whether
            // that storage reported a change. When lists are supplied they collect the spans that
            // actually changed.
            bool result = false;
            // A single index uses the single-index calls of the axis storage.
            if (startIndex == endIndex)
            {
                if (hidden)
                {
                    result = _axisStorage.SetHidden(startIndex, hidden, true);
                }
                else
                {
                    result = _axisStorage.ResetHiddenAndSize0(startIndex, (List<int>)null, (List<int>)null);
                }
                // For a single index, the lists receive the index only when the storage reported a
                // change.
                if (result)
                {
                    startIndexArr?.Add(startIndex);
                    endIndexArr?.Add(endIndex);
                }
            }
            else
            {
                if (hidden)
                {
                    // For a span, the lists are passed on to the axis storage to fill.
                    result = _axisStorage.SetHidden(startIndex, endIndex, hidden, true, startIndexArr, endIndexArr);
                }
                else
                {
                    result = _axisStorage.ResetHiddenAndSize0(startIndex, endIndex, startIndexArr, endIndexArr);
                }
            }
            // The layout's hidden bitmap is marked dirty for the span whether or not anything
            // changed.
            _axisStorage.MarkLayoutHiddenBitmapDirty(startIndex, endIndex);
            return result;
        }

        /// <summary>
        /// To get actual range of the given group on hierarchical level (_groups)
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        /// <param name="startIndex">begin of entire group</param>
        /// <param name="endIndex">end of entire group</param>
        internal void GetActualRangeOfGroup(int index1, int index2, out int startIndex, out int endIndex)
        {
            // Widens [index1, index2] to cover the full group of every block that FindBlock
            // matches. FindBlock also looks one index toward the summary side. When no block
            // matches, the input range is returned unchanged.
            int blockIndex1, blockIndex2;
            if (FindBlock(index1, index2, out blockIndex1, out blockIndex2))
            {
                startIndex = index1;
                endIndex = index2;
                // Takes the union of the ranges returned by the per-block overload, starting from
                // the input range itself.
                for (int i = blockIndex1; i <= blockIndex2; i++)
                {
                    GetActualRangeOfGroup(i, out int actualStart, out int actualEnd);
                    startIndex = Math.Min(actualStart, startIndex);
                    endIndex = Math.Max(actualEnd, endIndex);
                }
            }
            else
            {
                startIndex = index1;
                endIndex = index2;
            }
        }
        /// <summary>
        /// To change the collapsed state in case of the row/col hidden
        /// <param>The hidden attribute must be set before this call, meanwhile, to save processing cost, all rows/cols must be visible initially.</param>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="row2"></param>
        /// <param name="hidden"></param>
        internal void ChangeCollapsedState(int row, int row2, bool hidden)
        {
            // Syncs collapse bits with hidden state after indices in [row, row2] were hidden or
            // shown. Showing clears the bit on each matched interval. Hiding sets the bit only
            // when every index of the interval's full group range is hidden in the bitmap.
            var startIndexes = _groups._startIndexes;
            var values = _groups._values;
            var endIndexes = _groups._endIndexes;
            bool valid = false;

            // Maps both ends to interval positions, the same way FindBlock does.
            int isH = _groups.GetQuickAccessKey(row);
            int ie = _groups.GetQuickAccessKey(row2);

            // Both ends resolve to the same value: valid only when that is a real interval, not a
            // shared gap.
            if (isH == ie)
                valid = isH >= 0;
            else
            {
                // A start in a gap moves to the next interval; an end in a gap moves back to the
                // previous interval.
                if (isH < 0)
                    isH = ~isH;
                if (ie < 0)
                    ie = ~ie - 1;

                // If no interval begins at or after row there is nothing to update; otherwise the
                // end is clamped to the last interval and must not precede the start.
                if (isH < _groups._elementCount)
                {
                    ie = Math.Min(ie, _groups._elementCount - 1);
                    valid = ie >= isH;
                }
            }

            if (valid)
            {
                IndexBitmap resultStorage = GetResultStorage();
                for (int i = isH; i <= ie; i++)
                {
                    if (!hidden)
                    {
                        values[i] = SetExpanse(values[i]);
                    }
                    else
                    {
                        // The full group range is taken from the per-block overload, so a partly
                        // visible group stays expanded.
                        GetActualRangeOfGroup(i, out int actualStart, out int actualEnd);
                        bool allHidden = true;
                        for (int j = actualStart; j <= actualEnd; j++)
                        {
                            if (!resultStorage.Get(j))
                            {
                                allHidden = false;
                                break;
                            }
                        }
                        if (allHidden)
                            values[i] = MarkCollapse(values[i]);
                    }
                } // end for i
            } // end if valid
        }

        internal bool IsSummary(int index, bool bottomOrRightSummary)
        {
            // Looks at the neighbour on the group side of index: the index before it for summaries
            // below or right, the one after for summaries above or left.
            if (bottomOrRightSummary) index--;
            else index++;

            // The neighbour is bounded by the worksheet's row count.
            if (index >= 0 && index < _worksheet._rowCount)
            {
                int outlineItermIndex = _groups.BinarySearch(index);
                if (outlineItermIndex >= 0)
                {
                    // index is a summary when its neighbour is the last (or first) index of the
                    // full group range that contains the neighbour.
                    GetActualRangeOfGroup(outlineItermIndex, out int startIndex, out int endIndex);
                    if (bottomOrRightSummary)
                        return index == endIndex;
                    else
                        return (index == startIndex);
                }
            }

            return false;
        }

        internal void GetActualRangeOfGroup(int blockIndex, out int startIndex, out int endIndex)
        {
            // Returns the full span of the run around the interval at blockIndex. It walks outward
            // over adjacent intervals whose stored key is at least this interval's key. The
            // collapse bit is part of the comparison, so from key 3 a neighbour with key 2 ends
            // the walk. Example: [1,3]=2, [4,6]=4, [7,8]=2 gives [4,6] for the middle interval and
            // [1,8] for the first.
            var startIndexes = _groups._startIndexes;
            var endIndexes = _groups._endIndexes;
            var values = _groups._values;
            int currentOutLv = values[blockIndex];
            startIndex = startIndexes[blockIndex];
            endIndex = endIndexes[blockIndex];
            int i = blockIndex - 1;
            // to get start row
            for (; i >= 0; i--)
            {
                // The walk continues while the interval to the left is adjacent and keyed at least
                // as high.
                if (endIndexes[i] + 1 == startIndexes[i + 1] && values[i] >= currentOutLv)
                    continue;
                else
                {
                    startIndex = startIndexes[i + 1];
                    break;
                }
            }
            // The walk reached the start of the list without a break, so the run begins at the
            // first interval.
            if (i < 0)
                startIndex = _groups._startIndexes[0];

            // to get end row
            for (i = blockIndex + 1; i < _groups._elementCount; i++)
            {
                // Same walk toward the right.
                if (startIndexes[i] == endIndexes[i - 1] + 1 && values[i] >= currentOutLv)
                    continue;
                else
                {
                    endIndex = endIndexes[i - 1];
                    break;
                }
            }

            // The walk reached the end of the list, so the run ends at the last interval.
            if (i >= _groups._elementCount)
                endIndex = endIndexes[_groups._elementCount - 1];
        }

        internal bool IsEmpty()
        {
            return _groups._elementCount == 0;
        }

        /// <summary>
        /// Public entry points; both notify the layout after a change.
        /// </summary>
        public void ShowDetail(int startIndex, int endIndex) { this.SetDetail(startIndex, endIndex, true, true); }
        public void HideDetail(int startIndex, int endIndex) { this.SetDetail(startIndex, endIndex, false, true); }

        internal bool GetDetail(int index)
        {
            int[] values = _groups._values;
            // hpos is true when summaries sit below the groups (row outline) or to the right
            // (column outline).
            bool hpos = ((this._worksheet._layoutManager._outline & (this == this._worksheet._layoutManager._rowOutline ? OutlineOptions.SummaryBelow : OutlineOptions.SummaryRight)) != 0);

            // The pair checked is index and its neighbour on the group side, so a summary index
            // finds the group it summarises.
            int start = hpos ? index - 1 : index;
            int end = hpos ? index : index + 1;
            bool found = false;
            int blockIndex1 = _groups.GetQuickAccessKey(start);
            int blockIndex2 = _groups.GetQuickAccessKey(end);

            // Both indices resolve to the same value: found only when it is an interval rather
            // than a shared gap.
            if (blockIndex1 == blockIndex2)
                found = blockIndex1 >= 0;
            else
            {
                if (blockIndex1 < 0)
                    blockIndex1 = ~blockIndex1;
                if (blockIndex2 < 0)
                    blockIndex2 = ~blockIndex2 - 1;

                if (blockIndex1 < _groups._elementCount)
                {
                    blockIndex2 = Math.Min(blockIndex2, _groups._elementCount - 1);
                    found = blockIndex2 >= blockIndex1;
                }
            }

            if (found)
            {
                // When the pair spans two intervals, the deeper one decides; on equal levels the
                // second one decides.
                if (blockIndex1 != blockIndex2)
                {
                    int current = GetOutlineLvFromKey(values[blockIndex1]);
                    int previous = GetOutlineLvFromKey(values[blockIndex2]);
                    if (current > previous)
                        blockIndex2 = blockIndex1;
                    else
                        blockIndex1 = blockIndex2;
                }

                return !IsCollapse(values[blockIndex1]);

            }
            // IsCollapse(0) is false, so an index with no adjacent group reports its detail as
            // shown.
            return !IsCollapse(0);
        }

        /// <summary>
        /// Maps [startIndex, endIndex], widened by one index toward the summary side, to the range
        /// of interval positions it overlaps. Example with summary below and one interval [2,4]:
        /// FindBlock(5,5) checks 4..5 and returns block 0 for both ends, so a summary index finds
        /// the group above it.
        /// </summary>
        internal bool FindBlock(int startIndex, int endIndex, out int startBlockIndex, out int endBlockIndex)
        {
            Worksheet sheet = _worksheet;
            var lm = sheet._layoutManager;

            bool valid = false;
            bool hpos = ((lm._outline & (this == lm._rowOutline ? OutlineOptions.SummaryBelow : OutlineOptions.SummaryRight)) != 0);

            int start = hpos ? startIndex - 1 : startIndex;
            int end = hpos ? endIndex : endIndex + 1;

            startBlockIndex = _groups.GetQuickAccessKey(start);
            endBlockIndex = _groups.GetQuickAccessKey(end);

            // Equal results mean a single interval, or the same gap when negative, which matches
            // nothing.
            if (startBlockIndex == endBlockIndex)
                valid = startBlockIndex >= 0;
            else
            {
                // A start in a gap moves to the next interval; an end in a gap moves to the one
                // before.
                if (startBlockIndex < 0)
                    startBlockIndex = ~startBlockIndex;
                if (endBlockIndex < 0)
                    endBlockIndex = ~endBlockIndex - 1;

                // No interval lies at or after the start, or the clamped end precedes it, means
                // there is no match.
                if (startBlockIndex < _groups._elementCount)
                {
                    endBlockIndex = Math.Min(endBlockIndex, _groups._elementCount - 1);
                    valid = endBlockIndex >= startBlockIndex;
                }
            }

            return valid;
        }

        internal bool SetDetail(int startIndex, int endIndex, bool show, out int startRowChanged, out int endRowChanged, bool notifyUI, bool fireEvent = true)
        {
            // Expands or collapses the groups whose summary lies in [startIndex, endIndex] and
            // reports the first and last index whose state changed. It notifies the layout before
            // any edit. Returns whether anything changed.
            Worksheet sheet = _worksheet;
            var lm = sheet._layoutManager;
            lm.BeforeOutlineChanged(startIndex, endIndex, this == lm._rowOutline, OutlineAction.ExpandCollapse, -1);

            int[] StartIndexes = _groups._startIndexes;
            int[] values = _groups._values;
            int[] endIndexes = _groups._endIndexes;
            // Sentinels; they are still at these values when nothing changes.
            startRowChanged = int.MaxValue;
            endRowChanged = int.MinValue;
            bool hpos = ((lm._outline & (this == lm._rowOutline ? OutlineOptions.SummaryBelow : OutlineOptions.SummaryRight)) != 0);
            bool isChanged = false;

            var found = FindBlock(startIndex, endIndex, out int startBlockIndex, out int endBlockIndex);

            int groupStart = startIndex;
            if (found)
            {
                groupStart = StartIndexes[startBlockIndex];
                // A single index can touch two intervals, for example a summary index that is
                // itself inside a deeper group.
                if (startIndex == endIndex && startBlockIndex != endBlockIndex)
                {
                    int currentOutLv = GetOutlineLvFromKey(values[startBlockIndex]);
                    int nextOutLv = GetOutlineLvFromKey(values[endBlockIndex]);
                    if (currentOutLv > nextOutLv)
                    {
                        // If the start block is deeper, it is used when showing or when it is
                        // still expanded; otherwise the shallower end block is used.
                        if (show || (!show && !IsCollapse(values[startBlockIndex])))
                            endBlockIndex = startBlockIndex;
                        else
                            startBlockIndex = endBlockIndex;
                    }
                    else
                        startBlockIndex = endBlockIndex;
                }

                var outlineItermIndexArr = new DynamicArray<int>(0);
                var outlineLvArr = new DynamicArray<int>(0);
                bool isSameLevel = false;
                // isSameLevel is true when showing one collapsed block whose last index is the
                // requested end (or the requested start, for summaries above or left). In that
                // case the walk below records every shallower level it meets.
                if (show && hpos)
                    isSameLevel = (show && startBlockIndex == endBlockIndex && IsCollapse(values[endBlockIndex]) && endIndex == endIndexes[endBlockIndex]);

                if (show && !hpos)
                    isSameLevel = (show && startBlockIndex == endBlockIndex && IsCollapse(values[endBlockIndex]) && startIndex == endIndexes[endBlockIndex]);

                if (isSameLevel)
                {
                    outlineItermIndexArr.Add(startBlockIndex);
                    outlineLvArr.Add(GetOutlineLvFromKey(values[startBlockIndex]));
                }

                // For each block, collect the interval and level of the group whose summary index
                // is adjacent to that block.
                for (int i = startBlockIndex; i <= endBlockIndex; i++)
                {
                    // The index where this interval's summary would sit: one past its end, or one
                    // before its start.
                    int row1 = hpos ? endIndexes[i] + 1 : StartIndexes[i] - 1;
                    if ((startIndex <= row1) || row1 <= endIndex)
                    {
                        int quickIndex1 = _groups.GetQuickAccessKey(row1);
                        // Level at that summary position; an ungrouped position counts as level 0.
                        int lv1 = quickIndex1 >= 0 ? GetOutlineLvFromKey(values[quickIndex1]) : 0;
                        int outlineItermIndex = i;
                        int lv = GetOutlineLvFromKey(values[i]);
                        // Only a block deeper than its summary position ends a group there;
                        // otherwise the summary belongs to an enclosing group.
                        if (lv > lv1)
                        {
                            // Walks away from the summary through adjacent intervals deeper than
                            // lv1. It keeps the shallowest level found, since that level is the
                            // group the summary closes.
                            if (hpos)
                            {
                                int realIdx = -1;
                                for (int j = outlineItermIndex - 1; j >= 0; j--)
                                {
                                    if (endIndexes[j] != StartIndexes[j + 1] - 1)
                                        break;
                                    int curLv = GetOutlineLvFromKey(values[j]);
                                    if (curLv <= lv1)
                                        break;
                                    if (lv > curLv)
                                    {
                                        lv = curLv;
                                        realIdx = j;
                                        if (isSameLevel)
                                        {
                                            outlineItermIndexArr.Add(realIdx);
                                            outlineLvArr.Add(lv);
                                        }
                                    }
                                }
                                // Without isSameLevel, exactly one entry is added per qualifying
                                // block: the shallowest interval found, or the block itself.
                                if (realIdx == -1 || !isSameLevel)
                                {
                                    outlineItermIndexArr.Add(realIdx == -1 ? outlineItermIndex : realIdx);
                                    outlineLvArr.Add(lv);
                                }
                            }
                            else
                            {
                                // Mirror of the walk above for summaries above or left: scans
                                // forward from the block.
                                int realIdx = -1;
                                for (int j = outlineItermIndex + 1; j < _groups._elementCount; j++)
                                {
                                    if (StartIndexes[j] != endIndexes[j - 1] + 1)
                                        break;
                                    int curLv = GetOutlineLvFromKey(values[j]);
                                    if (curLv <= lv1)
                                        break;
                                    if (lv > curLv)
                                    {
                                        lv = curLv;
                                        realIdx = j;
                                        if (isSameLevel)
                                        {
                                            outlineItermIndexArr.Add(realIdx);
                                            outlineLvArr.Add(lv);
                                        }
                                    }
                                }
                                if (realIdx == -1 || !isSameLevel)
                                {
                                    outlineItermIndexArr.Add(realIdx == -1 ? outlineItermIndex : realIdx);
                                    outlineLvArr.Add(lv);
                                }
                            }
                        }
                    }
                }

                var size = outlineItermIndexArr._size;
                if (size > 0)
                {
                    for (int k = 0; k < size; k++)
                    {
                        // Each collected group is applied at its recorded level.
                        ApplyGroupDetail(outlineLvArr._innerArray[k], outlineItermIndexArr._innerArray[k], show, ref startRowChanged, ref endRowChanged, ref isChanged);
                    }
                }
                else // The most cases.
                {
                    // No summary match: the one-index widening from FindBlock may have pulled in
                    // an interval that merely touches the range. hpos drops a start block that
                    // ends right before startIndex, and the other case drops an end block that
                    // starts right after endIndex.
                    if (hpos)
                    {
                        if (endIndexes[startBlockIndex] + 1 == startIndex)
                            startBlockIndex++;
                    }
                    else
                    {
                        if (endIndex == StartIndexes[endBlockIndex] - 1)
                            endBlockIndex--;
                    }
                    for (int i = startBlockIndex; i <= endBlockIndex; i++)
                    {
                        if (show)
                        {
                            if (startIndex == endIndex)
                            {
                                // A single-index show uses GetRecalcOutlineLevel, which can pick
                                // an enclosing level when there is no adjacent parent summary.
                                ApplyGroupDetail(GetRecalcOutlineLevel(i, hpos), i, show, ref startRowChanged, ref endRowChanged, ref isChanged);
                            }
                            else
                            {
                                // A range show applies each block at its own level.
                                ApplyGroupDetail(GetOutlineLvFromKey(values[i]), i, show, ref startRowChanged, ref endRowChanged, ref isChanged);
                            }
                        }
                        else
                        {
                            // Hiding applies each block at the level returned by
                            // GetAncestorsOutlineLevel.
                            ApplyGroupDetail(GetAncestorsOutlineLevel(i, GetOutlineLvFromKey(values[i])), i, show, ref startRowChanged, ref endRowChanged, ref isChanged);
                        }
                    }
                }
            }

            // With fireEvent false the outline changes silently, even if notifyUI is set.
            if (fireEvent && isChanged)
            {
                if (notifyUI)
                {
                    // The layout is invalidated from the first changed index onward, on the row or
                    // the column axis as appropriate.
                    if (lm._rowOutline == this)
                        sheet.InvalidateLayout(startRowChanged, 0);
                    else
                        sheet.InvalidateLayout(0, startRowChanged);
                }
                lm.OnOutlineChanged(this, startRowChanged, endRowChanged, OutlineAction.ExpandCollapse, null, null, null, null, null);
            }
            return isChanged;
        }

        internal bool SetDetail(int startIndex, int endIndex, bool show, bool notifyUI, bool fireEvent = true)
        {
            // Convenience overload that discards the changed range.
            return this.SetDetail(startIndex, endIndex, show, out _, out _, notifyUI, fireEvent);
        }

        private int GetAncestorsOutlineLevel(int outlineItermIndex, int outlineLv)
        {
            // outLv is an interval position, not a level.
            int outLv = outlineItermIndex;
            int[] values = _groups._values;
            int[] StartIndexes = _groups._startIndexes;
            int[] endIndexes = _groups._endIndexes;
            int elemCount = _groups._elementCount;

            // Walks both ways through adjacent intervals deeper than outlineLv. The result drops
            // to each neighbour's level while that level is lower than the result. The walk stops
            // at the first neighbour that is not lower. Example: with outlineLv equal to the
            // block's own level 2 and a level-3 neighbour, the walk steps onto it. 3 is not lower
            // than 2, so it stops and returns 2.
            int retLv = GetOutlineLvFromKey(values[outlineItermIndex]);
            while (outLv > 0)
            {
                if (StartIndexes[outLv] != endIndexes[outLv - 1] + 1)
                    break;
                if (GetOutlineLvFromKey(values[outLv - 1]) <= outlineLv)
                    break;
                outLv--;
                if (retLv <= GetOutlineLvFromKey(values[outLv]))
                    break;
                retLv = GetOutlineLvFromKey(values[outLv]);
            }
            // Same walk to the right, starting again from the block.
            outLv = outlineItermIndex;
            while (outLv < elemCount - 1)
            {
                if (endIndexes[outLv] != StartIndexes[outLv + 1] - 1)
                    break;
                if (GetOutlineLvFromKey(values[outLv + 1]) <= outlineLv)
                    break;
                outLv++;
                if (retLv <= GetOutlineLvFromKey(values[outLv]))
                    break;
                retLv = GetOutlineLvFromKey(values[outLv]);
            }
            return retLv;
        }

        private int GetRecalcOutlineLevel(int index, bool hpos)
        {
            int[] values = _groups._values;
            int[] StartIndexes = _groups._startIndexes;
            int[] endIndexes = _groups._endIndexes;
            int elemCount = _groups._elementCount;
            // Picks the level at which a single-index show should act. If the next shallower
            // adjacent interval toward the summary side is exactly one level up, the block's own
            // level is kept. Otherwise the level drops to the shallowest adjacent interval on the
            // other side that is still at least the level found there.
            int orgLv = GetOutlineLvFromKey(values[index]);


            // Lower bound for the second walk; it stays 1 when the first walk meets no shallower
            // interval.
            int previousOrNextNodeMinLv = 1;
            if (hpos)
            {
                int i;
                for (i = index + 1; i < _groups._elementCount; i++)
                {
                    if (endIndexes[i - 1] + 1 != StartIndexes[i])
                        break;
                    int nodeLv = GetOutlineLvFromKey(values[i]);
                    // Intervals at this level or deeper are part of the same nested stretch and
                    // are skipped.
                    if (nodeLv >= orgLv)
                    {
                        continue;
                    }
                    else if (nodeLv < orgLv - 1)
                    {
                        // A shallower interval more than one level up marks where the second walk
                        // must stop.
                        previousOrNextNodeMinLv = nodeLv;
                        break;
                    }
                    // A neighbour exactly one level up is the direct parent, so the block's own
                    // level is used. Example: levels [3, 2] adjacent, block at 3, returns 3.
                    return orgLv;
                }

                // Walks the other way, lowering the level to the shallowest level met. Example:
                // levels [1, 3] adjacent, block at 3 with nothing after it, returns 1.
                index--;
                while (index >= 0)
                {
                    int nextNodeMinLv = GetOutlineLvFromKey(values[index]);
                    if (nextNodeMinLv < previousOrNextNodeMinLv || endIndexes[index] + 1 != StartIndexes[index + 1])
                        break;
                    index--;
                    if (nextNodeMinLv < orgLv)
                        orgLv = nextNodeMinLv;
                }
            }
            else
            {
                // Mirror image for summaries above or left: checks backward first, then walks
                // forward.
                int i;
                for (i = index - 1; i >= 0; i--)
                {
                    if (endIndexes[i] + 1 != StartIndexes[i + 1])
                        break;
                    int nodeLv = GetOutlineLvFromKey(values[i]);
                    if (nodeLv >= orgLv)
                    {
                        continue;
                    }
                    else if (nodeLv < orgLv - 1)
                    {
                        previousOrNextNodeMinLv = nodeLv;
                        break;
                    }
                    return orgLv;
                }
                index++;
                while (index < elemCount)
                {
                    int nextNodeMinLv = GetOutlineLvFromKey(values[index]);
                    if (nextNodeMinLv < previousOrNextNodeMinLv || endIndexes[index - 1] + 1 != StartIndexes[index])
                        break;
                    index++;
                    if (nextNodeMinLv < orgLv)
                        orgLv = nextNodeMinLv;
                }
            }

            return orgLv;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal IndexBitmap GetResultStorage()
        {
            // The hidden bitmap shared with the axis storage is the state every visibility check
            // reads.
            return _hiddenStorage;
        }

        /// <summary>
        /// Sets the outlined values visibility according to visibility and collapse
        /// attributes in _groups.
        /// </summary>
        public void ShowLevels(int level, bool fireEvent = false)
        {
            // Shows the outline down to `level`. Intervals deeper than it are hidden, intervals at
            // it are collapsed and hidden, and shallower ones are expanded and unhidden. An
            // outline with no groups is left untouched.
            int elemCount = _groups._elementCount;
            if (elemCount == 0)
                return;

            Worksheet sheet = _worksheet;
            var lm = sheet._layoutManager;

            bool changed = false;
            IndexBitmap resultStorage = GetResultStorage();

            int[] values = _groups._values;
            int[] StartIndexes = _groups._startIndexes;
            int[] endIndexes = _groups._endIndexes;

            int storedKey;
            int outlineLevel;

            // When this holds, intervals at `level` that are already collapsed are hidden again as
            // well.
            bool isMapEmpty = lm.IsUniqueVisibilityStorage();

            int firstChanged = int.MaxValue, lastChanged = int.MinValue;
            int start, end;
            bool innerRowChanged = false;

            // Per-level group ranges, filled only when events are requested.
            var intervals = new IntervalBitmap[level];

            // Receives the interval positions of each group reported by DumpGroups.
            var devs = new System.Collections.Generic.List<int[]>();

            System.Collections.Generic.List<int> outlineLevelArry = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> startIndexArry = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> endIndexArry = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> startIndexArryH = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> endIndexArryH = new System.Collections.Generic.List<int>();

            int baseTempEnd = -1;
            int alreadyLevel = 0;

            int notCollapsed = 0;
            int currentlyLevel = 0;
            // Counts intervals seen per level; used to index the per-level group ranges.
            int[] levelProcessCounter = new int[level];
            // DumpGroups lists every group for levels 1..level, so a group's full range can be
            // sent to BeforeOutlineChanged. If it reports none, no events are raised.
            if (fireEvent)
            {
                Action<int, int> handler = (_start, _end) =>
                {
                    devs.Add(new int[] { _start, _end });
                };
                Action<int, int, int, bool> handler1 = (_start, _end, _level, _isCollapsed) =>
                {
                    intervals[_level - 1].Append(_start, _end);
                };
                for (int i = 1; i <= level; i++)
                {
                    intervals[i - 1] = new IntervalBitmap();
                    this.DumpGroups(i, true, handler1, handler);
                }
                if (devs.Count == 0)
                {
                    fireEvent = false;
                }
            }
            // One pass over all intervals in order; when a change is skipped after the check
            // below, the index jumps forward.
            for (int storedOutlineLevelIncludeCollapsedIndex = 0; storedOutlineLevelIncludeCollapsedIndex < elemCount; storedOutlineLevelIncludeCollapsedIndex += 1)
            {
                bool isFound = true;
                storedKey = values[storedOutlineLevelIncludeCollapsedIndex];
                outlineLevel = GetOutlineLvFromKey(storedKey);
                int rangeStart = StartIndexes[storedOutlineLevelIncludeCollapsedIndex];
                int rangeEnd = endIndexes[storedOutlineLevelIncludeCollapsedIndex];
                if (fireEvent)
                {
                    // notCollapsed has one bit per level already handled in the current contiguous
                    // run. It is reset at a gap, and bits deeper than the current level are
                    // dropped when the run turns shallower.
                    if (StartIndexes[storedOutlineLevelIncludeCollapsedIndex] - 1 != baseTempEnd)
                        notCollapsed = 0;
                    else
                        if (outlineLevel < currentlyLevel)
                    {
                        for (int i = outlineLevel + 1; i <= currentlyLevel; i++)
                            notCollapsed = notCollapsed & ~(1 << i);
                    }

                    currentlyLevel = outlineLevel;
                    baseTempEnd = endIndexes[storedOutlineLevelIncludeCollapsedIndex];
                    if (outlineLevel <= level)
                    {
                        alreadyLevel = levelProcessCounter[(outlineLevel - 1)];
                        levelProcessCounter[(outlineLevel - 1)] += 1;
                        bool isCancelled = false;
                        // The check is made once per level per run, and only when the interval's
                        // state will flip: expanding a collapsed interval above `level`, or
                        // collapsing an expanded one at `level`.
                        if ((notCollapsed & 1 << outlineLevel) == 0)
                        {
                            // The pre-change check uses the full group range from DumpGroups
                            // instead of the single interval.
                            if (outlineLevel == level && !IsCollapse(storedKey) || outlineLevel < level && IsCollapse(storedKey))
                            {
                                var interval = intervals[outlineLevel - 1];
                                rangeStart = interval._startIndexes[alreadyLevel];
                                rangeEnd = interval._endIndexes[alreadyLevel];
                                if (lm.BeforeOutlineChanged(rangeStart, rangeEnd, this == lm._rowOutline, OutlineAction.ShowLevel, outlineLevel))
                                {
                                    // A true result skips this group: the loop index moves to a
                                    // recorded position, and the level is marked handled for the
                                    // run.
                                    storedOutlineLevelIncludeCollapsedIndex = devs[alreadyLevel][1];
                                    notCollapsed |= 1 << outlineLevel;
                                    continue;
                                }
                                isCancelled = true;
                            }
                        }
                        // Entries the check did not cover are not recorded in the change lists.
                        if (!isCancelled)
                            isFound = false;
                    }
                    notCollapsed |= 1 << outlineLevel;
                }

                storedKey = values[storedOutlineLevelIncludeCollapsedIndex];
                outlineLevel = GetOutlineLvFromKey(storedKey);
                // At the target level the interval becomes collapsed and hidden; it is recorded as
                // a change only if its bit actually flipped.
                if (outlineLevel == level)
                {
                    innerRowChanged = true;
                    if (IsCollapse(storedKey))
                    {
                        if (isMapEmpty)
                            SetHiddenRange(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], endIndexes[storedOutlineLevelIncludeCollapsedIndex], true);
                    }
                    else
                    {
                        storedKey = MarkCollapse(storedKey);
                        values[storedOutlineLevelIncludeCollapsedIndex] = storedKey;
                        if (isFound)
                        {
                            outlineLevelArry.Add(outlineLevel);
                            startIndexArry.Add(rangeStart);
                            endIndexArry.Add(rangeEnd);
                        }
                        if (SetHiddenRange(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], endIndexes[storedOutlineLevelIncludeCollapsedIndex], true))
                        {
                            firstChanged = Math.Min(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], firstChanged);
                            lastChanged = Math.Max(lastChanged, endIndexes[storedOutlineLevelIncludeCollapsedIndex]);
                            changed = true;
                        }
                    }
                }
                else if (outlineLevel > level)
                {
                    // Only when no interval at the target level was met since the last shallower
                    // one is the collapse bit placed on a deeper interval. This keeps the state
                    // recoverable when the run has no target-level group.
                    if (!innerRowChanged)
                    {
                        int savedAboveOutlineLevel = outlineLevel;
                        // Looks ahead through adjacent intervals. If a shallower one still above
                        // `level` follows, this interval is not the outermost and stays unmarked.
                        // Example with target 1: levels [3, 2] adjacent mark only the level-2
                        // interval.
                        for (int j = storedOutlineLevelIncludeCollapsedIndex; j < elemCount - 1; j++)
                        {
                            if (endIndexes[j] + 1 != StartIndexes[j + 1])
                                break;
                            int nextOutlineLevel = GetOutlineLvFromKey(values[j + 1]);
                            if (nextOutlineLevel < outlineLevel)
                            {
                                if (nextOutlineLevel > level)
                                    savedAboveOutlineLevel = nextOutlineLevel;
                                else if (nextOutlineLevel == level)
                                {
                                    savedAboveOutlineLevel = level;
                                    break;
                                }
                                else
                                    break;
                            }
                        }
                        if (savedAboveOutlineLevel == outlineLevel)
                            values[storedOutlineLevelIncludeCollapsedIndex] = MarkCollapse(storedKey);
                    }

                    // Everything deeper than the target level is hidden.
                    if (SetHiddenRange(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], endIndexes[storedOutlineLevelIncludeCollapsedIndex], true))
                    {
                        firstChanged = Math.Min(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], firstChanged);
                        lastChanged = Math.Max(lastChanged, endIndexes[storedOutlineLevelIncludeCollapsedIndex]);
                        changed = true;
                    }
                }
                else
                {
                    // Shallower intervals clear innerRowChanged for the next stretch and are
                    // expanded.
                    innerRowChanged = false;
                    bool isSetHiddenArr = false;
                    if (IsCollapse(storedKey))
                    {
                        storedKey = SetExpanse(storedKey);
                        values[storedOutlineLevelIncludeCollapsedIndex] = storedKey;
                        isSetHiddenArr = true;
                    }
                    if (!resultStorage.IsEmpty(start = StartIndexes[storedOutlineLevelIncludeCollapsedIndex], end = endIndexes[storedOutlineLevelIncludeCollapsedIndex]))
                    {
                        // Intervals whose bit was cleared are recorded by level and range. The
                        // others pass the H lists so that only the spans actually unhidden are
                        // recorded.
                        if (SetHiddenRange(start, end, false, isSetHiddenArr ? null : startIndexArryH, isSetHiddenArr ? null : endIndexArryH))
                        {
                            firstChanged = Math.Min(StartIndexes[storedOutlineLevelIncludeCollapsedIndex], firstChanged);
                            lastChanged = Math.Max(lastChanged, endIndexes[storedOutlineLevelIncludeCollapsedIndex]);
                            changed = true;
                            if (isSetHiddenArr)
                            {
                                outlineLevelArry.Add(outlineLevel);
                                startIndexArry.Add(rangeStart);
                                endIndexArry.Add(rangeEnd);
                            }
                        }
                    }
                }
            }

            // Listeners get the overall changed span plus the per-interval lists built above.
            if (changed)
            {
                if (lm._rowOutline == this)
                    sheet.InvalidateLayout(firstChanged, 0);
                else
                    sheet.InvalidateLayout(0, firstChanged);
                lm.OnOutlineChanged(this, firstChanged, lastChanged, OutlineAction.ShowLevel, outlineLevelArry, startIndexArry, endIndexArry, startIndexArryH, endIndexArryH);
            }
        }

        public void DumpGroups(int level, bool includeNestedGroup, Action<int, int, int, bool> handler, Action<int, int> handler1 = null)
        {
            // For every run of adjacent intervals at `level` or deeper that starts at `level`,
            // reports its span and whether every index in it is hidden. With includeNestedGroup a
            // run may also start deeper than `level`. The optional second handler receives the
            // first and last interval positions of the run.
            IndexBitmap resultStorage = GetResultStorage();
            int[] values = _groups._values;
            int[] StartIndexes = _groups._startIndexes;
            int[] endIndexes = _groups._endIndexes;

            for (int i = 0, n = _groups._elementCount; i < n; i += 1)
            {
                int s = -1;
                int key = values[i];
                int test2 = GetOutlineLvFromKey(key);

                if (test2 == level || includeNestedGroup && test2 > level) // must be first index of outline group
                {
                    if (s == -1 || GetOutlineLvFromKey(values[i]) < GetOutlineLvFromKey(values[s]))
                    {
                        s = i;
                    }

                    int j = i + 1;
                    // The run extends while the next interval is adjacent and at `level` or
                    // deeper.
                    for (; j < n && GetOutlineLvFromKey(values[j]) >= level && StartIndexes[j] - 1 == endIndexes[j - 1]; j += 1)
                    {
                        if (s == -1 || GetOutlineLvFromKey(values[j]) < GetOutlineLvFromKey(values[s]))
                        {
                            s = j;
                        }
                    }
                    j--;
                    int start = StartIndexes[i];
                    int end = endIndexes[j];
                    // The run counts as collapsed only if every index in it is set in the hidden
                    // bitmap.
                    bool col = true;
                    for (int x = start; x <= end; x++)
                    {
                        if (!resultStorage.Get(x))
                        {
                            col = false;
                            break;
                        }
                    }
                    // The reported level is the lower of the run's first and last interval levels,
                    // capped at `level`.
                    int ol1 = GetOutlineLvFromKey(values[i]);
                    int ol2 = GetOutlineLvFromKey(values[j]);
                    if (ol1 > ol2) ol1 = ol2;
                    if (ol1 > level) ol1 = level;
                    handler(start, end, ol1, col);
                    if (handler1 != null)
                        handler1(i, j);
                    // Skip to the run's last interval; the loop increment moves past it.
                    i = j;
                }
            }
        }

        /// <summary>
        /// Gets the first block of consecutive groups that contain the request index.
        /// </summary>
        /// <param name="index">Index to check location in.</param>
        /// <param name="blockIndex">Start index that the block contains.</param>
        /// <param name="blockIndex2">End index that the block contains.</param>
        /// <param name="level">Level the group has</param>
        /// <param name="collapsed">The group is collapsed or not.</param>
        /// <returns>
        /// Index of found block in Outline array. If array doesn't contains matching block returns negative number 
        /// that represents index in array where matching block should be placed.
        /// </returns>
        public int GetFirstBlock(int index, out int blockIndex, out int blockIndex2, out int level, out bool collapsed)
        {
            var intervalArray = _groups;

            // A non-negative result is the interval containing index; a negative one is the
            // complement of the position of the next interval, and is returned as the key for
            // GetNextBlock.
            int groupIndex = intervalArray.BinarySearch(index);

            if (groupIndex >= 0)
            {
                blockIndex = intervalArray._startIndexes[groupIndex];
                blockIndex2 = intervalArray._endIndexes[groupIndex];
                int key = intervalArray._values[groupIndex];
                level = GetOutlineLvFromKey(key);
                collapsed = IsCollapse(key);
            }
            else
            {
                // index lies in a gap: the block spans from one past the previous interval (or 0)
                // to just before the next interval, or to Int32.MaxValue after the last one, at
                // level 0.
                int elemtCount = intervalArray._elementCount;
                int index2 = ~groupIndex;
                if (index2 == elemtCount)
                {
                    blockIndex = ((index2 == 0) ? 0 : intervalArray._endIndexes[index2 - 1] + 1);
                    blockIndex2 = Int32.MaxValue;
                }
                else
                {
                    blockIndex = ((index2 == 0) ? 0 : intervalArray._endIndexes[index2 - 1] + 1);
                    blockIndex2 = intervalArray._startIndexes[index2] - 1;
                }
                level = 0;
                collapsed = false;
            }

            return groupIndex;
        }

        /// <summary>
        /// Get next block of consecutive groups.
        /// </summary>
        /// <param name="key">Key of current block as returned from one of functions GetFirstBlock/GetNextBlock.</param>
        /// <param name="blockIndex">Start index of the returned block.</param>
        /// <param name="blockIndex2">End index of the returned block.</param>
        /// <param name="level">Level of the block</param>
        /// <param name="collapsed">The block is collapsed or not</param>
        /// <returns>
        /// Key of returned block. The next time function called this key should be used to get next block.
        /// Function returns Int32.MaxValue when all blocks are returned. 
        /// </returns>
        public int GetNextBlock(int key, out int blockIndex, out int blockIndex2, out int level, out bool collapsed)
        {
            var intervalArray = _groups;
            int elemCount = intervalArray._elementCount;
            // Walks alternately through intervals and gaps. Example with [3,5], [6,8] and [12,15]:
            // GetFirstBlock(0) gives the gap [0,2] with key -1. The following calls give [3,5]
            // (key 0), [6,8] (1), gap [9,11] (-3), [12,15] (2), then [16, MaxValue] (-4), and
            // finally Int32.MaxValue.
            if (key >= 0)
            {
                // A non-negative key is an interval; the next block is either the following
                // interval or the gap that separates them.
                blockIndex2 = intervalArray._endIndexes[key];
                key = (key + 1);
                // After the last interval comes the open gap up to Int32.MaxValue, returned with a
                // negative key.
                if (key == elemCount)
                {
                    blockIndex = blockIndex2 + 1;
                    blockIndex2 = Int32.MaxValue;
                    level = 0;
                    collapsed = false;
                    if (blockIndex <= blockIndex2)
                        return ~key;
                    else
                        return Int32.MaxValue;
                }
                else
                {
                    blockIndex = intervalArray._startIndexes[key];
                    // An adjacent interval follows directly with no gap between.
                    if (blockIndex2 + 1 == blockIndex)
                    {

                        blockIndex2 = intervalArray._endIndexes[key];
                        int groupLevel = intervalArray._values[key];
                        level = GetOutlineLvFromKey(groupLevel);
                        collapsed = IsCollapse(groupLevel);
                        return key;
                    }
                    else
                    {
                        // The gap between the two intervals is returned at level 0, and its key is
                        // the complement of the next interval's position.
                        int tmp = blockIndex;
                        blockIndex = blockIndex2 + 1;
                        blockIndex2 = tmp - 1;
                        level = 0;
                        collapsed = false;
                        return ~key;
                    }
                }
            }

            // A negative key was a gap; the next block is the interval after it.
            key = ~key;

            // A gap with no interval after it is the last block, so the end marker is returned.
            if (key >= elemCount)
            {
                blockIndex = (key == 0) ? 0 : intervalArray._endIndexes[key - 1] + 1;
                blockIndex2 = Int32.MaxValue;
                level = 0;
                collapsed = false;
                return Int32.MaxValue;
            }
            blockIndex = intervalArray._startIndexes[key];
            blockIndex2 = intervalArray._endIndexes[key];
            int thisGroupLevel = intervalArray._values[key];
            level = GetOutlineLvFromKey(thisGroupLevel);
            collapsed = IsCollapse(thisGroupLevel);
            return key;
        }
    }
}
