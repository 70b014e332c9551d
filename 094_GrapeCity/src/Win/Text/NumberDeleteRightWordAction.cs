/*
 * Performs word-wise Delete. In simple mode it selects from the caret to a position built from
 * index -1 and the full Length. Otherwise it finds the next delete position, widens it to the end
 * of that child segment and selects from there back to the caret. It then calls Remove; an
 * existing selection is removed as it stands.
 */
using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 处理整词删除动作
    /// </summary>
    internal class NumberDeleteRightWordAction : ISegmentsAction
    {
        public NumberDeleteRightWordAction()
        {
        }

        #region ISegmentsAction Members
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
                    CharPosition start = segments.SelectionStart;

                    NumberSegments numberSegments = (NumberSegments)segments;
                    if (CharPosition.ToCharSpaceIndex(start, segments) == numberSegments.Text.Length)
                        //NumberSegments 文本为空且值为0时，前缀后缀可以删除
                        if (!(string.IsNullOrEmpty(numberSegments.Text) && numberSegments.Value == 0))
                            return;

                    // From segment 2, or from the end of the integer part, deletion starts at the
                    // beginning of the decimal part, segment 3.
                    if (start.SegmentIndex == 2 || (start.SegmentIndex == 1 && start.Offset == numberSegments.IntegerPart.Length))
                    {
                        start = new CharPosition(3, 0);
                    }

                    start = NavigateUtility.GetNextDeletePosition(segments, start);
                    // Extending to the child's full length removes everything from the caret
                    // through the end of the segment that holds the delete position.
                    start = new CharPosition(start.SegmentIndex, segments.Children[start.SegmentIndex].Length);
                    segments.Select(start, segments.SelectionEnd);
                }
            }

            // 由于上面已经修改了选择位置，所以下面的Remove相当于执行一次整词删除操作
            operationContext.OperationResult |= segments.Remove();
        }
        #endregion
    }
}
