/*
 * Exif GPS differential correction states; NotDefined is value 0 and the default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsDifferential
    {
        NotDefined,
        NoCorrection,
        CorrectionApplied,
        Unknown,
    }
}
