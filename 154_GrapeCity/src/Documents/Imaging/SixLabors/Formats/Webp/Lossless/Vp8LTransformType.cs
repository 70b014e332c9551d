/*
 * WebP lossless transform kinds; values 0 to 3 are the bitstream's transform codes, stored as
 * uint.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp.Lossless
{
    internal enum Vp8LTransformType : uint
    {
        PredictorTransform = 0,
        CrossColorTransform = 1,
        SubtractGreen = 2,
        ColorIndexingTransform = 3,
    }
}
