/*
 * PNG color type byte values; 1 and 5 are unused, as in the PNG header.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    internal enum PngColorType : byte
    {
        Grayscale = 0,
        Rgb = 2,
        Palette = 3,
        GrayscaleWithAlpha = 4,
        RgbWithAlpha = 6,
    }
}
