/*
 * Image formats numbered 0 to 8 by position; NOTSUPPORT comes last.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum PictureFormat
    {
        PNG,
        JPG,
        JPEG,
        GIF,
        ICO,
        SVG,
        EMF,
        WMF,
        NOTSUPPORT
    }
}
