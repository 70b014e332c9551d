/*
 * Exif GPS receiver status: measuring or interrupted; NotDefined is value 0.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsStatus
    {
        NotDefined,
        MeasurementInProgress,
        MeasurementInterrupted,
        Unknown,
    }
}
