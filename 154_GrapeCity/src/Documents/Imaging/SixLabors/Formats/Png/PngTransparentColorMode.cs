/*
 * Keep or clear color under transparent PNG pixels; Preserve is the zero default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    internal enum PngTransparentColorMode
    {
        Preserve,
        Clear,
    }
}
