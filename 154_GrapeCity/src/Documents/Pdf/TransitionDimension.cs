/*
 * Axis of a page transition: horizontal, vertical, or Unknown.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum TransitionDimension
    {
        Horizontal,
        Vertical,
        Unknown
    }
}
