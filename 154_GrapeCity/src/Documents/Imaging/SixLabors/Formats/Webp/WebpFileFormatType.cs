/*
 * Chooses lossless (value 0, the default) or lossy WebP encoding.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpFileFormatType
    {
        Lossless,
        Lossy,
    }
}
