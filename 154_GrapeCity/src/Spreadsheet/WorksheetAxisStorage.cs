/*
 * Holds the per-index settings of one worksheet axis (rows, or columns after UseAsHorizontalAxis)
 * as AxisData blocks in an interval array, plus a default AxisData for indexes without a block,
 * reached by passing a negative index. Flags say which properties a block sets and
 * BooleanProperties holds their values, so getters use a block's value only when its flag is on
 * and otherwise fall back to the default. Hidden state is mirrored in a bitmap, and a dirty flag
 * with a changed-index range marks what the layout hidden cache must rebuild. Insert, remove,
 * move, swap and copy shift data, bitmaps, the sorted pinned list and the dirty range together.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Internal storage for row or column axis
    /// </summary>
    internal class WorksheetAxisStorage
    {
        /// <summary>
        /// Supplies _rowCount or _columnCount, chosen by _isHorizontal, when a default-hidden axis
        /// must be filled or cleared up to its last index.
        /// </summary>
        internal Worksheet _worksheet;
        /// <summary>
        /// One bit per index that is currently hidden; it starts as the same instance as
        /// _layoutHiddenBitmap, and several methods branch on whether the two are still the same
        /// object.
        /// </summary>
        internal IndexBitmap _axisHiddenBitmap;
        /// <summary>
        /// Maps index ranges to AxisData values; an index not covered by any block takes its
        /// properties from _defaultAxisData.
        /// </summary>
        internal IntervalArray<AxisData> _axisDatas;

        #region cache hidden
        /// <summary>
        /// Copied, moved, swapped and shifted alongside the axis data; when it is the same object
        /// as _axisHiddenBitmap, the second update is skipped so the bits are not shifted twice.
        /// </summary>
        internal IndexBitmap _layoutHiddenBitmap;
        /// <summary>
        /// May be null; Copy, InsertRange and RemoveRange touch it only when it exists, and Copy
        /// sets the target's to null when either side lacks one.
        /// </summary>
        internal IntervalBitmap _layoutHiddenIntervalBitmap;
        /// <summary>
        /// Lowest index of the pending dirty range; Int32.MaxValue here with Int32.MinValue in
        /// _endIndexChanged means the range is empty, so Math.Min and Math.Max merges start from
        /// nothing.
        /// </summary>
        internal int _startIndexChanged;
        internal int _endIndexChanged;
        /// <summary>
        /// Set once any range has been marked since the last MarkCacheHiddenReady; Move,
        /// InsertRange and RemoveRange adjust the range only while this is true.
        /// </summary>
        internal bool _isDirtyLayoutHiddenBitmap;
        #endregion

        /// <summary>
        /// Pinned indexes kept ascending without duplicates, because InsertPinned inserts at the
        /// BinarySearch position and ClearPinned finds its bounds by binary search.
        /// </summary>
        List<int> _lstPinned;

        /// <summary>
        /// Properties used for every index with no block of its own; AxisData is a value type, so
        /// methods change this field in place and copy block values before writing them back.
        /// </summary>
        internal AxisData _defaultAxisData;

        /// <summary>
        /// False for rows; when true, whole-axis fills use the worksheet's column count instead of
        /// its row count.
        /// </summary>
        bool _isHorizontal;

        /// <summary>
        /// Setting AutoSize marks the default Size as set without CustomSize, and
        /// MarkCacheHiddenReady starts with an empty, clean dirty range.
        /// </summary>
        internal WorksheetAxisStorage(Worksheet worksheet, int defaultSize)
        {
            _worksheet = worksheet;
            _axisHiddenBitmap = _layoutHiddenBitmap = new IndexBitmap();
            _axisDatas = new IntervalArray<AxisData>();
            AutoSize = defaultSize;
            MarkCacheHiddenReady();

            _lstPinned = new List<int>();
        }

        /// <summary>
        /// Only switches which worksheet count bounds whole-axis hidden fills; stored data is not
        /// touched.
        /// </summary>
        internal void UseAsHorizontalAxis()
        {
            _isHorizontal = true;
        }

        /// <summary>
        /// Sums the widths of indexes index through index2 at the given zoom by walking the blocks
        /// in order: gaps between blocks count at the default size, blocks with a hidden value add
        /// nothing, and other blocks add their own size, or the default when their Size flag is
        /// off. For example, with default 20, zoom 1 and one block 3..4 of size 30, the range 0..5
        /// gives 3*20 for the gap, 2*30 for the block and 1*20 for index 5, a total of 140.
        /// </summary>
        internal double GetVisibleTotalSize(int index, int index2, double zoom = 1)
        {
            double visualPos = 0;
            // Default width used for gaps and for blocks without a Size flag; it is scaled once
            // here, while block sizes go through GetScaleSize on every block.
            double lastDefaultEnd = ((_defaultAxisData.Flags & AxisDataFlags.Size) != 0 ? _defaultAxisData.Size : AutoSize);
            if (zoom != 1)
            {
                lastDefaultEnd = Utils.GetScaleSize(lastDefaultEnd, zoom);
            }
            var ivarr = _axisDatas;
            // lastEnd tracks the last index already accounted for, so the gap before the next
            // block starts at lastEnd + 1.
            int lastEnd = index - 1;
            int start, end;
            AxisData data;
            int i = ivarr.NextNonEmptyBlockByIndex(lastEnd, out start, out end, out data);
            while (i >= 0 && start <= index2)
            {
                // Indexes between the previous block and this one have no block and are counted at
                // the default width.
                if (lastEnd + 1 < start)
                {
                    visualPos += lastDefaultEnd * (start - (lastEnd + 1));
                }
                double scaleSize; 
                // A hidden block adds no width; lastEnd still moves past it below so its indexes
                // are not counted again as a gap.
                if ((data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                {
                    scaleSize = lastDefaultEnd;
                }
                else
                {
                    if ((data.Flags & AxisDataFlags.Size) != 0)
                    {
                        scaleSize = Utils.GetScaleSize(data.Size, zoom);
                    }
                    else
                    {
                        scaleSize = lastDefaultEnd;
                    }
                    // Clips the block at index2 so a block reaching past the range counts only its
                    // indexes up to index2.
                    visualPos += scaleSize * (Math.Min(index2, end) - start + 1);
                }

                lastEnd = end;
                i = ivarr.NextNonEmptyBlock(i, out start, out end, out data);
            }

            // Counts the indexes after the last block up to index2, or the whole range when no
            // block was found, at the default width.
            if (lastEnd < index2)
            {
                visualPos += lastDefaultEnd * (index2 - lastEnd);
            }
            return visualPos;
        }

        /// <summary>
        /// Returns the live array, not a copy; changes made through it bypass the hidden bitmap and
        /// dirty-range bookkeeping done by this class.
        /// </summary>
        internal IntervalArray<AxisData> GetInternalAxisDataArray()
        {
            return _axisDatas;
        }

        /// <summary>
        /// Returns the live pinned list; callers must keep it ascending and free of duplicates for
        /// InsertPinned and ClearPinned to work.
        /// </summary>
        internal List<int> GetInternalPinnedList()
        {
            return _lstPinned;
        }

        /// <summary>
        /// Delegates to the interval array, so it reflects only explicit blocks and never the
        /// default.
        /// </summary>
        internal int LastNonEmptyIndex()
        {
            return _axisDatas.LastNonEmptyIndex();
        }

        /// <summary>
        /// Resets the dirty range to the empty sentinels and clears the dirty flag; RemoveRange
        /// also calls it when the whole dirty range has been removed, and InsertRange when the
        /// start cannot be shifted without overflow.
        /// </summary>
        internal void MarkCacheHiddenReady()
        {
            _startIndexChanged = Int32.MaxValue;
            _endIndexChanged = Int32.MinValue;
            _isDirtyLayoutHiddenBitmap = false;
        }
        /// <summary>
        /// Widens the dirty range to include row..row2 and sets the dirty flag; row -1 means the
        /// whole axis, 0 to Int32.MaxValue. The result is one span, so marking 2..3 while 5..8 is
        /// pending gives 2..8, including the untouched 4.
        /// </summary>
        internal void MarkLayoutHiddenBitmapDirty(int row, int row2) 
        {
            if (row == -1)
            {
                row = 0;
                row2 = Int32.MaxValue;
            }
            this._startIndexChanged = Math.Min(row, this._startIndexChanged);
            this._endIndexChanged = Math.Max(row2, this._endIndexChanged);
            this._isDirtyLayoutHiddenBitmap = true;
        }

        /// <summary>
        /// Forwards the interval array's DataLength, so settings held only by the default do not
        /// count.
        /// </summary>
        public int DataLength
        {
            get { return this._axisDatas.DataLength; }
        }

        /// <summary>
        /// Both getters read the same default Size field; this setter also clears the default's
        /// CustomSize, while DefaultSize sets it.
        /// </summary>
        public int AutoSize
        {
            get { return _defaultAxisData.Size; }
            set
            {
                _defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
                _defaultAxisData.Flags |= AxisDataFlags.Size;
                _defaultAxisData.Size = value;
            }
        }
        /// <summary>
        /// Same as AutoSize except set CustomSize=true, when import file
        /// </summary>
        public int DefaultSize
        {
            get { return _defaultAxisData.Size; }
            set
            {
                _defaultAxisData.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                _defaultAxisData.Flags |= AxisDataFlags.Size;
                _defaultAxisData.Size = value;
            }
        }

        /// <summary>
        /// The getter reads only the stored value, while the setter always turns on the Hidden
        /// flag, so an explicitly visible default differs from an unset one in IsHiddenSet and
        /// GetHidden.
        /// </summary>
        public bool DefaultHidden
        {
            get { return (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0; }
            set
            {
                if (value)
                    this._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.Hidden;
                else
                    this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                this._defaultAxisData.Flags |= AxisDataFlags.Hidden;
            }
        }

        /// <summary>
        /// Looks up the block covering index through its quick-access key, negative when no block
        /// covers it, and returns that block's extended data only when its Extended flag is on;
        /// otherwise, and for negative indexes, it returns the default's extended data if flagged,
        /// else null.
        /// </summary>
        internal IExtendedData GetExtendedData(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    AxisData data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Extended) != 0)
                        return data.ExtendedData;
                }
            }
            if ((this._defaultAxisData.Flags & AxisDataFlags.Extended) != 0)
                return this._defaultAxisData.ExtendedData;

            return null;
        }


        /// <summary>
        /// Same lookup as GetExtendedData: a block's Size wins when flagged, and otherwise the
        /// default's Size is returned whether or not its Size flag is set, since AutoSize reads the
        /// same field.
        /// </summary>
        public int GetSize(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Size) != 0)
                        return data.Size;
                }
            }
            if ((this._defaultAxisData.Flags & AxisDataFlags.Size) != 0)
                return this._defaultAxisData.Size;

            return this.AutoSize;
        }

        /// <summary>
        /// For a non-negative index this reports only the covering block's Size flag and never
        /// falls back to the default; a negative index reports the default's flag.
        /// </summary>
        public bool IsSizeSet(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                return quickIndex >= 0 && (this._axisDatas.GetValueFromQuickAccessKey(quickIndex).Flags & AxisDataFlags.Size) != 0;
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.Size) != 0;
        }

        /// <summary>
        /// Answers for index..index2 whether every index has CustomSize (true), none has it (false)
        /// or they are mixed (null). Gaps between blocks count as not custom, and the default's
        /// CustomSize is not consulted. retFalse and retTrue record what has been seen, and the
        /// first disagreement returns null. For example, over 0..9 with one custom block 2..4, the
        /// gap 0..1 sets retFalse and the custom block then returns null.
        /// </summary>
        internal bool? IsCustomSizeSet(int index, int index2)
        {
            var ivarr = _axisDatas;
            var endIndexes = ivarr._endIndexes;
            int lastEnd = index - 1;
            int start, end;
            AxisData data;
            int i = ivarr.NextNonEmptyBlockByIndex(lastEnd, out start, out end, out data);
            bool retFalse = false, retTrue = false;
            while (i >= 0 && start <= index2)
            {
                // A gap before this block means some indexes have no block and so no custom size.
                if (lastEnd + 1 < start)
                {
                    if (retTrue)
                        return null;
                    retFalse = true;
                }
                if ((data.BooleanProperties & AxisData.BooleanProps.CustomSize) != 0)
                {
                    if (retFalse)
                        return null;
                    retTrue = true;
                }
                else
                {
                    if (retTrue)
                        return null;
                    retFalse = true;
                }
                // Advances past the whole block, including any part beyond index2; the loop
                // condition stops at the first block starting after index2.
                lastEnd = endIndexes[i];
                i = ivarr.NextNonEmptyBlock(i, out start, out end, out data);
            }

            // Indexes after the last block up to index2 have no block and count as not custom.
            if (lastEnd < index2)
            {
                if (retTrue)
                    return null;
                retFalse = true;
            }
            // Any not-custom index with no custom one gives false; only an all-custom range
            // reaches the final true.
            if (retFalse)
            {
                if (retTrue)
                    return null;
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Clears the covering block's Size and its flag but keeps the block even if no other flag
        /// remains; with no covering block nothing changes. A negative index clears only the
        /// default's Size flag and keeps its Size value, which GetSize still returns.
        /// </summary>
        public void ResetSize(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Size) != 0)
                    {
                        data.Size = 0;
                        data.Flags &= ~AxisDataFlags.Size;

                        this._axisDatas[index] = data;
                    }
                }
            }
            else
                this._defaultAxisData.Flags &= ~AxisDataFlags.Size;
        }

        /// <summary>
        /// Removes the size and hidden value at one index and returns true only when the index had
        /// been hidden, after clearing its bitmap bit and marking it dirty. Nothing changes, and
        /// false is returned, when no block covers the index or the block has neither the Size nor
        /// the Hidden flag.
        /// </summary>
        public bool ResetSizeAndHidden(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & (AxisDataFlags.Size | AxisDataFlags.Hidden)) != 0)
                    {
                        bool wasHidden = (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;

                        data.Size = 0;
                        data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;

                        // When the default is hidden, the Hidden flag stays on with a false value,
                        // so the index remains explicitly visible instead of inheriting the hidden
                        // default.
                        if ((this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                            data.Flags &= ~AxisDataFlags.Size;
                        else
                            data.Flags &= ~(AxisDataFlags.Hidden | AxisDataFlags.Size);

                        // A block left with no flags is removed so that the index falls back to
                        // the default entirely.
                        if ((short)data.Flags == 0)
                            this._axisDatas.ClearInternal(index, 1);
                        else
                            this._axisDatas[index] = data;
                        if (wasHidden)
                        {
                            this._axisHiddenBitmap.Clear(index);
                            this.MarkLayoutHiddenBitmapDirty(index, index);
                            return true;
                        }
                        return false;
                    }
                }
            }
            else
            {
                // For the default, both flags and the hidden value are cleared and the whole axis
                // is marked dirty, because every index without its own Hidden flag may change
                // visibility; the bitmap itself is not rebuilt here.
                bool wasHidden = (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
                this._defaultAxisData.Flags &= ~(AxisDataFlags.Hidden | AxisDataFlags.Size);
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                this.MarkLayoutHiddenBitmapDirty(0, int.MaxValue);
                return wasHidden;
            }
            return false;
        }

        /// <summary>
        /// Reset from index while index2 doesn't have Size(only Hidden)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="index2"></param>
        /// <param name="clearCustomSize"></param>
        /// <returns>Orig has Hidden</returns>
        internal bool ResetSize(int index, int index2, bool clearCustomSize, bool clearHidden, out bool changed)
        {
            // The return value reports set bits in index..index2 of the hidden bitmap, and only
            // when clearHidden is true; those bits are cleared at once.
            var origHidden = clearHidden && !this._axisHiddenBitmap.IsEmpty(index, index2);
            if (origHidden)
                this._axisHiddenBitmap.Clear(index, index2);
            changed = origHidden;
            var ivarr = this._axisDatas;
            int origIndex = index;
            // True only when the default is explicitly hidden, with flag and value both set.
            bool defaultHidden = (this._defaultAxisData.Flags & AxisDataFlags.Hidden) != 0 && (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
            // Clearing hidden from index 0 through at least the last row or column removes the
            // default's hidden setting itself, since every index is being made visible. Both
            // operands are plain bools, so & gives the same result as &&.
            if (clearHidden & defaultHidden && index == 0)
            {
                if (index2 >= (this._isHorizontal ? this._worksheet._columnCount : this._worksheet._rowCount) - 1)
                {
                    this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                    this._defaultAxisData.Flags &= ~AxisDataFlags.Hidden;
                    defaultHidden = false;
                    changed = true;
                }
            }
        // Each rewrite can split or merge blocks, so after every Fill or ClearInternal the search
        // restarts from the index after the rewritten span instead of continuing from a stale
        // block position.
        loop:
            int start, end;
            AxisData data;
            int i = ivarr.NextNonEmptyBlockByIndex(index - 1, out start, out end, out data);
            while (i >= 0 && start <= index2)
            {
                // && binds before ||, so a block is rewritten when it has a Size flag, or when
                // clearHidden is true and the block is explicitly hidden.
                if (clearHidden && (data.Flags & AxisDataFlags.Hidden) != 0 && (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0
                    || (data.Flags & AxisDataFlags.Size) != 0
                    )
                {
                    data.Size = 0;
                    data.Flags &= ~AxisDataFlags.Size;
                    if (clearCustomSize)
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
                    }
                    if (clearHidden)
                    {
                        // _defaultHidden may be true and axisDatas[index] may be AxisDataFlags.Size
                        // hidden must be false
                        if (defaultHidden)
                        {
                            data.Flags |= AxisDataFlags.Hidden;
                        }
                        else
                        {
                            // With a visible default the Hidden flag can go, letting the index
                            // fall back to the default.
                            data.Flags &= ~AxisDataFlags.Hidden;
                        }
                        data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                    }

                    // Clips the block to index..index2 so the parts of the block outside the range
                    // keep their old values.
                    if (start < index) start = index;
                    if (end > index2) end = index2;
                    // A value with no flags and no boolean properties left is removed rather than
                    // stored; both are compared through their 16-bit values.
                    if ((short)data.Flags == 0 && (short)data.BooleanProperties == 0)
                        ivarr.ClearInternal(start, end - start + 1);
                    else
                        ivarr.Fill(start, end - start + 1, data);
                    changed = true;
                    // Stops once the rewritten span reaches index2; otherwise index moves past it
                    // and the search restarts.
                    if (end >= index2)
                        break;
                    index = end + 1;
                    goto loop;
                }
                i = ivarr.NextNonEmptyBlock(i, out start, out end, out data);
            }
            // With the default still hidden, the rest of the range from the current index is
            // written as explicitly visible by SetHidden, so indexes without a block do not stay
            // hidden through the default.
            if (clearHidden & defaultHidden && index <= index2)
            {
                changed |= this.SetHidden(index, index2, false, false);
            }
            // The dirty range uses the caller's original start, not the index advanced by the
            // loop.
            if (changed)
            {
                this.MarkLayoutHiddenBitmapDirty(origIndex, index2);
            }
            return origHidden;
        }
        /// <summary>
        /// Clears hidden state in index..index2 during import: the bitmap range is cleared and
        /// every overlapping block with the Hidden flag loses both flag and value, clipped to the
        /// range and restarted after each rewrite as in ResetSize. It neither marks the dirty range
        /// nor looks at the default.
        /// </summary>
        internal void ResetHiddenDuringImport(int index, int index2)
        {
            var ivarr = this._axisDatas;
            this._axisHiddenBitmap.Clear(index, index2);
        loop:
            int start, end;
            AxisData data;
            int i = ivarr.NextNonEmptyBlockByIndex(index - 1, out start, out end, out data);
            while (i >= 0 && start <= index2)
            {
                if ((data.Flags & AxisDataFlags.Hidden) != 0)
                {
                    data.Flags &= ~AxisDataFlags.Hidden;
                    data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                    if (start < index) start = index;
                    if (end > index2) end = index2;
                    if ((short)data.Flags == 0 && (short)data.BooleanProperties == 0)
                        ivarr.ClearInternal(start, end - start + 1);
                    else
                        ivarr.Fill(start, end - start + 1, data);
                    if (end >= index2)
                        break;
                    index = end + 1;
                    goto loop;
                }
                i = ivarr.NextNonEmptyBlock(i, out start, out end, out data);
            }
            
        }

        #region Pinned/Data

        /// <summary>
        /// Returns a copy of the sorted pinned indexes, or a shared empty array when none are
        /// pinned, so callers cannot change the list through the result.
        /// </summary>
        internal int[] GetPinned()
        {
            return _lstPinned.Count == 0 ? EmptyArray<int>.Instance : _lstPinned.ToArray();
        }

        /// <summary>
        /// Checks the pinned list, not the data flags; the linear Contains makes the cost grow with
        /// the number of pinned indexes, and negative indexes are never pinned.
        /// </summary>
        public bool GetPinned(int index)
        {
            return index >= 0 && _lstPinned.Contains(index);
        }

        #endregion

        #region Resizable
        /// <summary>
        /// Indexes are resizable unless a block or the default explicitly turns resizing off.
        /// </summary>
        public bool GetResizable(int index)
        {
            return GetBooleanAttribute(index, AxisData.BooleanProps.Resizable, AxisDataFlags.Resizable);
        }

        /// <summary>
        /// A block that carries the flag answers with its own value; otherwise the default answers,
        /// and an unset default flag counts as true. For example, with no block and no default flag
        /// the result is true, while a default with the flag on and the value off gives false.
        /// </summary>
        private bool GetBooleanAttribute(int index, AxisData.BooleanProps boolProp, AxisDataFlags flag)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & flag) != 0)
                        return (data.BooleanProperties & boolProp) != 0;
                }
            }
            return (this._defaultAxisData.Flags & flag) == 0 || (this._defaultAxisData.BooleanProperties & boolProp) != 0;
        }
        #endregion

        #region MergePolicy

        /// <summary>
        /// Falls back to the default's MergePolicy without checking its flag, so an unset default
        /// yields whatever that field holds, MergePolicy.None after ResetMergePolicy(-1).
        /// </summary>
        public MergePolicy GetMergePolicy(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.MergePolicy) != 0)
                        return data.MergePolicy;
                }
            }
            return this._defaultAxisData.MergePolicy;
        }

        /// <summary>
        /// Sets each index separately, so the number of interval writes grows with the length of
        /// index..index2.
        /// </summary>
        public void SetMergePolicy(int index, int index2, MergePolicy value)
        {
            for (int i = index; i <= index2; i++)
            {
                SetMergePolicy(i, value);
            }
        }

        /// <summary>
        /// Reads the covering block's value, adds the MergePolicy flag and writes it back for this
        /// index alone. With no covering block a new block holds only the merge policy; a negative
        /// index updates the default.
        /// </summary>
        public void SetMergePolicy(int index, MergePolicy value)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    data.MergePolicy = value;
                    data.Flags |= AxisDataFlags.MergePolicy;
                    this._axisDatas[index] = data;
                }
                else
                    this._axisDatas[index] = new AxisData { MergePolicy = value, Flags = AxisDataFlags.MergePolicy };
            }
            else
            {
                this._defaultAxisData.MergePolicy = value;
                this._defaultAxisData.Flags |= AxisDataFlags.MergePolicy;
            }
        }

        /// <summary>
        /// Flag test only; like IsSizeSet it does not consult the default for non-negative indexes.
        /// </summary>
        public bool IsMergePolicySet(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                return quickIndex >= 0 && (this._axisDatas.GetValueFromQuickAccessKey(quickIndex).Flags & AxisDataFlags.MergePolicy) != 0;
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.MergePolicy) != 0;
        }

        /// <summary>
        /// Resets the value to MergePolicy.None and clears the flag, keeping the block even if
        /// nothing else is set; a negative index does the same to the default.
        /// </summary>
        public void ResetMergePolicy(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.MergePolicy) != 0)
                    {
                        data.MergePolicy = MergePolicy.None;
                        data.Flags &= ~AxisDataFlags.MergePolicy;
                        this._axisDatas[index] = data;
                    }
                }
            }
            else
            {
                this._defaultAxisData.Flags &= ~AxisDataFlags.MergePolicy;
                this._defaultAxisData.MergePolicy = MergePolicy.None;
            }
        }
        #endregion

        /// <summary>
        /// Keeps _lstPinned sorted without duplicates: BinarySearch returns the bitwise complement
        /// of the insertion point when the value is missing. For example, with [2, 7], searching 5
        /// returns ~1, so 5 is inserted at position 1 giving [2, 5, 7]; searching 7 returns 1 and
        /// nothing is added.
        /// </summary>
        private void InsertPinned(int index)
        {
            int insertIndex = this._lstPinned.BinarySearch(index);
            if (insertIndex < 0)
            {
                insertIndex = ~insertIndex;
                this._lstPinned.Insert(insertIndex, index);
            }
        }

        /// <summary>
        /// Writes the Pinned flag with the given value for one index and keeps _lstPinned in step.
        /// Unpinning still leaves an explicit Pinned flag set to false, creating a block if none
        /// covered the index. Negative indexes change nothing and return false; otherwise it
        /// returns true even when the state was already the same.
        /// </summary>
        public bool SetPinned(int index, bool pinned)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    data.Flags |= AxisDataFlags.Pinned;
                    if (pinned)
                    {
                        data.BooleanProperties |= AxisData.BooleanProps.Pinned;
                        InsertPinned(index);
                    }
                    else
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.Pinned;
                        this._lstPinned.Remove(index);
                    }

                    this._axisDatas[index] = data;
                }
                else if (pinned)
                {
                    this._axisDatas[index] = new AxisData { Flags = AxisDataFlags.Pinned, BooleanProperties = AxisData.BooleanProps.Pinned };
                    InsertPinned(index);
                }
                else
                {
                    this._axisDatas[index] = new AxisData { Flags = AxisDataFlags.Pinned };
                    this._lstPinned.Remove(index);
                }
                return true;
            }


            return false;
        }

        /// <summary>
        /// Forwards to SetBooleanAttribute with the Resizable property and flag.
        /// </summary>
        public bool SetResizable(int index, bool resizable)
        {
            return SetBooleanAttribute(index, resizable, AxisData.BooleanProps.Resizable, AxisDataFlags.Resizable);
        }

        /// <summary>
        /// For a non-negative index it stores the flag with the value on the covering block, or in
        /// a new block, and returns true. For the default it returns whether the effective value
        /// may have changed: setting true returns false when the default was already effectively
        /// true (flag unset, or set to true), and setting false always returns true.
        /// </summary>
        private bool SetBooleanAttribute(int index, bool value, AxisData.BooleanProps boolProp, AxisDataFlags flag)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    data.Flags |= flag;
                    if (value)
                        data.BooleanProperties |= boolProp;
                    else
                        data.BooleanProperties &= ~boolProp;

                    this._axisDatas[index] = data;
                }
                else if (value)
                    this._axisDatas[index] = new AxisData
                    {
                        Flags = flag,
                        BooleanProperties = boolProp,
                    };
                else
                    this._axisDatas[index] = new AxisData
                    {
                        Flags = flag,
                    };

                return true;
            }
            else
            {
                // Current effective default, by the same rule as GetBooleanAttribute: an unset
                // flag counts as true.
                bool defaultValue = (this._defaultAxisData.Flags & flag) == 0 || (this._defaultAxisData.BooleanProperties & boolProp) != 0;

                if (value)
                {
                    this._defaultAxisData.Flags |= flag;
                    this._defaultAxisData.BooleanProperties |= boolProp;
                    if (defaultValue)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    this._defaultAxisData.Flags |= flag;
                    this._defaultAxisData.BooleanProperties &= ~boolProp;
                    return true;
                }
            }
        }

        /// <summary>
        /// Per-index loop; each call returns true for non-negative indexes, so the results are
        /// ignored.
        /// </summary>
        public void SetResizable(int index, int index2, bool resizable)
        {
            for (int i = index; i <= index2; i++)
            {
                SetResizable(i, resizable);
            }
        }

        /// <summary>
        /// Flag test only; no fallback to the default for non-negative indexes.
        /// </summary>
        public bool IsResizableSet(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                return quickIndex >= 0 && (this._axisDatas.GetValueFromQuickAccessKey(quickIndex).Flags & AxisDataFlags.Resizable) != 0;
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.Resizable) != 0;
        }

        /// <summary>
        /// Clears the Resizable value and flag so the index falls back to the default, which is
        /// resizable unless set otherwise; the block is kept even when left empty.
        /// </summary>
        public void ResetResizable(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Resizable) != 0)
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.Resizable;
                        data.Flags &= ~AxisDataFlags.Resizable;

                        this._axisDatas[index] = data;
                    }
                }
            }
            else
            {
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Resizable;
                this._defaultAxisData.Flags &= ~AxisDataFlags.Resizable;
            }
        }

        /// <summary>
        /// Copies the default, the dirty range and flag, the blocks, the bitmaps and the pinned
        /// list into axisStorage; the pinned list is replaced rather than merged. The axis bitmap
        /// is copied separately only when this storage's two bitmaps are distinct objects, and the
        /// layout interval bitmap, _isHorizontal and the worksheet reference are not copied.
        /// </summary>
        internal void CopyTo(WorksheetAxisStorage axisStorage)
        {
            axisStorage._defaultAxisData = this._defaultAxisData;
            axisStorage._startIndexChanged = this._startIndexChanged;
            axisStorage._endIndexChanged = this._endIndexChanged;
            axisStorage._isDirtyLayoutHiddenBitmap = this._isDirtyLayoutHiddenBitmap;

            this._axisDatas.CopyTo(axisStorage._axisDatas);
            this._layoutHiddenBitmap.CopyTo(axisStorage._layoutHiddenBitmap);
            if (this._axisHiddenBitmap != this._layoutHiddenBitmap)
            {
                this._axisHiddenBitmap.CopyTo(axisStorage._axisHiddenBitmap);
            }

            axisStorage._lstPinned.Clear();
            axisStorage._lstPinned.AddRange(_lstPinned);
        }

        /// <summary>
        /// return OrigHidden
        /// </summary>
        public bool SetHidden(int index, bool hidden, bool updateHiddenBitmap)
        {
            // For an index, true means the stored state was written; hiding returns false only
            // when the block already has the Hidden flag and its bitmap bit is set, and showing
            // returns false only when neither the block nor the default is hidden.
            // updateHiddenBitmap matters only for the default.
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    if (hidden)
                    {
                        // Already flagged and already in the bitmap, so nothing is written.
                        if ((data.Flags & AxisDataFlags.Hidden) != 0 && this._axisHiddenBitmap.Get(index))
                            return false;
                        data.BooleanProperties |= AxisData.BooleanProps.Hidden;
                        data.Flags |= AxisDataFlags.Hidden;
                        this._axisDatas[index] = data;
                        this._axisHiddenBitmap.Set(index);
                    }
                    else
                    {
                        // A block holding only the Hidden flag: when the bitmaps are distinct
                        // objects it keeps the flag and drops the value, otherwise the whole block
                        // is removed.
                        if (data.Flags == AxisDataFlags.Hidden)
                        {
                            if (this._axisHiddenBitmap != this._layoutHiddenBitmap)
                            {
                                if ((data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                                {
                                    data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                                    this._axisDatas[index] = data;
                                }
                            }
                            else
                                this._axisDatas.ClearInternal(index, 1);
                        }
                        else if ((data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                        {
                            // The block is hidden and has other properties: its value is cleared,
                            // and its flag too when the bitmaps are the same object.
                            data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                            if (this._axisHiddenBitmap == this._layoutHiddenBitmap)
                                data.Flags &= ~AxisDataFlags.Hidden;
                            this._axisDatas[index] = data;  // expand hidden segment or self
                        }
                        else if ((this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                        {
                            // The block is not hidden itself but would inherit a hidden default,
                            // so the Hidden flag is added with a false value to make it explicitly
                            // visible.
                            data.Flags |= AxisDataFlags.Hidden;
                            this._axisDatas[index] = data; // shrink hidden segment or new segment : Hidden
                        }
                        else
                        {
                            // Neither the block nor the default is hidden, so there is nothing to
                            // clear.
                            return false;
                        }
                        this._axisHiddenBitmap.Clear(index);
                    }
                   
                    return true;
                }
                else
                {
                    if (hidden)
                    {
                        this._axisDatas[index] = new AxisData
                        {
                            BooleanProperties = AxisData.BooleanProps.Hidden,
                            Flags = AxisDataFlags.Hidden,
                        };
                        this._axisHiddenBitmap.Set(index);
                    }
                    else
                    {
                        // An explicitly visible block is created only when the default is hidden
                        // or the bitmaps are distinct; otherwise the absent block already reads as
                        // visible. Either way it returns true.
                        if ((this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0
                            || this._axisHiddenBitmap != this._layoutHiddenBitmap)
                        {
                            this._axisDatas[index] = new AxisData { Flags = AxisDataFlags.Hidden };
                        }
                        this._axisHiddenBitmap.Clear(index);
                    }
                    return true;
                }
            }

            // default
            bool wasHidden = IsVisibilityHiddenByDefault;
            // wasHidden uses the effective default (flag and value); the bitmap is rebuilt only
            // when updateHiddenBitmap is true and the default actually changed.
            if (hidden)
            {
                this._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.Hidden;
                this._defaultAxisData.Flags |= AxisDataFlags.Hidden;

                if (wasHidden)
                {
                    return false;
                }
                if (updateHiddenBitmap)
                    RegenerateHiddenBitmap();
                return true;
            }
            else
            {
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                // The flag stays on with a false value so the default is explicitly visible.
                this._defaultAxisData.Flags |= AxisDataFlags.Hidden;

                if (wasHidden)
                {
                    if (updateHiddenBitmap)
                        RegenerateHiddenBitmap();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Applies an automatic size to index1..index2. With includeCustomSize every index is
        /// rewritten through ResetSize or SetSize and any change also reports visibilityChanged.
        /// Without it, blocks marked CustomSize keep their size, other blocks get the new size or
        /// lose their size when it equals AutoSize, and gaps get new Size blocks only when the size
        /// differs from AutoSize.
        /// </summary>
        internal bool SetAutoSize(int index1, int index2, int size, bool includeCustomSize, out bool visibilityChanged)
        {
            visibilityChanged = false;
            bool ret = false;
            int defaultSize = this.AutoSize;
            if (includeCustomSize)
            {
                if (size == defaultSize)
                {
                    ret = this.ResetSize(index1, index2, true, true, out ret);
                }
                else
                {
                    // customHeight is true here, so the rewritten indexes become CustomSize.
                    ret = this.SetSize(index1, index2, size, true, true, out visibilityChanged);
                }
                if (ret)
                    visibilityChanged = true; // IsCollapsed may change, full update
            }
            else
            {
                var ivarr = this._axisDatas;
                // lastEnd records the end of the last block met, which decides below whether a gap
                // remains after the blocks.
                int lastEnd = index1;
            loop:
                int start, end;
                AxisData data;
                int i = ivarr.NextNonEmptyBlockByIndex(index1 - 1, out start, out end, out data);
                while (i >= 0 && start <= index2)
                {
                    lastEnd = end;
                    // Fills the gap from index1 up to the block's start with new Size blocks; a
                    // positive count means something was written.
                    if (size != defaultSize && index1 < start && index1 < start)
                    {
                        int fillCount = ivarr.FillIfEmpty(index1, start - index1, new AxisData()
                        {
                            Size = size,
                            Flags = AxisDataFlags.Size,
                        });
                        ret |= fillCount > 0;
                    }
                    // Clips the block to index1..index2 so indexes outside the range are left
                    // alone.
                    if (start < index1)
                        start = index1;
                    if (end > index2)
                        end = index2;
                    // Blocks marked CustomSize are skipped but still advance index1, so user-set
                    // sizes survive an automatic resize.
                    if ((data.BooleanProperties & AxisData.BooleanProps.CustomSize) == 0)
                    {
                        ret = true;
                        if (size == defaultSize)
                        {
                            data.Size = 0;
                            data.Flags &= ~AxisDataFlags.Size;

                            // Removing the size may leave an empty value, which is cleared instead
                            // of stored.
                            if ((short)data.Flags == 0 && (short)data.BooleanProperties == 0)
                                ivarr.ClearInternal(start, end - start + 1);
                            else
                                ivarr.Fill(start, end - start + 1, data);
                        }
                        else
                        {
                            data.Size = size;
                            data.Flags |= AxisDataFlags.Size;
                            ivarr.Fill(start, end - start + 1, data);
                        }
                    }
                    // Restarts the block search after each block, since Fill and ClearInternal may
                    // reshape the array; index1 ends just past the last block handled.
                    if (end >= index2)
                        break;
                    index1 = end + 1;
                    goto loop;
                }
                // This handles the gap after the last block in range, or the whole range when no
                // block was found; in that case start is -1 or past index2 and is replaced by index2 + 1. For
                // example, with index1 = 5, index2 = 9 and no blocks, 5..9 are filled.
                if (size != defaultSize && lastEnd < index2)
                {
                    if(start < 0 || start > index2) start = index2 + 1;

                    int fillCount = ivarr.FillIfEmpty(index1, start - index1, new AxisData()
                    {
                        Size = size,
                        Flags = AxisDataFlags.Size,
                    });
                    ret |= fillCount > 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// 返回原来的值
        /// </summary>
        public int SetAutoSize(int index, int size)
        {
            // Sets one index's automatic size, clearing CustomSize and any hidden value, and
            // returns the previous size; only -1 selects the default, while other negative indexes
            // go through the block lookup.
            int origSize;
            if (index == -1)
            {
                // Changing the default clears its hidden value and flag; if it had been hidden,
                // every index may change visibility, so the whole axis is marked dirty.
                bool origHidden = (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
                origSize = this._defaultAxisData.Size;
                this._defaultAxisData.BooleanProperties &= ~(AxisData.BooleanProps.CustomSize | AxisData.BooleanProps.Hidden);
                this._defaultAxisData.Size = size;
                this._defaultAxisData.Flags = (this._defaultAxisData.Flags & ~AxisDataFlags.Hidden) | AxisDataFlags.Size; // Hidden must be false
                if (origHidden)
                    this.MarkLayoutHiddenBitmapDirty(0, int.MaxValue);
            }
            else
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    bool origHidden = (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
                    origSize = data.Size;
                    data.Size = size;
                    data.BooleanProperties &= ~(AxisData.BooleanProps.CustomSize | AxisData.BooleanProps.Hidden);
                    // With a hidden default the Hidden flag stays on, holding false, so the index
                    // becomes explicitly visible, and origHidden is forced true so its bitmap bit
                    // is cleared below.
                    if ((this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                    {
                        data.Flags |= AxisDataFlags.Size | AxisDataFlags.Hidden;
                        origHidden = true;
                    }
                    else
                        data.Flags = (data.Flags & ~AxisDataFlags.Hidden) | AxisDataFlags.Size;
                    this._axisDatas[index] = data;
                    if (origHidden)
                    {
                        this._axisHiddenBitmap.Clear(index);
                        // When no hidden bit remains anywhere, the default's hidden setting is
                        // turned off as well, without rebuilding the bitmap.
                        if (this._axisHiddenBitmap.IsEmpty())
                            this.SetHidden(-1, false, false);
                        this.MarkLayoutHiddenBitmapDirty(index, index);
                    }
                }
                else
                {
                    // With no block the previous size is the default's Size, and the new block
                    // holds only the size.
                    origSize = this.DefaultSize;
                    this._axisDatas[index] = new AxisData
                    {
                        Size = size,
                        Flags = AxisDataFlags.Size,
                    };
                    if ((this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                    {
                        this._axisHiddenBitmap.Clear(index);
                        if (this._axisHiddenBitmap.IsEmpty())
                            this.SetHidden(-1, false, false);
                        this.MarkLayoutHiddenBitmapDirty(index, index);
                    }
                }
            }


            return origSize;
        }

        #region IsHiddenSet
        /// <summary>
        /// Returns whether the index is pinned: a block with the Pinned flag answers with its
        /// value, otherwise the default counts only when both its flag and value are set.
        /// </summary>
        public bool IsPinnedSet(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Pinned) != 0)
                        return (data.BooleanProperties & AxisData.BooleanProps.Pinned) != 0;
                }
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.Pinned) != 0 && (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Pinned) != 0;
        }

        /// <summary>
        /// Reports whether a Hidden flag is stored, not whether the index is hidden; an explicitly
        /// visible block also returns true.
        /// </summary>
        public bool IsHiddenSet(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                return quickIndex >= 0 && (this._axisDatas.GetValueFromQuickAccessKey(quickIndex).Flags & AxisDataFlags.Hidden) != 0;
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.Hidden) != 0;
        }

        /// <summary>
        /// A flagged block answers with its value; otherwise the index is hidden only when the
        /// default has both its Hidden flag and value.
        /// </summary>
        public bool GetHidden(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Hidden) != 0)
                        return (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
                }
            }
            return (this._defaultAxisData.Flags & AxisDataFlags.Hidden) != 0 && (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
        }
        #endregion

        /// <summary>
        /// 返回是否有改变。
        /// 如果为true， hidden-bitmap需要更新
        /// </summary>
        public bool ResetHidden(int index)
        {
            // Removes one index's hidden setting so it falls back to the default. A block left
            // with no flags is removed with Clear, otherwise its value is cleared as well; the
            // bitmap bit is cleared and true returned. A negative index always returns true after
            // clearing the default's flag and value.
            bool ret = false;
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Hidden) != 0)
                    {
                        data.Flags &= ~AxisDataFlags.Hidden;
                        if ((short)data.Flags == 0)
                        {
                            this._axisDatas.Clear(index, 1);
                        }
                        else
                        {
                            data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                            this._axisDatas[index] = data;
                        }

                        this._axisHiddenBitmap.Clear(index);
                        ret = true;
                    }
                }
            }
            else
            {
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                this._defaultAxisData.Flags &= ~AxisDataFlags.Hidden;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Resets each index separately, then marks the whole range dirty once, whether or not
        /// anything changed.
        /// </summary>
        internal bool ResetHiddenAndSize0(int index, int index2, List<int> changedStartIndexes = null, List<int> changedEndIndexes = null)
        {
            var ret = false;
            for (int i = index; i <= index2; i++)
            {
                ret |= ResetHiddenAndSize0(i, changedStartIndexes, changedEndIndexes);
            }
            this.MarkLayoutHiddenBitmapDirty(index, index2);
            return ret;
        }

        /// <summary>
        /// Drops the hidden setting, and any Size flag whose size is 0 together with its
        /// CustomSize, from one index. If the block ends up empty and the default is hidden, a
        /// Hidden-only block with a false value is kept so the index stays visible; otherwise the
        /// empty block is removed. A changed index is appended to both lists, so changedEndIndexes
        /// must be given whenever changedStartIndexes is.
        /// </summary>
        internal bool ResetHiddenAndSize0(int index, List<int> changedStartIndexes = null, List<int> changedEndIndexes = null)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    bool wasChanged = false;
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.Flags & AxisDataFlags.Hidden) != 0)
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                        data.Flags &= ~AxisDataFlags.Hidden;
                        this._axisHiddenBitmap.Clear(index);
                        wasChanged = true;
                    }
                    if ((data.Flags & AxisDataFlags.Size) != 0 && data.Size == 0)
                    {
                        data.Flags &= ~AxisDataFlags.Size;
                        data.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
                        wasChanged = true;
                    }
                    if (wasChanged)
                    {
                        if ((short)data.Flags == 0 && (short)data.BooleanProperties == 0)
                        {
                            if (IsVisibilityHiddenByDefault)
                            {
                                data.Flags = AxisDataFlags.Hidden;
                                this._axisDatas[index] = data;
                            }
                            else
                                this._axisDatas.ClearInternal(index, 1);
                        }
                        else
                        {
                            this._axisDatas[index] = data;
                        }
                        if (changedStartIndexes != null)
                        {
                            changedStartIndexes.Add(index);
                            changedEndIndexes.Add(index);
                        }
                        return true;
                    }

                }
                return false;
            }
            else
            {
                // For the default, hidden and the Size flag are cleared but the Size value is
                // kept, and true is returned every time.
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                this._defaultAxisData.Flags &= ~AxisDataFlags.Hidden;
                this._defaultAxisData.Flags &= ~AxisDataFlags.Size;
                return true;
            }
        }

        /// <summary>
        /// True when the default sets no property and no block stores data.
        /// </summary>
        public bool IsEmpty()
        {
            return (short)this._defaultAxisData.Flags == 0 && this._axisDatas.DataLength == 0;
        }

        /// <summary>
        /// Import path for extended data; here it only forwards to SetExtendedData, and derived
        /// storages may override it.
        /// </summary>
        internal virtual void SetImportingExtendedData(int index, IExtendedData value)
        {
            this.SetExtendedData(index, value);
        }
        /// <summary>
        /// Stores extended data with its flag; null clears the flag but keeps the block and stores
        /// the null. With no covering block, null changes nothing. Only -1 reaches the default;
        /// other negative indexes are ignored.
        /// </summary>
        internal void SetExtendedData(int index, IExtendedData value)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];


                    data.ExtendedData = value;
                    if (value != null)
                        data.Flags |= AxisDataFlags.Extended;
                    else
                        data.Flags &= ~AxisDataFlags.Extended;

                    this._axisDatas[index] = data;
                }
                else if (value != null)
                {
                    this._axisDatas[index] = new AxisData
                    {
                        ExtendedData = value,
                        Flags = AxisDataFlags.Extended
                    };
                }
            }
            else if (index == -1)
            {
                if (value != null)
                    this._defaultAxisData.Flags |= AxisDataFlags.Extended;
                else
                    this._defaultAxisData.Flags &= ~AxisDataFlags.Extended;

                this._defaultAxisData.ExtendedData = value;
            }
        }


        /// <summary>
        /// Sets a size marked CustomSize and returns the size it replaces; an index without a block
        /// reports the default's Size as the old value.
        /// </summary>
        public int SetCustomSize(int index, int value)
        {
            int ret;
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];
                    ret = data.Size;
                    data.Size = value;
                    data.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                    data.Flags |= AxisDataFlags.Size;
                    this._axisDatas[index] = data;
                }
                else
                {
                    ret = this.DefaultSize;
                    this._axisDatas[index] = new AxisData
                    {
                        Size = value,
                        BooleanProperties = AxisData.BooleanProps.CustomSize,
                        Flags = AxisDataFlags.Size
                    };
                }
            }
            else
            {
                ret = this._defaultAxisData.Size;
                this._defaultAxisData.Size = value;
                this._defaultAxisData.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                this._defaultAxisData.Flags |= AxisDataFlags.Size;
            }

            return ret;
        }

        /// <summary>
        /// Sets the size and its flag without touching CustomSize, so a custom size stays custom; a
        /// negative index sets the default's size.
        /// </summary>
        public void SetSize(int index, int value)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas._values[quickIndex];

                    data.Size = value;

                    data.Flags |= AxisDataFlags.Size;
                    this._axisDatas[index] = data;
                }
                else
                    this._axisDatas[index] = new AxisData
                    {
                        Size = value,
                        Flags = AxisDataFlags.Size
                    };
            }
            else
            {
                this._defaultAxisData.Size = value;

                this._defaultAxisData.Flags |= AxisDataFlags.Size;
            }
        }
        /// <summary>
        /// Effective default visibility: hidden only when the default has both the Hidden flag and
        /// the value.
        /// </summary>
        private bool IsVisibilityHiddenByDefault
        {
            get
            {
                return (_defaultAxisData.Flags & AxisDataFlags.Hidden) != 0 && (_defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;
            }
        }

        /// <summary>
        /// True when the covering block is marked CustomSize or, failing that, when the default is;
        /// a block with a non-custom size still falls back to the default's mark.
        /// </summary>
        internal bool HasCustomSize(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0 && (this._axisDatas.GetValueFromQuickAccessKey(quickIndex).BooleanProperties & AxisData.BooleanProps.CustomSize) != 0)
                {
                    return true;
                }
            }
            return (_defaultAxisData.BooleanProperties & AxisData.BooleanProps.CustomSize) != 0;
        }

        /// <summary>
        /// Clears only the CustomSize mark; the size value and Size flag stay.
        /// </summary>
        internal void ResetCustomSize(int index)
        {
            if (index >= 0)
            {
                int quickIndex = this._axisDatas.GetQuickAccessKey(index);
                if (quickIndex >= 0)
                {
                    var data = this._axisDatas.GetValueFromQuickAccessKey(quickIndex);
                    if ((data.BooleanProperties & AxisData.BooleanProps.CustomSize) != 0)
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
                        this._axisDatas[index] = data;
                    }
                }
            }
            else
            {
                this._defaultAxisData.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
            }
        }

        /// <summary>
        /// Rebuilds _axisHiddenBitmap from the data alone. With a hidden default it fills the whole
        /// axis, 0 to the row or column count minus one, then clears every explicitly visible
        /// block; otherwise it fills every explicitly hidden block. The dirty range is not changed
        /// here.
        /// </summary>
        internal void RegenerateHiddenBitmap()
        {
            this._axisHiddenBitmap.Clear();
            var startIndexes = _axisDatas._startIndexes;
            var endIndexes = _axisDatas._endIndexes;
            var dataValues = _axisDatas._values;
            if (this.IsVisibilityHiddenByDefault)
            {
                this._axisHiddenBitmap.Fill(0, (this._isHorizontal ? this._worksheet._columnCount : this._worksheet._rowCount) - 1);
                // Walks the raw block arrays up to _elementCount, so each stored block is visited
                // once.
                for (int i = 0, cnt = this._axisDatas._elementCount; i < cnt; ++i)
                {
                    var val = dataValues[i];
                    if ((val.Flags & AxisDataFlags.Hidden) != 0 && (val.BooleanProperties & AxisData.BooleanProps.Hidden) == 0)
                        this._axisHiddenBitmap.Clear(startIndexes[i], endIndexes[i]);
                }
            }
            else
            {
                for (int i = 0, cnt = this._axisDatas._elementCount; i < cnt; ++i)
                {
                    var val = dataValues[i];
                    if ((val.Flags & AxisDataFlags.Hidden) != 0 && (val.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                        this._axisHiddenBitmap.Fill(startIndexes[i], endIndexes[i]);
                }
            }
        }

        /// <summary>
        /// if value==DefaultSize, then set [index,index2] property to Invalid(Not Set)
        /// if not exist, create new item, if exist, replace CustomSize, Size props
        /// </summary>
        /// <param name="index"></param>
        /// <param name="index2"></param>
        /// <param name="value"></param>
        /// <returns>if setted axis state</returns>
        public bool SetSize(int index, int index2, int value, bool customHeight, bool clearHidden, out bool visibilityChanged)
        {
            bool ret = false;
            // Setting the default size on a range is handled as a reset: customHeight false clears
            // CustomSize, and visibilityChanged receives ResetSize's report of hidden bits that
            // were cleared.
            if (value == this.DefaultSize && (_defaultAxisData.Flags & AxisDataFlags.Size) != 0)
            {
                visibilityChanged = ResetSize(index, index2, !customHeight, clearHidden, out ret);
                return ret;
            }
            visibilityChanged = false;
            AxisData.BooleanProps customHeight_prop = customHeight ? AxisData.BooleanProps.CustomSize : AxisData.BooleanProps.None;
            var ivarr = this._axisDatas;

            // First fills every index of the range that has no block with a new Size block, so the
            // loop below only has to adjust existing blocks.
            int fillCount = ivarr.FillIfEmpty(index, index2 - index + 1, new AxisData
            {
                Size = value,
                Flags = AxisDataFlags.Size,
                BooleanProperties = customHeight_prop,
            });
            ret |= fillCount > 0;
            int origIndex = index;
        loop:
            int start, end;
            AxisData data;
            for (
                int i = ivarr.NextNonEmptyBlockByIndex(index - 1, out start, out end, out data);
                i >= 0 && start <= index2;
                i = ivarr.NextNonEmptyBlock(i, out start, out end, out data)
                )
            {
                // A block is rewritten when its size, Size flag or CustomSize mark differs from
                // the request, or when clearHidden is true and it is explicitly hidden; matching
                // blocks are left as they are.
                if (data.Size != value || (data.Flags & AxisDataFlags.Size) == 0 || (data.BooleanProperties & AxisData.BooleanProps.CustomSize) != customHeight_prop
                    || (clearHidden && (data.Flags & AxisDataFlags.Hidden) != 0 && (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0)
                    )
                {
                    ret = true;
                    data.Size = value;
                    if (clearHidden)
                    {
                        // Removes the Hidden flag entirely and sets Size, whatever the default's
                        // visibility.
                        data.Flags = (data.Flags &= ~AxisDataFlags.Hidden) | AxisDataFlags.Size;
                        data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;
                    }
                    else
                    {
                        data.Flags |= AxisDataFlags.Size;
                    }

                    if (customHeight)
                    {
                        data.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                    }
                    else
                    {
                        data.BooleanProperties &= ~AxisData.BooleanProps.CustomSize;
                    }


                    if (ivarr._startIndexes[i] < index)
                    {
                        if (end > index2) end = index2;
                    }
                    else if (end > index2)
                    {
                        end = index2;
                    }
                    else
                    {
                        // A block lying wholly inside the range keeps its bounds, so its stored
                        // value is replaced in place and the loop moves on without a restart.
                        ivarr._values[i] = data;
                        continue;
                    }
                    // A block crossing a range edge is rewritten with Fill, which can reshape the
                    // array, so the search restarts after it.
                    ivarr.Fill(start, end - start + 1, data);

                    if (end >= index2)
                        break;
                    index = end + 1;
                    goto loop;
                }
            }
            // The bitmap is cleared over the whole original range, and a set bit there reports
            // both a change and a visibility change; the dirty range is not marked here.
            if (clearHidden && !this._axisHiddenBitmap.IsEmpty(origIndex, index2))
            {
                this._axisHiddenBitmap.Clear(origIndex, index2);
                ret = true;
                visibilityChanged = true;
            }
            return ret;
        }
        /// <summary>
        /// WorksheetAxisStorage
        /// </summary>
        /// <param name="index"></param>
        /// <param name="index2"></param>
        /// <param name="hidden"></param>
        /// <param name="updateHiddenBitmap">true only hidden bitmap area [index,index2] not empty</param>
        /// <returns>is anything changed</returns>
        public bool SetHidden(int index, int index2, bool hidden, bool updateHiddenBitmap, List<int> changedStartIndexes = null, List<int> changedEndIndexes = null)
        {
            // Returns true whenever anything was written; each written span is also appended to
            // the optional change lists, which must both be given or both be null.
            bool ret = false;
            var ivarr = this._axisDatas;
            // The comparison parses as ((value & Hidden) != 0) != hidden, so gaps are filled with
            // explicit blocks when the default's flag is unset or its value differs from the
            // request; the whole range is recorded as changed even if FillIfEmpty wrote nothing.
            if ((this._defaultAxisData.Flags & AxisDataFlags.Hidden) == 0 || (this._defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0 != hidden)
            {
                int fillCount = ivarr.FillIfEmpty(index, index2 - index + 1, new AxisData
                {
                    Flags = AxisDataFlags.Hidden,
                    BooleanProperties = hidden ? AxisData.BooleanProps.Hidden : AxisData.BooleanProps.None,
                });
                ret = true;
                if (changedStartIndexes != null)
                {
                    changedStartIndexes.Add(index);
                    changedEndIndexes.Add(index2);
                }

            }



            int origIndex = index;




            // The outer loop restarts the block search from index after each reshaping Fill; the
            // break below the inner loop ends it once the blocks run out without a reshape.
            for (;;)
            {
                int blockIndex = ivarr.NextNonEmptyBlockByIndex(index - 1, out var start, out var end, out var data);

                // No block at or after index: the remaining range is written as one explicit
                // block, even when the default already gives the requested state.
                if (blockIndex == -1)
                {
                    ret = true;
                    data = default;
                    data.Flags = AxisDataFlags.Hidden;
                    if (hidden)
                        data.BooleanProperties = AxisData.BooleanProps.Hidden;

                    ivarr.Fill(index, index2 - index + 1, data);
                    if (changedStartIndexes != null)
                    {
                        changedStartIndexes.Add(index);
                        changedEndIndexes.Add(index2);
                    }
                    break;
                }

                // Uses the block's stored start when the search reports a later one, so the
                // clipping below sees the block's real bounds.
                if (start > ivarr._startIndexes[blockIndex])
                {
                    start = ivarr._startIndexes[blockIndex];
                }

                for (; blockIndex >= 0 && start <= index2; blockIndex = ivarr.NextNonEmptyBlock(blockIndex, out start, out end, out data))
                {
                    // Same parse as above: a block is rewritten when it lacks the Hidden flag or
                    // holds the opposite value.
                    if ((data.Flags & AxisDataFlags.Hidden) == 0 || (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0 != hidden)
                    {
                        ret = true;
                        data.Flags |= AxisDataFlags.Hidden;
                        if (hidden)
                            data.BooleanProperties |= AxisData.BooleanProps.Hidden;
                        else
                            data.BooleanProperties &= ~AxisData.BooleanProps.Hidden;

                        if (start < index)
                        {
                            start = index;

                            if (end > index2)
                            {
                                end = index2;
                            }
                        }
                        else if (end > index2)
                        {
                            end = index2;
                        }
                        else
                        {

                            // A block wholly inside the range keeps its bounds, so only its stored
                            // value changes and no restart is needed.
                            ivarr._values[blockIndex] = data;

                            if (changedStartIndexes != null)
                            {
                                changedStartIndexes.Add(start);
                                changedEndIndexes.Add(end);
                            }
                            continue;
                        }

                        ivarr.Fill(start, end - start + 1, data);
                        if (changedStartIndexes != null)
                        {
                            changedStartIndexes.Add(start);
                            changedEndIndexes.Add(end);
                        }
                        if (end >= index2)
                            break;
                        index = end + 1;
                        // Jumps to the continue at the end of the outer loop, which restarts the
                        // search at the new index.
                        goto loop;
                        
                    }
                }
                break;
            loop:
                continue;
            }

            // The bitmap is updated for the whole original range only on request; callers that
            // pass false must update or rebuild it themselves.
            if (updateHiddenBitmap)
            {
                if (hidden)
                {
                    this._axisHiddenBitmap.Fill(origIndex, index2);
                }
                else
                {
                    this._axisHiddenBitmap.Clear(origIndex, index2);
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears all data in index..index + count - 1, then restores pinned state and resets the
        /// bitmap range to the default visibility; count 0 does nothing.
        /// </summary>
        public void Clear(int index, int count)
        {
            if (count == 0)
                return;
            this._axisDatas.Clear(index, count);

            // Re-pins indexes that were pinned so Clear keeps them pinned; SetPinned finds each
            // index already in the list, so the list is not changed while it is enumerated.
            foreach (var i in this._lstPinned)
            {
                if (i >= index && i < index + count)
                {
                    this.SetPinned(i, true);
                }
            }

            // A hidden default makes the cleared indexes hidden, so their bits are set; otherwise
            // they are cleared.
            if (this.IsVisibilityHiddenByDefault) // RH#2022032902344: cause visibilityChanged
            {
                this._axisHiddenBitmap.Fill(index, index + count - 1);
            }
            else
            {
                this._axisHiddenBitmap.Clear(index, index + count - 1);
            }
        }

        #region Insert/Remove/Copy/Move

        /// <summary>
        /// Shifts pinned indexes at or after index down by count; RemoveRange first drops the ones
        /// inside the removed range, and the uniform shift keeps the list sorted.
        /// </summary>
        private void UpdatePinnedAfterRemoveRange(int index, int count)
        {
            for (int i = 0, cnt = this._lstPinned.Count; i < cnt; ++i)
            {
                if (this._lstPinned[i] >= index)
                    this._lstPinned[i] = this._lstPinned[i] - count;
            }
        }
        /// <summary>
        /// Shifts pinned indexes at or after index up by count, so a pinned index at the insertion
        /// point moves with its data.
        /// </summary>
        private void UpdatePinnedAfterRInsertRange(int index, int count)
        {
            for (int i = 0, cnt = this._lstPinned.Count; i < cnt; ++i)
            {
                if (this._lstPinned[i] >= index)
                    this._lstPinned[i] = this._lstPinned[i] + count;
            }
        }
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="clearData">if false,only Clear _lstPinned</param>
        internal void ClearPinned(int index, int count, bool clearData = true)
        {
            // Single index: unpin through SetPinned, which also writes a Pinned flag set to false,
            // or only drop it from the list.
            if (count == 1)
            {
                if (clearData)
                    this.SetPinned(index, false);
                else
                    this._lstPinned.Remove(index);
                return;
            }
            // minIndex becomes the first list position holding a value of at least index, maxIndex
            // the last holding at most index + count - 1. For example, with [1, 4, 6, 9], index 3
            // and count 5 (3..7), BinarySearch(3) gives ~1 so minIndex is 1, BinarySearch(7) gives
            // ~3 so maxIndex is 2, and 4 and 6 are cleared.
            int minIndex = this._lstPinned.BinarySearch(index);
            if (minIndex < 0)
                minIndex = ~minIndex;
            int maxIndex = this._lstPinned.BinarySearch(index + count - 1);
            if (maxIndex < 0)
                maxIndex = ~maxIndex - 1;
            // minIndex above maxIndex means no pinned index lies in the range, as with count 0.
            if (minIndex <= maxIndex)
            {
                if (clearData)
                {
                    // Goes from high to low because each SetPinned(false) removes its entry from
                    // the list, which keeps the lower positions valid.
                    for (int i = maxIndex; i >= minIndex; --i)
                    {
                        this.SetPinned(_lstPinned[i], false);
                    }
                }
                else
                {
                    this._lstPinned.RemoveRange(minIndex, maxIndex - minIndex + 1);
                }
            }
        }

        /// <summary>
        /// Copies count indexes of data and hidden bitmaps from this storage into targetStorage
        /// while the target keeps its own pinned indexes: the target's list is saved first, the
        /// copied range is unpinned, and indexes pinned before are pinned again.
        /// </summary>
        public void Copy(int fromIndex, WorksheetAxisStorage targetStorage, int toIndex, int count)
        {
            List<int> changedPinnedIndex = new List<int>();
            changedPinnedIndex.AddRange(targetStorage._lstPinned);

            IntervalArray<AxisData>.Copy(this._axisDatas, fromIndex, targetStorage._axisDatas, toIndex, count);
            targetStorage.ClearPinned(toIndex, count, true);

            foreach (var i in changedPinnedIndex)
            {
                if (i >= toIndex && i < toIndex + count)
                {
                    targetStorage.SetPinned(i, true);
                }
            }
            // The layout bitmap is always copied; the axis bitmap only when the target's two
            // bitmaps are distinct objects, since a shared one was already covered.
            IndexBitmap.Copy(this._layoutHiddenBitmap, fromIndex, targetStorage._layoutHiddenBitmap, toIndex, count);
            if (targetStorage._layoutHiddenBitmap != targetStorage._axisHiddenBitmap)
                IndexBitmap.Copy(this._axisHiddenBitmap, fromIndex, targetStorage._axisHiddenBitmap, toIndex, count);
            // The interval bitmap is copied only when both sides have one; otherwise the target's
            // is dropped to null.
            if (this._layoutHiddenIntervalBitmap != null && targetStorage._layoutHiddenIntervalBitmap != null)
                IntervalBitmap.Copy(this._layoutHiddenIntervalBitmap, fromIndex, targetStorage._layoutHiddenIntervalBitmap, toIndex, count);
            else
                targetStorage._layoutHiddenIntervalBitmap = null;
        }

        /// <summary>
        /// Moves count indexes of data and bitmaps from fromIndex to toIndex within this storage
        /// while pinned state stays with positions: both ranges are unpinned before the move, and
        /// indexes pinned before that lie in toIndex..toIndex + count - 1 or fromIndex..fromIndex +
        /// count are pinned again.
        /// </summary>
        public void Move(int fromIndex, int toIndex, int count)
        {
            List<int> changedPinnedIndex = new List<int>();
            changedPinnedIndex.AddRange(this._lstPinned);

            this.ClearPinned(fromIndex, count, true);
            this.ClearPinned(toIndex, count, true);

            IntervalArray<AxisData>.Move(this._axisDatas, fromIndex, this._axisDatas, toIndex, count);


            foreach (var i in changedPinnedIndex)
            {
                if (i >= toIndex && i < toIndex + count ||
                    i >= fromIndex && i <= fromIndex + count)
                {
                    this.SetPinned(i, true);
                }
            }

            IndexBitmap.Move(this._layoutHiddenBitmap, fromIndex, this._layoutHiddenBitmap, toIndex, count);
            if (this._layoutHiddenBitmap != this._axisHiddenBitmap)
                IndexBitmap.Move(this._axisHiddenBitmap, fromIndex, this._axisHiddenBitmap, toIndex, count);

            #region cache
            // While the layout cache is dirty, the range grows to cover both source and
            // destination, up to fromIndex + count and toIndex + count.
            if (this._isDirtyLayoutHiddenBitmap)
            {
                int fromEnd = fromIndex + count, toEnd = toIndex + count;
                this._startIndexChanged = Math.Min(this._startIndexChanged, Math.Min(fromIndex, toIndex));
                this._endIndexChanged = Math.Max(this._endIndexChanged, Math.Max(fromEnd, toEnd));
            }
            #endregion
        }

        /// <summary>
        /// Swaps two ranges of data and bitmaps with the same pinned handling as Move; unlike Move
        /// it does not widen the dirty range.
        /// </summary>
        public void Swap(int fromIndex, int toIndex, int count)
        {
            List<int> changedPinnedIndex = new List<int>();
            changedPinnedIndex.AddRange(this._lstPinned);

            this.ClearPinned(fromIndex, count, true);
            this.ClearPinned(toIndex, count, true);
            IntervalArray<AxisData>.Swap(this._axisDatas, fromIndex, this._axisDatas, toIndex, count);

            foreach (var i in changedPinnedIndex)
            {
                if (i >= toIndex && i < toIndex + count ||
                    i >= fromIndex && i <= fromIndex + count)
                {
                    this.SetPinned(i, true);
                }
            }

            IndexBitmap.Swap(this._layoutHiddenBitmap, fromIndex, this._layoutHiddenBitmap, toIndex, count);
            if (this._layoutHiddenBitmap != this._axisHiddenBitmap)
                IndexBitmap.Swap(this._axisHiddenBitmap, fromIndex, this._axisHiddenBitmap, toIndex, count);
        }

        /// <summary>
        /// Opens count empty indexes at index in data, bitmaps and the pinned list; new indexes
        /// have no block, so they follow the default, and with a hidden default their bits are set.
        /// </summary>
        public void InsertRange(int index, int count)
        {
            if (count == 0)
                return;
            this._axisDatas.InsertRange(index, count);
            this._layoutHiddenBitmap.Insert(index, count);
            this.UpdatePinnedAfterRInsertRange(index, count);
            if (this._layoutHiddenIntervalBitmap != null)
                this._layoutHiddenIntervalBitmap.InsertRange(index, count);
            // With distinct bitmaps each is shifted separately and both get the new indexes filled
            // when the default is hidden; with a shared bitmap one shift and one fill suffice.
            if (this._layoutHiddenBitmap != this._axisHiddenBitmap)
            {
                this._axisHiddenBitmap.Insert(index, count);
                if (this.IsVisibilityHiddenByDefault)
                {
// RH#2022032902344: cause visibilityChanged
                    int index2 = index + count - 1;
                    this._axisHiddenBitmap.Fill(index, index2);//Only _layoutHiddenBitmap depends on default hidden, _axisHiddenBitmap means "visibility hidden"
                    this._layoutHiddenBitmap.Fill(index, index2);
                }
            }
            else if (this.IsVisibilityHiddenByDefault)
                this._axisHiddenBitmap.Fill(index, index + count - 1);

            #region cache
            if (this._isDirtyLayoutHiddenBitmap) // expend [_startIndex1,_endIndex1] ahead by count
            {
                // Insertion at or before the dirty start shifts the whole range by count, so
                // 10..20 with 3 inserted at 5 becomes 13..23; insertion inside the range moves
                // only its end, giving 10..23 for an insertion at 15; insertion after it changes
                // nothing.
                if (index <= this._startIndexChanged) // all expend
                {
                    // A start too close to Int32.MaxValue to shift resets the range to clean, and
                    // an end that would overflow is capped at Int32.MaxValue - 1, as after marking
                    // the whole axis dirty.
                    if(this._startIndexChanged >= int.MaxValue - count)
                    {
                        this.MarkCacheHiddenReady();
                        return;
                    }
                    this._startIndexChanged += count;
                    if(this._endIndexChanged >= int.MaxValue - count)
                    {
                        this._endIndexChanged = int.MaxValue-1;
                        return;
                    }
                    this._endIndexChanged += count;
                }
                else if(index <= this._endIndexChanged) // extend end index
                {
                    if(this._endIndexChanged >= int.MaxValue - count)
                    {
                        this._endIndexChanged = int.MaxValue-1;
                        return;
                    }
                    this._endIndexChanged += count;
                }
            }
            #endregion
        }

        /// <summary>
        /// Removes count indexes at index from data, bitmaps and the pinned list; pinned entries
        /// inside the range are dropped from the list only, since their data is already gone, and
        /// later ones shift down.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            if (count == 0)
                return;
            this._axisDatas.RemoveRange(index, count);
            this._layoutHiddenBitmap.Remove(index, count);
            this.ClearPinned(index, count, false);
            this.UpdatePinnedAfterRemoveRange(index, count);
            if (this._layoutHiddenIntervalBitmap != null)
                this._layoutHiddenIntervalBitmap.RemoveRange(index, count);
            if (this._layoutHiddenBitmap != this._axisHiddenBitmap)
                this._axisHiddenBitmap.Remove(index, count);

            #region cache
            if (this._isDirtyLayoutHiddenBitmap)
            {
                // Removal at or before the dirty start shrinks the range by count, so 10..20 with
                // 4 removed at 2 becomes 6..16, and when the end falls below 0 nothing dirty
                // remains and the range is reset. Removal inside the range moves only the end,
                // never below index, so 10..20 with 5 removed at 15 becomes 10..15.
                if (index <= this._startIndexChanged) // shrink 
                {
                    this._endIndexChanged -= count;
                    if (this._endIndexChanged >= 0)
                    {
                        this._startIndexChanged = Math.Max(0, this._startIndexChanged - count);
                    }
                    else
                    {
                        this.MarkCacheHiddenReady();
                        return;
                    }
                }
                else if (index <= this._endIndexChanged) // shrink end index
                {
                    this._endIndexChanged = Math.Max(index, this._endIndexChanged - count);
                }
            }
            #endregion
        }

        #endregion

        #region Export/Import
        /// <summary>
        /// Starts a block-by-block export walk: returns the first block and its position, or false
        /// with position -1 and Int32.MaxValue bounds when there are no blocks. Virtual so derived
        /// storages can present other blocks.
        /// </summary>
        internal virtual bool Export_FirstNonEmptyBlock(out int startIndex, out int endIndex, out AxisData value, out int firstBlockIndex)
        {
            var ivarr = _axisDatas;
            if (ivarr._elementCount == 0)
            {
                firstBlockIndex = -1;
                startIndex = endIndex = Int32.MaxValue;
                value = default(AxisData);
                return false;
            }

            firstBlockIndex = 0;
            startIndex = ivarr._startIndexes[0];
            endIndex = ivarr._endIndexes[0];
            value = ivarr._values[0];
            return true;
        }

        /// <summary>
        /// Returns the block after blockIndex and its position, or -1 with Int32.MaxValue bounds
        /// after the last block; pass in the position from the previous call.
        /// </summary>
        internal virtual int Export_NextNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out AxisData value)
        {
            var ivarr = _axisDatas;
            ++blockIndex;
            if (blockIndex == ivarr._elementCount)
            {
                startIndex = endIndex = Int32.MaxValue;
                value = default(AxisData);
                return -1;
            }
            startIndex = ivarr._startIndexes[blockIndex];
            endIndex = ivarr._endIndexes[blockIndex];
            value = ivarr._values[blockIndex];
            return blockIndex;
        }

        /// <summary>
        /// End of the last block; at least one block must exist, since it reads position
        /// _elementCount - 1.
        /// </summary>
        internal virtual int Export_LastNonEmptyIndex()
        {
            var ivarr = _axisDatas;
            return ivarr._endIndexes[ivarr._elementCount - 1];
        }
        /// <summary>
        /// Returns the live array; the context is not used here.
        /// </summary>
        internal virtual IntervalArray<AxisData> Export_GetAxisDatas(ExportContext context)
        {
            return this._axisDatas;
        }
        #endregion

        /// <summary>
        /// 返回 [index1,index2] 的尺寸。如果尺寸不统一则返回-1.
        /// </summary>
        internal int GetCommonSize(int index1, int index2)
        {
            // A non-negative search result is treated as the block holding index1, a negative one
            // as the complement of the next block's position. b says whether more than one source
            // can govern the range: a later block starting inside it, or the range running past
            // the block holding index1.
            var ivarr = this._axisDatas;
            int i = ivarr.BinarySearch(index1);
            int n = ivarr._elementCount;
            bool b;
            if (i < 0)
            {
                i = ~i;
                b = i < n && ivarr._startIndexes[i] <= index2;
            }
            else
            {
                b = index2 > ivarr._endIndexes[i];
            }
            // With a single source, the size at index1 holds for the whole range.
            int size = this.GetSize(index1);
            if (!b)
                return size;
            int last = index1;
            // Compares the size at each block start not already checked and at the index just
            // after each block end with the size at index1; any difference returns -1. For
            // example, with default 20 and block 3..5 of size 30, range 0..9 returns -1 at index
            // 3.
            for (int ii = i;  ii < n; ii++)
            {
                int st = ivarr._startIndexes[ii];
                if (st > index2)
                    break;
                if (st != last && this.GetSize(st) != size)
                    return -1;
                last = ivarr._endIndexes[ii] + 1;
                if (last <= index2 && this.GetSize(last) != size)
                    return -1;
            }
            return size;
        }

    }


}
