/*
 * Exif GPS direction reference: true or magnetic, with Unknown for anything else.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsDirectionRef
    {
        TrueDirection,
        MagneticDirection,
        Unknown,
    }
}
