/*
 * PDF/A parts 1 to 3 with levels a, b and u; None is value 0.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PdfAConformanceLevel
    {
        None,
        PdfA1a,
        PdfA1b,
        PdfA2a,
        PdfA2b,
        PdfA2u,
        PdfA3a,
        PdfA3b,
        PdfA3u,
    }
}
