/*
 * BMP bit counts stored as a short; each member's value is its bit count.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Bmp
{
    internal enum BmpBitsPerPixel : short
    {
        Pixel1 = 1,
        Pixel4 = 4,
        Pixel8 = 8,
        Pixel16 = 16,
        Pixel24 = 24,
        Pixel32 = 32,
    }
}
