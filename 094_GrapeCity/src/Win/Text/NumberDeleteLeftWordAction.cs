/*
 * Performs word-wise backspace on a NumberSegments. With a caret, it finds the previous delete
 * position, widens it to the start of that segment, selects back to there and calls Remove; a
 * selection is removed as it stands. It has no simple-mode branch and always casts to
 * NumberSegments.
 */
using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 处理整词回格动作
    /// </summary>
    internal class NumberDeleteLeftWordAction : ISegmentsAction
    {
        public NumberDeleteLeftWordAction()
        {
        }

        #region ISegmentsAction Members
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition start = segments.SelectionStart < segments.SelectionEnd ? segments.SelectionStart : segments.SelectionEnd;

                // 业务逻辑，光标移动到第一个字符的位置时，无删除字符的可能性
                if (start.SegmentIndex == 0 && start.Offset == 0)
                {
                    return;
                }

                NumberSegments numberSegments = (NumberSegments)segments;
                if (CharPosition.ToCharSpaceIndex(start, segments) == 0)
                    //NumberSegments 文本为空且值为0时，前缀后缀可以删除
                    if (!(string.IsNullOrEmpty(numberSegments.Text) && numberSegments.Value == 0))
                        return;

                // With a non-empty decimal part, a caret in segment 2 or at the start of segment 3
                // is treated as standing at the end of the integer part.
                if ((start.SegmentIndex == 2 && start.Offset > 0) || (start.SegmentIndex == 3 && start.Offset == 0))
                {
                    if (!string.IsNullOrEmpty(numberSegments.DecimalPart.Text))
                    {
                        start = new CharPosition(1, numberSegments.IntegerPart.Length);
                    }
                }

                start = NavigateUtility.GetPreviousDeletePosition(segments, start);

                // Offset 0 of the segment that holds the delete position makes the removal cover
                // everything from that segment's start up to the caret.
                start = new CharPosition(start.SegmentIndex, 0);
                segments.Select(segments.SelectionStart, start);
            }
            // 由于上面已经修改了选择位置，所以下面的Remove相当于执行一次整词回格操作
            operationContext.OperationResult |= segments.Remove();
        }

        #endregion
    }
}
