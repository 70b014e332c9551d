/*
 * Exif white balance states; NotDefined is value 0, so it is the default.
 */
namespace GrapeCity.Documents.Imaging.Exif
{
    internal enum ExifWhiteBalance
    {
        NotDefined,
        AutoWhiteBalance,
        ManualWhiteBalance,
        Unknown,
    }
}
