/*
 * Exif GPS distance units: kilometers, miles or nautical miles, plus Unknown.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsDistanceRef
    {
        Kilometers,
        Miles,
        NauticalMiles,
        Unknown,
    }
}
