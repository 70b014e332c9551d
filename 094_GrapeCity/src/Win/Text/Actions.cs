/*
 * Caret movement, selection and editing over a segmented text model, where each position is a
 * CharPosition made of a child segment index and an offset, and simple mode uses index -1 with
 * offsets into the whole Text. NavigateUtility holds no state: its static methods take the current
 * position and return a target by walking Children with the Segments selector predicates. Each
 * action implements ISegmentsAction.Execute, reads SelectionStart and SelectionEnd, asks
 * NavigateUtility for a target, and applies it through segments.Select. The editing actions set
 * the selection first and then call Remove, Insert, Replace or SetText, and combine the result
 * into operationContext.OperationResult with |=, which keeps any result set by an earlier action
 * on the same context.
 */
using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Text
{
    #region NavigateUtility
    /// <summary>
    /// 跳转工具类。
    /// </summary>
    internal abstract class NavigateUtility
    {
        /// <summary>
        /// Walks backward from currentSegmentIndex. When editable, each step jumps to the last
        /// child before the current one that passes DefaultSelectorPredicate; otherwise it steps
        /// back by exactly one. With skipZeroLengthSegment, a candidate is passed over when its
        /// Length is 0 and it has MinimumLength 0 or ShowPromptChar false, and the search continues
        /// from that candidate. Returns -1 for null segments, for simple mode, or when no candidate
        /// is left.
        /// </summary>
        internal static int GetPreviousSegmentIndex(ISegments segments, int currentSegmentIndex, bool editable, bool skipZeroLengthSegment)
        {
            if (null == segments || segments.IsSimpleMode)
            {
                return -1;
            }
            do
            {
                if (editable)
                {
                    currentSegmentIndex = segments.Children.FindLastIndex(currentSegmentIndex - 1, Segments.DefaultSelectorPredicate);
                }
                else
                {
                    --currentSegmentIndex;
                }
                // The zero-length skip is applied in the non-editable walk only to candidates the
                // default selector accepts, so an empty segment that the selector rejects is still
                // returned as the neighbour.
                if (-1 != currentSegmentIndex && skipZeroLengthSegment
                    && (editable || Segments.DefaultSelector.Select(segments.Children[currentSegmentIndex])))
                {
                    if (segments.Children[currentSegmentIndex].Length == 0
                        && (segments.Children[currentSegmentIndex].MinimumLength == 0 || segments.Children[currentSegmentIndex].ShowPromptChar == false))
                    {
                        // Inside a do-while(true), continue jumps back to the top of the loop with
                        // currentSegmentIndex already set to the skipped candidate, so the next
                        // search starts from there.
                        continue;
                    }
                }
                // Reached when the candidate is -1 or is kept; the bounds check below maps any
                // index outside Children to -1.
                break;
            }
            while (true);
            if (currentSegmentIndex >= 0 && currentSegmentIndex < segments.Children.Count)
            {
                return currentSegmentIndex;
            }
            return -1;
        }

        /// <summary>
        /// Forward mirror of GetPreviousSegmentIndex, with the same editable and zero-length
        /// skipping rules. Example, non-editable with 4 children: current 2 gives 3, and current 3
        /// gives 4, which is set to -1 so the loop ends and -1 is returned.
        /// </summary>
        internal static int GetNextSegmentIndex(ISegments segments, int currentSegmentIndex, bool editable, bool skipZeroLengthSegment)
        {
            if (null == segments || segments.IsSimpleMode)
            {
                return -1;
            }
            do
            {
                if (editable)
                {
                    currentSegmentIndex = segments.Children.FindIndex(currentSegmentIndex + 1, Segments.DefaultSelectorPredicate);
                }
                else
                {
                    ++currentSegmentIndex;
                    // The non-editable step is not bounded by a search call, so running past the
                    // last child is turned into -1 here. Without this, the Children lookup in the
                    // skip test would go out of range.
                    if (currentSegmentIndex >= segments.Children.Count)
                    {
                        currentSegmentIndex = -1;
                    }
                }
                if (-1 != currentSegmentIndex && skipZeroLengthSegment
                    && (editable || Segments.DefaultSelector.Select(segments.Children[currentSegmentIndex])))
                {
                    if (segments.Children[currentSegmentIndex].Length == 0
                        && (segments.Children[currentSegmentIndex].MinimumLength == 0 || segments.Children[currentSegmentIndex].ShowPromptChar == false))
                    {
                        continue;
                    }
                }
                break;
            }
            while (true);
            if (currentSegmentIndex >= 0 && currentSegmentIndex < segments.Children.Count)
            {
                return currentSegmentIndex;
            }
            return -1;
        }

        /// <summary>
        /// Chooses a segment near currentSegmentIndex. The current index is returned right away
        /// when includeCurrentSegment is set and either the walk is non-editable or the current
        /// segment passes the selector. Otherwise it tries one direction and then the other, in the
        /// order given by forwardFirst, and returns -1 when both directions fail.
        /// </summary>
        internal static int GetNearSegmentIndex(ISegments segments, int currentSegmentIndex, bool editable, bool skipZeroLengthSegment, bool includeCurrentSegment, bool forwardFirst)
        {
            if (null == segments || segments.IsSimpleMode)
            {
                return -1;
            }
            if (includeCurrentSegment)
            {
                if (editable)
                {
                    // Children is indexed directly here, so the index must be valid whenever
                    // includeCurrentSegment is true. An editable current segment that the selector
                    // rejects falls through to the neighbour search.
                    if (Segments.DefaultSelector.Select(segments.Children[currentSegmentIndex]))
                    {
                        return currentSegmentIndex;
                    }
                }
                else
                {
                    return currentSegmentIndex;
                }
            }

            int result = -1;
            if (forwardFirst)
            {
                result = GetNextSegmentIndex(segments, currentSegmentIndex, editable, skipZeroLengthSegment);
                if (result == -1)
                {
                    result = GetPreviousSegmentIndex(segments, currentSegmentIndex, editable, skipZeroLengthSegment);
                }
            }
            else
            {
                result = GetPreviousSegmentIndex(segments, currentSegmentIndex, editable, skipZeroLengthSegment);
                if (result == -1)
                {
                    result = GetNextSegmentIndex(segments, currentSegmentIndex, editable, skipZeroLengthSegment);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the last child before currentSegmentIndex that matches ShiftSelectorPredicate
        /// when skipZeroLengthLiteralField is set, or DefaultVisibleSelectorPredicate otherwise.
        /// Any result outside Children becomes -1.
        /// </summary>
        internal static int GetPreviousVisibleSegmentIndex(ISegments segments, int currentSegmentIndex, bool skipZeroLengthLiteralField)
        {
            if (null == segments || segments.IsSimpleMode)
            {
                return -1;
            }
            int previousIndex = segments.Children.FindLastIndex(currentSegmentIndex - 1,
                skipZeroLengthLiteralField ? Segments.ShiftSelectorPredicate : Segments.DefaultVisibleSelectorPredicate);
            if (0 <= previousIndex && segments.Children.Count > previousIndex)
            {
                return previousIndex;
            }
            return -1;
        }

        /// <summary>
        /// 根据位置查找定位位置后的下一个可见segment位置(-1:不存在)
        /// </summary>
        internal static int GetNextVisibleSegmentIndex(ISegments segments, int currentSegmentIndex)
        {
            // Unlike the previous-segment variant, this search always uses ShiftSelectorPredicate.
            if (null == segments || segments.IsSimpleMode)
            {
                return -1;
            }
            int nextIndex = segments.Children.FindIndex(currentSegmentIndex + 1, Segments.ShiftSelectorPredicate);
            if (0 <= nextIndex && segments.Children.Count > nextIndex)
            {
                return nextIndex;
            }
            return -1;
        }

        // DeleteLeftAction使用
        internal static CharPosition GetPreviousDeletePosition(ISegments segments, CharPosition currentPosition)
        {
            // In simple mode the offset is an index into the whole Text. An offset in
            // 1..Text.Length moves back by TextHelper.GetBackSpaceDeleteLength; for example,
            // offset 5 with a delete length of 1 gives (-1, 4). An offset of 0 or one past
            // Text.Length gives (-1, 0).
            if (segments.IsSimpleMode)
            {
                int charSpaceIndex = currentPosition.Offset;
                int charPositionOffset = 0;
                if (charSpaceIndex > 0 && charSpaceIndex <= segments.Text.Length)
                {
                    int deleteLength = TextHelper.GetBackSpaceDeleteLength(segments.Text, charSpaceIndex);
                    charPositionOffset = charSpaceIndex - deleteLength;
                }
                return new CharPosition(-1, charPositionOffset);
            }
            // A selectable segment with the caret past its start deletes inside that same segment,
            // measured against the child's own text.
            bool isCurrentSegmentCalRact = Segments.DefaultSelector.Select(segments.Children[currentPosition.SegmentIndex]);
            if (isCurrentSegmentCalRact && currentPosition.Offset > 0)
            {

                int charSpaceIndex = currentPosition.Offset;
                var text = segments.Children[currentPosition.SegmentIndex].Text;
                int deleteLength = TextHelper.GetBackSpaceDeleteLength(text, charSpaceIndex);
                int charPositionOffset = charSpaceIndex - deleteLength;
                return new CharPosition(currentPosition.SegmentIndex, charPositionOffset);
            }
            else
            {
                // At a segment start, or in a segment the selector rejects, the target is the
                // previous editable segment that is not empty. With none, the unchanged caret is
                // returned, so the caller's selection stays collapsed.
                int prevSegmentIndex = GetPreviousSegmentIndex(segments, currentPosition.SegmentIndex, true, true);
                if (prevSegmentIndex == -1)
                {
                    return currentPosition;
                }

                var segmentItem = segments.Children[prevSegmentIndex];
                var text = segmentItem.Text;
                var itemLength = text.Length;
                // The target is the end of the previous segment minus one backspace unit; for
                // example, text "12" with a delete length of 1 gives offset 1 in that segment.
                int deleteLength = TextHelper.GetBackSpaceDeleteLength(text, itemLength);
                var charPositionOffset = itemLength - deleteLength;
                return new CharPosition(prevSegmentIndex, charPositionOffset);
            }
        }

        // DeleteRightAction 使用
        internal static CharPosition GetNextDeletePosition(ISegments segments, CharPosition currentPosition)
        {
            // In simple mode the target is offset + 1, passed through TextHelper.PickUpCharStop
            // with the same false flag that the rightward moves use. If the caret is already at or
            // beyond segments.Length, the target is clamped to Length.
            if (segments.IsSimpleMode)
            {
                int charSpaceIndex = currentPosition.Offset;
                int charPositionOffset = charSpaceIndex + 1;
                TextHelper.PickUpCharStop(segments.Text, ref charPositionOffset, false);
                return new CharPosition(-1, (currentPosition.Offset < segments.Length) ? charPositionOffset : segments.Length);
            }
            // Nothing is removed forward from a segment the selector rejects, so the caret
            // position itself is returned as the target.
            bool isCurrentSegmentCalRact = Segments.DefaultSelector.Select(segments.Children[currentPosition.SegmentIndex]);
            if (!isCurrentSegmentCalRact)
            {
                return currentPosition;
            }
            if (currentPosition.Offset < segments.Children[currentPosition.SegmentIndex].Length)
            {
                int charSpaceIndex = currentPosition.Offset;
                int charPositionOffset = charSpaceIndex + 1;
                TextHelper.PickUpCharStop(segments.Text, ref charPositionOffset, false);
                return new CharPosition(currentPosition.SegmentIndex, charPositionOffset);
            }
            else
            {
                // At the end of the current segment, the next segment is found with the
                // non-editable, zero-length-skipping walk. It is used only if the selector accepts
                // it, and the target is offset 1 in it, so the range covers its first character.
                int nextSegmentIndex = GetNextSegmentIndex(segments, currentPosition.SegmentIndex, false, true);
                if (nextSegmentIndex == -1 || !(Segments.DefaultSelector.Select(segments.Children[nextSegmentIndex])))
                {
                    return currentPosition;
                }
                else
                {
                    return new CharPosition(nextSegmentIndex, 1);
                }
            }
        }

        /// <summary>
        /// 获取第一个可跳转的位置
        /// </summary>
        internal static CharPosition GetFirstPosition(ISegments segments, bool editable, bool absolute)
        {
            // Simple mode always starts at (-1, 0). Otherwise the start is (0, 0), or the start of
            // the first selectable child when editable is set.
            if (segments.IsSimpleMode)
            {
                return new CharPosition(-1, 0);
            }
            CharPosition position = new CharPosition(0, 0);
            if (editable)
            {
                var index = segments.Children.FindIndex(0, Segments.DefaultSelectorPredicate);
                if (-1 != index)
                {
                    position = new CharPosition(index, 0);
                }
            }
            // With absolute set, the position is returned without comparing it to the end of the
            // text.
            if (absolute)
            {
                return position;
            }
            // Otherwise the position is capped at the CharPosition that FromCharSpaceIndex maps
            // segments.Length to, so the result never lies after the end of the text.
            var charSpaceIndex = segments.Length;
            // FIX BUG #43562
            position = position > CharPosition.FromCharSpaceIndex(charSpaceIndex, segments,
                new OrderArbiter(true)) ? CharPosition.FromCharSpaceIndex(charSpaceIndex, segments,
                new OrderArbiter(true)) : position;
            return position;
        }

        /// <summary>
        /// 获取最后一个可跳转的位置
        /// </summary>
        internal static CharPosition GetLastPosition(ISegments segments, bool editable, bool absolute)
        {
            // Simple mode ends at (-1, segments.Length). Otherwise the default is the end of the
            // last child, or the end of the last selectable child when editable is set, with the
            // same absolute and capping rules as GetFirstPosition.
            if (segments.IsSimpleMode)
            {
                return new CharPosition(-1, segments.Length); ;
            }
            // Children must be non-empty here, since the last child is read without a count check.
            var lastIndex = segments.Children.Count - 1;
            CharPosition position = new CharPosition(lastIndex, segments.Children[lastIndex].Length);
            if (editable)
            {
                var index = segments.Children.FindLastIndex(Segments.DefaultSelectorPredicate);
                if (-1 != index)
                {
                    position = new CharPosition(index, segments.Children[index].Length);
                }
            }
            if (absolute)
            {
                return position;
            }
            var charSpaceIndex = segments.Length;
            // FIX BUG #43562
            position = position > CharPosition.FromCharSpaceIndex(charSpaceIndex, segments,
                new OrderArbiter(true)) ? CharPosition.FromCharSpaceIndex(charSpaceIndex, segments,
                new OrderArbiter(true)) : position;
            return position;
        }

        // CaretLeftAction 使用
        internal static CharPosition GetPreviousBerthPosition(ISegments segments, CharPosition currentPosition)
        {
            // Target for a plain left-arrow move. In simple mode it is offset - 1 snapped by
            // PickUpCharStop with the backward flag. Inside a selectable segment with an offset
            // above 0, it steps back one character stop within that segment. Otherwise it goes to
            // the end of the previous editable segment, or to (0, 0) when there is none.
            if (segments.IsSimpleMode)
            {
                // 非计算片段的所有位置为停泊点(扩展镜像点：Index为-1)
                int previousPosition = currentPosition.Offset - 1;
                string text = segments.Text;
                TextHelper.PickUpCharStop(text, ref previousPosition, true);
                return new CharPosition(-1, previousPosition);
            }
            bool isCurrentSegmentCalRact = Segments.DefaultSelector.Select(segments.Children[currentPosition.SegmentIndex]);
            if (isCurrentSegmentCalRact && currentPosition.Offset > 0)
            {
                int charSpaceIndex = currentPosition.Offset - 1;
                string text = segments.Children[currentPosition.SegmentIndex].Text;
                TextHelper.PickUpCharStop(text, ref charSpaceIndex, true);
                return new CharPosition(currentPosition.SegmentIndex, charSpaceIndex);
            }
            else
            {
                // Zero-length segments are not skipped here (last argument false), so an empty
                // editable segment can receive the caret.
                int previousSegmentIndex = GetPreviousSegmentIndex(segments, currentPosition.SegmentIndex, true, false);
                if (previousSegmentIndex == -1)
                {
                    return new CharPosition(0, 0);
                }
                // Fix Bug #42555
                if (isCurrentSegmentCalRact && currentPosition.SegmentIndex == previousSegmentIndex + 1)
                {
                    return GetPreviousBerthPosition(segments, new CharPosition(previousSegmentIndex, segments.Children[previousSegmentIndex].Length));
                }
                return new CharPosition(previousSegmentIndex, segments.Children[previousSegmentIndex].Length);
            }
        }

        // CaretRightAction 使用
        internal static CharPosition GetNextBerthPosition(ISegments segments, CharPosition currentPosition)
        {
            // Target for a plain right-arrow move, mirroring GetPreviousBerthPosition. In simple
            // mode it is offset + 1 snapped forward. Inside a selectable segment it steps forward
            // one character stop. Otherwise it goes to the start of the next editable segment.
            if (segments.IsSimpleMode)
            {
                // 非计算片段的所有位置为停泊点(扩展镜像点：Index为-1)
                int nextPosition = currentPosition.Offset + 1;
                string text = segments.Text;
                TextHelper.PickUpCharStop(text, ref nextPosition, false);
                return new CharPosition(-1, nextPosition);
            }
            bool isCurrentSegmentCalRact = Segments.DefaultSelector.Select(segments.Children[currentPosition.SegmentIndex]);
            if (isCurrentSegmentCalRact && currentPosition.Offset < segments.Children[currentPosition.SegmentIndex].Length)
            {
                int charSpaceIndex = currentPosition.Offset + 1;
                string text = segments.Children[currentPosition.SegmentIndex].Text;
                TextHelper.PickUpCharStop(text, ref charSpaceIndex, false);
                return new CharPosition(currentPosition.SegmentIndex, charSpaceIndex);
            }
            else
            {
                // With no editable segment ahead, the caret goes to the end of the last visible
                // segment at or after the current one.
                int nextSegmentIndex = GetNextSegmentIndex(segments, currentPosition.SegmentIndex, true, false);
                if (nextSegmentIndex == -1)
                {
                    return GetLastVisiblePositionAfterCurrent(segments, currentPosition);
                }
                // Fix Bug #42555
                if (isCurrentSegmentCalRact && currentPosition.SegmentIndex == nextSegmentIndex - 1)
                {
                    return GetNextBerthPosition(segments, new CharPosition(nextSegmentIndex, 0));
                }
                return new CharPosition(nextSegmentIndex, 0);
            }
        }

        /// <summary>
        /// Scans from the last child back down to the current segment index, the current one
        /// included. It returns the end of the first non-null Visible segment it meets, or the
        /// unchanged position when none is visible.
        /// </summary>
        internal static CharPosition GetLastVisiblePositionAfterCurrent(ISegments segments, CharPosition currentPosition)
        {
            var count = segments.Children.Count;
            for (int i = count - 1; i >= currentPosition.SegmentIndex; --i)
            {
                var segment = segments.Children[i];
                if (null != segment && segment.Visible)
                {
                    return new CharPosition(i, segment.Length);
                }
            }
            return currentPosition;
        }

        /// <summary>
        /// Returns the end of the last selectable child when that child is at or after the current
        /// segment. When no selectable child exists, FindLastIndex gives -1, which is below any
        /// non-negative current index, so the current position is returned.
        /// </summary>
        internal static CharPosition GetLastEditablePositionAfterCurrent(ISegments segments, CharPosition currentPosition)
        {
            int index = segments.Children.Count - 1;
            index = segments.Children.FindLastIndex(index, Segments.DefaultSelectorPredicate);
            if (index < currentPosition.SegmentIndex)
            {
                return currentPosition;
            }
            return new CharPosition(index, segments.Children[index].Length);
        }

        /// <summary>
        /// 获取前一个可选区域的停泊点(强制锚定至最接近的停泊点)!
        /// </summary>
        // ShiftCaretLeftAction 使用
        internal static CharPosition GetPreviousSelectablePosition(ISegments segments, CharPosition currentPosition)
        {
            // Target for Shift+Left. Unlike the plain caret move, it steps inside any segment
            // whether or not the selector accepts it, so the selection can extend over literal
            // segments.
            if (segments.IsSimpleMode)
            {
                int previousPosition = currentPosition.Offset - 1;
                string text = segments.Text;
                TextHelper.PickUpCharStop(text, ref previousPosition, true);
                return new CharPosition(-1, previousPosition);
            }
            // At the very start of the segmented text there is nothing further left to extend
            // over.
            if (0 == currentPosition.SegmentIndex && 0 == currentPosition.Offset)
            {
                return currentPosition;
            }
            if (0 < currentPosition.Offset)
            {
                int charSpaceIndex = currentPosition.Offset - 1;
                string text = segments.Children[currentPosition.SegmentIndex].Text;
                TextHelper.PickUpCharStop(text, ref charSpaceIndex, true);
                return new CharPosition(currentPosition.SegmentIndex, charSpaceIndex);
            }
            // At a segment start, the previous visible segment is found with
            // ShiftSelectorPredicate, and the target is one before its end, so its last character
            // joins the selection: length 3 gives (previous, 2). An empty or missing segment gives
            // (0, 0).
            var previousIndex = NavigateUtility.GetPreviousVisibleSegmentIndex(segments, currentPosition.SegmentIndex, true);
            var previousLength = (-1 == previousIndex) ? 0 : segments.Children[previousIndex].Length;
            if (-1 != previousIndex && 0 < previousLength)
            {
                return new CharPosition(previousIndex, previousLength - 1);
            }
            return new CharPosition(0, 0);
        }

        // ShiftCaretRightAction 使用
        internal static CharPosition GetNextSelectablePosition(ISegments segments, CharPosition currentPosition)
        {
            // Target for Shift+Right, mirroring GetPreviousSelectablePosition. In simple mode it
            // is offset + 1 snapped forward.
            if (segments.IsSimpleMode)
            {
                int nextPosition = currentPosition.Offset + 1;
                string text = segments.Text;
                TextHelper.PickUpCharStop(text, ref nextPosition, false);
                return new CharPosition(-1, nextPosition);
            }
            // If the caret already equals the end of the last visible segment, the selection
            // cannot grow, and the position is returned unchanged.
            var lastPosition = GetLastVisiblePositionAfterCurrent(segments, currentPosition);
            if (currentPosition == lastPosition)
            {
                return currentPosition;
            }
            if (currentPosition.Offset < segments.Children[currentPosition.SegmentIndex].Length)
            {
                int charSpaceIndex = currentPosition.Offset + 1;
                string text = segments.Children[currentPosition.SegmentIndex].Text;
                TextHelper.PickUpCharStop(text, ref charSpaceIndex, false);
                return new CharPosition(currentPosition.SegmentIndex, charSpaceIndex);
            }
            // At a segment end the target is offset 1 in the next visible segment, covering its
            // first character. With no such segment it falls back to the end of the last visible
            // segment.
            var nextIndex = NavigateUtility.GetNextVisibleSegmentIndex(segments, currentPosition.SegmentIndex);
            if (-1 != nextIndex)
            {
                return new CharPosition(nextIndex, 1);
            }
            return lastPosition;
        }

        /// <summary>
        /// 修正镜像点
        /// 1、区间选区段首定位向前镜像点偏移0扩展一个镜像点（只存在定点选择时）
        /// 2、区间选区段尾定位向后镜像点追加（只存在选区定点时）
        /// </summary>
        public static CharPosition AdjustSelectPosition(ISegments segments, CharPosition position)
        {
            // Moves a requested position that lies on a segment boundary to the side where input
            // can continue. Simple mode and null segments are returned unchanged. The fixed-length
            // right-to-left DateSegments case has its own rules, and all other segmented text
            // follows the general rules below.
            if (null == segments || segments.IsSimpleMode)
            {
                return position;
            }
            var selector = Segments.DefaultSelector;
            var currentSegment = segments.Children[position.SegmentIndex];
            var infoSegments = segments as DateSegments;
            // Fixed-length right-to-left date text: a position at offset 0 after the first segment
            // moves to the end of the previous segment when that segment is selectable and not
            // IsOver. A position at or past the end of a non-last segment that the selector
            // rejects moves to the start of the next segment when the next one is selectable.
            if (infoSegments != null && infoSegments.RightToLeft && infoSegments.FixLength)
            {
                if (position.SegmentIndex > 0 && position.Offset == 0)
                {
                    // 从后 offset == 0 点击 修正将切换到最后一个可计算片段
                    var prevSegmentIndex = position.SegmentIndex - 1;
                    var prevSegment = segments.Children[prevSegmentIndex];
                    if (selector.Select(prevSegment) && !prevSegment.IsOver)
                    {
                        return new CharPosition(prevSegmentIndex, prevSegment.Length);
                    }
                }
                else if (position.SegmentIndex < segments.Children.Count - 1 && position.Offset >= currentSegment.Length)
                {
                    // 从前 offset >= 总长度 点击 修正将切换到最前一个可计算片段
                    if (!selector.Select(currentSegment))
                    {
                        var nextSegmentIndex = position.SegmentIndex + 1;
                        var nextSegment = segments.Children[nextSegmentIndex];
                        if (selector.Select(nextSegment))
                        {
                            return new CharPosition(nextSegmentIndex, 0);
                        }
                    }
                }
                return position;
            }
            if (position.SegmentIndex > 0 && position.Offset == 0)
            {
                // 向前点击 offset == 0 扩展一个路由点
                int prevVisibleSegmentIndex = GetPreviousVisibleSegmentIndex(segments, position.SegmentIndex, false);
                int prevSegmentIndex = GetPreviousSegmentIndex(segments, prevVisibleSegmentIndex + 1, false, true);
                if (prevSegmentIndex != -1)
                {
                    var prevSegment = segments.Children[prevSegmentIndex];
                    // A selectable previous segment that is not IsOver and has MinimumLength
                    // different from MaximumLength keeps the position at its end.
                    if (selector.Select(prevSegment) && !prevSegment.IsOver && prevSegment.MinimumLength != prevSegment.MaximumLength)
                    {
                        // 前段存在多出位的片段（即输入位键入满位后新增一个镜像点）的情况
                        return new CharPosition(prevSegmentIndex, prevSegment.Length);
                    }
                    else if (selector.Select(currentSegment))
                    {
                        return new CharPosition(prevSegmentIndex + 1, 0);
                    }
                    // When the segment found is directly before the current one, the position goes
                    // to its end; otherwise it goes to the start of the segment after it.
                    if (prevSegmentIndex + 1 == position.SegmentIndex)
                    {
                        return new CharPosition(prevSegmentIndex, prevSegment.Length);
                    }
                    return new CharPosition(prevSegmentIndex + 1, 0);
                }
                return new CharPosition(0, 0);
            }
            // End-side boundary: either the segment is IsOver with the offset at its
            // CurrentLength, or the offset equals MaximumLength. Example: segment 2 with
            // MaximumLength 4 and offset 4 becomes (3, 0) when segment 3 is selectable.
            if ((currentSegment.IsOver && position.Offset == currentSegment.CurrentLength) ||
                currentSegment.MaximumLength == position.Offset)
            {
                // FIX BUG #41956-1
                // 向后点击 offset == 最大 扩展一个路由点
                int nextSegmentIndex1 = GetNextSegmentIndex(segments, position.SegmentIndex, false, true);
                if (nextSegmentIndex1 != -1)
                {
                    var nextSegment = segments.Children[nextSegmentIndex1];
                    // The target is always position.SegmentIndex + 1, not nextSegmentIndex1. A
                    // next segment that is not adjacent moves the position to the segment right
                    // after the current one, and an adjacent next segment moves it only when the
                    // selector accepts it.
                    if (nextSegmentIndex1 != position.SegmentIndex + 1 || selector.Select(nextSegment))
                    {
                        return new CharPosition(position.SegmentIndex + 1, 0);
                    }
                }
                else if (position.SegmentIndex != segments.Children.Count - 1)
                {
                    return new CharPosition(position.SegmentIndex + 1, 0);
                }
                return position;
            }
            return position;
        }
    }
    #endregion

    #region DelegateAction
    /// <summary>
    /// Adapts an ActionHandler delegate to ISegmentsAction. The delegate is checked for null once
    /// in the constructor, so Execute can call it without a check.
    /// </summary>
    internal sealed class DelegateAction : ISegmentsAction
    {
        private ActionHandler _actionHandler;
        public DelegateAction(ActionHandler actionHandler)
        {
            if (actionHandler == null)
            {
                throw new ArgumentNullException("actionHandler");
            }
            _actionHandler = actionHandler;
        }

        public void Execute(ISegments segments, OperationContext operationContext)
        {
            _actionHandler(segments, operationContext);
        }
    }
    #endregion

    #region ShowLiteralsAction
    /// <summary>
    /// Sets ShowPromptChar on every child according to the ShowLiterals mode, then clamps the
    /// selection so it does not extend past the end of the displayed range.
    /// </summary>
    internal class ShowLiteralsAction : ISegmentsAction
    {
        private ShowLiterals _showLiterals;

        public ShowLiteralsAction(ShowLiterals showLiterals)
        {
            _showLiterals = showLiterals;
        }

        public void Execute(ISegments segments, OperationContext operationContext)
        {
            // With no children there are no flags to set, and no range to clamp to.
            if (segments.Children.Count <= 0)
            {
                return;
            }
            int lastCompletedSegmentIndex;
            CharPosition selectionEnd;
            // PostNone shows the prompt character on every child and returns before the selection
            // clamp, so the selection is left unchanged.
            if (ShowLiterals.PostNone == _showLiterals)
            {
                for (int i = 0; i < segments.Children.Count; i++)
                {
                    // 直接设置标志，NavigationUtility会找寻到非可计算片段的占位符子片段的长度作为对应长度。
                    segments.Children[i].ShowPromptChar = true;
                }
                return;
            }
            // The last selectable child whose Status is not Empty and whose Length is above 0.
            // This is -1 when nothing has been entered.
            lastCompletedSegmentIndex = segments.Children.FindLastIndex<ISegment>(target =>
                Segments.DefaultSelector.Select(target) && target.Status != SegmentStatus.Empty && target.Length > 0);
            selectionEnd = CharPosition.Empty;
            if (ShowLiterals.PostDisplay == _showLiterals)
            {
                // 如果该输入满位了但是最后的可选位不属于该rightVia的尾部时不认为是FULL的判断
                bool isLastFull = lastCompletedSegmentIndex >= 0
                    && lastCompletedSegmentIndex < segments.Children.Count - 1
                    && lastCompletedSegmentIndex ==
                    NavigateUtility.GetLastPosition(segments, true, true).SegmentIndex
                    && segments.Children[lastCompletedSegmentIndex].Status == SegmentStatus.Full;
                // Children before the last completed one show prompts, and with no completed
                // child, none do. When isLastFull is set, every child from the completed one on
                // shows its prompt, and lastCompletedSegmentIndex moves along to the final child.
                // Otherwise the children from the completed one on hide their prompts.
                for (int i = 0; i < segments.Children.Count; i++)
                {
                    var currentChild = segments.Children[i];
                    if (-1 == lastCompletedSegmentIndex)
                    {
                        currentChild.ShowPromptChar = false;
                    }
                    else if (i < lastCompletedSegmentIndex)
                    {
                        currentChild.ShowPromptChar = true;
                    }
                    else if (isLastFull)
                    {
                        currentChild.ShowPromptChar = true;
                        lastCompletedSegmentIndex = i;
                    }
                    else
                    {
                        currentChild.ShowPromptChar = false;
                    }
                }
                // The displayed range ends at (0, 0) when nothing is completed, or else at the end
                // of the last completed segment. Example: 5 children with a full last entry at 2
                // end at the end of child 4.
                if (-1 == lastCompletedSegmentIndex)
                {
                    selectionEnd = new CharPosition(0, 0);
                }
                else
                {
                    selectionEnd = new CharPosition(lastCompletedSegmentIndex,
                        segments.Children[lastCompletedSegmentIndex].Length);
                }
            }
            else
            {
                // Other modes: after the last completed child, prompts stay shown until the first
                // selectable child that is not Full or has no text. That child hides its prompt
                // and becomes currentSegmentIndex, and every child after it hides its prompt too.
                int currentSegmentIndex = -1;
                for (int i = 0; i < segments.Children.Count; i++)
                {
                    var currentChild = segments.Children[i];
                    if (-1 == lastCompletedSegmentIndex)
                    {
                        currentChild.ShowPromptChar = false;
                    }
                    else if (i < lastCompletedSegmentIndex)
                    {
                        currentChild.ShowPromptChar = true;
                    }
                    else if (-1 == currentSegmentIndex)
                    {
                        if (Segments.DefaultSelector.Select(currentChild)
                            && (currentChild.Status != SegmentStatus.Full || currentChild.Length <= 0))
                        {
                            currentChild.ShowPromptChar = false;
                            currentSegmentIndex = i;
                        }
                        else
                        {
                            currentChild.ShowPromptChar = true;
                        }
                    }
                    else
                    {
                        currentChild.ShowPromptChar = false;
                    }
                }

                if (-1 == lastCompletedSegmentIndex)
                {
                    selectionEnd = new CharPosition(0, 0);
                }
                else
                {
                    // If every child from the last completed one onward was shown, the range
                    // extends to the last child.
                    if (-1 == currentSegmentIndex)
                    {
                        currentSegmentIndex = segments.Children.Count - 1;
                    }
                    selectionEnd = new CharPosition(currentSegmentIndex,
                        segments.Children[currentSegmentIndex].Length);
                }
            }
            // Each selection end beyond selectionEnd is pulled back to it on its own. Example: a
            // selection (1, 0)-(4, 2) clamped to (3, 1) becomes (1, 0)-(3, 1).
            if (!segments.IsSimpleMode)
            {
                CharPosition currentSelectionStart = segments.SelectionStart;
                CharPosition currentSelectionEnd = segments.SelectionEnd;
                if (currentSelectionEnd > selectionEnd || currentSelectionStart > selectionEnd)
                {
                    segments.Select(currentSelectionStart > selectionEnd ? selectionEnd : currentSelectionStart,
                        currentSelectionEnd > selectionEnd ? selectionEnd : currentSelectionEnd);
                }
            }
        }
    }
    #endregion

    #region InsertAction
    internal class InsertAction : ISegmentsAction
    {
        private string _inputText = string.Empty;

        public InsertAction(string inputText)
        {
            _inputText = inputText;
        }

        /// <summary>
        /// A non-empty selection is replaced by the input, and an empty one receives it at the
        /// caret. The text goes through a local by ref, so _inputText keeps its value whatever the
        /// callee writes back, and the action can be executed again with the same text.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            var strText = _inputText;
            if (segments.SelectionStart != segments.SelectionEnd)
            {
                operationContext.OperationResult |= segments.Replace(ref strText);
            }
            else
            {
                operationContext.OperationResult |= segments.Insert(ref strText);
            }
        }
    }
    #endregion

    #region RemoveAction
    internal class RemoveAction : ISegmentsAction
    {
        public RemoveAction()
        {
        }

        /// <summary>
        /// Removes whatever the current selection covers, with no caret adjustment first.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            operationContext.OperationResult |= segments.Remove();
        }
    }
    #endregion

    #region ReplaceAction
    /// <summary>
    /// The stored selection fields default to CharPosition.Empty.
    /// </summary>
    internal class ReplaceAction : ISegmentsAction
    {
        private string _inputText = string.Empty;
        private CharPosition _selectionStart = CharPosition.Empty;
        private CharPosition _selectionEnd = CharPosition.Empty;

        public ReplaceAction(string inputText)
        {
            _inputText = inputText;
        }

        public ReplaceAction(string inputText, CharPosition selectionStart, CharPosition selectionEnd)
        {
            _inputText = inputText;
            _selectionStart = selectionStart;
            _selectionEnd = selectionEnd;
        }

        #region ISegmentsAction 成员

        public void Execute(ISegments segments, OperationContext operationContext)
        {
            string strText = _inputText;
            // The stored range is applied only when both ends were supplied; otherwise the current
            // selection is replaced.
            if (_selectionStart != CharPosition.Empty && _selectionEnd != CharPosition.Empty)
            {
                segments.Select(_selectionStart, _selectionEnd);
            }
            operationContext.OperationResult |= segments.Replace(ref strText);
        }

        #endregion
    }
    #endregion

    #region SetTextAction
    internal class SetTextAction : ISegmentsAction
    {
        private string _inputText = string.Empty;

        public SetTextAction(string inputText)
        {
            _inputText = inputText;
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// The text is passed through a local by ref, so the stored input is not changed by
        /// SetText.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            string strText = _inputText;
            operationContext.OperationResult |= segments.SetText(ref strText);
        }

        #endregion
    }
    #endregion

    #region ClearAction
    internal class ClearAction : ISegmentsAction
    {
        public ClearAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Clear is called without touching operationContext.OperationResult.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            segments.Clear();
        }

        #endregion
    }
    #endregion

    #region DeleteLeftAction
    internal class DeleteLeftAction : ISegmentsAction
    {
        public DeleteLeftAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Backspace: an empty selection is first widened leftward to the previous delete position
        /// and then removed. A non-empty selection is removed as it is.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition selectionPosition = segments.SelectionEnd;
                if (segments.IsSimpleMode)
                {
                    // Nothing lies left of offset 0 in simple mode, or left of (0, 0) in segmented
                    // text, so the method returns without calling Remove.
                    if (selectionPosition.Offset <= 0)
                    {
                        return;
                    }
                }
                else if (selectionPosition.SegmentIndex == 0 && selectionPosition.Offset == 0)
                {
                    return;
                }
                selectionPosition = NavigateUtility.GetPreviousDeletePosition(segments, selectionPosition);
                // The anchor stays at the caret and the end moves left, so the selection is set in
                // reverse order before Remove.
                segments.Select(segments.SelectionStart, selectionPosition);
            }
            operationContext.OperationResult |= segments.Remove();
        }

        #endregion
    }
    #endregion

    #region DeleteLeftWordAction
    internal class DeleteLeftWordAction : ISegmentsAction
    {
        public DeleteLeftWordAction()
        {
        }

        #region ISegmentsAction 成员

        /// <summary>
        /// Ctrl+Backspace: with an empty selection, the range runs from the caret back to offset 0
        /// of the segment that holds the previous delete position. Example: caret (2, 3) in a
        /// selectable segment gives delete position (2, 2) and then (2, 0), so Remove deletes
        /// offsets 0-3 of segment 2.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition currentSelEnd = segments.SelectionStart < segments.SelectionEnd ? segments.SelectionStart : segments.SelectionEnd;
                currentSelEnd = NavigateUtility.GetPreviousDeletePosition(segments, segments.SelectionEnd);
                currentSelEnd = new CharPosition(currentSelEnd.SegmentIndex, 0);
                segments.Select(segments.SelectionStart, currentSelEnd);
            }
            operationContext.OperationResult |= segments.Remove();
        }

        #endregion
    }
    #endregion

    #region 删除相关：DeleteRightAction和DeleteRightWordAction
    internal class DeleteRightAction : ISegmentsAction
    {
        public DeleteRightAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Delete key: with an empty selection, the anchor is moved to the next delete position and
        /// the end stays at the caret, so the range covers the next character. A non-empty
        /// selection is removed as it is.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition currentSelStart = NavigateUtility.GetNextDeletePosition(segments, segments.SelectionEnd);
                segments.Select(currentSelStart, segments.SelectionEnd);
            }
            operationContext.OperationResult |= segments.Remove();
        }

        #endregion
    }

    internal class DeleteRightWordAction : ISegmentsAction
    {
        public DeleteRightWordAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Ctrl+Delete: in simple mode the range runs from the caret to the end of the text.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                if (segments.IsSimpleMode)
                {
                    segments.Select(segments.SelectionEnd, new CharPosition(-1, segments.Length));
                }
                else
                {
                    // In segmented text the next delete position is pushed out to the end of its
                    // segment, so the rest of that segment is removed.
                    CharPosition currentSelStart = NavigateUtility.GetNextDeletePosition(segments, segments.SelectionEnd);
                    currentSelStart = new CharPosition(currentSelStart.SegmentIndex, segments.Children[currentSelStart.SegmentIndex].Length);
                    segments.Select(currentSelStart, segments.SelectionEnd);
                }
            }
            operationContext.OperationResult |= segments.Remove();
        }

        #endregion
    }
    #endregion

    #region SelectAction
    /// <summary>
    /// Stores a selection range and the auto-adjust flag, which defaults to true unless the
    /// three-argument constructor sets it; Execute hands all three values to segments.Select.
    /// </summary>
    internal class SelectAction : ISegmentsAction
    {
        private CharPosition _selectionStart = CharPosition.Empty;
        private CharPosition _selectionEnd = CharPosition.Empty;
        private bool _autoAdjustSelectiontPosition = true;

        public SelectAction(CharPosition selectionStart, CharPosition selectionEnd)
        {
            _selectionStart = selectionStart;
            _selectionEnd = selectionEnd;
        }

        public SelectAction(CharPosition selectionStart, CharPosition selectionEnd, bool autoAdjustSelectiontPosition)
            : this(selectionStart, selectionEnd)
        {
            _autoAdjustSelectiontPosition = autoAdjustSelectiontPosition;
        }

        public void Execute(ISegments segments, OperationContext operationContext)
        {
            segments.Select(_selectionStart, _selectionEnd, _autoAdjustSelectiontPosition);
        }
    }
    #endregion

    #region 键盘操作 包括: CaretLeftAction、ShiftCaretLeftAction、CaretRightAction、ShiftCaretRightAction
    #region CaretLeftAction

    /// <summary>
    /// 只做键盘左键上的处理
    /// </summary>
    internal class CaretLeftAction : ISegmentsAction
    {
        public CaretLeftAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// With a selection, Left collapses it to its left end. If that end lies in a segment the
        /// selector rejects, the caret moves to the end of the previous editable segment, or to (0,
        /// 0) when there is none. Without a selection it moves one step using
        /// GetPreviousBerthPosition.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            bool bSelect = segments.SelectionStart != segments.SelectionEnd;
            if (bSelect)
            {
                CharPosition currentSelEnd = segments.SelectionStart <= segments.SelectionEnd ? segments.SelectionStart : segments.SelectionEnd;
                if (!segments.IsSimpleMode)
                {
                    ISegment currentSegment = segments.Children[currentSelEnd.SegmentIndex];
                    if (!Segments.DefaultSelector.Select(currentSegment))
                    {
                        int previousSegmentIndex = NavigateUtility.GetPreviousSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                        if (previousSegmentIndex == -1)
                        {
                            currentSelEnd = new CharPosition(0, 0);
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(previousSegmentIndex, segments.Children[previousSegmentIndex].Length);
                        }
                    }
                }
                segments.Select(currentSelEnd, currentSelEnd);
            }
            else
            {
                CharPosition currentSelEnd = NavigateUtility.GetPreviousBerthPosition(segments, segments.SelectionEnd);
                segments.Select(currentSelEnd, currentSelEnd);
            }
        }

        #endregion
    }
    #endregion

    #region ShiftCaretLeftAction
    internal class ShiftCaretLeftAction : ISegmentsAction
    {
        public ShiftCaretLeftAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Shift+Left keeps SelectionStart as the anchor and moves only SelectionEnd.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition currentSelEnd = NavigateUtility.GetPreviousSelectablePosition(segments, segments.SelectionEnd);
            segments.Select(segments.SelectionStart, currentSelEnd);
        }

        #endregion
    }
    #endregion
    #endregion

    #region 单词操作 包括: WordLeftAction、ShiftWordLeftAction、WordRightAction
    #region WordLeftAction
    internal class WordLeftAction : ISegmentsAction
    {
        public WordLeftAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Ctrl+Left. A selection collapses exactly as in CaretLeftAction. Otherwise the caret
        /// moves to the start of a segment; in simple mode that is the text start, because
        /// GetFirstPosition with absolute set gives (-1, 0).
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition currentSelEnd;
            if (segments.SelectionStart != segments.SelectionEnd)
            {
                currentSelEnd = segments.SelectionStart <= segments.SelectionEnd
                    ? segments.SelectionStart : segments.SelectionEnd;
                if (!segments.IsSimpleMode)
                {
                    ISegment currentSegment = segments.Children[currentSelEnd.SegmentIndex];
                    if (!Segments.DefaultSelector.Select(currentSegment))
                    {
                        int previousSegmentIndex = NavigateUtility.GetPreviousSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                        if (previousSegmentIndex == -1)
                        {
                            currentSelEnd = new CharPosition(0, 0);
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(previousSegmentIndex, segments.Children[previousSegmentIndex].Length);
                        }
                    }
                }
                segments.Select(currentSelEnd, currentSelEnd);
            }
            else
            {
                CharPosition firstValidSelStart = NavigateUtility.GetFirstPosition(segments, false, true);

                if (segments.IsSimpleMode)
                {
                    segments.Select(firstValidSelStart, firstValidSelStart);
                }
                else
                {
                    currentSelEnd = segments.SelectionEnd;
                    // At offset 0 the caret goes to the start of the previous segment
                    // (non-editable walk, empty segments skipped). Inside a segment it goes to
                    // that segment's start.
                    if (currentSelEnd.Offset == 0)
                    {
                        var currentSelEndIndex = NavigateUtility.GetPreviousSegmentIndex(segments, currentSelEnd.SegmentIndex, false, true);
                        if (currentSelEndIndex == -1)
                        {
                            currentSelEnd = firstValidSelStart;
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(currentSelEndIndex, 0);
                        }
                    }
                    else
                    {
                        currentSelEnd = new CharPosition(currentSelEnd.SegmentIndex, 0);
                    }
                    // A segment the selector rejects is not a valid caret stop, so the caret moves
                    // on to the start of the previous editable segment. Example: caret (3, 0),
                    // with segment 2 a rejected literal and segment 1 editable, ends at (1, 0).
                    if (Segments.DefaultSelector.Select(segments.Children[currentSelEnd.SegmentIndex]))
                    {
                        segments.Select(currentSelEnd, currentSelEnd);
                    }
                    else
                    {
                        var currentSelEndIndex = NavigateUtility.GetPreviousSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                        if (currentSelEndIndex == -1)
                        {
                            currentSelEnd = firstValidSelStart;
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(currentSelEndIndex, 0);
                        }
                        segments.Select(currentSelEnd, currentSelEnd);
                    }
                }
            }
        }

        #endregion
    }
    #endregion

    #region  ShiftWordLeftAction
    internal class ShiftWordLeftAction : ISegmentsAction
    {
        public ShiftWordLeftAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Extends the selection like ShiftCaretLeftAction, then snaps the new end to offset 0 of
        /// the segment it lands in.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition currentSelEnd = NavigateUtility.GetPreviousSelectablePosition(segments, segments.SelectionEnd);
            currentSelEnd = new CharPosition(currentSelEnd.SegmentIndex, 0);
            segments.Select(segments.SelectionStart, currentSelEnd);
        }

        #endregion
    }
    #endregion

    #region CaretRightAction
    internal class CaretRightAction : ISegmentsAction
    {
        public CaretRightAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// With a selection, Right collapses it to its right end. If that end lies in a segment the
        /// selector rejects, the caret moves to the start of the next editable segment, or to the
        /// capped last position when there is none. Without a selection it moves one step using
        /// GetNextBerthPosition.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart != segments.SelectionEnd)
            {
                CharPosition currentSelEnd = segments.SelectionStart <= segments.SelectionEnd
                    ? segments.SelectionEnd : segments.SelectionStart;
                if (!segments.IsSimpleMode)
                {
                    ISegment currentSegment = segments.Children[currentSelEnd.SegmentIndex];
                    if (!Segments.DefaultSelector.Select(currentSegment))
                    {
                        int nextSegmentIndex = NavigateUtility.GetNextSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                        if (nextSegmentIndex == -1)
                        {
                            currentSelEnd = NavigateUtility.GetLastPosition(segments, false, false);
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(nextSegmentIndex, 0);
                        }
                    }
                }
                segments.Select(currentSelEnd, currentSelEnd);
            }
            else
            {
                CharPosition currentSelEnd = NavigateUtility.GetNextBerthPosition(segments, segments.SelectionEnd);
                segments.Select(currentSelEnd, currentSelEnd);
            }
        }

        #endregion
    }
    #endregion

    #region ShiftCaretRightAction
    internal class ShiftCaretRightAction : ISegmentsAction
    {
        public ShiftCaretRightAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Shift+Right keeps SelectionStart as the anchor and moves only SelectionEnd.
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            var segmentsEndPosition = NavigateUtility.GetNextSelectablePosition(segments, segments.SelectionEnd);
            segments.Select(segments.SelectionStart, segmentsEndPosition);
        }

        #endregion
    }
    #endregion

    #region WordRightAction
    internal class WordRightAction : ISegmentsAction
    {
        public WordRightAction()
        {
        }
        #region ISegmentsAction 成员

        /// <summary>
        /// Ctrl+Right. A selection collapses exactly as in CaretRightAction. In simple mode the
        /// caret goes to the capped last position, (-1, Length).
        /// </summary>
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            CharPosition currentSelEnd;
            if (segments.SelectionStart != segments.SelectionEnd)
            {
                currentSelEnd = segments.SelectionStart <= segments.SelectionEnd
                    ? segments.SelectionEnd : segments.SelectionStart;
                if (!segments.IsSimpleMode)
                {
                    ISegment currentSegment = segments.Children[currentSelEnd.SegmentIndex];
                    if (!Segments.DefaultSelector.Select(currentSegment))
                    {
                        int nextSegmentIndex = NavigateUtility.GetNextSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                        if (nextSegmentIndex == -1)
                        {
                            currentSelEnd = NavigateUtility.GetLastPosition(segments, false, false);
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(nextSegmentIndex, 0);
                        }
                    }
                }
                segments.Select(currentSelEnd, currentSelEnd);
            }
            else
            {
                CharPosition validLastPosition = NavigateUtility.GetLastPosition(segments, false, false);

                if (segments.IsSimpleMode)
                {
                    segments.Select(validLastPosition, validLastPosition);
                }
                else
                {
                    currentSelEnd = segments.SelectionEnd;
                    ISegment currentSegment = segments.Children[currentSelEnd.SegmentIndex];
                    // At the end of a segment, the intermediate position is the end of the next
                    // segment (non-editable walk, empty segments skipped). Inside a segment it is
                    // the end of that segment.
                    if (currentSelEnd.Offset == currentSegment.Length)
                    {
                        var currentSelEndIndex = NavigateUtility.GetNextSegmentIndex(segments, currentSelEnd.SegmentIndex, false, true);
                        if (currentSelEndIndex == -1)
                        {
                            currentSelEnd = validLastPosition;
                        }
                        else
                        {
                            currentSelEnd = new CharPosition(currentSelEndIndex, segments.Children[currentSelEndIndex].Length);
                        }
                    }
                    else
                    {
                        currentSelEnd = new CharPosition(currentSelEnd.SegmentIndex, currentSegment.Length);
                    }
                    // The intermediate position only sets where the search starts: the caret lands
                    // at the start of the next editable segment after it. Example: caret (1, 1) in
                    // segment 1 of length 3 gives (1, 3), then (3, 0) if segment 3 is the next
                    // editable one.
                    var currentSelEndIndex1 = NavigateUtility.GetNextSegmentIndex(segments, currentSelEnd.SegmentIndex, true, false);
                    if (currentSelEndIndex1 == -1)
                    {
                        // With no editable segment ahead, the caret goes to the end of the last
                        // visible segment, measured from the original caret and not from the
                        // intermediate position.
                        currentSelEnd = NavigateUtility.GetLastVisiblePositionAfterCurrent(segments, segments.SelectionEnd);
                    }
                    else
                    {
                        currentSelEnd = new CharPosition(currentSelEndIndex1, 0);
                    }
                    segments.Select(currentSelEnd, currentSelEnd);
                }
            }
        }

        #endregion
    }
    #endregion
    #endregion
}
