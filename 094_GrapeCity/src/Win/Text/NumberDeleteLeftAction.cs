/*
 * Performs backspace on numeric segments. With a caret, it computes the position to delete back
 * to, selects from the caret to there and calls Remove. With a selection, it just removes that
 * selection. The result of Remove is ORed into the context's OperationResult.
 */
using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 处理回格动作
    /// </summary>
    internal class NumberDeleteLeftAction : ISegmentsAction
    {
        public NumberDeleteLeftAction()
        {
        }

        #region ISegmentsAction Members
        public void Execute(ISegments segments, OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition start = segments.SelectionEnd;

                if (segments.IsSimpleMode)
                {
                    if (start.Offset <= 0)
                    {
                        return;
                    }
                }
                else
                {
                    // 业务逻辑，光标移动到第一个字符的位置时，无删除字符的可能性
                    if (start.SegmentIndex == 0 && start.Offset == 0)
                    {
                        return;
                    }

                    // Outside simple mode, segments must be a NumberSegments, with segment 1 the
                    // integer part and segment 3 the decimal part. At the first character,
                    // backspace proceeds only when the text is empty and the value is 0, so that
                    // prefix or suffix can go.
                    NumberSegments numberSegments = (NumberSegments)segments;
                    if (CharPosition.ToCharSpaceIndex(start, segments) == 0)
                        //NumberSegments 文本为空且值为0时，前缀后缀可以删除
                        if (!(string.IsNullOrEmpty(numberSegments.Text) && numberSegments.Value == 0))
                            return;

                    // From inside segment 2, or from the start of segment 3 when the decimal part
                    // is non-empty, the caret moves to the end of the integer part, so backspace
                    // removes the last integer digit instead of segment 2.
                    if ((start.SegmentIndex == 2 && start.Offset > 0) || (start.SegmentIndex == 3 && start.Offset == 0))
                    {
                        if (!string.IsNullOrEmpty(numberSegments.DecimalPart.Text))
                        {
                            start = new CharPosition(1, numberSegments.IntegerPart.Length);
                        }
                    }
                    else if (start.SegmentIndex == 1 && start.Offset > 0 && numberSegments.IntegerPart.Text[start.Offset - 1] == numberSegments.IntegerPart.GroupSeparator)
                    {
                        // A caret just after a group separator steps in front of it, so the
                        // removal reaches the digit before the separator instead of only the
                        // separator.
                        start.Offset--;
                    }
                }

                start = NavigateUtility.GetPreviousDeletePosition(segments, start);
                segments.Select(segments.SelectionStart, start);
                // 由于上面已经修改了选择位置，所以下面的Remove相当于执行一次回格操作
                operationContext.OperationResult |= segments.Remove();
            }
            else
            {
                operationContext.OperationResult |= segments.Remove();
            }
        }

        #endregion
    }
}
