/*
 * Image file formats from Bmp through Webp, numbered in order from zero.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum ImageEncoding
    {
        Bmp,
        Ico,
        Gif,
        Jpeg,
        Jpeg2k,
        Png,
        Tiff,
        Webp
    }
}
