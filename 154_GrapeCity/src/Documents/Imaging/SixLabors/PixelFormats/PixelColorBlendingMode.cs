/*
 * Color blend modes for combining pixels; Normal is value 0 and so the default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.PixelFormats
{
    internal enum PixelColorBlendingMode
    {
        Normal,
        Multiply,
        Add,
        Subtract,
        Screen,
        Darken,
        Lighten,
        Overlay,
        HardLight,
    }
}
