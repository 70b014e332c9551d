/*
 * Unlike the PNG mode, Clear is value 0 here and so is the default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpTransparentColorMode
    {
        Clear,
        Preserve,
    }
}
