/*
 * Image formats with fixed values; JPG and JPEG are separate members, 1 and 2.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum ImageType
    {
        PNG = 0,
        JPG = 1,
        JPEG = 2,
        EMF = 3,
        GIF = 4,
        WMF = 5,
        ICO = 6,
        SVG = 7
    }
}
