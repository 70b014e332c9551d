/*
 * Prediction filters for WebP alpha data; None is value 0 and the default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpAlphaFilterType
    {
        None,
        Horizontal,
        Vertical,
        Gradient,
    }
}
