/*
 * Effort levels 0 to 6 for WebP encoding; Fastest, Default and BestQuality are aliases for levels
 * 0, 4 and 6.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Webp
{
    internal enum WebpEncodingMethod
    {
        Level0 = 0,
        Fastest = Level0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Default = Level4,
        Level5 = 5,
        Level6 = 6,
        BestQuality = Level6,
    }
}
