/*
 * Exif GPS altitude reference: above or below sea level, with AboveSeaLevel as default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsAltitudeRef
    {
        AboveSeaLevel,
        BelowSeaLevel,
        Unknown,
    }
}
