/*
 * Color spaces a JPEG decoder can assign; Undefined is the zero default.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder
{
    internal enum JpegColorSpace
    {
        Undefined,
        Grayscale,
        Ycck,
        Cmyk,
        RGB,
        YCbCr,
    }
}
