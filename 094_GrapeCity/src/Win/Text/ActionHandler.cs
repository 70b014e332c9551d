/*
 * Delegate form of ISegmentsAction.Execute: it acts on segments within an operation context.
 */
namespace GrapeCity.Win.Text
{
    internal delegate void ActionHandler(ISegments segments, OperationContext operationContext);
}
