/*
 * Exif GPS longitude reference: east or west; NotDefined is the zero default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsLongitudeRef
    {
        NotDefined,
        EastLongitude,
        WestLongitude,
        Unknown,
    }
}
