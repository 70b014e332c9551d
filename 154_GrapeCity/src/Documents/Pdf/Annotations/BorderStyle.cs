/*
 * Annotation border styles; None is value 0, and Unknown is the last value.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
    public enum BorderStyle
    {
        None,
        Solid,
        Dashed,
        Beveled,
        Inset,
        Underline,
        Unknown
    }
}
