/*
 * PNG interlace byte: 0 for no interlacing, 1 for Adam7.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    internal enum PngInterlaceMode : byte
    {
        None = 0,
        Adam7 = 1,
    }
}
