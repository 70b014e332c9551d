/*
 * Exif GPS measurement mode: two- or three-dimensional; NotDefined is value 0.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum GpsMeasureMode
    {
        NotDefined,
        TwoDimensional,
        ThreeDimensional,
        Unknown,
    }
}
