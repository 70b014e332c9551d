/*
 * Implements a delete to the left for date segments: with a selection it just removes the
 * selection, and with a caret it selects back to the previous delete position and removes that,
 * OR-ing each removal result into the operation context.
 */
namespace GrapeCity.Win.Text
{
    internal class DateDeleteLeftAction : ISegmentsAction
    {
        public DateDeleteLeftAction()
        {
        }
        public void Execute(ISegments segments,OperationContext operationContext)
        {
            if (segments.SelectionStart == segments.SelectionEnd)
            {
                CharPosition endPosition = segments.SelectionEnd; 
                if (!segments.IsSimpleMode)
                {
                    // At the very start of the first segment there is nothing to the left to
                    // delete.
                    if (endPosition.SegmentIndex == 0 && endPosition.Offset == 0)
                    {
                        return;
                    }
                    DateSegments ds = (DateSegments)segments;
                    // In right-to-left entry a full segment has the caret moved to its offset 0
                    // first, so the previous delete position is computed from the segment's start.
                    if (ds.RightToLeft)
                    {
                        ISegment oSE = ds.Children[ds.SelectionEnd.SegmentIndex];
                        if (oSE != null && oSE.Status == SegmentStatus.Full)
                        {
                            endPosition = new CharPosition(segments.SelectionEnd.SegmentIndex,0);
                        }
                    }
                }
                else if (endPosition.Offset <= 0)
                {
                    return;
                }
                endPosition = NavigateUtility.GetPreviousDeletePosition(segments, endPosition);
                segments.Select(segments.SelectionStart, endPosition);
                operationContext.OperationResult |= segments.Remove();
            }
            else
            {
                operationContext.OperationResult |= segments.Remove();
            }
        }
    }
}
