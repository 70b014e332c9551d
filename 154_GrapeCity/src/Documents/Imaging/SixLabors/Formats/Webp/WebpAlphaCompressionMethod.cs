/*
 * How WebP alpha data is stored: raw, or WebP-lossless compressed.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpAlphaCompressionMethod
    {
        NoCompression,
        WebpLosslessCompression,
    }
}
