/*
 * Units for stored resolution, as byte values 0 to 3; AspectRatio is 0.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Metadata
{
    internal enum PixelResolutionUnit : byte
    {
        AspectRatio = 0,
        PixelsPerInch = 1,
        PixelsPerCentimeter = 2,
        PixelsPerMeter = 3,
    }
}
