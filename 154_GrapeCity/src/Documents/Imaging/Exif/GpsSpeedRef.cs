/*
 * Exif GPS speed units: km/h, mph or knots, with KilometersPerHour as default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsSpeedRef
    {
        KilometersPerHour,
        MilesPerHour,
        Knots,
        Unknown,
    }
}
