/*
 * Stream writing choices: Copy (the default), UseCompressionLevel or MinimizeSize.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PdfStreamHandling
    {
        Copy,
        UseCompressionLevel,
        MinimizeSize,
    }
}
