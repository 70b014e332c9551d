/*
 * Names four EXIF tag groups: TIFF, EXIF, GPS and interoperability.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    public enum ExifDestination
    {
        TiffTags,
        ExifTags,
        GpsTags,
        InteropTags
    }
}
