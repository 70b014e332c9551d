/*
 * PNG sample bit depths stored as a byte; each value equals its bit count.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Png
{
    internal enum PngBitDepth : byte
    {
        Bit1 = 1,
        Bit2 = 2,
        Bit4 = 4,
        Bit8 = 8,
        Bit16 = 16,
    }
}
