/*
 * Page transition directions with an explicit int base; None and Unknown are separate values.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum TransitionDirection : int
    {
        LeftToRight,
        BottomToTop,
        RightToLeft,
        TopToBottom,
        TopLeftToBottomRight,
        None,
        Unknown
    }
}
