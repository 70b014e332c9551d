/*
 * Performs Delete on numeric segments. With a caret, it selects forward to the next delete
 * position and calls Remove; a selection is removed as it stands. It casts to NumberSegments even
 * in simple mode. At the end of the text, deletion proceeds only when the text is empty and the
 * value is 0.
 */
using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 处理删除动作
    /// </summary>
    internal class NumberDeleteRightAction : ISegmentsAction
    {
        public NumberDeleteRightAction()
        {
        }

        #region ISegmentsAction Members
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition start = segments.SelectionStart;
                CharPosition end = segments.SelectionEnd;

                NumberSegments numberSegments = (NumberSegments)segments;
                if (CharPosition.ToCharSpaceIndex(start, segments) == numberSegments.Text.Length)
                    //NumberSegments 文本为空且值为0时，前缀后缀可以删除
                    if (!(string.IsNullOrEmpty(numberSegments.Text) && numberSegments.Value == 0))
                        return;

                if (!segments.IsSimpleMode)
                {
                    // From segment 2, or from the end of the integer part, with a non-empty
                    // decimal part, Delete removes the first decimal digit, puts the caret back
                    // where it was and returns without the final Remove.
                    if (end.SegmentIndex == 2 || (end.SegmentIndex == 1 && end.Offset == numberSegments.IntegerPart.Length))
                    {
                        if (numberSegments.DecimalPart.Length > 0)
                        {
                            start = new CharPosition(3, 0);
                            CharPosition deletePosition = NavigateUtility.GetNextDeletePosition(segments, start);
                            segments.Select(deletePosition, start);
                            operationContext.OperationResult |= segments.Remove();
                            segments.Select(end, end);
                            return;
                        }
                    }
                    else if (start.SegmentIndex == 1 && start.Offset < numberSegments.IntegerPart.Length
                        && numberSegments.IntegerPart.Text[start.Offset] == numberSegments.IntegerPart.GroupSeparator)
                    {
                        // A caret in front of a group separator skips over it, so the digit after
                        // the separator is removed.
                        start.Offset++;
                    }
                }
                start = NavigateUtility.GetNextDeletePosition(segments, start);
                segments.Select(start, end);
            }

            // 由于上面已经修改了选择位置，所以下面的Remove相当于执行一次删除操作
            operationContext.OperationResult |= segments.Remove();
        }
        #endregion
    }
}
