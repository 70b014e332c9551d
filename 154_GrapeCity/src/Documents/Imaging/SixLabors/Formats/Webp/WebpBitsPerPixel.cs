/*
 * WebP pixel depths as a short: 24 bits without alpha, 32 bits with alpha.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpBitsPerPixel : short
    {
        Pixel24 = 24,
        Pixel32 = 32,
    }
}
