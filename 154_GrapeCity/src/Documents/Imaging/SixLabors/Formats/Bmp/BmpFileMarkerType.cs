/*
 * Kinds of BMP-family files that a header marker can identify; Bitmap is value 0.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Bmp
{
    internal enum BmpFileMarkerType
    {
        Bitmap,
        BitmapArray,
        ColorIcon,
        ColorPointer,
        Icon,
        Pointer,
    }
}
