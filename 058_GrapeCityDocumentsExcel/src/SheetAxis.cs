/*
 * Keeps the per-index layout of one sheet axis (rows or columns) as run-length maps and sets:
 * explicit sizes, text, hidden state, several flag layers, and outline group levels. Structural
 * edits (InsertAt, DeleteAt, Copy, CutTo) update these layers together and then report the
 * affected window to the owning sheet through ApplyAxisChange. Size getters and setters convert
 * between stored units and pixels through QuantizeSize and UnquantizeSize. Outline groups are
 * built lazily from groupLevels into a tree and cached together with the summary index set;
 * Invalidate drops both. For rows, reading SizeRuns first autofits any indexes flagged in fontRuns
 * or alignRuns.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Implements AxisLayout for one axis. The isColumn flag selects the index limit, 16384 for
    /// columns and 1048576 for rows. It also selects the size model: columns use width units, and
    /// rows use points.
    /// </summary>
    internal class SheetAxis : AxisLayout, IAutoFilterHost
    {
        /// <summary>
        /// Set by ApplySize when one size covers the whole axis. For rows, GetSize reads it to
        /// choose between the map's default value and ScreenDefaultSize.
        /// </summary>
        private bool usesCustomDefault;
        /// <summary>
        /// Cached outline tree built from groupLevels; null means BuildGroups runs on the next
        /// Groups read.
        /// </summary>
        private List<OutlineGroup> groups;
        private readonly bool isColumn;
        private Worksheet4 sheet;
        /// <summary>
        /// Cache for EffectiveSizes. InsertAt, DeleteAt and both SetHidden overloads reset it to
        /// null, so the next read rebuilds it from SizeRuns and hiddenRuns.
        /// </summary>
        private RangeMap<double> effectiveSizes;
        private bool isUpdating;

        /// <summary>
        /// Default row height in points, used by ScreenDefaultSize for rows. It is 18.75 when the
        /// workbook font at index 0 has a particular name, otherwise 15. Through the 96/72 ratio
        /// these render on screen as 25 and 20 pixels.
        /// </summary>
        public double BaseSize
        {
            get
            {
                if (sheet.Workbook.GetFontName(0) == "游ゴシック")
                    return 18.75;
                else
                    return 15;
            }
        }

        /// <summary>
        /// Lazily built map of the whole axis. It is first filled with -1 over every index, then
        /// overlaid with each SizeRuns segment, then reduced by the hidden runs through
        /// ExceptRanges, and finally normalized. GetOffset and GetIndexAtOffset walk its segments.
        /// Reading SizeRuns here can trigger row autofit.
        /// </summary>
        private RangeMap<double> EffectiveSizes
        {
            get
            {
                if (effectiveSizes == null)
                {
                    effectiveSizes = new RangeMap<double>();
                    // The -1 base gives indexes without an explicit size a segment too, so the
                    // offset walks see the whole axis.
                    if (isColumn)
                        effectiveSizes.AssignAt(0, 16384, -1);
                    else
                        effectiveSizes.AssignAt(0, 1048576, -1);

                    foreach (TaggedSpan<double> segment in SizeRuns)
                    {
                        effectiveSizes.AssignAt(segment.Start, segment.Length, segment.Tag);
                    }

                    // ExceptRanges runs after the overlay; in the other order, the overlaid size
                    // segments could cover hidden indexes again.
                    effectiveSizes.ExceptRanges(hiddenRuns);
                    effectiveSizes.Normalize();
                }
                return effectiveSizes;
            }
        }

        public double DefaultMarker = -1;

        /// <summary>
        /// Explicit sizes per index. The default -1 means no explicit size, and the getters replace
        /// it with ScreenDefaultSize. A tag of 0 counts as hidden in EnumerateVisibleRanges and
        /// renders as 0 in GetRenderedSize.
        /// </summary>
        private RangeMap<double> sizes = new RangeMap<double>(-1, false);

        /// <summary>
        /// Per-index string runs; ApplySizeRuns removes them for indexes that receive an explicit
        /// size.
        /// </summary>
        private RangeMap<string> textRuns = new RangeMap<string>("", false);

        /// <summary>
        /// Indexes marked by ApplySizeRuns when a size is assigned; for rows, SetFontFlag keeps
        /// these indexes out of fontRuns.
        /// </summary>
        private RangeSet wrapRuns = new RangeSet();

        private RangeSet styleRuns = new RangeSet();

        private RangeSet fillRuns = new RangeSet();

        private RangeSet borderRuns = new RangeSet();

        /// <summary>
        /// Pending autofit marks. For rows, the SizeRuns getter turns each run into a full-width
        /// row range for sheet.ApplyAutoFitRows and then empties the set.
        /// </summary>
        private RangeSet fontRuns = new RangeSet();

        /// <summary>
        /// Second pending autofit layer for rows. The SizeRuns getter flushes it like fontRuns, but
        /// SizeRunsSnapshot leaves it alone.
        /// </summary>
        private RangeSet alignRuns = new RangeSet();

        /// <summary>
        /// Hidden indexes. InsertAt, DeleteAt and SetHidden clear the EffectiveSizes cache after
        /// changing them.
        /// </summary>
        private RangeSet hiddenRuns = new RangeSet();

        /// <summary>
        /// Parallel hidden marks, shifted and cleared with the other layers on insert and delete.
        /// Copy and cut fill them from the source hidden runs. They are set directly only through
        /// SetHiddenMark, which sends no sheet notification.
        /// </summary>
        private RangeSet hiddenMarkRuns = new RangeSet();

        /// <summary>
        /// Outline level per index; indexes with no segment belong to no group. Methods here that
        /// change it also call Invalidate, so cached groups and summaries are rebuilt.
        /// </summary>
        private RangeMap<int> groupLevels = new RangeMap<int>();

        /// <summary>
        /// Summary positions of collapsed groups. A position is the index just after the group when
        /// SummaryAfterDetail is true, and the index just before it otherwise. Null means the set
        /// is rebuilt on the next SummaryIndexes read.
        /// </summary>
        private HashSet<int> summaryIndexes = new HashSet<int>();

        /// <summary>
        /// Defaults to summaries after the detail; see SummaryAfterDetail.
        /// </summary>
        private bool summaryAfter = true;

        public SheetAxis(bool isColumn, Worksheet4 sheet)
        {
            this.isColumn = isColumn;
            this.sheet = sheet;
        }

        /// <summary>
        /// Last index touched by outlining: the last level segment's End minus 1, plus 1 when
        /// summaries follow the detail. Example: a last segment [5,10) gives 9, or 10 with
        /// summaries after. With no levels it returns 0.
        /// </summary>
        public int LastIndex
        {
            get
            {
                int last = 0;
                if (groupLevels != null && groupLevels.Count > 0)
                {
                    last = System.Math.Max(last, groupLevels[groupLevels.Count - 1].End - 1);
                    if (SummaryAfterDetail)
                        last++;
                }
                return last;
            }
        }

        /// <summary>
        /// First level segment's start, moved back one when summaries precede the detail and the
        /// start is above 0. A first segment [3,8) gives 2 in that case and 3 otherwise. With no
        /// levels it returns 0.
        /// </summary>
        public int FirstIndex
        {
            get
            {
                int first = int.MaxValue;
                bool found = false;
                if (groupLevels != null && groupLevels.Count > 0)
                {
                    found = true;
                    first = System.Math.Min(first, groupLevels[0].Start);
                    if (first > 0 && !SummaryAfterDetail)
                        first--;
                }

                if (!found)
                    return 0;

                return first;
            }
        }

        public bool IsColumn
        {
            get
            {
                return isColumn;
            }
        }

        public bool IsUpdating
        {
            get
            {
                return isUpdating;
            }
            set
            {
                isUpdating = value;
            }
        }

        /// <summary>
        /// Opens count new indexes at start in each layer, then notifies the sheet with
        /// EditKind.Insert. The map layers (groupLevels, sizes, textRuns) call SetRange at start -
        /// 1 with the value found there, so the new indexes take the level, size or text of the
        /// preceding index. The set layers go through ShiftRunsOnInsert.
        /// </summary>
        public void InsertAt(int start, int count)
        {
            int limit = isColumn ? 16384 : 1048576;

            if (groupLevels.Count > 0)
            {
                bool overflow = false;
                // Overflow is decided before the shift, and only when content lies at or past
                // start and the shifted tail would cross the limit. Example for rows: a last run
                // ending at 1048570 with 10 indexes inserted at 100 ends at 1048580. RemoveSpan
                // then cuts the 4 indexes from 1048576 on.
                int end = groupLevels[groupLevels.Count - 1].End;
                if (start < end && end + count > limit)
                    overflow = true;

                groupLevels.SetRange(start - 1, count, groupLevels.ValueAt(start - 1));

                if (overflow)
                    groupLevels.RemoveSpan(limit, end + count - limit);

                // Groups derive from groupLevels, so the caches are dropped right after it
                // changes.
                Invalidate();
            }

            if (sizes.Count > 0)
            {
                bool overflow = false;
                int end = sizes[sizes.Count - 1].End;
                if (start < end && end + count > limit)
                    overflow = true;

                bool isDefault;
                double size = sizes.ValueAt(start - 1, out isDefault);
                // An unset neighbour leaves the new indexes unset through ClearRange instead of
                // writing -1 into explicit runs.
                if (isDefault)
                    sizes.ClearRange(start - 1, count);
                else
                    sizes.SetRange(start - 1, count, size);

                if (overflow)
                    sizes.RemoveSpan(limit, end + count - limit);
            }

            if (textRuns.Count > 0)
            {
                bool overflow = false;
                int end = textRuns[textRuns.Count - 1].End;
                if (start < end && end + count > limit)
                    overflow = true;

                string text = textRuns.ValueAt(start - 1);
                textRuns.SetRange(start - 1, count, text);

                if (overflow)
                    textRuns.RemoveSpan(limit, end + count - limit);
            }

            ShiftRunsOnInsert(hiddenRuns, start, count);
            // Hidden runs have moved, so the EffectiveSizes cache is stale.
            effectiveSizes = null;
            ShiftRunsOnInsert(hiddenMarkRuns, start, count);
            ShiftRunsOnInsert(wrapRuns, start, count);
            ShiftRunsOnInsert(styleRuns, start, count);
            ShiftRunsOnInsert(alignRuns, start, count);
            ShiftRunsOnInsert(fontRuns, start, count);
            ShiftRunsOnInsert(borderRuns, start, count);
            ShiftRunsOnInsert(fillRuns, start, count);

            var changed = new RangeSet();
            changed.InsertMerge(start, count);
            sheet.ApplyAxisChange(changed, !isColumn, EditKind.Insert);
        }

        /// <summary>
        /// Set-layer counterpart of the map branches in InsertAt. SplitAndShift opens the gap at
        /// start, and runs pushed past the axis limit are cut with Excise under the same overflow
        /// test.
        /// </summary>
        private void ShiftRunsOnInsert(RangeSet runs, int start, int count)
        {
            int limit = isColumn ? 16384 : 1048576;
            if (runs.Count > 0)
            {
                bool overflow = false;
                int end = runs[runs.Count - 1].End;
                if (start < end && end + count > limit)
                    overflow = true;

                runs.SplitAndShift(start, count);

                if (overflow)
                    runs.Excise(limit, end + count - limit);
            }
        }

        /// <summary>
        /// Removes count indexes at start from each layer and notifies the sheet with
        /// EditKind.Delete. Group levels are cleared before Invalidate, so the rebuilt groups
        /// reflect the removal. The change to hidden runs is followed by resetting the
        /// EffectiveSizes cache.
        /// </summary>
        public void DeleteAt(int start, int count)
        {
            groupLevels.ClearRange(start, count);
            Invalidate();

            hiddenRuns.Remove(start, count);
            effectiveSizes = null;
            hiddenMarkRuns.Remove(start, count);

            // When the last size run reaches 16384 and the deleted block does not end exactly
            // there, that run is saved before ClearRange. It is then assigned again afterwards at
            // its saved start and length.
            bool keepTail = sizes.Count > 0 && sizes[sizes.Count - 1].End == 16384 && !(start + count == 16384);
            TaggedSpan<double> tail = keepTail ? sizes[sizes.Count - 1] : default(TaggedSpan<double>);

            sizes.ClearRange(start, count);
            if (keepTail)
                sizes.AssignAt(tail.Start, tail.Length, tail.Tag);

            textRuns.ClearRange(start, count);
            wrapRuns.Remove(start, count);
            styleRuns.Remove(start, count);
            fontRuns.Remove(start, count);
            alignRuns.Remove(start, count);
            fillRuns.Remove(start, count);
            borderRuns.Remove(start, count);

            var changed = new RangeSet();
            changed.InsertMerge(start, count);
            sheet.ApplyAxisChange(changed, !isColumn, EditKind.Delete);
        }

        /// <summary>
        /// Tiles the source block over the target window, placing targetCount / count copies at
        /// targetStart, targetStart + count, and so on. Integer division drops any remainder: a
        /// target of 10 from a 3-index block gives copies at offsets 0, 3 and 6 and leaves the
        /// tenth index alone. A count of 0 throws DivideByZeroException.
        /// </summary>
        public void Copy(int sourceStart, int count, int targetStart, int targetCount, AxisLayout target)
        {
            int repeat = targetCount / count;
            for (int i = 0; i < repeat; i++)
            {
                Copy(sourceStart, count, targetStart + count * i, target);
            }
        }

        /// <summary>
        /// Copies the layers of [sourceStart, sourceStart + count) onto target at targetStart;
        /// target may be another axis. Each layer is cloned, limited with Erase or ExceptWith over
        /// the source window, moved by targetStart - sourceStart, and merged into the target's
        /// matching layer. This axis itself is not modified. The target drops its cached groups,
        /// and its owner sheet gets an EditKind.Copy change.
        /// </summary>
        public void Copy(int sourceStart, int count, int targetStart, AxisLayout target)
        {
            var levels = groupLevels.Clone();
            levels.Erase(sourceStart, count);
            levels.Shift(targetStart - sourceStart);
            // When both maps share a default, UnionWith is enough. Otherwise the target window is
            // first filled with the source default, so indexes without a source segment take the
            // source default rather than the target's. Each segment is then assigned over it.
            if (levels.DefaultValue == target.GroupLevels.DefaultValue)
            {
                target.GroupLevels.UnionWith(levels);
            }
            else
            {
                target.GroupLevels.AssignAt(targetStart, count, levels.DefaultValue);
                foreach (TaggedSpan<int> segment in levels)
                {
                    target.GroupLevels.AssignAt(segment.Start, segment.Length, segment.Tag);
                }
            }
            target.Invalidate();

            var hidden = hiddenRuns.Clone();
            hidden.ExceptWith(sourceStart, count);
            hidden.OffsetAll(targetStart - sourceStart, 0);
            // Copied hidden runs go into both the target's hidden runs and its hidden marks.
            target.HiddenRuns.UnionWith(hidden);
            target.HiddenMarkRuns.UnionWith(hidden);

            var sizeCopy = sizes.Clone();
            sizeCopy.Erase(sourceStart, count);
            sizeCopy.Shift(targetStart - sourceStart);
            if (sizeCopy.DefaultValue == target.SizeRuns.DefaultValue)
            {
                target.SizeRuns.UnionWith(sizeCopy);
            }
            else
            {
                target.SizeRuns.AssignAt(targetStart, count, sizeCopy.DefaultValue);
                foreach (TaggedSpan<double> segment in sizeCopy)
                {
                    target.SizeRuns.AssignAt(segment.Start, segment.Length, segment.Tag);
                }
            }

            var textCopy = textRuns.Clone();
            textCopy.Erase(sourceStart, count);
            textCopy.Shift(targetStart - sourceStart);
            target.TextRuns.UnionWith(textCopy);

            var wrapCopy = wrapRuns.Clone();
            wrapCopy.ExceptWith(sourceStart, count);
            wrapCopy.OffsetAll(targetStart - sourceStart, 0);
            target.WrapRuns.UnionWith(wrapCopy);

            var styleCopy = styleRuns.Clone();
            styleCopy.ExceptWith(sourceStart, count);
            styleCopy.OffsetAll(targetStart - sourceStart, 0);
            target.StyleRuns.UnionWith(styleCopy);

            var alignCopy = alignRuns.Clone();
            alignCopy.ExceptWith(sourceStart, count);
            alignCopy.OffsetAll(targetStart - sourceStart, 0);
            target.AlignRuns.UnionWith(alignCopy);

            var fontCopy = fontRuns.Clone();
            fontCopy.ExceptWith(sourceStart, count);
            fontCopy.OffsetAll(targetStart - sourceStart, 0);
            target.FontRuns.UnionWith(fontCopy);

            var borderCopy = borderRuns.Clone();
            borderCopy.ExceptWith(sourceStart, count);
            borderCopy.OffsetAll(targetStart - sourceStart, 0);
            target.BorderRuns.UnionWith(borderCopy);

            var fillCopy = fillRuns.Clone();
            fillCopy.ExceptWith(sourceStart, count);
            fillCopy.OffsetAll(targetStart - sourceStart, 0);
            target.FillRuns.UnionWith(fillCopy);

            var changed = new RangeSet();
            changed.InsertMerge(targetStart, count);
            target.Owner.ApplyAxisChange(changed, !isColumn, EditKind.Copy);
        }

        /// <summary>
        /// Moves the block rather than copying it. Each layer is cloned and shifted as in Copy, but
        /// the clone is taken before RemoveSpan or Excise removes the block from this axis, and
        /// only then merged into the target. When target is this same axis, the removal therefore
        /// happens before the merge and cannot erase the moved data. Both axes drop their cached
        /// groups.
        /// </summary>
        public void CutTo(int sourceStart, int count, int targetStart, AxisLayout target)
        {
            var levels = groupLevels.Clone();
            levels.Erase(sourceStart, count);
            levels.Shift(targetStart - sourceStart);
            groupLevels.RemoveSpan(sourceStart, count);
            if (levels.DefaultValue == target.GroupLevels.DefaultValue)
            {
                target.GroupLevels.UnionWith(levels);
            }
            else
            {
                target.GroupLevels.AssignAt(targetStart, count, levels.DefaultValue);
                foreach (TaggedSpan<int> segment in levels)
                {
                    target.GroupLevels.AssignAt(segment.Start, segment.Length, segment.Tag);
                }
            }
            Invalidate();
            target.Invalidate();

            var hidden = hiddenRuns.Clone();
            hidden.ExceptWith(sourceStart, count);
            hidden.OffsetAll(targetStart - sourceStart, 0);
            hiddenRuns.Excise(sourceStart, count);
            target.HiddenRuns.UnionWith(hidden);
            target.HiddenMarkRuns.UnionWith(hidden);

            var sizeCopy = sizes.Clone();
            sizeCopy.Erase(sourceStart, count);
            sizeCopy.Shift(targetStart - sourceStart);
            sizes.RemoveSpan(sourceStart, count);
            if (sizeCopy.DefaultValue == target.SizeRuns.DefaultValue)
            {
                target.SizeRuns.UnionWith(sizeCopy);
            }
            else
            {
                target.SizeRuns.AssignAt(targetStart, count, sizeCopy.DefaultValue);
                foreach (TaggedSpan<double> segment in sizeCopy)
                {
                    target.SizeRuns.AssignAt(segment.Start, segment.Length, segment.Tag);
                }
            }

            var textCopy = textRuns.Clone();
            textCopy.Erase(sourceStart, count);
            textCopy.Shift(targetStart - sourceStart);
            textRuns.RemoveSpan(sourceStart, count);
            target.TextRuns.UnionWith(textCopy);

            var wrapCopy = wrapRuns.Clone();
            wrapCopy.ExceptWith(sourceStart, count);
            wrapCopy.OffsetAll(targetStart - sourceStart, 0);
            wrapRuns.Excise(sourceStart, count);
            target.WrapRuns.UnionWith(wrapCopy);

            var styleCopy = styleRuns.Clone();
            styleCopy.ExceptWith(sourceStart, count);
            styleCopy.OffsetAll(targetStart - sourceStart, 0);
            styleRuns.Excise(sourceStart, count);
            target.StyleRuns.UnionWith(styleCopy);

            var alignCopy = alignRuns.Clone();
            alignCopy.ExceptWith(sourceStart, count);
            alignCopy.OffsetAll(targetStart - sourceStart, 0);
            alignRuns.Excise(sourceStart, count);
            target.AlignRuns.UnionWith(alignCopy);

            var fontCopy = fontRuns.Clone();
            fontCopy.ExceptWith(sourceStart, count);
            fontCopy.OffsetAll(targetStart - sourceStart, 0);
            fontRuns.Excise(sourceStart, count);
            target.FontRuns.UnionWith(fontCopy);

            var borderCopy = borderRuns.Clone();
            borderCopy.ExceptWith(sourceStart, count);
            borderCopy.OffsetAll(targetStart - sourceStart, 0);
            borderRuns.Excise(sourceStart, count);
            target.BorderRuns.UnionWith(borderCopy);

            var fillCopy = fillRuns.Clone();
            fillCopy.ExceptWith(sourceStart, count);
            fillCopy.OffsetAll(targetStart - sourceStart, 0);
            fillRuns.Excise(sourceStart, count);
            target.FillRuns.UnionWith(fillCopy);

            var changed = new RangeSet();
            changed.InsertMerge(targetStart, count);
            target.Owner.ApplyAxisChange(changed, !isColumn, EditKind.Cut);

            // Reference comparison through object bypasses any overloaded equality; a cut within
            // one axis sends only the target notification.
            if ((object)this != (object)target)
            {
                changed = new RangeSet();
                changed.InsertMerge(sourceStart, count);
                sheet.ApplyAxisChange(changed, !isColumn, EditKind.Cut);
            }
        }

        /// <summary>
        /// Used range over the whole sheet; see GetUsedRange.
        /// </summary>
        public CellRange4 UsedRange
        {
            get
            {
                return GetUsedRange(new CellRange4(0, 0, 1048576, 16384));
            }
        }

        /// <summary>
        /// Extent of the indexes inside range that carry layout. Columns look only at group levels
        /// and fill Column and ColumnCount. Rows combine group levels, hidden runs and sizes,
        /// filling Row and RowCount from the smallest start and the largest end. Finding nothing
        /// yields CellRange4.Empty.
        /// </summary>
        public CellRange4 GetUsedRange(CellRange4 range)
        {
            if (isColumn)
            {
                var columnResult = CellRange4.Empty;
                if (groupLevels.Count > 0)
                {
                    var levels = groupLevels.Clone();
                    levels.Erase(range.FirstColumn, range.ColumnCount);
                    if (levels != null && levels.Count > 0)
                    {
                        int start = levels[0].Start;
                        int end = levels[levels.Count - 1].End;
                        columnResult.Column = start;
                        columnResult.ColumnCount = end - start;
                    }
                }
                return columnResult;
            }

            var result = CellRange4.Empty;
            int first = int.MaxValue;
            int last = int.MinValue;

            if (groupLevels.Count > 0)
            {
                var levels = groupLevels.Clone();
                levels.Erase(range.FirstRow, range.RowCount);
                if (levels != null && levels.Count > 0)
                {
                    int start = levels[0].Start;
                    int end = levels[levels.Count - 1].End;
                    first = System.Math.Min(first, start);
                    last = System.Math.Max(last, end);
                }
            }

            if (hiddenRuns.Count > 0)
            {
                var hidden = hiddenRuns.Clone();
                hidden.ExceptWith(range.FirstRow, range.RowCount);
                if (hidden != null && hidden.Count > 0)
                {
                    int start = hidden[0].Start;
                    int end = hidden[hidden.Count - 1].End;
                    // For a hidden run that reaches the last row, the end is taken from that run's
                    // start instead of its End.
                    if (end == 1048576)
                    {
                        start = -1;
                        end = hidden[hidden.Count - 1].Start;
                    }
                    first = System.Math.Min(first, start);
                    last = System.Math.Max(last, end);
                }
            }

            if (sizes.Count > 0)
            {
                var sizeCopy = sizes.Clone();
                sizeCopy.Erase(range.FirstRow, range.RowCount);
                if (sizeCopy != null && sizeCopy.Count > 0)
                {
                    int start = sizeCopy[0].Start;
                    int end = sizeCopy[sizeCopy.Count - 1].End;
                    if (end == 1048576)
                    {
                        start = -1;
                        end = sizeCopy[sizeCopy.Count - 1].Start;
                    }
                    first = System.Math.Min(first, start);
                    last = System.Math.Max(last, end);
                }
            }

            // Both bounds must have moved from their sentinels; otherwise the result stays empty.
            if (first != int.MaxValue && last != int.MinValue)
            {
                result.Row = first;
                result.RowCount = last - first;
            }
            return result;
        }

        /// <summary>
        /// True when any explicit size segment exists; the map's default value does not count.
        /// </summary>
        public bool HasCustomSizes
        {
            get
            {
                return sizes.Count > 0;
            }
        }

        /// <summary>
        /// Size used where no explicit size exists. Columns convert the default pixel width from
        /// GetDefaultPixelSize back into width units with UnquantizeSize, removing no padding.
        /// Example: with a sheet value of 8, GetDefaultPixelSize gives 72, and this returns 72 / 8
        /// = 9. Rows use BaseSize in points.
        /// </summary>
        public double ScreenDefaultSize
        {
            get
            {
                if (isColumn)
                {
                    var typicalDigitWidth = GetDefaultPixelSize(ExportFormat.Screen);
                    var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                    return UnquantizeSize(typicalDigitWidth, DPI, false);
                }
                else
                {
                    return BaseSize;
                }
            }
        }

        /// <summary>
        /// A negative map default means there is no explicit default size. Setting true stores -1.
        /// Setting false stores ScreenDefaultSize only when no explicit default exists yet, so an
        /// existing custom default is kept.
        /// </summary>
        public bool IsDefaultSize
        {
            get
            {
                return sizes.DefaultValue < 0;
            }

            set
            {
                if (value != IsDefaultSize)
                {
                    if (value)
                    {
                        sizes.DefaultValue = -1;
                    }
                    else
                    {
                        if (sizes.DefaultValue < 0)
                            sizes.DefaultValue = ScreenDefaultSize;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the explicit default size or, when that is negative, ScreenDefaultSize. The
        /// setter stores the value as given, with no range check or rounding.
        /// </summary>
        public double SizeValue
        {
            get
            {
                if (sizes.DefaultValue >= 0)
                    return sizes.DefaultValue;
                else
                    return ScreenDefaultSize;
            }

            set
            {
                sizes.DefaultValue = value;
            }
        }

        /// <summary>
        /// For columns, returns the explicit default quantized to pixels without padding, or the
        /// default pixel width when none is set. For rows, returns SizeValue times 96/72, so 15
        /// gives 20. The setter rounds first: for rows 20 becomes 20 / 96 * 72 = 15, and for
        /// columns the rounded value goes through UnquantizeSize without padding.
        /// </summary>
        public double SizeInPoints
        {
            get
            {
                if (isColumn)
                {
                    if (sizes.DefaultValue >= 0)
                    {
                        var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                        return QuantizeSize(sizes.DefaultValue, DPI, false);
                    }
                    else
                    {
                        return GetDefaultPixelSize(ExportFormat.Screen);
                    }
                }
                else
                    return SizeValue * 96.0 / 72.0;
            }
            set
            {
                if (isColumn)
                    SizeValue = UnquantizeSize(System.Math.Round(value), sheet.GetDefaultSize(ExportFormat.Screen), false);
                else
                    SizeValue = System.Math.Round(value) / 96.0 * 72;
            }
        }

        /// <summary>
        /// The getter quantizes SizeValue to pixels and converts back with the padding removed. The
        /// setter acts only on columns: it quantizes the value with padding added and stores
        /// UnquantizeSize of that without padding. On rows the setter does nothing.
        /// </summary>
        public double SizeInPixels
        {
            get
            {
                var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                return UnquantizeSize(QuantizeSize(SizeValue, DPI, false), DPI, true);
            }
            set
            {
                if (isColumn)
                {
                    var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                    var px = QuantizeSize(value, DPI, true);
                    SizeValue = UnquantizeSize(px, DPI, false);
                }
            }
        }

        /// <summary>
        /// Pixel size of an index with no explicit size, per output format. For Screen, with v from
        /// sheet.GetDefaultSize, the padding is ceil(v / 4) * 2 + 1; the constant is scaled by v /
        /// 256, rounded, padded, and rounded up to a multiple of 8. With v = 8: padding 5,
        /// floor(2158 / 256 * 8 + 0.5) = 67, and 67 + 5 = 72. With v = 9: padding 7, 76 + 7 = 83,
        /// rounded up to 88.
        /// </summary>
        private double GetDefaultPixelSize(ExportFormat format)
        {
            var DPI = sheet.GetDefaultSize(format);

            if (format == ExportFormat.Screen)
            {
                var d = System.Math.Ceiling(DPI / 4) * 2 + 1;
                return System.Math.Ceiling((System.Math.Floor(System.Math.Floor(2158.08) / 256.0 * DPI + 0.5) + d) / 8.0) * 8;
            }
            // With the workbook flags enabled, other formats reuse the screen computation and
            // convert it through FormulaUtil.PointsToPixels; otherwise the format's value is
            // scaled by a fixed factor.
            if (sheet.Workbook.Flags != null && sheet.Workbook.Flags.Enabled)
            {
                DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                double offset = System.Math.Ceiling(DPI / 4) * 2 + 1;
                return FormulaUtil.PointsToPixels(System.Math.Ceiling((System.Math.Floor(System.Math.Floor(2158.08) / 256.0 * DPI + 0.5) + offset) / 8.0) * 8, -1);
            }
            else
            {
                return DPI * 9.140625;
            }
        }

        /// <summary>
        /// Convenience overload that discards the isDefault flag.
        /// </summary>
        public double GetSize(int index, bool includeHidden = true)
        {
            bool isDefault;
            return GetSize(index, out isDefault, includeHidden);
        }

        /// <summary>
        /// Stored size of one index in the axis's own units: width units for columns, points for
        /// rows. A hidden index gives 0 when includeHidden is false. A negative stored value falls
        /// back to ScreenDefaultSize. Reading SizeRuns first may autofit rows flagged in fontRuns
        /// or alignRuns.
        /// </summary>
        public double GetSize(int index, out bool isDefault, bool includeHidden = true)
        {
            if (!includeHidden)
            {
                if (hiddenRuns.Contains(index))
                {
                    isDefault = false;
                    return 0;
                }
            }

            double w = SizeRuns.ValueAt(index, out isDefault);

            if (w < 0)
                return ScreenDefaultSize;

            if (!isColumn)
            {
                if (isDefault)
                {
                    // For rows, a default-valued index returns the map default only after
                    // ApplySize has set a whole-axis size; otherwise the computed default is used.
                    if (!UsesCustomDefault)
                        return ScreenDefaultSize;
                    else
                        return sizes.DefaultValue;
                }
                else
                {
                    double width = SizeRuns.ValueAt(index);

                    if (width < 0)
                        return ScreenDefaultSize;
                    else
                        return width;
                }
            }
            else
            {
                return w;
            }
        }

        /// <summary>
        /// Converts a size a in width units to whole pixels for sheet value b: floor((256a +
        /// floor(128 / b)) / 256 * b), plus padding ceil(b / 4) * 2 + 1 when c is true. Example
        /// with a = 10 and b = 7: floor(128 / 7) = 18 and (2560 + 18) / 256 * 7 = 70.49, which
        /// floors to 70; with padding it is 70 + 5 = 75. Non-positive input yields 0.
        /// </summary>
        public static double QuantizeSize(double a, double b, bool c)
        {
            if (a <= 0)
                return 0;

            a = System.Math.Floor((256.0 * a + System.Math.Floor(128.0 / b)) / 256.0 * b);
            if (c)
                a += System.Math.Ceiling(b / 4) * 2 + 1;

            return a;
        }

        /// <summary>
        /// Inverse of QuantizeSize. It subtracts the padding when c is true, then converts pixels a
        /// to width units, rounded down to a multiple of 1/256. Example with a = 75, b = 7, c true:
        /// 75 - 5 = 70, and 70 / 7 * 256 = 2560 gives 10. Non-positive input, or nothing left after
        /// the padding, gives 0.
        /// </summary>
        public static double UnquantizeSize(double a, double b, bool c)
        {
            if (a <= 0)
                return 0;
            if (c)
            {
                var d = System.Math.Ceiling(b / 4) * 2 + 1;
                a -= d;
                if (a <= 0)
                    return 0;
            }
            return System.Math.Floor(a / b * 256.0) / 256.0;
        }

        /// <summary>
        /// Renders the index for the screen and converts those pixels back to width units with the
        /// padding removed. A zero result, for hidden or zero-size indexes, is returned without
        /// conversion.
        /// </summary>
        public double GetPixelSize(int index, bool includeHidden = true)
        {
            double px = GetRenderedSize(ExportFormat.Screen, index, includeHidden);
            if (px == 0)
                return 0;

            var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
            return UnquantizeSize(px, DPI, true);
        }

        /// <summary>
        /// Checks size against 0..255, then snaps it to a value whole pixels can express by
        /// quantizing with padding and unquantizing without, so the stored value includes the
        /// padding. Example with a sheet value of 7: size 10 becomes 75 pixels, then floor(75 / 7 *
        /// 256) / 256 = 10.7109375. Size 0 skips the snapping, and ApplySize hides the indexes.
        /// </summary>
        public void SetSize(int start, int count, double size)
        {
            if (size < 0 || size > 255)
                throw new System.ArgumentOutOfRangeException("size", ResourceStrings.ExceptionOutOfRangeColumnWidth2);

            if (size > 0)
            {
                var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                size = UnquantizeSize(QuantizeSize(size, DPI, true), DPI, false);
            }

            ApplySize(start, count, size);
        }

        /// <summary>
        /// Sets a size given in pixels, rounded to whole pixels first. Columns convert to width
        /// units without padding, so 70 pixels at a sheet value of 7 gives 10; results above 255
        /// are rejected with a message holding the pixel limit QuantizeSize(255). Rows convert
        /// pixels to points, so 20 becomes 15. A pixel value of 0 hides the indexes through
        /// ApplySize.
        /// </summary>
        public void SetWidth(int start, int count, double pixels)
        {
            if (pixels < 0)
                throw new System.ArgumentException();

            pixels = System.Math.Round(pixels);

            if (isColumn)
            {
                var DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                var px = UnquantizeSize(pixels, DPI, false);
                if (px < 0 || px > 255)
                {
                    var c2 = QuantizeSize(255, DPI, false);
                    throw new System.ArgumentOutOfRangeException("widthInCharacters",
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ExceptionOutOfRangeColumnWidthPixels2, c2));
                }

                ApplySize(start, count, px);
            }
            else
            {
                ApplySize(start, count, pixels * 72.0 / 96.0);
            }
        }

        /// <summary>
        /// Size of one index in the output units of format. A stored 0 gives 0, and so does a
        /// hidden index when includeHidden is false. Columns without an explicit size use
        /// GetDefaultPixelSize. Explicit column widths are quantized without padding, except PDF
        /// without workbook flags, which multiplies the width by the format's value. Rows fall back
        /// to ScreenDefaultSize, and the screen gets ceil(points * 96 / 72), so 15 gives 20.
        /// </summary>
        public double GetRenderedSize(ExportFormat format, int index, bool includeHidden = true)
        {
            if (!includeHidden)
            {
                if (hiddenRuns.Contains(index))
                {
                    return 0;
                }
            }

            bool def;
            double w = SizeRuns.ValueAt(index, out def);

            if (w == 0)
                return 0;

            if (isColumn)
            {
                if (w < 0)
                    return GetDefaultPixelSize(format);

                double DPI;
                if (format == ExportFormat.Pdf && sheet.Workbook.Flags != null && sheet.Workbook.Flags.Enabled)
                    DPI = sheet.GetDefaultSize(ExportFormat.Screen);
                else
                    DPI = sheet.GetDefaultSize(format);
                if (format == ExportFormat.Pdf)
                {
                    if (sheet.Workbook.Flags != null && sheet.Workbook.Flags.Enabled)
                        return FormulaUtil.PointsToPixels(QuantizeSize(w, DPI, false), -1);
                    else
                        return DPI * w;
                }
                else
                    return QuantizeSize(w, DPI, false);
            }
            else
            {
                if (w < 0)
                {
                    w = ScreenDefaultSize;
                }

                if (format == ExportFormat.Screen)
                {
                    return System.Math.Ceiling(w * 96.0 / 72.0);
                }
                // Non-screen row sizes are returned as stored, or, with the workbook flags on,
                // passed through FormulaUtil conversions and floored.
                if (sheet.Workbook.Flags != null && sheet.Workbook.Flags.Enabled)
                {
                    return FormulaUtil.PointsToPixels(System.Math.Floor(FormulaUtil.PixelsToPoints(w)), -1);
                }
                else
                {
                    return w;
                }
            }
        }

        /// <summary>
        /// Like the column branch of GetRenderedSize, but explicit sizes are always quantized
        /// without padding using the format's own value, regardless of the workbook flags or of
        /// which axis this is.
        /// </summary>
        public double GetPdfSize(ExportFormat format, int index, bool includeHidden = true)
        {
            if (!includeHidden)
            {
                if (hiddenRuns.Contains(index))
                {
                    return 0;
                }
            }

            bool def;
            double w = SizeRuns.ValueAt(index, out def);

            if (w == 0)
                return 0;

            if (w < 0)
                return GetDefaultPixelSize(format);

            double DPI = sheet.GetDefaultSize(format);
            return QuantizeSize(w, DPI, false);
        }

        /// <summary>
        /// Builds a map of rendered sizes for format, split at every boundary where a size could
        /// change. The boundaries are 0, the axis limit, hidden run edges, size run edges and, when
        /// measuring is on, measured run edges. Each interval between consecutive sorted boundaries
        /// gets one size, and only positive sizes are added. Measured values are also written back
        /// through ApplySize, so the call can change stored sizes and unhide indexes.
        /// </summary>
        public RangeMap<double> GetSizeRuns(ExportFormat format)
        {
            // A set, so a boundary shared by several layers appears once.
            var widths = new HashSet<int>();
            widths.Add(0);

            if (isColumn)
                widths.Add(16384);
            else
                widths.Add(1048576);

            foreach (IndexSpan k in hiddenRuns)
            {
                widths.Add(k.Start);
                widths.Add(k.End);
            }

            foreach (TaggedSpan<double> w in SizeRuns)
            {
                widths.Add(w.Start);
                widths.Add(w.End);
            }

            var re = new RangeMap<double>(0, true);

            var eu = new RangeMap<double>();

            var ev = new RangeMap<double>();

            // Measuring only runs when the page setup asks for it (BestFitRows / BestFitColumns).
            // Rows get autofit heights and columns get widths measured from content.
            bool doAutoFit = !isColumn && sheet.IsLockedForEdit();

            bool repeat = isColumn && sheet.IsLockedForFormat();

            var pdfDigitWidth = sheet.GetDefaultSize(ExportFormat.Pdf);

            if (doAutoFit)
            {
                var r1 = new CellRange4(0, 0, 1048576, 16384);
                // Row heights are measured over the whole sheet; the edges of the result's runs
                // join the boundary set.
                eu = sheet.MeasureAutoFitBounds(new List<CellRange4>() { r1 }, false).Item1;

                foreach (TaggedSpan<double> c in eu)
                {
                    widths.Add(c.Start);
                    widths.Add(c.End);
                }
            }

            if (repeat)
            {
                var r1 = new CellRange4(0, 0, 1048576, 16384);
                // Column widths are measured over the whole sheet; each run's edges join the
                // boundary set.
                ev = sheet.MeasureColumnWidths(new List<CellRange4> { r1 });
                var typicalDigitWidth = sheet.GetDefaultSize(ExportFormat.Screen);
                // Measured widths are snapped the same way SetSize does it: quantized with
                // padding, then unquantized without.
                for (int i2 = 0; i2 < ev.Count; i2++)
                {
                    var c = ev[i2];
                    var px = QuantizeSize(c.Tag, typicalDigitWidth, true);
                    ev.AssignAt(c.Start, c.Length, UnquantizeSize(px, typicalDigitWidth, false));

                    widths.Add(c.Start);
                    widths.Add(c.End);
                }
            }

            var s = widths.ToList();
            s.Sort();

            // Every hidden run edge is a boundary, so each interval lies wholly inside or outside
            // the hidden runs and checking its first index is enough. Example: hidden [3,5) and a
            // size run [4,10) give [0,3), [3,4), [4,5), [5,10) and [10, limit); the two intervals
            // inside [3,5) are skipped.
            for (int i = 0; i < s.Count - 1; i++)
            {
                var l1 = s[i];
                if (hiddenRuns.Contains(l1))
                    continue;

                var nr = new TaggedSpan<double> { Start = l1, Length = s[i + 1] - l1 };

                if (doAutoFit)
                {
                    nr.Tag = eu.ValueAt(l1);
                    // A measured 0 falls back to the rendered size and writes nothing back.
                    if (nr.Tag == 0)
                        nr.Tag = GetRenderedSize(format, l1);
                    else
                        ApplySize(nr.Start, nr.Length, nr.Tag);
                }
                else if (repeat)
                {
                    // Measured widths are in width units: multiplying by the PDF value gives the
                    // output size, while ApplySize stores the width units themselves.
                    var w = ev.ValueAt(l1);
                    nr.Tag = w * pdfDigitWidth;
                    if (nr.Tag == 0)
                        nr.Tag = GetRenderedSize(format, l1);
                    else
                        ApplySize(nr.Start, nr.Length, w);
                }
                else
                {
                    nr.Tag = GetRenderedSize(format, l1);
                }

                if (nr.Tag > 0)
                {
                    re.AddSegment(nr, true);
                }
            }
            return re;
        }

        /// <summary>
        /// Stores size for the block, or hides the block when size is 0 or less, leaving stored
        /// sizes untouched in that case. A block that starts at 0 and spans the whole axis also
        /// becomes the map default and sets UsesCustomDefault. A positive size always unhides the
        /// block, which reaches the sheet as an UnHidden change.
        /// </summary>
        public void ApplySize(int start, int count, double size)
        {
            if (size <= 0)
            {
                SetHidden(start, count, true);
                return;
            }

            if (start == 0)
            {
                if (count >= (isColumn ? 16384 : 1048576))
                {
                    sizes.DefaultValue = size;
                    UsesCustomDefault = true;
                }
            }

            ApplySizeRuns(start, count, size);
            SetHidden(start, count, false);
        }

        /// <summary>
        /// Writes the explicit size and adjusts the dependent layers. The block is marked in
        /// wrapRuns, and its pending font and align marks are dropped so the SizeRuns getter will
        /// not autofit it. Its text runs are removed. Hidden state is not touched here.
        /// </summary>
        public void ApplySizeRuns(int start, int count, double size)
        {
            sizes.AssignAt(start, count, size);
            wrapRuns.InsertMerge(start, count);
            fontRuns.Excise(start, count);
            alignRuns.Excise(start, count);
            textRuns.RemoveSpan(start, count);
        }

        /// <summary>
        /// Drops the pending autofit marks (font and align) for the block without changing any
        /// sizes.
        /// </summary>
        public void RemoveFontRuns(int start, int count)
        {
            fontRuns.Excise(start, count);
            alignRuns.Excise(start, count);
        }

        /// <summary>
        /// Removes explicit sizes and wrap marks for the block; RemoveSizeAndWrap does the same two
        /// steps.
        /// </summary>
        public void RemoveSizeRuns(int start, int count)
        {
            sizes.RemoveSpan(start, count);
            wrapRuns.Excise(start, count);
        }

        /// <summary>
        /// Tri-state answer for the block, taken from sizes.GetRangeStatus.
        /// </summary>
        public bool? HasDefaultSize(int start, int count)
        {
            return sizes.GetRangeStatus(start, count);
        }

        /// <summary>
        /// Moves an index forward past the hidden run that contains it. An index that is not in a
        /// hidden run, including one before the next run, comes back unchanged. With [5,8) hidden,
        /// 6 gives 8 and 3 gives 3.
        /// </summary>
        public int SkipHidden(int index)
        {
            int segment = hiddenRuns.FindSegmentIndex(index);
            if (segment >= 0)
            {
                if (hiddenRuns[segment].Start <= index)
                    index = hiddenRuns[segment].End;
            }

            return index;
        }

        /// <summary>
        /// Counts the indexes of EffectiveSizes segments that lie before index. A segment ending at
        /// or before it adds its whole length, and the segment containing it adds the part before
        /// it. Segment lengths are summed, not stored sizes. With segments [0,5) and [8,20), index
        /// 10 gives 5 + 2 = 7.
        /// </summary>
        public int GetOffset(int index)
        {
            int x = 0;
            for (int i = 0; i < EffectiveSizes.Count; i++)
            {
                var kvp = EffectiveSizes[i];
                if (index >= kvp.End)
                {
                    x += kvp.Length;
                    continue;
                }

                if (index > kvp.Start)
                {
                    x += index - kvp.Start;
                }
                break;
            }
            return x;
        }

        /// <summary>
        /// Inverse of GetOffset over the same segments. With [0,5) and [8,20), offset 7 passes the
        /// first 5 indexes and lands 2 into the second segment, giving 10. An offset beyond all
        /// segments gives -1.
        /// </summary>
        public int GetIndexAtOffset(int offset)
        {
            int px = 0;
            for (int i = 0; i < EffectiveSizes.Count; i++)
            {
                var kvp = EffectiveSizes[i];
                if (offset < px + kvp.Length)
                {
                    return kvp.Start + offset - px;
                }
                px += kvp.Length;
            }
            return -1;
        }

        /// <summary>
        /// Yields the visible spans of a window, treating both hidden runs and size-0 runs as
        /// hidden. includeHidden sets the meaning of count. When false, count is the window length
        /// with hidden indexes included. When true, count is the number of visible indexes to
        /// return, so the window stretches past hidden runs. Example: start 0, count 10 and [3,5)
        /// hidden give [0,3) and [5,10) when false, but [0,3) and [5,12) when true.
        /// </summary>
        public IEnumerable<IndexSpan> EnumerateVisibleRanges(int startIndex, int count, bool includeHidden = false)
        {
            var hiddenCol = hiddenRuns.Clone();
            if (sizes != null)
            {
                foreach (TaggedSpan<double> kvp in sizes)
                {
                    if (kvp.Tag == 0)
                        hiddenCol.InsertMerge(kvp.Start, kvp.Length);
                }
            }

            var firstHiddenCol = hiddenCol.FindSegmentIndex(startIndex);
            // If there is no hidden run at or after the start, or the first one begins past the
            // window, the whole window is visible.
            if (firstHiddenCol < 0 || hiddenCol[firstHiddenCol].Start >= startIndex + count)
            {
                yield return new IndexSpan { Start = startIndex, Length = count };
                yield break;
            }

            var start = startIndex;
            for (int i = firstHiddenCol; i < hiddenCol.Count; i++)
            {
                var start2 = hiddenCol[i].Start;
                if (start2 > start)
                {
                    var length = System.Math.Min(count, start2 - start);
                    yield return new IndexSpan { Start = start, Length = length };

                    if (includeHidden)
                    {
                        count -= length;
                        if (count <= 0)
                            yield break;
                    }
                }

                if (!includeHidden)
                {
                    count -= hiddenCol[i].End - start;
                    if (count <= 0)
                        yield break;
                }

                start = hiddenCol[i].End;
            }

            if (count > 0)
            {
                yield return new IndexSpan { Start = start, Length = count };
            }
        }

        /// <summary>
        /// Counts visible indexes in [min(a,b), max(a,b)), returning a negative count when a &gt;
        /// b. Hidden runs are subtracted while walking from the one found at a. Example with [4,6)
        /// hidden, a = 2 and b = 10: 4 - 2 = 2 before the run, then 10 - 6 = 4 after it, for a
        /// total of 6; swapping a and b gives -6.
        /// </summary>
        public int CountVisibleBetween(int a, int b)
        {
            int sign = 1;
            if (a > b)
            {
                var x = a;
                a = b;
                b = x;
                sign = -1;
            }

            if (hiddenRuns.Count == 0)
                return (b - a) * sign;

            var i = hiddenRuns.FindSegmentIndex(a);
            if (i < 0)
                return (b - a) * sign;

            // If a lies inside the found run, moving a back to the run's start makes that run
            // contribute nothing. With a = 5 in the example, a becomes 4, the run adds 0, and the
            // result is 4.
            a = System.Math.Min(a, hiddenRuns[i].Start);
            int sum = 0;
            for (int j = i; j < hiddenRuns.Count; j++)
            {
                // A run ending past b stops the walk, counting only up to b or up to the run's
                // start, whichever comes first.
                if (b < hiddenRuns[j].End)
                {
                    sum += System.Math.Min(b, hiddenRuns[j].Start) - a;
                    return sum * sign;
                }
                sum += hiddenRuns[j].Start - a;
                a = hiddenRuns[j].End;
            }
            sum += b - a;
            return sum * sign;
        }

        /// <summary>
        /// Tri-state hidden check over the block, taken from hiddenRuns.CheckRange; callers in this
        /// class act only on true.
        /// </summary>
        public bool? GetHiddenState(int start, int count)
        {
            return hiddenRuns.CheckRange(start, count);
        }

        /// <summary>
        /// Marks or unmarks a block for pending autofit through fontRuns.
        /// </summary>
        public void SetFontFlag(int start, int count, bool value)
        {
            if (value)
            {
                fontRuns.InsertMerge(start, count);

                if (!isColumn)
                {
                    // For rows, indexes that are already marked in the wrap flags are dropped.
                    foreach (IndexSpan k in WrapRuns)
                        fontRuns.Excise(k.Start, k.Length);
                }
            }
            else
            {
                fontRuns.Excise(start, count);
            }
        }

        public void SetAlignFlag(int start, int count)
        {
            alignRuns.InsertMerge(start, count);
        }

        /// <summary>
        /// Hides or shows a block, clears the EffectiveSizes cache, and sends the sheet a Hidden or
        /// UnHidden change for it. With flag set, the summary set is then rebuilt from the hidden
        /// state of every group.
        /// </summary>
        public void SetHidden(int start, int count, bool hidden, bool flag = false)
        {
            if (hidden)
                hiddenRuns.InsertMerge(start, count);
            else
                hiddenRuns.Excise(start, count);

            effectiveSizes = null;

            var po = new RangeSet();
            po.InsertMerge(start, count);
            // !isColumn is passed as the axis flag here, as in every other ApplyAxisChange call in
            // this class.
            sheet.ApplyAxisChange(po, !isColumn, hidden ? EditKind.Hidden : EditKind.UnHidden);

            if (flag)
                ResetSummaryIndexes(start, count);
        }

        /// <summary>
        /// Batch form of SetHidden, without the summary rebuild. spans is enumerated up to three
        /// times (Any, the loop, and the RangeSet built for the notification), so it must yield the
        /// same items each time. Null or empty input returns before any change.
        /// </summary>
        public void SetHidden(IEnumerable<IndexSpan> spans, bool hidden)
        {
            if (spans == null || !spans.Any())
                return;

            if (hidden)
            {
                foreach (IndexSpan item in spans)
                {
                    hiddenRuns.InsertMerge(item.Start, item.Length);
                }
            }
            else
            {
                foreach (IndexSpan item in spans)
                {
                    hiddenRuns.Excise(item.Start, item.Length);
                }
            }

            effectiveSizes = null;

            sheet.ApplyAxisChange(new RangeSet(spans), !isColumn, hidden ? EditKind.Hidden : EditKind.UnHidden);
        }

        /// <summary>
        /// Replaces the summary set with the summary positions of groups whose whole detail block
        /// is hidden. Each position is clamped to 0, so with summaries before, a group starting at
        /// 0 uses 0.
        /// </summary>
        private void ResetSummaryIndexes(int start, int count)
        {
            List<int> list = new List<int>();
            foreach (var c in Groups)
            {
                int v;
                if (SummaryAfterDetail)
                    v = c.Start + c.Count;
                else
                    v = c.Start - 1;

                v = System.Math.Max(v, 0);

                bool? hidden = GetHiddenState(c.Start, c.Count);
                if (hidden != null && hidden == true)
                {
                    list.Add(v);
                }
            }

            summaryIndexes = new HashSet<int>(list);
        }

        /// <summary>
        /// Where a group's summary sits: the index after its detail when true, the one before when
        /// false. Changing it drops the summary set, which holds positions computed for the old
        /// side. The AxisLayout.IsSummaryAfter implementation writes the field without dropping the
        /// set.
        /// </summary>
        public bool SummaryAfterDetail
        {
            get
            {
                return summaryAfter;
            }
            set
            {
                if (summaryAfter != value)
                {
                    summaryAfter = value;
                    summaryIndexes = null;
                }
            }
        }

        /// <summary>
        /// Highest level in groupLevels, or 0 when there are no levels.
        /// </summary>
        public int MaxOutlineLevel
        {
            get
            {
                int max = 0;
                foreach (TaggedSpan<int> kvp in groupLevels)
                {
                    if (kvp.Tag > max)
                        max = kvp.Tag;
                }
                return max;
            }
        }

        /// <summary>
        /// Summary set, rebuilt lazily. Reading Groups may run BuildGroups, which itself fills
        /// summaryIndexes from the hidden state through UpdateSummaryIndexes. The second null check
        /// keeps that result instead of overwriting it with CollectSummaryIndexes.
        /// </summary>
        public HashSet<int> SummaryIndexes
        {
            get
            {
                if (summaryIndexes == null)
                {
                    List<OutlineGroup> list = Groups;
                    if (summaryIndexes == null)
                        summaryIndexes = CollectSummaryIndexes(SummaryAfterDetail, list);
                }
                return summaryIndexes;
            }
        }

        /// <summary>
        /// Outline tree, built on the first read after Invalidate.
        /// </summary>
        public List<OutlineGroup> Groups
        {
            get
            {
                if (groups == null)
                    BuildGroups();

                return groups;
            }
        }

        public object GroupList => Groups;

        /// <summary>
        /// Membership test on SummaryIndexes, which rebuilds the set first when it is null.
        /// </summary>
        public bool IsSummaryIndex(int index)
        {
            return SummaryIndexes.Contains(index);
        }

        /// <summary>
        /// Rebuilds the tree from groupLevels, then derives each group's collapsed state and the
        /// summary set from which indexes are hidden. groups is assigned first, so
        /// UpdateSummaryIndexes finds it through Groups and does not recurse.
        /// </summary>
        private void BuildGroups()
        {
            groups = CreateGroups(groupLevels);
            UpdateSummaryIndexes(SummaryAfterDetail);
        }

        /// <summary>
        /// Rebuilds the tree but keeps the current summary set: each new group whose summary
        /// position is in the set is collapsed, so collapse state survives a change in level runs.
        /// With no set, the groups are rebuilt and left as created.
        /// </summary>
        public void RefreshGroups()
        {
            groups = CreateGroups(groupLevels);

            if (summaryIndexes == null)
            {
                return;
            }

            foreach (var c in groups)
            {
                int v;
                if (SummaryAfterDetail)
                    v = c.Start + c.Count;
                else
                    v = c.Start - 1;

                v = System.Math.Max(v, 0);

                if (summaryIndexes.Contains(v))
                    c.Collapse();
            }
        }

        /// <summary>
        /// Adds or removes a position in the summary set, building the set first if it is null.
        /// </summary>
        public void SetSummaryIndex(int index, bool value)
        {
            if (value)
                SummaryIndexes.Add(index);
            else
                SummaryIndexes.Remove(index);
        }

        /// <summary>
        /// Summary positions of the groups marked Collapsed, on the side given by after; positions
        /// below 0 become 0.
        /// </summary>
        private HashSet<int> CollectSummaryIndexes(bool after, List<OutlineGroup> list)
        {
            HashSet<int> hashSet = new HashSet<int>();
            foreach (var c in list)
            {
                int index = 0;
                if (after)
                    index = c.Start + c.Count;
                else
                    index = c.Start - 1;

                index = System.Math.Max(index, 0);
                if (c.Collapsed)
                    hashSet.Add(index);
            }
            return hashSet;
        }

        /// <summary>
        /// Turns level runs into outline groups using a stack of open groups, one per level. A run
        /// opens groups for the levels it adds. A following adjacent run at a lower or equal level
        /// closes the deeper groups and extends the one on top, and a gap closes all of them.
        /// Closed groups pass their count to the group below, and empty groups are dropped.
        /// Example: [0,2)=1, [2,5)=2, [5,6)=1 gives a level-2 group at 2 with count 3 and a level-1
        /// group at 0 with count 6.
        /// </summary>
        private List<OutlineGroup> CreateGroups(RangeMap<int> levels)
        {
            List<OutlineGroup> list = new List<OutlineGroup>();
            Stack<OutlineGroup> stack = new Stack<OutlineGroup>();
            int total = levels.Count;
            for (int index = 0; index < total; index++)
            {
                var kvp = levels.Segments[index];

                // An empty stack means a new chain of runs starts here, so groups for levels 1 up
                // to this run's level are opened.
                if (stack.Count == 0)
                {
                    PushGroups(stack, kvp, 1);
                }

                if (index == total - 1)
                {
                    PopAllGroups(list, stack);
                    continue;
                }

                var kvp2 = levels.Segments[index + 1];

                if (kvp.End == kvp2.Start)
                {
                    // A deeper next run opens only the levels above the current one; the outer
                    // groups receive its length later, when the inner group is popped.
                    if (kvp.Tag < kvp2.Tag)
                    {
                        PushGroups(stack, kvp2, kvp.Tag + 1);
                        continue;
                    }

                    while (stack.Count > 0 && stack.Peek().Level > kvp2.Tag)
                    {
                        PopGroup(list, stack);
                    }

                    if (stack.Count > 0)
                    {
                        stack.Peek().Count += kvp2.Length;
                    }
                }
                else
                {
                    // A gap between runs ends every open group.
                    PopAllGroups(list, stack);
                }
            }

            LinkGroups(list);
            return list;
        }

        /// <summary>
        /// Opens groups for levels fromLevel through segment.Tag at the segment's start. Only the
        /// deepest takes the segment's length; the outer ones start at 0 and grow as inner groups
        /// are popped.
        /// </summary>
        private void PushGroups(Stack<OutlineGroup> stack, TaggedSpan<int> segment, int fromLevel)
        {
            for (int i = fromLevel; i <= segment.Tag; i++)
            {
                if (i < segment.Tag)
                    stack.Push(new OutlineGroup(this, segment.Start, 0, i, false));
                else
                    stack.Push(new OutlineGroup(this, segment.Start, segment.Length, i, false));
            }
        }

        private void PopAllGroups(List<OutlineGroup> list, Stack<OutlineGroup> stack)
        {
            while (stack.Count > 0)
            {
                PopGroup(list, stack);
            }
        }

        /// <summary>
        /// Closes the top group. An empty group is discarded; otherwise its count is added to the
        /// enclosing group and it joins the result, inner groups before outer ones.
        /// </summary>
        private void PopGroup(List<OutlineGroup> list, Stack<OutlineGroup> stack)
        {
            var n = stack.Pop();
            if (n.Count == 0)
                return;

            if (stack.Count > 0)
                stack.Peek().Count += n.Count;

            list.Add(n);
        }

        /// <summary>
        /// Sets each group's Parent to the deepest other group whose Start..End range contains it,
        /// then fills Children from those parents. Groups at MaxOutlineLevel are skipped as parent
        /// candidates. Both passes compare every pair of groups, so the work grows with the square
        /// of the group count.
        /// </summary>
        private void LinkGroups(List<OutlineGroup> list)
        {
            var max = MaxOutlineLevel;
            foreach (var na in list)
            {
                if (na.Level == max)
                    continue;

                foreach (var nc in list)
                {
                    if (na.Equals(nc))
                        continue;

                    if (!(na.Start <= nc.Start && na.End >= nc.End))
                        continue;

                    if (nc.Parent == null)
                    {
                        nc.Parent = na;
                        continue;
                    }

                    if (na.Level > nc.Parent.Level)
                        nc.Parent = na;
                }
            }

            foreach (var nj in list)
            {
                if (nj.Level == max)
                    continue;

                foreach (var nk in list)
                {
                    if (nk.Parent != null)
                    {
                        if (nj.Equals(nk.Parent))
                            nj.Children.Add(nk);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes collapse state from hidden indexes. A group counts as collapsed when its last
        /// detail index (summaries after) or its first detail index (summaries before) is hidden.
        /// Such a group is marked Collapsed and its summary position is added. Groups that are not
        /// hidden keep their current Collapsed value.
        /// </summary>
        public void UpdateSummaryIndexes(bool after)
        {
            if (summaryIndexes == null)
                summaryIndexes = new HashSet<int>();
            else
                summaryIndexes.Clear();

            foreach (var c in Groups)
            {
                int v;

                if (after)
                    v = c.Start + c.Count - 1;
                else
                    v = c.Start;

                v = System.Math.Max(v, 0);

                var hidden = GetHiddenState(v, 1);
                if (hidden != null && hidden == true)
                {
                    c.Collapsed = true;
                    if (after)
                        summaryIndexes.Add(c.Start + c.Count);
                    else
                        summaryIndexes.Add(c.Start - 1);
                }
            }
        }

        /// <summary>
        /// Raises the outline level by 1 over [start, start + count). Runs are split at the block
        /// edges, gaps inside the block are filled with level 1, and pieces are merged with
        /// neighbours at the same level. Here end is inclusive, while a segment's End is exclusive.
        /// Example: from [2,5)=1, InsertIndexRun(3, 1) gives [2,3)=1, [3,4)=2, [4,5)=1.
        /// </summary>
        public void InsertIndexRun(int start, int count)
        {
            Invalidate();

            var i = groupLevels.FindSegment(start);
            // With no run at or after start, the block becomes a new level-1 run.
            if (i < 0)
            {
                groupLevels.AddRange(start, count, 1, true);
                return;
            }
            var kvp = groupLevels.Segments[i];

            int end = start + count - 1;

            // The block lies wholly before the next run. It becomes level 1, joined to a level-1
            // run ending at start, a level-1 run beginning right after end, or both.
            if (end < kvp.Start)
            {
                if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == 1)
                {
                    groupLevels.Segments[i - 1].Length += count;

                    if (end == kvp.Start - 1 && kvp.Tag == 1)
                    {
                        groupLevels.Segments[i - 1].Length += kvp.Length;
                        groupLevels.RemoveSlots(i, 1);
                    }
                }
                else
                {
                    if (end == kvp.Start - 1 && kvp.Tag == 1)
                    {
                        groupLevels.Segments[i].Start = start;
                    }
                    else
                    {
                        groupLevels.InsertSlots(i, 1);
                        groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = 1 };
                    }
                }
                return;
            }

            // The part before the found run becomes level 1; the rest is raised by the general
            // pass below.
            if (start < kvp.Start)
            {
                int d1 = kvp.Start - start;

                if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == 1)
                {
                    groupLevels.Segments[i - 1].Length += d1;
                }
                else
                {
                    groupLevels.InsertSlots(i, 1);
                    groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = d1, Tag = 1 };
                    ++i;
                }
            }
            else if (start == kvp.Start)
            {
                // The block starts at the run's start and ends inside it. The front gets level +
                // 1, joined to a previous run already at that level, and the rest keeps its level.
                if (end < kvp.End - 1)
                {
                    groupLevels.Segments[i].Start = end + 1;
                    groupLevels.Segments[i].Length = kvp.End - end - 1;

                    if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag + 1)
                    {
                        groupLevels.Segments[i - 1].Length += count;
                    }
                    else
                    {
                        groupLevels.InsertSlots(i, 1);
                        groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag + 1 };
                    }
                    return;
                }
                else if (end == kvp.End - 1)
                {
                    // The block covers the run exactly, so the run is raised and merged with
                    // neighbours now at the same level.
                    groupLevels.Segments[i].Tag++;

                    if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag + 1)
                    {
                        groupLevels.Segments[i - 1].Length += count;
                        groupLevels.RemoveSlots(i, 1);
                        --i;
                    }
                    if (i < groupLevels.Count - 1 && groupLevels.Segments[i + 1].Start == kvp.End && groupLevels.Segments[i + 1].Tag == kvp.Tag + 1)
                    {
                        groupLevels.Segments[i].Length += groupLevels.Segments[i + 1].Length;
                        groupLevels.RemoveSlots(i + 1, 1);
                    }
                    return;
                }
                else
                {
                    // The block runs past this run. The run is joined to a previous run already at
                    // level + 1 if there is one; otherwise the general pass raises it.
                    if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag + 1)
                    {
                        groupLevels.Segments[i - 1].Length += kvp.Length;
                        groupLevels.RemoveSlots(i, 1);
                    }
                }
            }
            else
            {
                // The block starts and ends inside the run, so the run is split in three with the
                // middle raised.
                if (end < kvp.End - 1)
                {
                    groupLevels.Segments[i].Length = start - kvp.Start;
                    ++i;
                    groupLevels.InsertSlots(i, 2);
                    groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag + 1 };
                    ++i;
                    groupLevels.Segments[i] = new TaggedSpan<int> { Start = end + 1, Length = kvp.End - end - 1, Tag = kvp.Tag };
                    return;
                }
                else if (end == kvp.End - 1)
                {
                    // The block ends together with the run. The run is shortened, and its tail
                    // becomes level + 1, joined to a following run already at that level.
                    groupLevels.Segments[i].Length -= count;

                    if (i < groupLevels.Count - 1 && groupLevels.Segments[i + 1].Start == kvp.End && groupLevels.Segments[i + 1].Tag == kvp.Tag + 1)
                    {
                        groupLevels.Segments[i + 1].Start = start;
                    }
                    else
                    {
                        ++i;
                        groupLevels.InsertSlots(i, 1);
                        groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag + 1 };
                    }
                    return;
                }
                else
                {
                    // The block starts inside the run and extends past it. The run is split at
                    // start, and its tail is raised by the general pass.
                    int x1 = kvp.End - start;
                    groupLevels.Segments[i].Length -= x1;
                    ++i;
                    groupLevels.InsertSlots(i, 1);
                    groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = x1, Tag = kvp.Tag };
                }
            }

            // General pass: raise every run from i up to the run holding end, filling the gaps
            // between them with level 1 so the whole block is grouped.
            var j = groupLevels.FindSegment(end);
            // With no run at or after end, all runs from i are raised and the gaps filled. The
            // rest of the block after the last run is covered with level 1.
            if (j < 0)
            {
                for (int k = i; k < groupLevels.Count; k++)
                {
                    groupLevels.Segments[k].Tag++;
                }

                for (int k = i; k < groupLevels.Count - 1; k++)
                {
                    var gapStart = groupLevels.Segments[k].End;
                    var gapEnd = groupLevels.Segments[k + 1].Start;

                    if (gapStart != gapEnd)
                    {
                        ++k;
                        groupLevels.InsertSlots(k, 1);
                        groupLevels.Segments[k] = new TaggedSpan<int> { Start = gapStart, End = gapEnd, Tag = 1 };
                    }
                }

                var last = groupLevels.Segments[groupLevels.Count - 1].End;
                groupLevels.AddRange(last, start + count - last, 1, true);
                return;
            }

            var kvp2 = groupLevels.Segments[j];

            for (int k = i; k < j; k++)
            {
                groupLevels.Segments[k].Tag++;
            }

            for (int k = i; k < j; k++)
            {
                var gapStart = groupLevels.Segments[k].End;
                var gapEnd = groupLevels.Segments[k + 1].Start;
                if (gapStart != gapEnd)
                {
                    ++k;
                    groupLevels.InsertSlots(k, 1);
                    groupLevels.Segments[k] = new TaggedSpan<int> { Start = gapStart, End = gapEnd, Tag = 1 };
                    ++j;
                }
            }

            // The block ends in the gap before the run found for end, so that part of the gap
            // becomes level 1.
            if (end < kvp2.Start)
            {
                var nextStart = groupLevels.Segments[j - 1].End;
                groupLevels.InsertSlots(j, 1);
                groupLevels.Segments[j] = new TaggedSpan<int> { Start = nextStart, Length = end - nextStart + 1, Tag = 1 };
            }
            else if (end == kvp2.End - 1)
            {
                // The block ends together with this run: raise the run and join a following run
                // already at the new level.
                groupLevels.Segments[j].Tag++;

                if (j < groupLevels.Count - 1 && groupLevels.Segments[j + 1].Start == kvp2.End && groupLevels.Segments[j + 1].Tag == kvp2.Tag + 1)
                {
                    groupLevels.Segments[j].Length += groupLevels.Segments[j + 1].Length;
                    groupLevels.RemoveSlots(j + 1, 1);
                }
            }
            else
            {
                // The block ends inside this run, so the run is split and only the front is
                // raised.
                groupLevels.Segments[j].Start = end + 1;
                groupLevels.Segments[j].Length = kvp2.End - end - 1;

                groupLevels.InsertSlots(j, 1);
                groupLevels.Segments[j] = new TaggedSpan<int> { Start = kvp2.Start, Length = end - kvp2.Start + 1, Tag = kvp2.Tag + 1 };
            }
        }

        /// <summary>
        /// Lowers the outline level by 1 over [start, start + count), the inverse of
        /// InsertIndexRun. Runs are split at the block edges, runs reaching level 0 are removed,
        /// and pieces at a neighbour's level are merged. Block indexes without a run stay without
        /// one. Example: from [2,3)=1, [3,4)=2, [4,5)=1, RemoveIndexRun(3, 1) lowers the middle to
        /// 1 and merges all three into [2,5)=1.
        /// </summary>
        public void RemoveIndexRun(int start, int count)
        {
            Invalidate();

            var i = groupLevels.FindSegment(start);
            if (i < 0)
                return;

            var kvp = groupLevels.Segments[i];

            int end = start + count - 1;
            // The block lies wholly in a gap before the next run, so there is nothing to lower.
            if (end < kvp.Start)
                return;

            if (start >= kvp.Start)
            {
                if (start == kvp.Start)
                {
                    // The block starts at the run's start and ends inside it. The front drops a
                    // level, or disappears if it was at level 1.
                    if (end < kvp.End - 1)
                    {
                        groupLevels.Segments[i].Start = end + 1;
                        groupLevels.Segments[i].Length = kvp.End - end - 1;

                        if (kvp.Tag > 1)
                        {
                            if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag - 1)
                            {
                                groupLevels.Segments[i - 1].Length += count;
                            }
                            else
                            {
                                groupLevels.InsertSlots(i, 1);
                                groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag - 1 };
                            }
                        }
                        return;
                    }
                    else if (end == kvp.End - 1)
                    {
                        // A level-1 run covered exactly is removed. A higher run is lowered and
                        // merged with neighbours at the new level.
                        if (kvp.Tag <= 1)
                        {
                            groupLevels.RemoveSlots(i, 1);
                            return;
                        }

                        groupLevels.Segments[i].Tag--;

                        if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag - 1)
                        {
                            groupLevels.Segments[i - 1].Length += count;
                            groupLevels.RemoveSlots(i, 1);
                            --i;
                        }

                        if (i < groupLevels.Count - 1 && groupLevels.Segments[i + 1].Start == kvp.End && groupLevels.Segments[i + 1].Tag == kvp.Tag - 1)
                        {
                            groupLevels.Segments[i].Length += groupLevels.Segments[i + 1].Length;
                            groupLevels.RemoveSlots(i + 1, 1);
                        }
                        return;
                    }
                    else
                    {
                        // The block runs past a run starting at start. A level-1 run is removed
                        // now. A higher run is joined to a previous run one level lower if one
                        // exists; otherwise the general pass lowers it.
                        if (kvp.Tag <= 1)
                        {
                            groupLevels.RemoveSlots(i, 1);
                        }
                        else
                        {
                            if (i > 0 && groupLevels.Segments[i - 1].End == start && groupLevels.Segments[i - 1].Tag == kvp.Tag - 1)
                            {
                                groupLevels.Segments[i - 1].Length += kvp.Length;
                                groupLevels.RemoveSlots(i, 1);
                            }
                        }
                    }
                }
                else
                {
                    // The block starts and ends inside the run. The run is split in three with the
                    // middle lowered, or in two around a dropped middle when the run is at level
                    // 1.
                    if (end < kvp.End - 1)
                    {
                        groupLevels.Segments[i].Length = start - kvp.Start;
                        ++i;
                        if (kvp.Tag <= 1)
                        {
                            groupLevels.InsertSlots(i, 1);
                            groupLevels.Segments[i] = new TaggedSpan<int> { Start = end + 1, Length = kvp.End - end - 1, Tag = kvp.Tag };
                            return;
                        }
                        else
                        {
                            groupLevels.InsertSlots(i, 2);
                            groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag - 1 };
                            ++i;
                            groupLevels.Segments[i] = new TaggedSpan<int> { Start = end + 1, Length = kvp.End - end - 1, Tag = kvp.Tag };
                            return;
                        }
                    }
                    else if (end == kvp.End - 1)
                    {
                        // The block ends together with the run: the run is shortened and its tail
                        // lowered, joining a following run already at that level.
                        groupLevels.Segments[i].Length -= count;

                        if (kvp.Tag > 1)
                        {
                            if (i < groupLevels.Count - 1 && groupLevels.Segments[i + 1].Start == kvp.End && groupLevels.Segments[i + 1].Tag == kvp.Tag - 1)
                            {
                                groupLevels.Segments[i + 1].Start = start;
                                groupLevels.Segments[i + 1].Length += count;
                            }
                            else
                            {
                                ++i;
                                groupLevels.InsertSlots(i, 1);
                                groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = count, Tag = kvp.Tag - 1 };
                            }
                        }
                        return;
                    }
                    else
                    {
                        // The block starts inside the run and extends past it. The run is split at
                        // start, so the general pass lowers only the tail.
                        int x1 = kvp.End - start;
                        groupLevels.Segments[i].Length -= x1;
                        ++i;
                        groupLevels.InsertSlots(i, 1);
                        groupLevels.Segments[i] = new TaggedSpan<int> { Start = start, Length = x1, Tag = kvp.Tag };
                    }
                }
            }

            // General pass: lower each run from i up to the run holding end, removing runs that
            // reach 0; j moves back with each removal.
            var j = groupLevels.FindSegment(end);
            if (j < 0)
            {
                for (int k = i; k < groupLevels.Count; k++)
                {
                    --groupLevels.Segments[k].Tag;
                    if (groupLevels.Segments[k].Tag <= 0)
                    {
                        groupLevels.RemoveSlots(k, 1);
                        --k;
                    }
                }
                return;
            }

            var kvp2 = groupLevels.Segments[j];

            for (int k = i; k < j; k++)
            {
                --groupLevels.Segments[k].Tag;
                if (groupLevels.Segments[k].Tag <= 0)
                {
                    groupLevels.RemoveSlots(k, 1);
                    --k;
                    --j;
                }
            }

            // The block reaches into the last run. All of that run is lowered when the block ends
            // with it; otherwise the run is split and only the front is lowered.
            if (end >= kvp2.Start)
            {
                if (end == kvp2.End - 1)
                {
                    if (kvp2.Tag <= 1)
                    {
                        groupLevels.RemoveSlots(j, 1);
                        return;
                    }

                    groupLevels.Segments[j].Tag--;

                    if (j < groupLevels.Count - 1 && groupLevels.Segments[j + 1].Start == kvp2.End && groupLevels.Segments[j + 1].Tag == kvp2.Tag - 1)
                    {
                        groupLevels.Segments[j].Length += groupLevels.Segments[j + 1].Length;
                        groupLevels.RemoveSlots(j + 1, 1);
                    }
                }
                else
                {
                    groupLevels.Segments[j].Start = end + 1;
                    groupLevels.Segments[j].Length = kvp2.End - end - 1;

                    if (kvp2.Tag > 1)
                    {
                        groupLevels.InsertSlots(j, 1);
                        groupLevels.Segments[j] = new TaggedSpan<int> { Start = kvp2.Start, Length = end - kvp2.Start + 1, Tag = kvp2.Tag - 1 };
                    }
                }
            }
        }

        /// <summary>
        /// Shows outline levels up to level. Groups with Level not greater than level are expanded,
        /// groups one level deeper are collapsed, and deeper ones are left alone. The summary set
        /// is dropped afterwards so it is rebuilt from the new state. A negative level does
        /// nothing.
        /// </summary>
        public void CollapseGroupsTo(int level)
        {
            if (level >= 0)
            {
                foreach (var c in Groups)
                {
                    if (c.Level <= level)
                    {
                        c.Expand(true);
                    }
                    else if (c.Level == level + 1)
                    {
                        c.Collapse();
                    }
                }

                summaryIndexes = null;
            }
        }

        /// <summary>
        /// Passes runs to groupLevels.ExceptRanges and drops the cached groups; an empty set
        /// changes nothing.
        /// </summary>
        public void ApplyRuns(RangeSet runs)
        {
            if (runs.Count <= 0)
                return;

            groupLevels.ExceptRanges(runs);
            Invalidate();
        }

        public void RemoveSizeAndWrap(int start, int count)
        {
            sizes.RemoveSpan(start, count);
            wrapRuns.Excise(start, count);
        }

        /// <summary>
        /// Drops the outline tree and the summary set. The next read rebuilds both from groupLevels
        /// and the hidden state, so collapse state that is not reflected in hidden indexes is not
        /// kept.
        /// </summary>
        public void Invalidate()
        {
            summaryIndexes = null;
            groups = null;
        }

        /// <summary>
        /// Gives the same result as SkipHidden: an index inside a hidden run moves to the run's
        /// end.
        /// </summary>
        public int GetVisibleStart(int index)
        {
            int segment = hiddenRuns.FindSegmentIndex(index);
            if (segment < 0)
                return index;

            if (index < hiddenRuns[segment].Start)
                return index;
            else
                return hiddenRuns[segment].End;
        }

        /// <summary>
        /// For an index inside a hidden run, returns the last index before that run; other indexes
        /// come back unchanged. With [5,8) hidden, 6 gives 4.
        /// </summary>
        public int GetVisibleEnd(int index)
        {
            int segment = hiddenRuns.FindSegmentIndex(index);
            if (segment < 0)
                return index;

            if (index < hiddenRuns[segment].Start)
                return index;
            else
                return hiddenRuns[segment].Start - 1;
        }

        public bool UsesCustomDefault
        {
            get
            {
                return usesCustomDefault;
            }
            set
            {
                usesCustomDefault = value;
            }
        }

        /// <summary>
        /// The explicit interface setter writes the field directly and leaves the summary set as it
        /// is.
        /// </summary>
        bool AxisLayout.IsSummaryAfter { get => summaryAfter; set => summaryAfter = value; }

        /// <summary>
        /// Toggles the group whose summary sits at index, or else the group containing index at
        /// that index's level. collapsed must equal the group's current state, or ArgumentException
        /// is thrown; a collapsed group is then expanded and an expanded one collapsed. If no group
        /// is found, nothing happens.
        /// </summary>
        public void SetGroupCollapsed(int index, bool collapsed)
        {
            var group = FindGroupBySummary(index);
            if (group == null)
                group = FindGroupAt(index);

            if (group != null)
            {
                if (group.Collapsed != collapsed)
                    throw new System.ArgumentException(ResourceStrings.ExceptionShowDetail2);

                if (collapsed)
                    group.Expand(true);
                else
                    group.Collapse();
            }
        }

        /// <summary>
        /// Looks up the level at index, then returns the first group of that level whose Start to
        /// End range includes index. An index with no level finds no group, since groups start at
        /// level 1.
        /// </summary>
        public OutlineGroup FindGroupAt(int index)
        {
            int level = FindRunIndex(index);
            foreach (var nf in Groups)
            {
                if (nf.Level == level && nf.Start <= index && nf.End >= index)
                {
                    return nf;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first group whose summary position, on the side set by SummaryAfterDetail,
        /// equals index. Positions are not clamped here, so with summaries before, a group starting
        /// at 0 matches -1.
        /// </summary>
        public OutlineGroup FindGroupBySummary(int index)
        {
            foreach (var nd in Groups)
            {
                if (SummaryAfterDetail)
                {
                    if (index == nd.Start + nd.Count)
                    {
                        return nd;
                    }
                }
                else
                {
                    if (index == nd.Start - 1)
                    {
                        return nd;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Before scanning the groups, rejects indexes outside the span where summary positions can
        /// lie. With summaries after, that span runs from the first run's End to the last run's
        /// End. With summaries before, it runs from the first run's Start - 1 to the last run's
        /// Start - 1.
        /// </summary>
        public bool IsSummaryRow(int index)
        {
            if (groupLevels == null || groupLevels.Count == 0)
                return false;

            if (SummaryAfterDetail)
            {
                if (index < groupLevels.Segments[0].End || index > groupLevels.Segments[groupLevels.Count - 1].End)
                    return false;
            }
            else
            {
                if (index < groupLevels.Segments[0].Start - 1 || index > groupLevels.Segments[groupLevels.Count - 1].Start - 1)
                    return false;
            }

            foreach (var nd in Groups)
            {
                if (SummaryAfterDetail)
                {
                    if (index == nd.Start + nd.Count)
                    {
                        return true;
                    }
                }
                else
                {
                    if (index == nd.Start - 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Assigns level directly over the block, with no merging, then drops the cached groups.
        /// </summary>
        public void SetIndexLevel(int start, int count, int level)
        {
            groupLevels.AssignAt(start, count, level);
            Invalidate();
        }

        /// <summary>
        /// Returns the outline level at index, not a position.
        /// </summary>
        public int FindRunIndex(int index)
        {
            return groupLevels.ValueAt(index);
        }

        /// <summary>
        /// Calls TrimExcess on the sizes, hidden and group-level layers only; the other layers are
        /// not touched.
        /// </summary>
        public void ClearAll()
        {
            sizes.TrimExcess();
            hiddenRuns.TrimExcess();
            groupLevels.TrimExcess();
        }

        RangeSet AxisLayout.HiddenRuns => hiddenRuns;

        /// <summary>
        /// Explicit size map, returned by reference. For rows, each read first flushes pending
        /// autofit: every fontRuns and alignRuns run becomes a row range across all columns, the
        /// set is cleared, and sheet.ApplyAutoFitRows runs. Because the set is cleared before the
        /// call, a SizeRuns read made during autofit finds nothing left to flush.
        /// </summary>
        public RangeMap<double> SizeRuns
        {
            get
            {
                if (!isColumn)
                {
                    if (FontRuns.Count > 0)
                    {
                        var nw = new List<CellRange4>();
                        for (int i = 0; i < FontRuns.Count; ++i)
                        {
                            var kvp = FontRuns.SegmentArray[i];
                            // int.MaxValue as the column count makes each range cover every column
                            // of its rows.
                            var ob = new CellRange4(kvp.Start, 0, kvp.Length, int.MaxValue);
                            nw.Add(ob);
                        }
                        FontRuns.Clear();
                        sheet.ApplyAutoFitRows(nw, false);
                    }

                    if (AlignRuns.Count > 0)
                    {
                        var nw = new List<CellRange4>();
                        for (int i = 0; i < AlignRuns.Count; ++i)
                        {
                            var kvp = AlignRuns.SegmentArray[i];
                            var ob = new CellRange4(kvp.Start, 0, kvp.Length, int.MaxValue);
                            nw.Add(ob);
                        }
                        AlignRuns.Clear();
                        sheet.ApplyAutoFitRows(nw, false);
                    }
                }

                return sizes;
            }
        }

        public RangeMap<string> TextRuns => textRuns;

        /// <summary>
        /// Like SizeRuns, but flushes only fontRuns; alignRuns stay pending.
        /// </summary>
        public RangeMap<double> SizeRunsSnapshot
        {
            get
            {
                if (!isColumn)
                {
                    if (FontRuns.Count > 0)
                    {
                        var nw = new List<CellRange4>();
                        for (int i = 0; i < FontRuns.Count; ++i)
                        {
                            var kvp = FontRuns.SegmentArray[i];
                            var ob = new CellRange4(kvp.Start, 0, kvp.Length, int.MaxValue);
                            nw.Add(ob);
                        }
                        FontRuns.Clear();
                        sheet.ApplyAutoFitRows(nw, false);
                    }
                }

                return sizes;
            }
        }

        /// <summary>
        /// Size map returned without any autofit flush.
        /// </summary>
        public RangeMap<double> RawSizeRuns => sizes;

        RangeMap<int> AxisLayout.GroupLevels => groupLevels;

        HashSet<int> AxisLayout.SummaryIndexSet => SummaryIndexes;

        Worksheet4 AxisLayout.Owner => sheet;

        public RangeSet FillRuns => fillRuns;
        public RangeSet BorderRuns => borderRuns;
        public RangeSet WrapRuns => wrapRuns;
        public RangeSet FontRuns => fontRuns;
        public RangeSet AlignRuns => alignRuns;
        public RangeSet StyleRuns => styleRuns;
        public RangeSet HiddenMarkRuns => hiddenMarkRuns;

        /// <summary>
        /// Copy of this axis for another sheet. MemberwiseClone copies the scalar fields, and then
        /// every layer, the summary set and any cached EffectiveSizes are cloned so later edits
        /// stay separate. groups is cleared because each OutlineGroup is built with a reference to
        /// its axis, so the clone rebuilds its own tree.
        /// </summary>
        public SheetAxis CloneFor(Worksheet4 owner)
        {
            var clone = (SheetAxis)this.MemberwiseClone();
            clone.sheet = owner;
            clone.sizes = sizes.Clone();
            clone.wrapRuns = wrapRuns.Clone();
            clone.styleRuns = styleRuns.Clone();
            clone.fillRuns = fillRuns.Clone();
            clone.borderRuns = borderRuns.Clone();
            clone.fontRuns = fontRuns.Clone();
            clone.alignRuns = alignRuns.Clone();
            clone.hiddenRuns = hiddenRuns.Clone();
            clone.groupLevels = groupLevels.Clone();
            clone.hiddenMarkRuns = hiddenMarkRuns.Clone();
            clone.textRuns = textRuns.Clone();

            if (summaryIndexes != null)
                clone.summaryIndexes = new HashSet<int>(summaryIndexes);

            if (effectiveSizes != null)
                clone.effectiveSizes = effectiveSizes.Clone();

            clone.groups = null;
            return clone;
        }

        /// <summary>
        /// Sets or clears hidden marks only; hidden state, the EffectiveSizes cache and the sheet
        /// are left as they are.
        /// </summary>
        public void SetHiddenMark(int start, int count, bool value)
        {
            if (value)
            {
                hiddenMarkRuns.InsertMerge(start, count);
            }
            else
            {
                hiddenMarkRuns.Excise(start, count);
            }
        }
    }
}
