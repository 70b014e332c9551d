/*
 * Chooses the color given to pixels that RLE-compressed bitmap data skips.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Bmp
{
    internal enum RleSkippedPixelHandling
    {
        Black,
        Transparent,
        FirstColorOfPalette,
    }
}
