/*
 * Exif GPS latitude reference: north or south; NotDefined is the zero default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsLatitudeRef
    {
        NotDefined,
        NorthLatitude,
        SouthLatitude,
        Unknown,
    }
}
